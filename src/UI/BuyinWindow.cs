/*
 * Shows a seat buy-in dialog with the player's credit and bonus, the table's minimum and maximum
 * buy-in, a slider for the amount, and OK and Cancel buttons that send text commands through the
 * parent Manager. SetMinMax derives the range from two amounts and resets the slider. Each slider
 * move, and each SetMinMax or ConvertBuyin call, reruns Slider_ThumbMoved, which stores the chosen
 * amount in buyin and refreshes its label. OK sends a participate command with that amount and
 * SeatNum. Cancel or closing sends a cancelBook command for SeatNum, so SeatNum must hold the seat
 * before any of these.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Holdem.Controls;

namespace Holdem.UI
{
    class BuyinWindow : Window
    {
        #region UI Control
        MainButton btnOk;
        MainButton btnCancel;
        Slider slider;
        LabelButton lBtnMyCredit;
        LabelButton lBtnMyBonus;
        LabelButton lBtnMinBuyin;
        LabelButton lBtnMaxBuyin;
        LabelButton lBtnBuyin;
        #endregion

        #region memeber var


        /// <summary>
        /// Chosen amount, set only by Slider_ThumbMoved. min and max hold the range last computed
        /// by SetMinMax and are zero until it runs.
        /// </summary>
        decimal buyin;
        decimal min;
        decimal max;

        /// <summary>
        /// Hides the base IsEnabled, so only calls through a BuyinWindow reference run this setter.
        /// When the value actually changes and a parent exists, the Manager's start panel is set to
        /// the opposite state. The comparison runs before the base value is assigned, because
        /// afterwards it could never see a change.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                if (Parent != null && base.IsEnabled != value)
                {
                    (Parent as Manager).SetStartPnl(!value);
                }
                base.IsEnabled = value;
            }
        }
        public int SeatNum { get; set; }
        #endregion

        #region constructor & init
        public BuyinWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
                            Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            //main window

            lBtnMyCredit = new LabelButton(dicImage, dicFont);
            lBtnMyCredit.Location = new Vector2(15, 50);
            lBtnMyCredit.Text = Translation.Trans("My Credit") + " : " + UserInfo.Credit;
            lBtnMyCredit.MouseClick += (s, e) =>
            {
                Game1.SetBtcUsd();
            };

            lBtnMyBonus = new LabelButton(dicImage, dicFont);
            lBtnMyBonus.Location = new Vector2(15, 80);
            lBtnMyBonus.Text = Translation.Trans("My Bonus") + " : " + UserInfo.Bonus;
            lBtnMyBonus.MouseClick += (s, e) =>
            {
                Game1.SetBtcUsd();
            };

            lBtnMinBuyin = new LabelButton(dicImage, dicFont);
            lBtnMinBuyin.Location = new Vector2(15, 110);
            // min and max are still zero at this point; SetMinMax rewrites this label and the next
            // with the real range.
            lBtnMinBuyin.Text = Translation.Trans("Minimum Buy-In") + " : " + min;
            lBtnMinBuyin.MouseClick += (s, e) =>
            {
                Game1.SetBtcUsd();
            };

            lBtnMaxBuyin = new LabelButton(dicImage, dicFont);
            lBtnMaxBuyin.Location = new Vector2(15, 140);
            lBtnMaxBuyin.Text = Translation.Trans("Maximum Buy-In") + " : " + max;
            lBtnMaxBuyin.MouseClick += (s, e) =>
            {
                Game1.SetBtcUsd();
            };

            lBtnBuyin = new LabelButton(dicImage, dicFont);
            lBtnBuyin.Location = new Vector2(15, 180);
            lBtnBuyin.Text = Translation.Trans("Buy-In") + " : ";
            lBtnBuyin.MouseClick += (s, e) =>
            {
                Game1.SetBtcUsd();
            };

            slider = new Slider(dicImage);
            slider.Location = new Vector2(20, 230);
            slider.Size = new Vector2(300, 10);
            slider.SetMinValue(0, 15);
            slider.ThumbMoved += Slider_ThumbMoved;
            // Runs the handler once by hand so buyin and the buy-in label match the slider's
            // starting position before any drag.
            Slider_ThumbMoved(slider, null);

            btnOk = new MainButton(dicImage, dicFont);
            btnOk.Location = new Vector2(80, 280);
            btnOk.Text = Translation.Trans("OK");
            btnOk.MouseClick += new MouseEventHandler(this.BtnOk_MouseClick);

            btnCancel = new MainButton(dicImage, dicFont);
            btnCancel.Text = Translation.Trans("Cancel");
            btnCancel.Location = new Vector2(200, 280);
            btnCancel.MouseClick += new MouseEventHandler(BtnCancel_MouseClick);
            this.CloseWindow += BuyinWindow_CloseWindow;

            this.Controls.Add(lBtnMyCredit);
            this.Controls.Add(lBtnMyBonus);
            this.Controls.Add(lBtnMinBuyin);
            this.Controls.Add(lBtnMaxBuyin);
            this.Controls.Add(lBtnBuyin);
            this.Controls.Add(slider);
            this.Controls.Add(btnOk);
            this.Controls.Add(btnCancel);
            this.IsFront = true;
        }

        /// <summary>
        /// Closing acts like Cancel: the seat booking is cancelled, and the IsEnabled setter calls
        /// SetStartPnl(true) if the window was enabled.
        /// </summary>
        private void BuyinWindow_CloseWindow(object sender, MouseEventArgs e)
        {
            (Parent as Manager).TransactionMsg("cancelBook$" + SeatNum, true);
            this.IsEnabled = false;
        }

        public void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            (Parent as Manager).TransactionMsg("cancelBook$" + SeatNum, true);
            this.IsEnabled = false;
        }

        /// <summary>
        /// Reformats every amount under the current Game1.IsUsdMode without changing the range.
        /// Dividing by 80 and 200 undoes SetMinMax's factors, so a min of 4 becomes 0.05 and is
        /// multiplied back to 4.
        /// </summary>
        public void ConvertBuyin()
        {
            SetCredit();
            SetMinMax(min / 80, max / 200);
            Slider_ThumbMoved(slider, null);
        }
        private void Slider_ThumbMoved(object sender, EventArgs e)
        {
            // Values at or above the slider's Max are taken as Max exactly; values below it are
            // rounded to two places, so 1.236 becomes 1.24.
            decimal val = (sender as Slider).ThumbLocOnTrack;
            buyin = val >= (sender as Slider).Max ? (sender as Slider).Max : Math.Round(val, 2);
            string buyinTxt = string.Empty;
            // In USD mode the amount is multiplied by Game1.UsdCredit and prefixed with the
            // currency symbol. Products above 10 keep two decimals and smaller ones keep four, so
            // 12.345 shows as 12.35 but 3.14159 shows as 3.1416. SetMinMax and SetCredit use the
            // same rule.
            if (Game1.IsUsdMode)
                buyinTxt = UserInfo.CapitalSymbol + (buyin * Game1.UsdCredit).ToString(buyin * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                buyinTxt = buyin.ToString("0.##");
            lBtnBuyin.Text = "Buy-In : " + buyinTxt;
        }

        void BtnOk_MouseClick(object sender, MouseEventArgs e)
        {
            // parentWin is looked up once, on the first OK click, and then reused.
            if (parentWin == null)
                GetParentWindow(this, ref parentWin);

            // The participate command is sent only while the Manager is not already participating,
            // but the dialog closes either way. InvariantCulture keeps '.' as the decimal
            // separator, so a buyin of 1.5 at seat 3 gives participate$1.5$3.
            if (!(Parent as Manager).IsParticipated)
            {
                (Parent as Manager).TransactionMsg("participate$" + buyin.ToString(CultureInfo.InvariantCulture) + "$" + SeatNum, true);
            }
            base.IsEnabled = false;
        }


        #endregion

        #region override func
        public override void LoadContent()
        {
            base.LoadContent();
            this.Size = new Vector2(350, 330);
        }
        
        #endregion

        /// <summary>
        /// Sets the range to 80 times the first amount and 200 times the second, so 0.01 and 0.02
        /// give a minimum of 0.8 and a maximum of 4. Outside USD mode these labels show up to three
        /// decimals. The slider then gets the new range, and the handler is rerun so buyin and its
        /// label are recomputed from the slider's new state.
        /// </summary>
        public void SetMinMax(decimal sbAmt, decimal bbAmt)
        {
            min = sbAmt * 80;
            max = bbAmt * 200;
            string minTxt = string.Empty;
            if (Game1.IsUsdMode)
                minTxt = UserInfo.CapitalSymbol + (min * Game1.UsdCredit).ToString(min * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                minTxt = min.ToString("0.###");
            lBtnMinBuyin.Text = Translation.Trans("Minimum Buyin") + " : " + minTxt;

            string maxTxt = string.Empty;
            if (Game1.IsUsdMode)
                maxTxt = UserInfo.CapitalSymbol + (max * Game1.UsdCredit).ToString(max * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                maxTxt = max.ToString("0.###");
            lBtnMaxBuyin.Text = Translation.Trans("Maximum Buyin") + " : " + maxTxt;


            slider.SetMinValue(min, max);
            Slider_ThumbMoved(slider, null);

        }
        /// <summary>
        /// Reads UserInfo.Credit and UserInfo.Bonus at call time and formats both the same way as
        /// the amounts in SetMinMax.
        /// </summary>
        public void SetCredit()
        {
            string creditTxt = string.Empty;
            if (Game1.IsUsdMode)
                creditTxt = UserInfo.CapitalSymbol + (UserInfo.Credit * Game1.UsdCredit).ToString(UserInfo.Credit * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                creditTxt = UserInfo.Credit.ToString("0.###");
            lBtnMyCredit.Text = Translation.Trans("My Credit") + " : " + creditTxt;

            string bonusTxt = string.Empty;
            if (Game1.IsUsdMode)
                bonusTxt = UserInfo.CapitalSymbol + (UserInfo.Bonus * Game1.UsdCredit).ToString(UserInfo.Bonus * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                bonusTxt = UserInfo.Bonus.ToString("0.###");
            lBtnMyBonus.Text = Translation.Trans("My Bonus") + " : " + bonusTxt;

        }

        /// <summary>
        /// Opens a confirm message for dueTime and centres it horizontally at the top of this
        /// dialog. With a dialog 350 wide and a message 200 wide, the message sits 75 to the right
        /// of Pos.
        /// </summary>
        public void NoticeResult(string msg, int dueTime)
        {
            var window = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(window);

            window.NoticeMsg(msg, dueTime, "confirm");
            window.Location2 = this.Pos + new Vector2(Size.X / 2 - window.Size.X / 2, 0);
        }
    }

}
