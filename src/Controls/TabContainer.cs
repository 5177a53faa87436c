/*
 * Holds TabElement pages and switches tabs: activating one tab calls SetOtherTabsDisabled to turn
 * the others off. LoadContent loads every child, then enables only the tab whose Order is 0.
 * SetTabLoc renumbers the tab elements in their Controls order and lays their header buttons side
 * by side, each starting where the previous one ended.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Holdem.Controls
{
    class TabContainer : Control
    {
        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;

        List<TabElement> elementList = new List<TabElement>();
        /// <summary>
        /// End of the last header laid out. It persists between SetTabLoc calls, so a second call
        /// continues from there instead of from the origin.
        /// </summary>
        Vector2 prevEndPointTabLoc;

        /// <summary>
        /// Resizing also gives every ElementPanel child, tabs included, this size minus 5 in each
        /// dimension.
        /// </summary>
        public new Vector2 Size
        {
            get
            {
                return base.Size;

            }
            set
            {
                base.Size = value;
                foreach (var con in Controls)
                {
                    if (con is ElementPanel)
                        con.Size = new Vector2(Size.X - 5, Size.Y - 5);
                }
            }

        }
        
        public TabContainer(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            IsFront = true;
        }

        /// <summary>
        /// Tabs go in both lists: elementList for enabling and disabling, Controls for loading,
        /// updating and drawing.
        /// </summary>
        public void AddTab(TabElement tElement)
        {
            elementList.Add(tElement);
            Controls.Add(tElement);
        }

        /// <summary>
        /// Passing null disables every tab.
        /// </summary>
        public void SetOtherTabsDisabled(TabElement sender)
        {
            foreach (TabElement element in elementList)
            {
                if (element != sender)
                    element.SetTabEnabled(false);
            }
        }

        /// <summary>
        /// Looks up by Order, which the constructor sets and SetTabLoc reassigns from Controls
        /// order.
        /// </summary>
        public void SetTabActive(int order)
        {
            (Controls.Find(c => c is TabElement && (c as TabElement).Order == order) as TabElement).SetTabActive();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            foreach (var control in Controls)
            {
                control.LoadContent();
            }

            // All tabs start disabled; then the tab with Order 0 is enabled. If no tab has Order
            // 0, none ends up active.
            SetOtherTabsDisabled(null);
            foreach (TabElement element in elementList)
            {
                if (element.Order == 0)
                    element.SetTabEnabled(true);
                else
                    element.SetTabEnabled(false);
            }
        }

        public void SetTabLoc()
        {
            int count = 0;
            foreach (var con in Controls)
            {
                if (con is TabElement)
                {
                    (con as TabElement).Order = count;
                    count++;

                    (con as TabElement).TabLoc = new Vector2(prevEndPointTabLoc.X, prevEndPointTabLoc.Y);

                    // For example, headers 60 and 80 wide starting at (0, 0) are placed at x 0 and
                    // x 60, leaving the end point at x 140.
                    prevEndPointTabLoc = new Vector2((con as TabElement).TabLoc.X + (con as TabElement).TabSize.X, (con as TabElement).TabLoc.Y);

                }


            }

        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            // Children get no updates while the container is disabled.
            if (IsEnabled)
            {
                foreach (Control control in Controls)
                    control.Update(mouseRect, gameTime);
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            if (IsEnabled)
            {
                foreach (Control control in Controls)
                {
                    control.Draw(sp);
                }
            }

        }



    }
}
