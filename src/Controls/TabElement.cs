/*
 * A tab page for a TabContainer: an ElementPanel with a LabelButton header whose click makes this
 * page active. Activation enables the page's children and colours the header. It also asks the
 * parent container to disable the other tabs and calls ScrollMoveThumb on each child Panel that
 * has a scroll bar. TabContainer.SetTabLoc sets TabLoc, which positions the header, and Text is
 * mirrored onto the header.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Holdem.Controls
{
    class TabElement : ElementPanel
    {
        Vector2 tabLoc;
        LabelButton lBtnTab;

        Dictionary<string, SpriteFont> dicFont;

        /// <summary>
        /// Header width, which TabContainer.SetTabLoc adds up to place the next header.
        /// </summary>
        public Vector2 TabSize { get { return lBtnTab.Size; } private set { } }
        public Vector2 TabLoc 
        { 
            get { return tabLoc; } 
            set { tabLoc = value;
            lBtnTab.Location = value;
            } 
        }
        public new string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                lBtnTab.Text = Text;
            }
        }
        public bool IsTabActive { get; set; }
        
        public TabElement(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order)
            : base(dicImage, dicFont)
        {
            this.dicFont = dicFont;

            Order = order;

            lBtnTab = new LabelButton(dicImage, dicFont);
            lBtnTab.IsVisibleRound = true;

            lBtnTab.MouseClick += LBtnTab_MouseClick;
            Controls.Add(lBtnTab);

            DefaultBackColor = Color.White;
            OnCursorBackColor = Color.White;
        }

        /// <summary>
        /// The added control is moved 20 units down from where the caller placed it; its own
        /// Location is changed.
        /// </summary>
        public void AddControl(Control control)
        {
            control.Location += new Vector2(0, 20);
            Controls.Add(control);
        }

        public void SetTabEnabled(bool isEnabled)
        {
            // A YellowGreen header marks the active tab; white marks the inactive ones.
            IsTabActive = isEnabled;

            if (isEnabled)
                lBtnTab.BackColor = Color.YellowGreen;
            else
            {

                lBtnTab.BackColor = Color.White;
            }
            // Every child except the header button follows the enabled state, so inactive
            // tabs can still be clicked.
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i] != lBtnTab)
                    Controls[i].IsEnabled = isEnabled;
            }
        }

        void LBtnTab_MouseClick(object sender, Holdem.Controls.MouseEventArgs e)
        {
            SetTabActive();
        }

        public void SetTabActive()
        {
            // This tab is enabled first. SetOtherTabsDisabled skips the sender, so the second call
            // does not undo it.
            SetTabEnabled(true);
            (Parent as TabContainer).SetOtherTabsDisabled(this);

            // Only child Panels with HasScrollBar set receive ScrollMoveThumb, with this tab as
            // sender and null arguments.
            foreach (Panel panel in Controls.Where(c => c is Panel && (c as Panel).HasScrollBar))
            {
                

                panel.ScrollMoveThumb(this, null);
            }
            
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Draw(SpriteBatch sp)
        {
            if (IsEnabled && IsVisible)
            {
                
                foreach (Control control in Controls)
                {
                    control.Draw(sp);
                }
                // A black frame two units thick is drawn below the header: top, left, bottom and
                // right edges at depth offset 0.081.
                sp.Draw(Image, Pos + new Vector2(0, lBtnTab.Size.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(Size.X, 2 * Scale3.Y), SpriteEffects.None, Level / 1000 + Priorty + 0.081f);
                sp.Draw(Image, Pos + new Vector2(0, lBtnTab.Size.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(2 * Scale3.X, Size.Y), SpriteEffects.None, Level / 1000 + Priorty + 0.081f);
                // The bottom edge is 2 units wider and the right edge 2 units taller so they meet
                // at the corner.
                sp.Draw(Image, new Vector2(Pos.X, Pos.Y + Size.Y + lBtnTab.Size.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(Size.X + 2 * Scale3.X, 2 * Scale3.Y), SpriteEffects.None, Level / 1000 + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X + Size.X, Pos.Y + lBtnTab.Size.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(2 * Scale3.X, Size.Y + 2 * Scale3.Y), SpriteEffects.None, Level / 1000 + Priorty + 0.081f);
            }
        }
    }
}
