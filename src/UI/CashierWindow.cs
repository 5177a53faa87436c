/*
 * Shows a cashier dialog with a Buy button and a Withdraw button, each of which opens a web page
 * through Game1.OpenWebPage. Both pages go through WebSite.AutoLoginUrl with the user's Id, login
 * code and server name in the query string, and they differ only in the Target page. The
 * OpenCouponWin event is raised by the coupon button's click handler so an owner can react to it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Holdem.Controls;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace Holdem.UI
{
    class CashierWindow : Window
    {
        #region UI Control
        /// <summary>
        /// Raised through OnOpenCouponWin with null EventArgs.
        /// </summary>
        public event EventHandler OpenCouponWin;

        Label lblBuy;
        Label lblWithdrawal;
        MainButton btnBitcoin;
        MainButton btnCoupon;
        MainButton btnCobro;
        #endregion

        #region member var
        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;
        #endregion

        /// <summary>
        ///  constructor
        /// </summary>
        public CashierWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont, null)
        {
            // Passes null for the effect table to the base, and keeps the image and font maps in
            // this class's own fields.
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            this.HasComboBox = true;
            this.HasCloseWin = true;
            lblBuy = new Label(dicImage, dicFont);
            lblBuy.Location = new Vector2(15, 45);
            lblBuy.Text = Translation.Trans("Buy") + " Credit";
            btnBitcoin = new MainButton(dicImage, dicFont);
            btnBitcoin.Location = new Vector2(20, 70);
            btnBitcoin.Text = Translation.Trans("Buy");
            btnBitcoin.MouseClick += new MouseEventHandler(this.BtnBitcoin_MouseClick);

            btnCoupon = new MainButton(dicImage, dicFont);
            btnCoupon.Location = new Vector2(120, 50);
            btnCoupon.Text = Translation.Trans("Coupon");
            btnCoupon.MouseClick += new MouseEventHandler(BtnCoupon_MouseClick);
            btnCoupon.IsEnabled = false;

            this.lblWithdrawal = new Holdem.Controls.Label(dicImage, dicFont);
            this.lblWithdrawal.Location = new Vector2(15, 135);
            this.lblWithdrawal.Text = Translation.Trans("Withdraw") + " Credit";
            this.btnCobro = new MainButton(dicImage, dicFont);
            this.btnCobro.Location = new Vector2(20, 160);
            this.btnCobro.Text = Translation.Trans("Withdraw");
            this.btnCobro.MouseClick += new MouseEventHandler(this.BtnCobro_MouseClick);
            
            this.Controls.Add(this.lblBuy);
            this.Controls.Add(this.lblWithdrawal);
            this.Controls.Add(this.btnBitcoin);
            this.Controls.Add(this.btnCobro);
        }

        private void BtnBitcoin_MouseClick(object sender, MouseEventArgs e)
        {
            // Target selects the page reached after auto-login: ChargeUrl here and WithdrawalUrl
            // in BtnCobro_MouseClick. Kind is always Holdem.
            Game1.OpenWebPage(WebSite.AutoLoginUrl + "?Id=" + UserInfo.Id + "&Kind=Holdem&LCode=" + UserInfo.LoginCode + "&ServName=" + UserInfo.ServerName + "&Target=" + WebSite.ChargeUrl);

        }
        private void BtnCobro_MouseClick(object sender, MouseEventArgs e)
        {
            Game1.OpenWebPage(WebSite.AutoLoginUrl + "?Id=" + UserInfo.Id + "&Kind=Holdem&LCode=" + UserInfo.LoginCode + "&ServName=" + UserInfo.ServerName + "&Target=" + WebSite.WithdrawalUrl);
        }
        private void BtnCoupon_MouseClick(object sender, MouseEventArgs e)
        {
            OnOpenCouponWin(null);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The size is set after base.LoadContent has run.
            this.Size = new Vector2(280, 220);
        }

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation. The method is virtual so a subclass can change
        /// how the event is raised.
        /// </summary>
        protected virtual void OnOpenCouponWin(EventArgs e)
        {
            EventHandler handler = OpenCouponWin;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
