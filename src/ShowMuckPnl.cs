/*
 * Holds one translated Show Card button whose click goes straight to the show handler passed to
 * the constructor. The panel starts disabled and sizes itself to 240 by 120 in LoadContent. It
 * draws its controls, background and black border only while visible.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;

namespace Holdem
{
    class ShowMuckPnl : GamePanel
    {
        private MainButton btnShow;
        private Dictionary<string, Texture2D> dicImage;
        private Dictionary<string, SpriteFont> dicFont;

        public ShowMuckPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, MouseEventHandler BtnShow_MouseClick, MouseEventHandler BtnMuck_MouseClick)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            
            btnShow = new MainButton(dicImage, dicFont);
            btnShow.Location = new Vector2(80, 25);
            btnShow.Text = Translation.Trans("Show\r\nCard");
            // The caller's handler is attached directly, so it receives the button's own click
            // arguments.
            btnShow.MouseClick += BtnShow_MouseClick;

            Controls.Add(btnShow);

            // The hover and default colors match, so the background does not change under the
            // cursor.
            DefaultColor = Color.DarkOliveGreen;
            OnCursorColor = Color.DarkOliveGreen;
            BackColor = DefaultColor;

            IsEnabled = false;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Image = dicImage["unit"];
            Size = new Vector2(1f * 60 * 4, 1f * 15 * 8);
        }

        public override void Draw(SpriteBatch sp)
        {
            if(IsVisible)
            {
                // The base controls are drawn inside the visibility check too, so a hidden panel
                // draws nothing.
                base.Draw(sp);
                // Border strips are 2 pixels wide and sit 0.001 in depth from the fill; the bottom
                // and right strips run 2 longer to close the corner.
                sp.Draw(Image, Pos, null, Color.Black, 0f, Vector2.Zero, new Vector2(Size.X, 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, Color.Black, 0f, Vector2.Zero, new Vector2(2, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X, Pos.Y + Size.Y), null, Color.Black, 0f, Vector2.Zero, new Vector2(Size.X + 2, 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X + Size.X, Pos.Y), null, Color.Black, 0f, Vector2.Zero, new Vector2(2, Size.Y + 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, BackColor, 0f, Vector2.Zero, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.08f);
            }
        }
    }
}
