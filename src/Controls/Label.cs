/*
 * Text control that sizes itself to its measured string and draws the text, a background rectangle
 * and an optional shadow using the unit image. Setting Text or Font recomputes Size whenever the
 * other is already present, so a font assigned in LoadContent still sizes text set before it. It
 * takes no input, as Update does nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem.Controls
{
    class Label : Control
    {
        #region PropertyField
        SpriteFont font;
        string text;
        public Color FontColor { get; set; }
        public bool HasShadow { get; set; }
        public SpriteFont Font
        {
            get { return font; }
            set
            {
                font = value;
                // Size comes from Font.MeasureString at scale 1, so FontSize and the Scale factors
                // applied when drawing do not change it.
                if (Text != null)
                    Size = new Vector2(Font.MeasureString(Text).X, Font.MeasureString(Text).Y);
            }
        }
        public float FontSize { get; set; }
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (Font != null)
                    Size = new Vector2(Font.MeasureString(Text).X, Font.MeasureString(Text).Y);
            }
        }
        #endregion
        #region Field
        protected Dictionary<string, Texture2D> dicImage;
        protected Dictionary<string, SpriteFont> dicFont;
        #endregion
        public Label(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            FontColor = Color.Black;
            BackColor = new Color(0, 0, 0, 0);
            // Text is set while no font exists yet, so Size is left for the Font setter or
            // LoadContent to compute.
            Text = "";
            FontSize = 1;
        }
        public Label(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, SpriteFont font)
            : this(dicImage, dicFont)
        {
            Font = font;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            Image = dicImage["unit"];
            // arial10 is used only when no font came from the three-argument constructor or the
            // Font setter.
            if (Font == null)
                Font = dicFont["arial10"];
            foreach (var c in Controls)
                c.LoadContent();
        }
        public override void Update(Microsoft.Xna.Framework.Rectangle mouseRect, GameTime gameTime)
        {
        }
        public override void Draw(SpriteBatch sp)
        {
            if (IsEnabled)
                if (Center != Vector2.Zero)
                {
                    sp.DrawString(Font, Text, Pos - new Vector2(Size.X / 2, 0), FontColor,
                        0, Center, FontSize * Scale * Scale2 * Scale3, SpriteEffects.None,
                        Level / 1000f + Priorty + 0.083f);
                    
                    // The background is shortened by 4 × Scale2.Y × Scale3.Y; with both scales at
                    // 1 and a 20-unit measured line it is 16 tall.
                    sp.Draw(Image, Pos - new Vector2(Size.X, 00), null, BackColor, 0, Vector2.Zero,
                        new Vector2(Size.X, Size.Y - 4*Scale2.Y*Scale3.Y), SpriteEffects.None,
                        Level / 1000f + Priorty + 0.081f);
                    // The shadow is offset by ceil(FontSize) on each axis, times the scales, and
                    // drawn at depth 0.082, between the background at 0.081 and the text at 0.083.
                    if (HasShadow)
                        sp.DrawString(Font, Text,
                            Pos - new Vector2(Size.X/2, 0) +
                            new Vector2((float) Math.Ceiling(1*FontSize),
                                (float) Math.Ceiling(1*FontSize))*Scale*Scale2*Scale3,
                            new Color(0.1f, 0.1f, 0.1f, 0.3f), 0, Center, FontSize*Scale*Scale2*Scale3,
                            SpriteEffects.None, Level/1000f + Priorty + 0.082f);
                }
                else
                {
                    sp.DrawString(Font, Text, Pos, FontColor,
                        0, Center, FontSize * Scale * Scale2 * Scale3, SpriteEffects.None,
                        Level / 1000f + Priorty + 0.083f);
                    
                    sp.Draw(Image, Pos, null, BackColor, 0, Vector2.Zero, new Vector2(Size.X, Size.Y - 4 * Scale2.Y * Scale3.Y),
                    SpriteEffects.None,
                        Level / 1000f + Priorty + 0.081f);
                    if (HasShadow)
                        sp.DrawString(Font, Text,
                            Pos +
                            new Vector2((float) Math.Ceiling(1*FontSize),
                                (float) Math.Ceiling(1*FontSize))*Scale*Scale2*Scale3,
                            new Color(0.1f, 0.1f, 0.1f, 0.3f), 0, Center, FontSize*Scale*Scale2*Scale3,
                            SpriteEffects.None, Level/1000f + Priorty + 0.082f);
                }
        }
    }
}
