/*
 * Label that draws a 32-pixel check box image followed by its text and toggles IsChecked when
 * clicked. The constructor subscribes that toggle to its own MouseClick event, whose handlers are
 * kept in the public MouseClickDele field, so any code holding the field can invoke or replace
 * them directly.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem.Controls
{
    class CheckBox : Label
    {
        #region Event
        public event MouseEventHandler MouseClick
        {
            add { MouseClickDele += value; }
            remove { MouseClickDele -= value; }
        }
        public MouseEventHandler MouseClickDele;
        protected virtual void OnMouseClick(MouseEventArgs e)
        {
            if (MouseClickDele != null) MouseClickDele(this, e);
        }
        #endregion
        #region PropertyField
        public bool IsChecked { get; set; }
        #endregion
        #region Field
        bool isPressed;
        Texture2D chkMark;
        #endregion
        public CheckBox(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            FontSize = 1;
            MouseClick += (s, e) => { IsChecked = !IsChecked; };
        }
        public override void LoadContent()
        {
            base.LoadContent();
            // Always switches to arial16, replacing any font set earlier.
            Font = dicFont["arial16"];
            // Without text the size is a 30-unit square times Scale3; with text it is the measured
            // width plus 30 × Scale3.X for the box, and the measured height plus 4 × Scale3.Y.
            if (String.IsNullOrEmpty(Text))
                Size = 30 * Scale3;
            else
                Size = new Vector2((int)Font.MeasureString(Text).X + 30 * Scale3.X,
                    (int)Font.MeasureString(Text).Y + 4 * Scale3.Y);
            chkMark = dicImage["chkMark"];
        }
        public override void Update(Microsoft.Xna.Framework.Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);
            if (IsEnabled && IsFront)
            {
                if (Rect.Intersects(mouseRect))
                {
                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                        isPressed = true;
                    // A click needs the mouse button up, touch reporting released and a press
                    // recorded while over the box; it then raises MouseClick with null arguments,
                    // which toggles IsChecked.
                    if (Mouse.GetState().LeftButton == ButtonState.Released && InputTouch.GetTouchReleased() &&
                        isPressed)
                    {
                        isPressed = false;
                        OnMouseClick(null);
                    }
                }
                if (!Rect.Intersects(mouseRect))
                    isPressed = false;
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            if (IsEnabled )
            {
                // The text starts 35 units right of Pos, scaled like the glyphs, leaving room for
                // the box image.
                sp.DrawString(Font, Text, Pos + new Vector2(35, 0) * FontSize * Scale * Scale2 * Scale3, IsEnabled ? FontColor :
                    new Color(50,50,50,50), 0, Center, 
                    FontSize * Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.093f);
                    

                // The sheet's right 32-pixel cell is the tick, drawn at depth 0.094 over the empty
                // box taken from the left cell at 0.093.
                if (IsChecked)
                    sp.Draw(chkMark, Pos, new Rectangle(32, 0, 32, 32), IsEnabled ? Color.White : 
                        new Color(50, 50, 50, 50), 0, Center, Scale * Scale2 * Scale3,
                    SpriteEffects.None, Level / 1000f + Priorty + 0.094f);
                sp.Draw(chkMark, Pos, new Rectangle(0, 0, 32, 32), IsEnabled ? Color.White : 
                    new Color(50, 50, 50, 50), 0, Center, Scale * Scale2 * Scale3,
                    SpriteEffects.None, Level / 1000f + Priorty + 0.093f);
            }
        }
    }
}
