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

        public override void LoadContent()
        {
            base.LoadContent();            
        }

        /// <summary>
        /// cntElement is never raised in this file, so the menu draws only if something else sets
        /// it.
        /// </summary>
        public override void Draw(SpriteBatch sp)
        {
            if (cntElement > 0)
                base.Draw(sp);
        }
    }
}
