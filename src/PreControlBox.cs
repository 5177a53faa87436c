/*
 * Shows six check buttons that let a player pick an action before their turn: check/fold,
 * call/fold, all in, fold, call, and bet or raise. After a click, SetOthersChecked leaves at most
 * one button checked. SetLinkedPcBoxButton then copies that state by button name into the linked
 * twin panel. The enabled and visible states are mirrored through the same link, and IsAutoRoom
 * forces the panel to stay disabled. Setting CallAmt or CallCheck clears choices that no longer
 * fit the new amount. Callers read the chosen action through IsReserved and ReservedButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;

namespace Holdem
{
    class PreControlBox : GamePanel
    {
        public bool IsAutoRoom
        {
            get;
            set;
        }
        /// <summary>
        /// Twin panel that receives mirrored clicks, enabled state and visibility; null until
        /// assigned.
        /// </summary>
        private PreControlBox linkedPreCBox;
        public PreControlBox LinkedPreCBox
        {
            get
            {
                return linkedPreCBox;
            }
            // Assigning links both ways. If the other panel has no link yet, it is pointed back
            // here, and that nested set stops because this panel's link is already filled. A panel
            // already linked elsewhere keeps its own link.
            set
            {
                linkedPreCBox = value;
                if (value.LinkedPreCBox == null)
                    value.LinkedPreCBox = this;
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

                // In an auto room the panel is forced disabled whatever value is asked for.
                // Returning early also skips mirroring to the linked panel.
                if (IsAutoRoom)
                {
                    base.IsEnabled = false;
                    return;
                }

                base.IsEnabled = value;
                // Mirroring only when the twin differs stops the mutual recursion after one hop,
                // because the twin's setter then finds this panel already equal.
                if (linkedPreCBox != null && linkedPreCBox.IsEnabled != value)
                {
                    LinkedPreCBox.IsEnabled = value;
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
                // Same one-hop mirroring as IsEnabled, but with no auto-room override.
                if (linkedPreCBox != null && linkedPreCBox.IsVisible != value)
                {
                    LinkedPreCBox.IsVisible = value;
                }
            }
        }
        private string callCheck;
        public string CallCheck
        {
            get
            {
                return callCheck;
            }

            set
            {
                // A different label clears the call and bet choices and relabels the call button.
                // Setting the same text again leaves the choices untouched.
                if (callCheck != value)
                {
                    callCheck = value;
                    cBtnCall.IsChecked = false;
                    cBtnBet.IsChecked = false;
                    cBtnCall.Text = callCheck;
                }
            }
        }

        private decimal callAmt;
        public decimal CallAmt
        {
            get
            {
                return callAmt;
            }

            set
            {
                // Button availability and the Bet/Raise label are refreshed on every set, even
                // when the amount is unchanged. Zero enables check/fold and shows Bet; any other
                // amount enables call/fold and shows Raise.
                cBtnChkFold.IsEnabled = value == 0;
                cBtnCallFold.IsEnabled = value != 0;
                cBtnBet.Text = value == 0 ? "Bet" : "Raise";

                // Only a real change drops choices: call and bet are cleared, and a pending
                // call/fold or check/fold becomes a plain fold. For example, with call/fold
                // checked at an amount of 2, setting 5 unchecks call/fold and checks fold.
                if (callAmt != value)
                {
                    callAmt = value;
                    cBtnCall.IsChecked = false;
                    cBtnBet.IsChecked = false;

                    if (cBtnCallFold.IsChecked)
                    {
                        cBtnCallFold.IsChecked = false;
                        cBtnFold.IsChecked = true;
                    }
                    if (cBtnChkFold.IsChecked)
                    {
                        cBtnChkFold.IsChecked = false;
                        cBtnFold.IsChecked = true;
                    }
                }
            }
        }

        public string Raise
        {
            get;
            set;
        }

        public decimal RaiseAmt
        {
            get;
            set;
        }

        /// <summary>
        /// Each button's Name is also the key GetCheckButton searches by, so the matching button on
        /// the twin panel is found under the same name.
        /// </summary>
        private readonly CheckButton cBtnChkFold;
        private readonly CheckButton cBtnCallFold;
        private readonly CheckButton cBtnAllin;
        private readonly CheckButton cBtnFold;
        private readonly CheckButton cBtnCall;
        private readonly CheckButton cBtnBet;
        private readonly Dictionary<string, Texture2D> dicImage;
        private readonly Dictionary<string, SpriteFont> dicFont;
        public PreControlBox(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            cBtnChkFold = new CheckButton(dicImage, dicFont);
            cBtnChkFold.Text = "Check\r\n/ Fold";
            cBtnChkFold.Name = "cBtnChkFold";
            cBtnChkFold.FontSize = 0.85f;
            cBtnChkFold.Location = new Vector2(5f, 5);
            // Every button gets two click handlers in this order: the local one unchecks its
            // siblings, then SetLinkedPcBoxButton copies the result into the linked panel.
            cBtnChkFold.MouseClick += CBtnChkFold_MouseClick;
            cBtnChkFold.MouseClick += SetLinkedPcBoxButton;

            cBtnCallFold = new CheckButton(dicImage, dicFont);
            cBtnCallFold.Text = "Call\r\n/ Fold";
            cBtnCallFold.Name = "cBtnCallFold";
            cBtnCallFold.FontSize = 0.85f;
            cBtnCallFold.Location = new Vector2(85, 5);
            cBtnCallFold.MouseClick += CBtnChkCall_MouseClick;
            cBtnCallFold.MouseClick += SetLinkedPcBoxButton;

            cBtnAllin = new CheckButton(dicImage, dicFont);
            cBtnAllin.Text = "All in";
            cBtnAllin.Name = "cBtnAllin";
            cBtnAllin.Location = new Vector2(165, 5);
            cBtnAllin.MouseClick += CBtnAllin_MouseClick;
            cBtnAllin.MouseClick += SetLinkedPcBoxButton;

            cBtnFold = new CheckButton(dicImage, dicFont);
            cBtnFold.Text = "Fold";
            cBtnFold.Name = "cBtnFold";
            cBtnFold.Location = new Vector2(5, 50);
            cBtnFold.MouseClick += CBtnFold_MouseClick;
            cBtnFold.MouseClick += SetLinkedPcBoxButton;

            cBtnCall = new CheckButton(dicImage, dicFont);
            cBtnCall.Text = "Call";
            cBtnCall.Name = "cBtnCall";
            cBtnCall.Location = new Vector2(85, 50);
            cBtnCall.MouseClick += CBtnCall_MouseClick;
            cBtnCall.MouseClick += SetLinkedPcBoxButton;

            cBtnBet = new CheckButton(dicImage, dicFont);
            cBtnBet.Text = "Bet";
            cBtnBet.Name = "cBtnBet";
            cBtnBet.Location = new Vector2(165, 50);
            cBtnBet.MouseClick += CBtnBet_MouseClick;
            cBtnBet.MouseClick += SetLinkedPcBoxButton;

            // Starts disabled; IsAutoRoom is still false and no link exists yet, so this only sets
            // the base flag.
            IsEnabled = false;

            Controls.Add(cBtnChkFold);
            Controls.Add(cBtnCallFold);
            Controls.Add(cBtnAllin);
            Controls.Add(cBtnFold);
            Controls.Add(cBtnCall);
            Controls.Add(cBtnBet);
        }

        private void CBtnAllin_MouseClick(object sender, MouseEventArgs e)
        {
            SetOthersChecked(sender);
        }

        /// <summary>
        /// Finds the twin button with the clicked button's name, copies its checked state and
        /// applies the same exclusivity there. It needs LinkedPreCBox assigned, and does nothing
        /// when the twin button already matches.
        /// </summary>
        private void SetLinkedPcBoxButton(object sender, MouseEventArgs e)
        {
            CheckButton cBtnOwn = sender as CheckButton;
            CheckButton cBtnOtherLocal = LinkedPreCBox.GetCheckButton(cBtnOwn.Name);
            if (cBtnOtherLocal.IsChecked != cBtnOwn.IsChecked)
            {
                cBtnOtherLocal.IsChecked = cBtnOwn.IsChecked;
                LinkedPreCBox.SetOthersChecked(cBtnOtherLocal);
            }
        }

        void CBtnChkCall_MouseClick(object sender, MouseEventArgs e)
        {
            SetOthersChecked(sender);
        }

        private void CBtnChkFold_MouseClick(object sender, MouseEventArgs e)
        {
            SetOthersChecked(sender);
        }

        private void CBtnBet_MouseClick(object sender, MouseEventArgs e)
        {
            SetOthersChecked(sender);
        }

        private void CBtnCall_MouseClick(object sender, MouseEventArgs e)
        {
            SetOthersChecked(sender);
        }

        private void CBtnFold_MouseClick(object sender, MouseEventArgs e)
        {
            SetOthersChecked(sender);
        }

        public CheckButton GetCheckButton(string name)
        {
            return Controls.Find(c => c is CheckButton && c.Name == name) as CheckButton;
        }

        public bool IsReserved()
        {
            // True when any button is checked; after a click SetOthersChecked keeps that to one.
            return Controls.Count(c => c is CheckButton && (c as CheckButton).IsChecked) > 0;
        }

        public string ReservedButton()
        {
            // Returns the name of the first checked button. The found control is dereferenced
            // directly, so this is called once IsReserved is true.
            return Controls.Find(c => c is CheckButton && (c as CheckButton).IsChecked).Name;
        }

        /// <summary>
        /// Sender가 체크되어 있으면 나머지는 false로 만든다.
        /// </summary>
        public void SetOthersChecked(object sender)
        {
            foreach (Control ctr in Controls)
            {
                // Siblings are cleared only when the sender ended up checked, so unchecking a
                // button leaves the others as they are. The sender is cast to CheckButton and must
                // be one.
                if (ctr is CheckButton && ctr != sender && (sender as CheckButton).IsChecked == true)
                {
                    (ctr as CheckButton).IsChecked = false;
                }
            }
        }

        public void ResetCheck()
        {
            // Clears every button in this panel only; nothing is sent to the linked panel.
            foreach(Control ctr in Controls)
            {
                if (ctr is CheckButton)
                {
                    (ctr as CheckButton).IsChecked = false;
                }
            }
        }

        public void SetBetStr(string str)
        {
            cBtnBet.Text = str;
        }

        public void SetCallStr()
        {
            string callStr = string.Empty;

            // In USD mode the amount is scaled by Game1.UsdCredit and prefixed with
            // UserInfo.CapitalSymbol. Results above 10 keep up to two decimals, others up to four:
            // 3 at a credit of 5 gives 15 and prints as 15, while 0.01234 at a credit of 1 prints
            // as 0.0123.
            if (Game1.IsUsdMode)
            {
                callStr = CallAmt == 0 ? string.Empty : UserInfo.CapitalSymbol + (CallAmt * Game1.UsdCredit).ToString(CallAmt * Game1.UsdCredit > 10 ? "0.##" : "0.####");
            }
            else
            {
                // Otherwise up to three decimals, so 1.23456 shows as 1.235. A zero amount leaves
                // the second line empty in both modes.
                callStr = CallAmt == 0 ? string.Empty : CallAmt.ToString("0.###");
            }

            // The call wording goes on the first line and the formatted amount on the second.
            cBtnCall.Text = callCheck + "\r\n" + callStr;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Image = dicImage["unit"];
            // 240 by 90, enough for the two rows of three buttons placed at x 5, 85 and 165.
            Size = new Vector2(1f * 60 * 4, 1f * 15 * 6);
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (IsVisible)
            {
                // Four 2-pixel black strips form the border: top, left, bottom and right. The
                // bottom and right strips are 2 longer so they meet at the far corner, and their
                // depth is offset 0.001 from the fill so the two layers sort apart.
                sp.Draw(Image, Pos, null, Color.Black, 0f, Vector2.Zero, new Vector2(Size.X, 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, Color.Black, 0f, Vector2.Zero, new Vector2(2, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X, Pos.Y + Size.Y), null, Color.Black, 0f, Vector2.Zero, new Vector2(Size.X + 2, 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, new Vector2(Pos.X + Size.X, Pos.Y), null, Color.Black, 0f, Vector2.Zero, new Vector2(2, Size.Y + 2), SpriteEffects.None, Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, BackColor, 0f, Vector2.Zero, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.080f);              
            }
        }
    }
}
