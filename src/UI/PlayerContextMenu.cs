/*
 * Builds the right-click menu for a seated player, offering a message item and photo report, deny
 * or allow items, plus bonus and ban items when the parent Manager is in rental mode.
 * SetContextMenu ignores clicks while the Manager is loading or on a player with no Id. Otherwise
 * it lets the base prepare the menu, fills the items through SetContextElement and places the menu
 * just below the pointer. Each added item calls a Player method, followed by
 * Player.CmElement_MouseClick.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
    class PlayerContextMenu : ContextMenu
    {
        /// <summary>
        /// Kept locally because SetContextElement needs both dictionaries to construct each
        /// ContextMenuElement.
        /// </summary>
        private readonly Dictionary<string, Texture2D> dicImage;
        private readonly Dictionary<string, SpriteFont> dicFont;

        public PlayerContextMenu(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            Name = "PlayerContextMenu";
        }

        public override void SetContextMenu(object sender, MouseEventArgs e)
        {
            // Parent is cast to Manager and sender to Player. Nothing is shown while the Manager
            // is loading or when the clicked seat has an empty Id.
            if (!(Parent as Manager).IsLoading)
            {
                Player ctx_player = sender as Player;
                if (!string.IsNullOrEmpty(ctx_player.Id))
                {
                    base.SetContextMenu(sender, e);
                    SetContextElement(ctx_player);

                    // Offsets the menu downward by 5 units scaled by both scale factors; for
                    // example, Scale2.Y of 1.2 and Scale3.Y of 1.5 give 5 * 1.2 * 1.5 = 9.
                    Location2 = new Vector2(e.MouseRect.X, e.MouseRect.Y + 5 * Scale2.Y * Scale3.Y);
                }
            }
        }

        private void SetContextElement(Player player)
        {
            List<ContextMenuElement> elementList = new List<ContextMenuElement>();
            // There are five fixed slots: 0 is message, 1 is report-and-deny or allow photo, 2 is
            // deny photo, 3 is bonus and 4 is ban. Slots 3 and 4 are filled only for rental rooms.
            for (int i = 0; i < 5; i++)
            {
                ContextMenuElement elem = new ContextMenuElement(dicImage, dicFont, i);

                if (i == 0)
                {
                    elem.Text = Translation.Trans("Write message to ") + player.Id;
                    elem.MouseClick += player.WriteMessage;
                    elementList.Add(elem);
                }
                else if (i == 1)
                {
                    if (!player.IsDeniedPhoto)
                    {
                        elem.Text = Translation.Trans("Report") + " & " + Translation.Trans("Deny") + " (" + player.Id + ") " + Translation.Trans("Photo");
                        elem.MouseClick += player.SendReportPhoto;
                        elementList.Add(elem);
                    }
                    else
                    {
                        elem.Text = Translation.Trans("Allow") + " (" + player.Id + ") " + Translation.Trans("Photo");
                        elem.MouseClick += player.SendAllowDeniedPhoto;
                        elementList.Add(elem);
                    }
                }
                else if (i == 2)
                {
                    if (!player.IsDeniedPhoto)
                    {
                        elem.Text = Translation.Trans("Deny") + " (" + player.Id + ") " + Translation.Trans("Photo");
                        elem.MouseClick += player.SendDenyPhoto;
                        elementList.Add(elem);
                    }
                    else
                    {
                        // An already denied photo gets no plain deny item; the empty text keeps
                        // this slot out of the layout step below.
                        elem.Text = "";
                    }
                }
                else if ((Parent as Manager).IsRental)
                {
                    if (i == 3)
                    {
                        elem.Text = Translation.Trans("Bonus to ") + player.Id;
                        elem.MouseClick += player.SendBonus;
                        elementList.Add(elem);
                    }
                    else if (i == 4)
                    {
                        elem.Text = Translation.Trans("Ban ") + player.Id + "";
                        elem.MouseClick += (s, e) => (Parent as Manager).TransactionMsg("banUser$" + player.Id);
                        elementList.Add(elem);
                    }
                }

                if (!string.IsNullOrEmpty(elem.Text))
                {
                    // Rows are placed by slot index, not by list position. With a denied photo in
                    // a rental room, slot 2's row at 40 stays empty, while slots 3 and 4 sit at 60
                    // and 80.
                    elem.Location = new Vector2(0, 20 * i);
                    // Subscribed after the slot's own action handler, so with handlers invoked in
                    // subscription order the action runs first.
                    elem.MouseClick += player.CmElement_MouseClick;
                    elem.LoadContent();
                    elem.Size = new Vector2(250, 20);
                    elem.IsVisible = false;
                }
            }

            // Passes the collected items to the base overload that takes a list.
            SetContextElement(elementList);
        }
    }
}
