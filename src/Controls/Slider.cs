/*
 * Maps the position of a single SliderThumb child along a track to a decimal value up to Max.
 * Update jumps the thumb to the cursor when the mouse or a touch is pressed on the track away from
 * the thumb; SliderThumb.Update handles dragging the thumb itself. The thumb's Location setter
 * clamps it using this slider's MinThumbValueLoc and OriginSize. ThumbLocOnTrack reads the value
 * back and sets IsMax as a side effect. LoadContent loads the track texture and the children's
 * content that Draw relies on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;




namespace Holdem.Controls
{
    class Slider : Control
    {
        protected SliderThumb thumb;
        decimal thumbLocOnTrack;
        protected Texture2D track;
        protected Dictionary<string, Texture2D> dicImage;
        public Slider(Dictionary<string, Texture2D> dicImage)
        {
            
            this.dicImage = dicImage;

            Location = new Vector2(0, 0);
            Size = new Vector2(200, 10);

            thumb = new SliderThumb(dicImage);

            // Priorty feeds the layer depth in Draw, so the thumb's depth is 0.3 above that of a
            // slider with Priorty 0.
            thumb.Priorty = 0.3f;

            Controls.Add(thumb);

        }

        public bool IsVertical { get; set; }
        public bool IsMax { get; set; }
        public bool IsTouchedSlider { get; set; }
        /// <summary>
        /// Thumb offset that corresponds to Min, in track width units. For example, Min 20, Max 100
        /// and OriginSize.X 200 give 40. A Max of 0 yields 0.
        /// </summary>
        public float MinThumbValueLoc 
        { 
            get 
            {
                return Max == 0 ? 0 : (float)Min / (float)Max * OriginSize.X;
            }
            private set { }
        }
        public Vector2 ThumbSize { get { return new Vector2(thumb.OriginSize.X, thumb.OriginSize.Y); } private set { } }
        
        public event EventHandler ThumbMoved;
        public void OnThumbMoved(EventArgs e) 
        {
            if (ThumbMoved != null)
            {
                ThumbMoved(this, e);
            }
        }

        public decimal Min { get; set; }
        public decimal Max { get; set; }
        
        /// <summary>
        /// Divides the thumb offset, multiplied by Scale2, by the track length, rounds to five
        /// places and caps the ratio at 1, then multiplies by Max. For example, X 150, Scale2.X 1
        /// and OriginSize.X 200 give 0.75, so Max 1000 returns 750.
        /// </summary>
        public decimal ThumbLocOnTrack
        {
            get
            {
                thumbLocOnTrack = (decimal)Math.Round(((IsVertical ? thumb.Location.Y * Scale2.Y : thumb.Location.X * Scale2.X) / (IsVertical ? OriginSize.Y : OriginSize.X)), 5, MidpointRounding.AwayFromZero);
                // IsMax is updated only when this getter runs, so it reflects the last read rather
                // than the current thumb position.
                thumbLocOnTrack = thumbLocOnTrack >= 1 ? 1 : thumbLocOnTrack;
                if (thumbLocOnTrack == 1)
                {
                    IsMax = true;
                }
                else
                {
                    IsMax = false;
                }
                return thumbLocOnTrack * Max;
            }
        }

        /// <summary>
        /// X 0 is then raised by the thumb setter to MinThumbValueLoc if Min is above zero.
        /// </summary>
        public void Reset()
        {
            
                thumb.Location = new Vector2(0, thumb.Location.Y);
            
            OnThumbMoved(null);
        }

		/// <summary>
		/// Min is capped at max. For example, SetMinValue(150, 100) sets both to 100 and puts a
		/// horizontal thumb at OriginSize.X.
		/// </summary>
		public void SetMinValue(decimal min, decimal max) 
		{
            if (min > max)
                Min = max;
            else
			    Min = min;

			Max = max;

            // Only horizontal sliders snap the thumb to the minimum here.
            if (!IsVertical)
			    thumb.Location = new Vector2(MinThumbValueLoc, thumb.Location.Y);
		}
        public void SetThumbLoc(decimal val)
        {
            // The inverse of ThumbLocOnTrack, without Scale2: val 50 with Max 200 and OriginSize.X
            // 200 gives X 50. A val of 0 maps to 0 without dividing by Max.
            thumb.Location = new Vector2(val == 0 ? 0 : (float)val / (float)Max * OriginSize.X, thumb.Location.Y);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            track = dicImage["sliderTrack"];
            Center = Vector2.Zero;

            foreach (Control control in Controls)
            {
                control.LoadContent();
            }

            if (!IsVertical)
            {
                // Half the height gained by scaling Y by 2.5. For example, OriginSize.Y 10 gives
                // (25 - 10) / 2 = 7.5.
                float yLoc = (OriginSize * new Vector2(1, 2.5f)- OriginSize).Y / 2;

                // The slider moves up and the thumb moves down by that same amount while the track
                // is thickened.
                Location -= new Vector2(0, yLoc);
                thumb.Location += new Vector2(0, yLoc);
                Scale2 *= new Vector2(1, 2.5f);

            }
        }
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            if (IsEnabled && IsFront)
            {
                foreach (Control control in Controls)
                {
                    control.Update(mouseRect, gameTime);
                }
                
                // Either a held left mouse button or an active touch counts as pressed.
                if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                {
                    if (IsVertical)
                    {
                        // The hit area is the track extended by one thumb length, the same extent
                        // Draw paints.
                        if (new Rectangle(Rect.X, Rect.Y, Rect.Width, (int)(Rect.Height + thumb.Size.Y)).Intersects(mouseRect))
                        {
                            // Presses on the thumb itself are left to SliderThumb.Update. This
                            // jump does not raise ThumbMoved.
                            if (!thumb.Rect.Intersects(mouseRect))
                            {
                              // Centres the thumb on the cursor. It subtracts the thumb's scaled
                              // centre and the slider's Pos, then divides by Scale3 to get an
                              // unscaled location.
                              thumb.Location = new Vector2(thumb.Location.X, (mouseRect.Y - thumb.Center.Y * thumb.Scale2.Y * thumb.Scale3.Y - Pos.Y) / Scale3.Y);

                            }

                        }

                    }
                    else
                    {
                        if (new Rectangle(Rect.X, Rect.Y, (int)(Rect.Width + thumb.Size.X), Rect.Height).Intersects(mouseRect))
                        {
                            if (!thumb.Rect.Intersects(mouseRect))
                            {
                                thumb.Location = new Vector2((mouseRect.X - thumb.Center.X * thumb.Scale2.X * thumb.Scale3.X - Pos.X) / Scale3.X, thumb.Location.Y);

                            }

                        }

                    }


                }

            }

        }

        public override void Draw(SpriteBatch sp)
        {
            
            if (IsVisible && IsEnabled)
            {
                if (!IsVertical)
                {
                    // The filled part runs from the track start to the thumb's far edge, as a
                    // multiple of the texture width.
                    Vector2 to = new Vector2((thumb.Location.X + thumb.OriginSize.X) / track.Width, 1);

                    sp.Draw(track, Pos, null, BackColor, 0, Center, new Vector2((Size.X + thumb.Size.X) / track.Width, Size.Y / track.Height), SpriteEffects.None, Level / 1000 + Priorty + 0.083f);
                    // The OrangeRed fill uses depth offset 0.085, above the background's 0.083.
                    sp.Draw(track, Pos, new Rectangle(0, 0, track.Width, track.Height), Color.OrangeRed, 0, Center, to * Scale2 * Scale3, SpriteEffects.None, Level / 1000 + Priorty + 0.085f);

                }
                else
                {

                    // Vertical tracks get the background only, with no fill.
                    sp.Draw(track, Pos, null, BackColor, 0, Center, new Vector2((Size.X) / track.Width, (Size.Y + thumb.Size.Y) / track.Height), SpriteEffects.None, Level / 1000 + Priorty + 0.083f);
                }

                foreach (Control control in Controls)
                {
                    control.Draw(sp);
                }
            }


        }

    }

}
