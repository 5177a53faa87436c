/*
 * The draggable knob of a Slider. Update starts a drag when the mouse or a touch is pressed over
 * it and records where inside the thumb it was grabbed. During the drag it follows the cursor and
 * raises the parent's ThumbMoved every frame. The hiding Location setter clamps each position
 * along the slider's axis between the parent's MinThumbValueLoc and OriginSize. LoadContent and
 * Update cast Parent to Slider, so both expect a Slider parent.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem.Controls
{
    class SliderThumb : Control
    {
        Texture2D thumbImage;
        Dictionary<string, Texture2D> dicImage;

        /// <summary>
        /// Set from the first pressed frame over the thumb until release. It keeps dragging active
        /// even after the cursor leaves the thumb.
        /// </summary>
        bool isPressed;
        /// <summary>
        /// Grab point relative to Pos along the slider axis. It is subtracted while dragging so the
        /// thumb does not jump to centre on the cursor.
        /// </summary>
        Vector2 diffLoc;

        /// <summary>
        /// Clamping applies only once a parent exists; before that the value is stored as given.
        /// For example, horizontal with MinThumbValueLoc 40 and OriginSize.X 200: X -10 becomes 40
        /// and X 250 becomes 200.
        /// </summary>
        public new Vector2 Location
        {
            get { return base.Location; }
            set
            {
                base.Location = value;

                if (Parent != null)
                {
                    if (!(Parent as Slider).IsVertical)
                    {
                        if (base.Location.X < (Parent as Slider).MinThumbValueLoc)
                        {
                            base.Location = new Vector2((Parent as Slider).MinThumbValueLoc, base.Location.Y);
                        }
                        else if (base.Location.X > (Parent as Control).OriginSize.X)
                        {
                            base.Location = new Vector2(((Parent as Control).OriginSize.X), base.Location.Y);
                        }
                    }
                    else
                    {
                        // Vertical sliders clamp Y and leave X as set.
                        if (base.Location.Y < (Parent as Slider).MinThumbValueLoc)
                        {
                            base.Location = new Vector2(base.Location.X, (Parent as Slider).MinThumbValueLoc);
                        }
                        else if (base.Location.Y > (Parent as Control).OriginSize.Y)
                        {
                            base.Location = new Vector2(base.Location.X, ((Parent as Control).OriginSize.Y));
                        }


                    }

                }
            }

        }


        public SliderThumb(Dictionary<string, Texture2D> dicImage)
        {
            this.dicImage = dicImage;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            thumbImage = dicImage["sliderThumb"];

            // The origin is the texture centre, so Draw places the thumb's midpoint at Pos, and
            // Update subtracts Center to match.
            Center = new Vector2(thumbImage.Width, thumbImage.Height) / 2;
            Size = new Vector2(thumbImage.Width, thumbImage.Height);

            // Stretches the thumb five times vertically. ScrollBar.LoadContent later overwrites
            // this Scale2.
            Scale2 *= new Vector2(1, 5);
            // Height / 2 is integer division. A 10-high texture gives -(5) * 5 + 5 = -20.
            if (!(Parent as Slider).IsVertical)
                Location = new Vector2(0, -thumbImage.Height / 2 * Scale2.Y + 5);
            else
                Location = new Vector2(0, 0);

        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {

            if (IsEnabled && IsFront)
            {

                // Presses and releases are tracked only while the cursor is over the thumb.
                if (Rect.Intersects(mouseRect))
                {
                    OnOnCursor(null);


                   
                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                    {
                        // The grab offset is captured only on the first pressed frame, not on
                        // every held frame.
                        if (!isPressed)
                        {
                            isPressed = true;


                            if (!(Parent as Slider).IsVertical)
                            {
                                diffLoc = new Vector2(mouseRect.X - Pos.X, 0);
                            }
                            else
                            {
                                diffLoc = new Vector2(0, mouseRect.Y - Pos.Y);
                            }
                           

                        }

                        OnKeyPress(null);
                    }
                    else
                    {
                        // Releasing while over the thumb ends the drag.
                        if (isPressed)
                        {
                            isPressed = false;

                            OnMouseClick(null);
                        }
                            
                    }

                }
                

                // Dragging continues wherever the cursor goes while isPressed stays set.
                if (isPressed)
                {
                    

                    if (!(Parent as Slider).IsVertical)
                    {
                        // Same formula as Slider.Update but minus diffLoc, so the grab point stays
                        // under the cursor. The Location setter then clamps the result.
                        Location = new Vector2((mouseRect.X - diffLoc.X - Center.X * Scale2.X * Scale3.X - (Parent as Slider).Pos.X) / Scale3.X, Location.Y);
                    }
                    else
                    {
                        
                        Location = new Vector2(Location.X, (mouseRect.Y - diffLoc.Y - Center.Y * Scale2.Y * Scale3.Y - (Parent as Slider).Pos.Y) / Scale3.Y);
                    }
                    (Parent as Slider).OnThumbMoved(null);
                }

                // Away from the thumb, a drag ends only when the left button is up and a touch
                // release is reported.
                if (!Rect.Intersects(mouseRect))
                {
                    if (Mouse.GetState().LeftButton != ButtonState.Pressed)
                    {
                        if (InputTouch.GetTouchReleased())
                            if (isPressed)
                                isPressed = false;
                    }
                        OnOffCursor(null);
                }
            }
        }


        private void OnOffCursor(object p)
        {
           
        }

        private void OnMouseClick(object p)
        {
          
        }

        private void OnKeyPress(object p)
        {
            
        }

        private void OnOnCursor(object p)
        {
           
        }

        public override void Draw(SpriteBatch sp)
        {

            // The thumb is drawn at full colour, then a translucent dark copy offset by (2, 2) at
            // a lower depth offset serves as a shadow.
            sp.Draw(thumbImage, Pos, null, Color.White, 0, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000 + Priorty + 0.084f);
            sp.Draw(thumbImage, Pos + new Vector2(2, 2), null, new Color(0.1f,0.1f,0.1f,0.3f), 0, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000 + Priorty + 0.083f);

        }



    }
}
