using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Holdem.Collections;

namespace Holdem.Controls
{
    /// <summary>
    /// Pop-up menu window; it draws only once cntElement is above zero, so with no entries it stays
    /// invisible even when active.
    /// </summary>
    class ContextMenu : Window
    {
        int cntElement = 0;

        public ContextMenu(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont, null)
        {
            this.MouseOutClick += ContextMenu_MouseOutClick;
            this.Name = "ContextMenu";
            this.IsFixed = true;
        }

        /// <summary>
        /// Clicking anywhere outside the menu closes it.
        /// </summary>
        void ContextMenu_MouseOutClick(object sender, MouseEventArgs e)
        {
            SetActive(false);
        }

        /// <summary>
        /// Enabled and active always change together; activating also brings this window to the
        /// front through SortWindow.
        /// </summary>
        public void SetActive(bool isActive)
        {
            this.IsEnabled = isActive;
            this.IsActive = isActive;

            if (isActive)
                this.SortWindow(this);
        }
        public virtual void SetContextMenu(object sender, MouseEventArgs e)
        {
            SetActive(true);
        }

        public void C_MouseClick(object sender, MouseEventArgs e)
        {
            SetActive(false);
        }

        /// <summary>
        /// Puts the elements into the menu in place of the previous ones, counts them and shows
        /// them. The menu is sized to where they lie: a vertical list to its widest element and
        /// the bottom of its lowest one; a horizontal row also repeats the first element's left
        /// and top offsets as margins on the right and bottom.
        /// </summary>
        public void SetContextElement(IEnumerable<Control> elements, bool isVertical = true)
        {
            RemoveRangeControl(Controls.GetRange(Controls.Count - cntElement, cntElement));
            AddRangeControl(elements);

            cntElement = 0;
            Vector2 min = new Vector2(float.MaxValue), max = Vector2.Zero;
            foreach (Control c in elements)
            {
                cntElement++;
                c.IsVisible = true;
                c.Priorty = Priorty;
                min = Vector2.Min(min, c.Location);
                max = Vector2.Max(max, c.Location + c.OriginSize);
            }

            if (cntElement > 0)
                this.Size = isVertical ? max : max + min;
        }

        public override void LoadContent()
        {
            base.LoadContent();            
        }

        /// <summary>
        /// The menu draws only while it holds elements.
        /// </summary>
        public override void Draw(SpriteBatch sp)
        {
            if (cntElement > 0)
                base.Draw(sp);
        }
    }
}
