/*
 * Lets the user split a credit total and a bonus total between the wallet and the Holdem game with
 * two sliders, then sends the game share to the server. SetCreditMinMax and SetBonusMinMax store
 * each total, set its slider range and push the thumb to the top, so the whole amount starts on
 * the game side. Each thumb move reruns a handler that rounds the game share and rewrites both
 * label texts, the wallet figure being total minus share. OK disables the window and writes both
 * shares through RWConnection; Cancel only disables it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Holdem.Controls;
using Microsoft.Xna.Framework.Input.Touch;

namespace Holdem.UI
{
    class WalletWindow : Window
    {
        /// <summary>
        /// totalCredit and totalBonus hold the last max passed to SetCreditMinMax and
        /// SetBonusMinMax; the wallet figure each handler shows is the total minus the game share
        /// below.
        /// </summary>
        decimal totalCredit = 0;
        decimal totalBonus = 0;
        /// <summary>
        /// Game shares after rounding in the thumb handlers; these, not the raw thumb positions,
        /// are what OK sends.
        /// </summary>
        decimal holdemCredit = 0;
        decimal holdemBonus = 0;
        readonly LabelButton lBtnMainCredit;
        readonly LabelButton lBtnHoldemCredit;
        readonly Slider slCredit;
        readonly LabelButton lBtnMainBonus;
        readonly LabelButton lBtnHoldemBonus;
        readonly Slider slBonus;
        readonly MainButton btnOk;
        readonly MainButton btnCancel;
        public WalletWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont, null)
        {
            HasComboBox = true;
            HasCloseWin = true;

            lBtnMainCredit = new LabelButton(dicImage, dicFont);
            lBtnMainCredit.Location = new Vector2(15, 50);
            lBtnMainCredit.Text = Translation.Trans("Wallet") + " Credit : ";
            // Each of the four labels runs Game1.SetBtcUsd on click; the lambda changes nothing in
            // this window.
            lBtnMainCredit.MouseClick += (s, e) => Game1.SetBtcUsd();
            lBtnHoldemCredit = new LabelButton(dicImage, dicFont);
            lBtnHoldemCredit.Location = new Vector2(15, 70);
            lBtnHoldemCredit.Text = "Holdem Credit " + Translation.Trans("(for playing)") + " : ";
            lBtnHoldemCredit.MouseClick += (s, e) => Game1.SetBtcUsd();
            slCredit = new Slider(dicImage);
            slCredit.Location = new Vector2(20, 120);
            slCredit.Size = new Vector2(300, 10);
            // The range starts at 0..0 until SetCreditMinMax supplies the real total.
            slCredit.SetMinValue(0, 0);
            slCredit.ThumbMoved += SlCredit_ThumbMoved;
            // Called once directly so the labels carry a figure before any thumb moves; the
            // handler never reads its EventArgs, so passing null has no effect.
            SlCredit_ThumbMoved(slCredit, null);

            lBtnMainBonus = new LabelButton(dicImage, dicFont);
            lBtnMainBonus.Location = new Vector2(15, 170);
            lBtnMainBonus.Text = Translation.Trans("Wallet") + " Bonus : ";
            lBtnMainBonus.MouseClick += (s, e) => Game1.SetBtcUsd();
            lBtnHoldemBonus = new LabelButton(dicImage, dicFont);
            lBtnHoldemBonus.Location = new Vector2(15, 190);
            lBtnHoldemBonus.Text = "Holdem Bonus " + Translation.Trans("(for playing)") + " : ";
            lBtnHoldemBonus.MouseClick += (s, e) => Game1.SetBtcUsd();
            slBonus = new Slider(dicImage);
            slBonus.Location = new Vector2(20, 240);
            slBonus.Size = new Vector2(300, 10);
            slBonus.SetMinValue(0, 0);
            slBonus.ThumbMoved += SlBonus_ThumbMoved;
            SlBonus_ThumbMoved(slBonus, null);

            btnOk = new MainButton(dicImage, dicFont);
            btnOk.Location = new Vector2(80, 290);
            btnOk.Text = "OK";
            btnOk.MouseClick += BtnOk_MouseClick;
            btnCancel = new MainButton(dicImage, dicFont);
            btnCancel.Text = Translation.Trans("Cancel");
            btnCancel.Location = new Vector2(200, 290);
            btnCancel.MouseClick += BtnCancel_MouseClick;

            this.Controls.Add(lBtnMainCredit);
            this.Controls.Add(lBtnHoldemCredit);
            this.Controls.Add(slCredit);
            this.Controls.Add(lBtnMainBonus);
            this.Controls.Add(lBtnHoldemBonus);
            this.Controls.Add(slBonus);
            this.Controls.Add(btnOk);
            this.Controls.Add(btnCancel);
        }

        private void SlBonus_ThumbMoved(object sender, EventArgs e)
        {
            // The local holdemBonus shadows the field, which is why the field is written through
            // this.
            decimal holdemBonus = (sender as Slider).ThumbLocOnTrack;
            // At or above Max the share snaps to Max exactly; otherwise it rounds to 2 places when
            // Max > 1, else 3. E.g. Max 5 and thumb 2.3456 give 2.35; Max 0.5 and thumb 0.12345
            // give 0.123. Math.Round here sends midpoints to the even digit.
            this.holdemBonus = holdemBonus >= (sender as Slider).Max ? (sender as Slider).Max : Math.Round(holdemBonus, (sender as Slider).Max > 1 ? 2 : 3);
            string holdemText = string.Empty;
            // In USD mode the share is scaled by Game1.UsdCredit and prefixed with
            // UserInfo.CapitalSymbol; it shows up to two places once the slider's full range is
            // worth more than 10 in that unit, else up to four.
            if (Game1.IsUsdMode)
                holdemText = UserInfo.CapitalSymbol + (this.holdemBonus * Game1.UsdCredit).ToString((sender as Slider).Max * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                holdemText = this.holdemBonus.ToString((sender as Slider).Max > 1 ? "0.##" : "0.###");
            lBtnHoldemBonus.Text = "Holdem Bonus " + Translation.Trans("(for playing)") + " : " + holdemText;

            // The wallet side is the total left after the game share, formatted by the same rules;
            // ToString here uses the current culture, unlike the message built in
            // BtnOk_MouseClick.
            string mainText = string.Empty;
            if (Game1.IsUsdMode)
                mainText = UserInfo.CapitalSymbol + ((totalBonus - this.holdemBonus) * Game1.UsdCredit).ToString((sender as Slider).Max * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
            {
                decimal mainBonus = totalBonus - this.holdemBonus;
                mainText = mainBonus.ToString((sender as Slider).Max > 1 ? "0.##" : "0.###");
            }
            lBtnMainBonus.Text = Translation.Trans("Wallet") + " Bonus : " + mainText;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Set after base.LoadContent so it replaces any size the base set; SetBonusMinMax also
            // sets Size, so whichever of the two runs later decides the height.
            this.Size = new Vector2(350, 350);
        }

        /// <summary>
        /// One-shot guard: the automatic OK in SetCreditMinMax fires at most once per window, even
        /// if the totals are set again.
        /// </summary>
        bool isWallet = false;
        /// <summary>
        /// Rebuilds all four label texts from the current slider positions, picking up the present
        /// Game1.IsUsdMode and Game1.UsdCredit.
        /// </summary>
        public void ConvertWallet()
        {
            SlCredit_ThumbMoved(slCredit, null);
            SlBonus_ThumbMoved(slBonus, null);
        }

        private void SlCredit_ThumbMoved(object sender, EventArgs e)
        {
            // Same steps as SlBonus_ThumbMoved, applied to the credit slider, its total and its
            // labels.
            decimal holdemCredit = (sender as Slider).ThumbLocOnTrack;
            this.holdemCredit = holdemCredit >= (sender as Slider).Max ? (sender as Slider).Max : Math.Round(holdemCredit, (sender as Slider).Max > 1 ? 2 : 3);
            string holdemText = string.Empty;
            if (Game1.IsUsdMode)
                holdemText = UserInfo.CapitalSymbol + (this.holdemCredit * Game1.UsdCredit).ToString((sender as Slider).Max * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
                holdemText = this.holdemCredit.ToString((sender as Slider).Max > 1 ? "0.##" : "0.###");
            lBtnHoldemCredit.Text = "Holdem Credit " + Translation.Trans("(for playing)") + " : " + holdemText;

            string mainText = string.Empty;
            if (Game1.IsUsdMode)
                mainText = UserInfo.CapitalSymbol + ((totalCredit - this.holdemCredit) * Game1.UsdCredit).ToString((sender as Slider).Max * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            else
            {
                decimal mainCredit = totalCredit - this.holdemCredit;
                mainText = mainCredit.ToString((sender as Slider).Max > 1 ? "0.##" : "0.###");
            }
            lBtnMainCredit.Text = Translation.Trans("Wallet") + " Credit : " + mainText;
        }

        private void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Only clears IsEnabled; the picked shares stay in the fields and nothing is sent.
            IsEnabled = false;
        }

        private void BtnOk_MouseClick(object sender, MouseEventArgs e)
        {
            // Cleared before the write, so the window is disabled however the write ends.
            IsEnabled = false;

            // Sends the game-wallet share of credit and bonus; the main-wallet share is the total
            // minus these. Decimals are formatted with the invariant culture, so the server reads
            // a '.' on a device whose culture writes a ','.
            RWConnection.Write("setMainCredit$" + this.holdemCredit.ToString(CultureInfo.InvariantCulture) + "$" + this.holdemBonus.ToString(CultureInfo.InvariantCulture), true, this);
        }

        public void SetCreditMinMax(decimal min, decimal max)
        {
            // max becomes both the total and the slider's top, and the thumb goes to max, so after
            // the handler the game share equals max and the wallet shows 0; e.g. max 3.5 gives
            // game 3.5, wallet 0.
            totalCredit = max;
            slCredit.SetMinValue(min, max);
            slCredit.SetThumbLoc(max);
            SlCredit_ThumbMoved(slCredit, null);
            // Only the first call after Game1.IsLoaded can send automatically; with
            // MainActivity.IsAutoWalletCharge set it presses OK, sending the new credit share with
            // whatever bonus share SetBonusMinMax last left in holdemBonus.
            if (Game1.IsLoaded && !isWallet)
            {
                isWallet = true;
                if (MainActivity.IsAutoWalletCharge)
                    BtnOk_MouseClick(this, null);
            }
        }

        public void SetBonusMinMax(decimal min, decimal max)
        {
            // A zero bonus total disables the bonus labels and slider, moves the buttons up to y
            // 200 and shrinks the window to 260 high; any other max, a negative one included,
            // restores the constructor's 290 and 350 layout.
            if (max == 0)
            {
                lBtnHoldemBonus.IsEnabled = false;
                lBtnMainBonus.IsEnabled = false;
                slBonus.IsEnabled = false;

                btnOk.Location = new Vector2(80, 200);
                btnCancel.Location = new Vector2(200, 200);
                this.Size = new Vector2(350, 260);
            }
            else
            {
                lBtnHoldemBonus.IsEnabled = true;
                lBtnMainBonus.IsEnabled = true;
                slBonus.IsEnabled = true;

                btnOk.Location = new Vector2(80, 290);
                btnCancel.Location = new Vector2(200, 290);
                this.Size = new Vector2(350, 350);
            }

            // Then the same steps as SetCreditMinMax, so the whole bonus starts on the game side;
            // unlike credit, no automatic send follows.
            totalBonus = max;
            slBonus.SetMinValue(min, max);
            slBonus.SetThumbLoc(max);
            SlBonus_ThumbMoved(slBonus, null);
        }
    }
}
