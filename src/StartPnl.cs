/*
 * Shows a Start button and a Booking button; SetBtn enables exactly one of them. The panel is
 * linked to a twin StartPnl, and enabled state, visibility and button disabling are mirrored
 * between the two. Subscribers to PressBtnStart and PressBtnBook are attached to the button
 * clicks. They are also kept in delegates, so AutoStart can call them without a click. Either
 * press disables the pressed button on both panels.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;

namespace Holdem
{
    class StartPnl : GamePanel
    {
        private readonly MainButton btnBook;
        private readonly MainButton btnStart;

        private readonly Dictionary<string, Texture2D> dicImage;
        private readonly Dictionary<string, SpriteFont> dicFont;

        private StartPnl linkedSPnl;

        /// <summary>
        /// Stored copies of the event subscribers so AutoStart can call them directly.
        /// </summary>
        protected MouseEventHandler pressBtnBookDele;
        protected MouseEventHandler pressBtnStartDele;

        public StartPnl LinkedSPnl
        {
            get
            {
                return linkedSPnl;
            }
            // Assigning links both ways; the nested set stops once the other panel already points
            // somewhere.
            set
            {
                linkedSPnl = value;
                if (value.LinkedSPnl == null)
                    value.LinkedSPnl = this;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }

            set
            {
                base.IsEnabled = value;
                // Mirroring only when the twin differs stops the recursion after one hop.
                if (linkedSPnl != null && linkedSPnl.IsEnabled != value)
                {
                    LinkedSPnl.IsEnabled = value;
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return base.IsVisible;
            }

            set
            {
                base.IsVisible = value;
                // Visibility is mirrored the same way.
                if (linkedSPnl != null && linkedSPnl.IsVisible != value)
                {
                    LinkedSPnl.IsVisible = value;
                }
            }
        }

        public event MouseEventHandler PressBtnBook
        {
            // The subscriber is attached to the Booking button's click and also stored for
            // AutoStart. Because the constructor's disabling handler was attached first, it runs
            // before any subscriber.
            add
            {
                pressBtnBookDele += value;
                if (btnBook != null)
                    btnBook.MouseClick += value;
            }
            remove
            {
                pressBtnBookDele -= value;
                if (btnBook != null)
                    btnBook.MouseClick -= value;
            }
        }

        public event MouseEventHandler PressBtnStart
        {
            // Same wiring for the Start button.
            add
            {
                pressBtnStartDele += value;
                if (btnStart != null)
                    btnStart.MouseClick += value;
            }
            remove
            {
                pressBtnStartDele -= value;
                if (btnStart != null)
                    btnStart.MouseClick -= value;
            }
        }


        public StartPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            btnStart = new MainButton(dicImage, dicFont);
            btnStart.Location = new Vector2(5, 5f);
            btnStart.Text = Translation.Trans("Start");
            btnStart.IsEnabled = false;
            // A click disables Start here and on the linked panel's Start button.
            btnStart.MouseClick += (sender, e) =>
            {
                btnStart.IsEnabled = false;
                if (LinkedSPnl != null)
                    LinkedSPnl.SetBtnStartEnabled(false);
            };

            btnBook = new MainButton(dicImage, dicFont);
            btnBook.Location = new Vector2(5, 55f);
            btnBook.Text = Translation.Trans("Booking");
            btnBook.IsEnabled = false;
            // A click disables Booking here and on the linked panel's Booking button.
            btnBook.MouseClick += (sender, e) =>
            {
                btnBook.IsEnabled = false;
                if (LinkedSPnl != null)
                    LinkedSPnl.SetBtnBookEnabled(false);
            };

            Controls.Add(btnStart);
            Controls.Add(btnBook);

            // The hover and default colors match, so the background stays constant.
            DefaultColor = Color.DarkOliveGreen;
            OnCursorColor = Color.DarkOliveGreen;
            BackColor = DefaultColor;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Image = dicImage["unit"];
            // 240 by 90, room for the two stacked buttons at y 5 and 55.
            Size = new Vector2(1f * 60 * 4, 1f * 15 * 6);
        }

        public void SetBtn(int val)
        {
            // Zero offers Start and any other value offers Booking, so SetBtn(1) enables Booking
            // only. The linked panel is not updated here.
            if (val == 0)
            {
                btnStart.IsEnabled = true;
                btnBook.IsEnabled = false;
            }
            else
            {
                btnStart.IsEnabled = false;
                btnBook.IsEnabled = true;
            }
        }

        public void SetBtnStartEnabled(bool isEnabled)
        {
            btnStart.IsEnabled = isEnabled;
        }

        public void SetBtnBookEnabled(bool isEnabled)
        {
            btnBook.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Shared by every StartPnl; it starts true, and Update only ever sets it back to true.
        /// </summary>
        public static bool isAutoLobby = true;
        public void AutoStart()
        {
            // Presses whichever button is enabled, preferring Start, but disables it on this panel
            // only. The stored subscribers get a null sender and null arguments, so they must not
            // rely on either.
            if(btnStart.IsEnabled)
            {
                btnStart.IsEnabled = false;
                if(pressBtnStartDele != null)
                {
                    pressBtnStartDele(null, null);
                }
            }
            else if(btnBook.IsEnabled)
            {
                btnBook.IsEnabled = false;
                if (pressBtnBookDele != null)
                {
                    pressBtnBookDele(null, null);
                }
            }
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            // While this panel is enabled and MainActivity.IsAutoLobby is on, a cleared shared
            // flag is restored to true.
            if(IsEnabled == true && MainActivity.IsAutoLobby == true && !isAutoLobby)
            {
                isAutoLobby = true;
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            if (IsVisible)
            {
                base.Draw(sp);
                // Same 2-pixel border as the other panels, drawn only while visible, at a depth
                // 0.001 from the fill.
                sp.Draw(Image, Pos, null, Color.Black, 0f, Vector2.Zero, new Vector2(Size.X, 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, Color.Black, 0f, Vector2.Zero, new Vector2(2, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X, Pos.Y + Size.Y), null, Color.Black, 0f, Vector2.Zero, new Vector2(Size.X + 2, 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X + Size.X, Pos.Y), null, Color.Black, 0f, Vector2.Zero, new Vector2(2, Size.Y + 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, BackColor, 0f, Vector2.Zero, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.08f);
            }
        }
    }
}
