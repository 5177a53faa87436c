/*
 * A button drawn from a texture, or a sub-rectangle of it, that scales to 1.1 under the cursor and
 * 0.9 when pressed, and scales its child controls with it. LoadContent looks up the textures and
 * sets size and center. Draw renders the children, an optional round backing and then the image.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace Holdem.Controls
{
    class ImageButton : Button
    {
        Rectangle? srcRect;
        public Texture2D BtnImage;
        readonly SpriteFont font;
        readonly string imgStr;
        readonly Dictionary<string, Texture2D> dicImage;
        readonly Vector2 imgSize;

        public float Rotation { get; set; }

        public bool HasRound { get; set; }

        public bool IsFlipVert { get; set; }

        public Rectangle? SrcRect
        {
            get { return srcRect; }
            set { srcRect = value; }
        }

        public ImageButton(Dictionary<string, Texture2D> dicImage, string imgStr, Rectangle? srcRect = null)
        {
            this.dicImage = dicImage;
            this.imgStr = imgStr;

            this.srcRect = srcRect;            

            this.KeyPress += (sender, e) => { SetScale(sender, 0.9f); };
            this.OnCursor += (sender, e) => { SetScale(sender, 1.1f); };
            this.OffCursor += (sender, e) => { SetScale(sender, 1.0f); };

            this.BackColor = Color.DarkBlue;
            this.FontColor = Color.White;
        }

        public ImageButton(Dictionary<string, Texture2D> dicImage, string imgStr, Vector2 imgSize)
            : this(dicImage, imgStr, null)
        {
            this.imgSize = imgSize;
        }

        /// <summary>
        /// The scale is applied to the control that raised the event and to every child of this
        /// button.
        /// </summary>
        private void SetScale(object sender, float scale)
        {            
            (sender as Control).Scale = scale;

            foreach (Control ctl in this.Controls)
            {
                ctl.Scale = scale;
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            this.Image = dicImage["unit"];

            // An empty or null imgStr leaves BtnImage unset, and Draw then skips the image.
            if (!String.IsNullOrEmpty(imgStr))
                this.BtnImage = dicImage[imgStr];

            // With a source rectangle, the button takes that rectangle's size; otherwise it takes
            // the size given to the second constructor. The center is half the size, so Pos marks
            // the button's middle.
            if (srcRect != null)
            {
                this.Center = new Vector2(srcRect.Value.Width / 2, srcRect.Value.Height / 2);
                this.Size = new Vector2(srcRect.Value.Width, srcRect.Value.Height);
            }
            else
            {
                this.Center = this.imgSize / 2;
                this.Size = this.imgSize;
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (this.IsEnabled)
            {
                foreach (Control item in this.Controls)
                {
                    item.Draw(sp);
                }

                // The round backing is the 20 by 20 region at x 20 of the same texture. It is
                // tinted with BackColor and drawn at a depth 0.001 below the image's depth.
                if (HasRound)
                    sp.Draw(BtnImage, this.Pos + new Vector2(0, 0), new Rectangle(20, 0, 20, 20), BackColor, Rotation, Center, Scale * Scale2 * Scale3, IsFlipVert ? SpriteEffects.FlipHorizontally : SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.083f);

                if (this.BtnImage != null)
                {
                    // Without a source rectangle, the whole texture is centered and stretched to
                    // the button size. For example, a 64 by 32 texture on a 32 by 32 button gets
                    // scale (0.5, 1) before Scale and Scale2 are applied.
                    if (srcRect != null)
                        sp.Draw(BtnImage, this.Pos + new Vector2(0,0), srcRect, Color.White, Rotation, Center, Scale * Scale2 * Scale3, IsFlipVert ? SpriteEffects.FlipHorizontally : SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.084f);                        
                    else
                        sp.Draw(BtnImage, this.Pos + new Vector2(0, 0), srcRect, Color.White, Rotation, new Vector2(BtnImage.Width, BtnImage.Height) / 2, new Vector2(this.Size.X / BtnImage.Width, this.Size.Y / BtnImage.Height) * Scale * Scale2, IsFlipVert ? SpriteEffects.FlipHorizontally : SpriteEffects.None, this.Level / 1000f + this.Priorty + 0.084f);
                }
            }
        }
    }
}
