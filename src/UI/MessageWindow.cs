/*
 * A notice window that shows a message with an optional OK button and closes itself after a
 * timeout. NoticeMsg enables it, which resets the timer, then sets the text and plays an effect.
 * The Msg setter resizes the window to fit the text and moves the button. Update counts elapsed
 * milliseconds while the window is enabled and, once the count passes DueTime, disables and
 * disposes it. Clicking OK disposes it at once.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;

namespace Holdem.UI
{
    class MessageWindow : Window
    {
        string msg;
        Label lblMsg;
        MainButton btnOk;

        /// <summary>
        /// Hides the base property so that every enable or disable restarts the timer counted in
        /// Update. This only applies when the property is set through a MessageWindow reference.
        /// </summary>
        public new bool IsEnabled
        {
            get { return base.IsEnabled; }
            set
            {
                base.IsEnabled = value;
                time = 0;
            }
        }

        public int DueTime
        {
            get;
            set;
        }

        public string Msg
        {
            get { return msg; }
            set
            {
                msg = value;
                if (lblMsg != null && btnOk != null)
                {
                    lblMsg.Text = msg;
                    lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString(lblMsg.Text).X, (int)lblMsg.Font.MeasureString(lblMsg.Text).Y);

                    // Width grows by however much the label exceeds 290, and height by its excess
                    // over 50: a label OriginSize of (350, 80) gives a window Size of (360, 130).
                    Size = new Vector2(300 + (lblMsg.OriginSize.X > 290 ? lblMsg.OriginSize.X - 290 : 0), 100 + (lblMsg.OriginSize.Y > 50 ? lblMsg.OriginSize.Y - 50 : 0));

                    // A window wider than 300 centers the button, otherwise the button sits 10 in.
                    // With OriginSize (360, 130) the offset is (180 - btnOk.Center.X, 80) before
                    // scaling by Scale3.
                    btnOk.Location2 = this.Pos + new Vector2((OriginSize.X > 300 ? OriginSize.X / 2 - btnOk.Center.X : 10), 50 + (OriginSize.Y > 100 ? OriginSize.Y  - 100 : 10)) * this.Scale3;
                }
            }
        }

        public MessageWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect = null, bool hasBtnOK = true)
            : base(dicImage, dicFont, htEffect)
        {
            HasComboBox = false;            

            this.lblMsg = new Label(dicImage, dicFont);
            this.lblMsg.Location = new Vector2(5, 5);

            this.btnOk = new MainButton(dicImage, dicFont);
            this.btnOk.Location = new Vector2(100, 50);
            this.btnOk.Text = "OK";
            this.btnOk.MouseClick += new MouseEventHandler(BtnOk_MouseClick);

            this.Controls.Add(lblMsg);

            // Without the flag the button is still created and positioned by Msg, but it is never
            // added to Controls.
            if (hasBtnOK)
                this.Controls.Add(btnOk);

            DueTime = 3000;
            IsEnabled = false;
        }

        void BtnOk_MouseClick(object sender, MouseEventArgs e)
        {
            IsEnabled = false;
            IsActive = false;
            DisposeWindow(false);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            lblMsg.Font = dicFont["arial11"];
            lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString(lblMsg.Text).X, (int)lblMsg.Font.MeasureString(lblMsg.Text).Y);

            btnOk.Scale2 = new Vector2(0.7f, 0.7f);

            Msg = "Test msg aaaaaaaaaaaaa\r\naaeeeeeee\r\neeeeee\r\neeeeeeeeeee";      
        }

        int time;
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);

            if (IsEnabled)
            {
                time += gameTime.ElapsedGameTime.Milliseconds;
                // The test is strictly greater: with DueTime 3000 and 16 ms frames, the window
                // closes on the 188th frame (3008 ms). DueTime then returns to its 3000 default
                // for the next notice.
                if (time > DueTime)
                {
                    time = 0;
                    DueTime = 3000;
                    IsEnabled = false;
                    IsActive = false;
                    msg = "";
                    DisposeWindow(false);
                }
            }
        }

        public void NoticeMsg(string msg, int dueTime = 3000, string effect = "confirm")
        {
            // Enabling first resets time, so a notice reused while it is still showing gets its
            // full DueTime.
            this.IsEnabled = true;
            Msg = msg;
            DueTime = dueTime;

            PlayEffect(effect);
        }
    }
}
