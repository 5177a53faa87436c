/*
 * Turns a Slider into a scroll bar by adding two image buttons as children. Clicking a button
 * raises ClickedUpButton or ClickedDownButton with null arguments, then moves the thumb by
 * ThumbDiff along Y. The thumb's own Location setter clamps the result. Setting Size places the
 * down button below the track plus the thumb, so it needs the buttons the constructor creates.
 * Draw renders the bar and its children only while the parent Panel reports HasScrollBar.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.Controls
{
    class ScrollBar : Slider
    {
        /// <summary>
        /// The up button sits just above the track (set in LoadContent). The down button is
        /// positioned by the Size setter.
        /// </summary>
        ImageButton btnUp;
        ImageButton btnDown;

        public event EventHandler<MouseEventArgs> ClickedUpButton;
        protected virtual void OnClickedUpButton(MouseEventArgs e)
        {
            if (ClickedUpButton != null)
            {
                ClickedUpButton(this, e);
            }
        }
        public event EventHandler<MouseEventArgs> ClickedDownButton;
        protected virtual void OnClickedDownButton(MouseEventArgs e)
        {
            if (ClickedDownButton != null)
            {
                ClickedDownButton(this, e);
            }
        }


        /// <summary>
        /// Hides the base Size so that every resize also moves the down button. The button ends up
        /// below the track length plus one thumb height, the far end the thumb can reach.
        /// </summary>
        public new Vector2 Size 
        { 
            get 
            { return base.Size; } 
            set 
            { base.Size = value;
               
                btnDown.Location = new Vector2(0, OriginSize.Y + thumb.OriginSize.Y);
            } 
        }
        /// <summary>
        /// Distance in track units that each button click moves the thumb. At 0 the buttons only
        /// raise their events.
        /// </summary>
        public int ThumbDiff { get; set; }
        public ScrollBar(Dictionary<string, Texture2D> dicImage, bool isVertical)
            : base(dicImage)
        {
            this.IsVertical = isVertical;

            btnUp = new ImageButton(dicImage, "scBtnMark", new Rectangle(0, 0, 20, 20));
            btnUp.HasRound = true;
            btnUp.BackColor = Color.CadetBlue;
            btnUp.MouseClick += BtnUp_MouseClick;

            btnDown = new ImageButton(dicImage, "scBtnMark", new Rectangle(0, 0, 20, 20));
            btnDown.HasRound = true;
            btnDown.IsFlipVert = true;
            btnDown.BackColor = Color.CadetBlue;
            btnDown.MouseClick += BtnDown_MouseClick;

            Controls.Add(btnUp);
            Controls.Add(btnDown);

            // Slider.Update skips all input handling, including for the children, unless IsFront
            // is true.
            IsFront = true;
        }

        public void SetThumbLoc(Vector2 loc)
        {
            thumb.Location = loc;
        }

        /// <summary>
        /// OriginSize.Y is the upper clamp bound of a vertical thumb, so this puts the thumb at the
        /// end of the track.
        /// </summary>
        public void MoveThumbToLast() 
        {
            thumb.Location = new Vector2(thumb.Location.X, OriginSize.Y);
        }


        void BtnDown_MouseClick(object sender, MouseEventArgs e)
        {
            // Listeners are notified before the thumb moves.
            OnClickedDownButton(null);
            // The thumb setter clamps the new Y. For example, with ThumbDiff 30, Y 190 and
            // OriginSize.Y 200, the thumb stops at 200 rather than 220.
            thumb.Location += new Vector2(0, ThumbDiff);
        }

        void BtnUp_MouseClick(object sender, MouseEventArgs e)
        {
            OnClickedUpButton(null);
            thumb.Location -= new Vector2(0, ThumbDiff);
        }



        public override void LoadContent()
        {
            base.LoadContent();

            // Replaces any image set by the base with the "unit" texture. Draw stretches it for
            // both the background and the border lines.
            Image = dicImage["unit"];

            BackColor = Color.LightSlateGray;
            Center = Vector2.Zero;

            btnUp.Size = new Vector2(20, 20);
            // With a height of 20, y -19 overlaps the top of the track by one unit.
            btnUp.Location = new Vector2(0, -19);
            btnUp.BackColor = Color.LightGray;

            btnDown.Size = new Vector2(20, 20);
            btnDown.BackColor = Color.LightGray;

            // Runs after base.LoadContent has loaded the thumb, so this (1.3, 4) replaces the (1,
            // 5) that SliderThumb.LoadContent applied rather than multiplying it.
            thumb.Scale2 = new Vector2(1.3f, 4);
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);
            

        }

        public override void Draw(SpriteBatch sp)
        {
            if ((Parent as Panel).HasScrollBar)
            {

                // The background spans the track plus one thumb height, so the thumb at its
                // furthest position still sits on it.
                sp.Draw(Image, Pos, null, BackColor, 0, Vector2.Zero, new Vector2(Size.X, Size.Y + thumb.Size.Y), SpriteEffects.None, Level / 1000 + Priorty+ 0.082f);
                if (IsVertical)
                {
                    // Four black one-unit lines form the border: top, left, right and bottom.
                    sp.Draw(Image, Pos, null, Color.Black, 0, Vector2.Zero, new Vector2(19, 1) * Scale3, SpriteEffects.None, Level / 1000 + Priorty + 0.083f);
                    sp.Draw(Image, Pos, null, Color.Black, 0, Vector2.Zero, new Vector2(1 * Scale3.X, Size.Y + thumb.Size.Y), SpriteEffects.None, Level / 1000 + Priorty + 0.083f);
                    sp.Draw(Image, Pos + new Vector2(Size.X - 1 * Scale3.X, 0), null, Color.Black, 0, Vector2.Zero, new Vector2(1 * Scale3.X, Size.Y + thumb.Size.Y), SpriteEffects.None, Level / 1000 + Priorty + 0.083f);
                    sp.Draw(Image, Pos + new Vector2(0, Size.Y + thumb.Size.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(20, 1) * Scale3, SpriteEffects.None, Level / 1000 + Priorty + 0.083f);
                }
                
                // Children are drawn only inside the HasScrollBar check, so the buttons and thumb
                // disappear along with the bar.
                foreach (Control control in Controls)
                {
                    control.Draw(sp);
                }
            }

        }

    }

}
