/*
 * A button drawn from the btnOrange texture with a drop shadow and centered text, scaling to 1.1
 * under the cursor and 0.9 when pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Holdem.Controls
{
    class MainButton : Button
    {
        Texture2D btnImage;
        Texture2D btnCover;
        SpriteFont font;

        protected Dictionary<string, Texture2D> dicImage;
        protected Dictionary<string, SpriteFont> dicFont;

        public Vector2 FontScale
        {
            get;
            set;
        }

        public MainButton(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            this.BackColor = Color.DarkSalmon;
            this.FontColor = Color.White;
            this.Scale2 = new Vector2(1f, 1f);
            this.FontScale = new Vector2(1f, 1f);

            this.KeyPress += (sender, e) => { ((Control)sender).Scale = 0.9f; };
            this.OnCursor += (sender, e) => { ((Control)sender).Scale = 1.1f; };
            this.OffCursor += (sender, e) => { ((Control)sender).Scale = 1.0f; };
        }

        public override void LoadContent()
        {
            base.LoadContent();

            btnImage = dicImage["btnOrange"];
            btnCover = dicImage["btnCover"];

            // Size and origin both come from the texture, and the origin is its middle, so Pos
            // marks the button's center.
            this.Center = new Vector2(btnImage.Width / 2, btnImage.Height / 2);
            this.Size = new Vector2(btnImage.Width, btnImage.Height);

            font = dicFont["arial11"];
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (IsVisible)
            {
                // A disabled button is tinted dark and see-through and gets no shadow.
                sp.Draw(btnImage, this.Pos, null, IsEnabled ? BackColor : new Color(50, 50, 50, 50), 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.081f);

                // The shadow offset is ceil(3 times Scale) on each axis, then scaled by Scale2 and
                // Scale3. At hover scale 1.1 it is 4 pixels and at press scale 0.9 it is 3. The
                // shadow sits at depth 0.080, behind the face at 0.081.
                if (this.IsEnabled)
                    sp.Draw(btnImage, this.Pos + new Vector2((float)Math.Ceiling(3f * this.Scale), (float)Math.Ceiling(3f * this.Scale)) * Scale2 * Scale3, null, new Color(0.1f, 0.1f, 0.1f, 0.5f), 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + this.Priorty + 0.080f);

                // The text's origin is half its measured size, so the text is centered on Pos, at
                // depth 0.083.
                sp.DrawString(font, Text, Pos, FontColor, 0f, font.MeasureString(Text) / 2, Scale * FontScale * Scale3, SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.083f);
            }
        }
    }
}
