/*
 * Shows a one-item menu for the user's own profile photo, whose Refresh entry writes "getMyPhoto$"
 * through RWConnection. After the base prepares the menu, it is placed just below the pointer and
 * then pulled back inside the Game1.ActivityWidth by Game1.ActivityHeight area.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
    class ProfilePhotoContextMenu : ContextMenu
    {
        public ProfilePhotoContextMenu(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {

        }

        public override void SetContextMenu(object sender, MouseEventArgs e)
        {
            base.SetContextMenu(sender, e);
            SetContextElement();

            Location2 = new Vector2(e.MouseRect.X, e.MouseRect.Y + 5 * Scale2.Y * Scale3.Y);
            // Clamps the left, top, right and bottom edges in that order, each check reading Pos
            // after the previous move. For example, with an activity width of 800, a 100-wide menu
            // at X 750 moves to X 700.
            if (Pos.X < 0)
            {
                Location2 = new Vector2(0, Pos.Y);
            }
            if (Pos.Y < 0)
            {
                Location2 = new Vector2(Pos.X, 0);
            }
            if (Pos.X + Size.X > Game1.ActivityWidth)
            {
                Location2 = new Vector2(Game1.ActivityWidth - Size.X, Pos.Y);
            }
            if (Pos.Y + Size.Y > Game1.ActivityHeight)
            {
                Location2 = new Vector2(Pos.X, Game1.ActivityHeight - Size.Y);
            }
        }

        private void SetContextElement()
        {
            List<ContextMenuElement> elementList = new List<ContextMenuElement>();
            // There is a single slot; each element gets row 20 * i and a 100x20 size.
            int cnt = 1;
            for (int i = 0; i < cnt; i++)
            {
                ContextMenuElement elem = new ContextMenuElement(dicImage, dicFont, i);

                if (i == 0)
                {
                    elem.Text = Translation.Trans("Refresh");
                    elem.MouseClick += (s, e) => RWConnection.Write("getMyPhoto$");
                }

                elementList.Add(elem);

                elem.Location = new Vector2(0, 20 * i);
                elem.LoadContent();
                elem.Size = new Vector2(100, 20);
                elem.IsVisible = false;
            }

            SetContextElement(elementList);
        }
    }
}
