/*
 * A text button: a child Label shows the caption, and the button paints a flat fill behind it,
 * with an outline if asked. The label turns red under the cursor, dark red while pressed, and goes
 * back to the stored default color when the cursor leaves. Setting Text resizes the button to fit
 * the label. Inside an active TabElement, the fill and outline are raised so the button looks like
 * a front tab.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Holdem.Controls
{
    class LabelButton : Button
    {
        SpriteFont font;
        float fontSize;
        string text;

        readonly Label lblTitle;
        Color fontDefaultColor;

        readonly Dictionary<string, Texture2D> dicImage;

        public bool IsVisibleRound { get; set; }

        bool isUp = false;

        /// <summary>
        /// The setter also records the color that the OffCursor handler restores, so a color set
        /// straight on the label is lost at the next cursor exit.
        /// </summary>
        public Color FontColor
        {
            set
            {
                this.lblTitle.FontColor = value;

                fontDefaultColor = value;
            }

            get
            {
                return this.lblTitle.FontColor;
            }
        }

        public SpriteFont Font
        {
            get
            {
                return font;
            }

            set
            {
                font = value;
                if (lblTitle != null)
                    lblTitle.Font = font;
            }
        }

        public float FontSize
        {
            get
            {
                return fontSize;
            }

            set
            {
                fontSize = value;
                if (lblTitle != null)
                    lblTitle.FontSize = fontSize;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
                if (lblTitle != null)
                {
                    lblTitle.Text = text;
                    // The width is the label width plus 10, matching the label's 5-pixel inset on
                    // both sides, and the result is divided by the label's Scale3.
                    this.Size = new Vector2(lblTitle.Size.X + 10, lblTitle.Size.Y) / lblTitle.Scale3;
                }
            }
        }

        public bool HasShadow
        {
            get
            {
                return this.lblTitle.HasShadow;
            }
            set
            {
                this.lblTitle.HasShadow = value;
            }
        }

        public LabelButton(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;

            this.lblTitle = new Label(dicImage, dicFont);
            this.lblTitle.Location = new Vector2(5, 0);
            this.lblTitle.FontColor = Color.Black;
            this.fontDefaultColor = Color.Black;

            this.Controls.Add(lblTitle);

            // The default fill is fully transparent, so only the text shows unless BackColor is
            // changed.
            this.BackColor = new Color(0, 0, 0, 0);
            this.KeyPress += LBtn_KeyPress;
            this.OnCursor += LBtn_OnCursor;
            this.OffCursor += LBtn_OffCursor;
        }

        void LBtn_OffCursor(object sender, MouseEventArgs e)
        {
            this.lblTitle.FontColor = this.fontDefaultColor;
        }

        void LBtn_OnCursor(object sender, MouseEventArgs e)
        {
            this.lblTitle.FontColor = Color.Red;
        }

        void LBtn_KeyPress(object sender, MouseEventArgs e)
        {
            this.lblTitle.FontColor = Color.DarkRed;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            this.Image = dicImage["unit"];

            // This sets the same padded size as the Text setter, but without dividing by Scale3.
            this.Size = new Vector2(lblTitle.Size.X + 10, lblTitle.Size.Y);
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            if (this.IsEnabled)
            {
                // Children are updated only while the button is enabled, after the base button
                // update.
                foreach (Control item in this.Controls)
                {
                    item.Update(mouseRect, gameTime);                    
                }
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (IsVisible)
            {
                foreach (Control item in this.Controls)
                {
                    item.Draw(sp);
                }

                // The outline is four black bars: top, left, bottom and right, as the inline notes
                // mark. Each is stretched from the unit texture to 2 pixels times Scale3 and drawn
                // at depth 0.082, against the fill's 0.081.
                if (IsVisibleRound)
                {
                    // isUp is worked out again on each frame that draws an outline. Without an
                    // outline it keeps its last value, which the fill below still uses.
                    isUp = false;
                    // In an active tab, the top, left and right bars and the fill move up by 4
                    // pixels times Scale3 and grow by the same amount, while the bottom bar stays
                    // put.
                    if (this.Parent != null && this.Parent is TabElement)
                        isUp = (this.Parent as TabElement).IsTabActive;

                    //윗줄
                    sp.Draw(this.Image, this.Pos + (isUp ? new Vector2(0, -4) * Scale3 : Vector2.Zero), null, Color.Black, 0f, Center, new Vector2(this.Size.X + 0, 2 * Scale3.Y), SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.082f);
                    //왼쪽줄
                    sp.Draw(this.Image, this.Pos + (isUp ? new Vector2(0, -4) * Scale3 : Vector2.Zero), null, Color.Black, 0f, Center, new Vector2(2 * Scale3.X, this.Size.Y) + (isUp ? new Vector2(0, 4) * Scale3 : Vector2.Zero), SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.082f);
                    //아랫줄
                    sp.Draw(this.Image, new Vector2(Pos.X, Pos.Y + Size.Y), null, Color.Black, 0f, Center, new Vector2(Size.X + 2 * Scale3.X, 2 * Scale3.Y), SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.082f);
                    //오른쪽줄
                    sp.Draw(this.Image, new Vector2(Pos.X + Size.X + 0, Pos.Y) + (isUp ? new Vector2(0, -4) * Scale3 : Vector2.Zero), null, Color.Black, 0f, Center, new Vector2(2 * Scale3.X, Size.Y + 2 * Scale3.Y) + (isUp ? new Vector2(0, 4) * Scale3 : Vector2.Zero), SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.082f);
                }

                //버튼
                sp.Draw(this.Image, this.Pos + (isUp ? new Vector2(0, -4) * Scale3 : Vector2.Zero), null, BackColor, 0f, Vector2.Zero, Size + (isUp ? new Vector2(0, 4) * Scale3 : Vector2.Zero), SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.081f);
            }
        }
    }
}
