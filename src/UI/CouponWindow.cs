/*
 * Shows a coupon entry dialog that sends the typed code through RWConnection and shows replies
 * passed in through SetLeftCnt and SetResult. Enabling the window focuses the text box and sends a
 * failCnt$ request. Cancel and the close button both clear the code and restore the prompt.
 * SetEnabled lets the caller lock the OK button and the text box while Cancel stays usable.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Holdem.Controls;

namespace Holdem.UI
{
    class CouponWindow : Window
    {
        #region UI Control
        TextBox txtCoupon;
        Label lblCntLimit;
        Label lblResult;
        MainButton btnOK;
        MainButton btnCancel;
        #endregion

        #region member var
        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;
        /// <summary>
        /// Hides the base IsEnabled: every change also sets the text box's focus, and each time the
        /// value is set to true a failCnt$ message is written, even if the window was already
        /// enabled. Calls through a Window reference skip this logic.
        /// </summary>
        public bool IsEnabled { get { return base.IsEnabled; } set { base.IsEnabled = value; txtCoupon.IsFocus = value; if (value) RWConnection.Write("failCnt$", true, this); } }
        #endregion

        #region constructor
        public CouponWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
                            Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            this.HasComboBox = true;
            this.HasCloseWin = true;
            txtCoupon = new TextBox(dicImage, dicFont, "arial16");
            txtCoupon.Location = new Vector2(15, 50);
            txtCoupon.Name = "txtCoupon";
            // Input is forced to capitals and capped at 20 characters.
            txtCoupon.IsCapital = true;
            txtCoupon.MaxChar = 20;

            lblCntLimit = new Label(dicImage, dicFont);
            lblCntLimit.Location = new Vector2(20, 90);
            lblCntLimit.Text = "123";

            lblResult = new Label(dicImage, dicFont);
            lblResult.Location = new Vector2(20, 120);
            lblResult.Text = Translation.Trans("Please enter the code.");

            btnOK = new MainButton(dicImage, dicFont);
            btnOK.Location = new Vector2(20, 200);
            btnOK.Text = Translation.Trans("Confirm");
            btnOK.MouseClick += new MouseEventHandler(this.BtnOK_MouseClick);

            btnCancel = new MainButton(dicImage, dicFont);
            btnCancel.Location = new Vector2(160, 200);
            btnCancel.Text = Translation.Trans("Cancel");
            btnCancel.MouseClick += new MouseEventHandler(this.BtnCancel_MouseClick);
            this.CloseWindow += CouponWindow_CloseWindow;

            this.Controls.Add(txtCoupon);
            this.Controls.Add(lblCntLimit);
            this.Controls.Add(lblResult);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
        }

        /// <summary>
        /// Resets the text and the prompt like Cancel, but does not set IsEnabled itself.
        /// </summary>
        private void CouponWindow_CloseWindow(object sender, MouseEventArgs e)
        {
            txtCoupon.TextClear();
            lblResult.Text = Translation.Trans("Please enter the code.");
        }
        #endregion
        /// <summary>
        /// Clears only the typed code; the result label keeps its text.
        /// </summary>
        public void ClearTxtCouopn()
        {
            txtCoupon.TextClear();
        }
        void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Goes through the hiding IsEnabled above, so the text box also loses focus.
            this.IsEnabled = false;
            txtCoupon.TextClear();
            lblResult.Text = Translation.Trans("Please enter the code.");
        }

        public override void LoadContent()
        {
            base.LoadContent();

            txtCoupon.Size = new Vector2(215, 30);
            this.Size = new Vector2(250, 250);
        }
        public void SetLeftCnt(string cnt)
        {
            lblCntLimit.Text = cnt;
        }
        /// <summary>
        /// Puts the reply in the result label and also pops it up as a message with a dueTime of
        /// 3000.
        /// </summary>
        public void SetResult(string result)
        {
            lblResult.Text = result;
            NoticeResult(result, 3000);
        }

        public void NoticeResult(string msg, int dueTime)
        {
            var window = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(window);

            window.NoticeMsg(msg, dueTime, "confirm");
            window.Location2 = this.Pos + new Vector2(Size.X / 2 - window.Size.X / 2, 0);
        }
        /// <summary>
        /// Empty or null input sends nothing. Otherwise the text goes out as coupon$ followed by
        /// the code, for example coupon$ABC123.
        /// </summary>
        void SendCoupon()
        {
            if (!string.IsNullOrEmpty(txtCoupon.Text))
            {
                RWConnection.Write("coupon$" + txtCoupon.Text, true, this);
            }
        }

        /// <summary>
        /// Locks or unlocks the OK button and the text box together; Cancel and close are left as
        /// they are.
        /// </summary>
        public void SetEnabled(bool pIsEnabled)
        {
            btnOK.IsEnabled = pIsEnabled;
            txtCoupon.IsEnabled = pIsEnabled;
        }
        #region mouse event func
        void BtnOK_MouseClick(object sender, MouseEventArgs e)
        {
            SendCoupon();
        }
        #endregion
    }
}
