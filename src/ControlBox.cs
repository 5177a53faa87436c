/*
 * Shows the player's action panel: a slider plus Fold, Call and Bet buttons whose clicks become
 * text messages passed to manager.TransactionMsg. The thumb position becomes RaiseAmt and the Bet
 * caption, capped at TotalBuyinOfTurn, so IniBet sets that cap and the slider range before
 * SetMinValue or a bet uses them. Every Send method hides and disables the panel after sending,
 * and boxes joined through LinkedCBox copy each other's enabled and visible state. The Auto
 * methods act only while manager.IsAuto is true.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem
{
    class ControlBox : Controls.GamePanel
    {
        #region PropertyField
        ControlBox linkedCBox;
        public bool IsAutoRoom { get; set; }
        /// <summary>
        /// Assigning a box links it back to this one when it has no link yet, so one assignment
        /// pairs two boxes both ways; a link the other box already has is kept.
        /// </summary>
        public ControlBox LinkedCBox
        {
            get { return linkedCBox; }
            set
            {
                linkedCBox = value;
                if (value.LinkedCBox == null)
                    value.LinkedCBox = this;
            }

        }
        /// <summary>
        /// Declared without override, so the linking below runs only when the property is set
        /// through a ControlBox reference.
        /// </summary>
        public bool IsEnabled
        {
            get { return base.IsEnabled; }
            set
            {
                // An auto room stays disabled whatever value is given and does not pass the change
                // on to the linked box.
                if (IsAutoRoom)
                {
                    base.IsEnabled = false;
                    return;
                }
                base.IsEnabled = value;
                // The inequality check ends the mutual update: the linked box sets this one back
                // only when their values differ, and by then they already match.
                if (linkedCBox != null && linkedCBox.IsEnabled != value)
                    LinkedCBox.IsEnabled = value;
            }
        }
        /// <summary>
        /// Mirrors visibility to the linked box the same way, but IsAutoRoom does not block it.
        /// </summary>
        public bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                base.IsVisible = value;
                if (linkedCBox != null && linkedCBox.IsVisible != value)
                    LinkedCBox.IsVisible = value;
            }
        }
        public decimal SliderMin { get { return slider.Min; } }
        #endregion

        #region Field
        readonly Controls.MainButton btnFold;
        readonly Controls.MainButton btnCall;
        readonly Controls.MainButton btnBet;
        readonly Controls.Slider slider;
        string callCheck;
        readonly Random rnd;
        readonly Manager manager;
        readonly Dictionary<string, Texture2D> dicImage;
        readonly Dictionary<string, SpriteFont> dicFont;
        public string AutoStrProb;
        #endregion

        public ControlBox(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
            Random rnd, Manager manager)
        {
            this.rnd = rnd;
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            this.manager = manager;

            slider = new Controls.Slider(dicImage);
            slider.Location = new Vector2(15, 64);
            slider.ThumbMoved += Slider_ThumbMoved;
            // Runs the handler once so the Bet caption matches the starting thumb; it returns at
            // once while the thumb is at or before the track start.
            Slider_ThumbMoved(slider, null);
            slider.IsSoleEnabled = false;

            btnFold = new Controls.MainButton(dicImage, dicFont);
            btnFold.Text = "Fold";
            btnFold.Location = new Vector2(5, 5);
            btnFold.MouseClick += BtnFold_MouseClick;

            btnCall = new Controls.MainButton(dicImage, dicFont);
            btnCall.Text = "Call";
            btnCall.Location = new Vector2(85, 5);
            btnCall.MouseClick += BtnCall_MouseClick;

            btnBet = new Controls.MainButton(dicImage, dicFont);
            btnBet.Text = "Bet";
            btnBet.Location = new Vector2(165, 5);
            btnBet.MouseClick += BtnBet_MouseClick;

            Controls.Add(slider);
            Controls.Add(btnFold);
            Controls.Add(btnCall);
            Controls.Add(btnBet);
            IsFront = true;

            IsEnabled = false;
            IsVisible = false;

            DefaultColor = Color.DarkOliveGreen;
            OnCursorColor = Color.DarkOliveGreen;
            BackColor = DefaultColor;
        }

        /// <summary>
        /// Turns the thumb position into RaiseAmt through ChipCount.Convert4Numbers, clamps it to
        /// TotalBuyinOfTurn and rewrites the Bet caption; a thumb at or below zero leaves both
        /// unchanged.
        /// </summary>
        public void Slider_ThumbMoved(object sender, EventArgs e)
        {
            if (slider.ThumbLocOnTrack <= 0) return;
            var buyIn = ChipCount.Convert4Numbers(slider.ThumbLocOnTrack);
            // Example: with TotalBuyinOfTurn 50, a converted 12.346 becomes 12.35, while 63 is cut
            // to 50 and the caption reads All-in.
            RaiseAmt = buyIn >= TotalBuyinOfTurn ? TotalBuyinOfTurn : Math.Round(buyIn, 2);
            // In USD mode the amount is multiplied by Game1.UsdCredit and keeps up to four
            // decimals at 10 or below, two above; RaiseAmt 12.35 with a credit of 0.5 shows 6.175
            // after the currency symbol.
            if (RaiseAmt >= TotalBuyinOfTurn)
                SetBetStr("All-in");
            else
                SetBetStr(Game1.IsUsdMode ? Raise + "\r\n" + UserInfo.CapitalSymbol + (RaiseAmt * Game1.UsdCredit)
                    .ToString( RaiseAmt*Game1.UsdCredit > 10 ? "0.##" : "0.####") : Raise + "\r\n" + RaiseAmt.ToString("0.##"));
        }
        public void SetBetStr(string str)
        {
            btnBet.Text = str;
        }
        public void SetCallStr(string str)
        {
            btnCall.Text = str;
        }
        public string CallCheck
        {
            get { return callCheck; }
            set
            {
                callCheck = value;
                btnCall.Text = callCheck;
            }
        }
        public decimal CallAmt { get; set; }
        public string Raise { get; set; }
        public decimal RaiseAmt { get; set; }
        public decimal TotalBuyinOfTurn { get; set; }
        /// <summary>
        /// Only relabels Bet and locks the slider; it sends no message itself.
        /// </summary>
        public void IsAllin()
        {
            btnBet.Text = "All-in";
            slider.IsEnabled = false;
        }
        /// <summary>
        /// Resets the slider to run from zero up to this turn's cap; SetMinValue later reuses
        /// TotalBuyinOfTurn as its upper bound.
        /// </summary>
        public void IniBet(decimal totalBuyinOfTurn)
        {
            TotalBuyinOfTurn = totalBuyinOfTurn;
            slider.SetMinValue(0, totalBuyinOfTurn);
        }

        public void SetMinValue(decimal minAmt)
        {
            slider.SetMinValue(minAmt, TotalBuyinOfTurn);
        }
        void BtnBet_MouseClick(object sender, Controls.MouseEventArgs e)
        {
            SendBet();
        }

        /// <summary>
        /// Sends the Raise word and the amount still to add this turn, then clears RaiseAmt and
        /// hides the panel; RaiseAmt 20 with manager.TurnBetAmt 5 ends the message in $15.
        /// </summary>
        public void SendBet()
        {
            manager.TransactionMsg(Raise + "$" + (RaiseAmt - manager.TurnBetAmt), false);
            RaiseAmt = 0;
            IsEnabled = false;
            IsVisible = false;
        }

        /// <summary>
        /// Moves the thumb to betAmt and reruns the thumb handler so RaiseAmt is recomputed before
        /// SendBet reads it.
        /// </summary>
        public void AutoBet(decimal betAmt)
        {
            if (manager.IsAuto)
            {
                slider.SetThumbLoc(betAmt);
                Slider_ThumbMoved(this, null);
                SendBet();
            }
        }

        public void SendAllin()
        {
            // Unlike SendBet, the amount is manager.TotalBuyin as it stands, with nothing
            // subtracted for this turn.
            manager.TransactionMsg(Raise + "$" + manager.TotalBuyin, false);
            RaiseAmt = 0;
            IsEnabled = false;
            IsVisible = false;
        }
        void BtnCall_MouseClick(object sender, Controls.MouseEventArgs e)
        {
            SendCall();
        }
        public void SendCall()
        {
            // SetCallStr changes only the button text, so the word sent here comes from the last
            // CallCheck assignment.
            manager.TransactionMsg(callCheck + "$", false);
            IsEnabled = false;
            IsVisible = false;
        }
        public void AutoCall()
        {
            if(manager.IsAuto)
                SendCall();
        }
        void BtnFold_MouseClick(object sender, Controls.MouseEventArgs e)
        {
            SendFold();
        }
        public void SendFold()
        {
            manager.TransactionMsg("fold$", false);
            IsEnabled = false;
            IsVisible = false;
        }
        public void AutoFold()
        {
            if(manager.IsAuto)
                SendFold();
        }
        public override void LoadContent()
        {
            base.LoadContent();
            Image = dicImage["unit"];
            Size = new Vector2(240, 90);
        }

        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);

            if (IsVisible)
            {
                // Builds a 2-unit black frame by stretching the unit image into top, left, bottom
                // and right strips; the bottom and right strips are 2 longer so the corner at Pos
                // + Size is covered.
                sp.Draw(Image, Pos, null, Color.Black, 0, Vector2.Zero, new Vector2(Size.X, 2), SpriteEffects.None,
                    Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos, null, Color.Black, 0, Vector2.Zero, new Vector2(2, Size.Y), SpriteEffects.None,
                Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos + new Vector2(0, Size.Y), null, Color.Black, 0, Vector2.Zero,
                new Vector2(Size.X + 2, 2), SpriteEffects.None,
                    Level / 1000f + Priorty + 0.081f);
                sp.Draw(Image, Pos + new Vector2(Size.X, 0), null, Color.Black, 0, Vector2.Zero,
                    new Vector2(2, Size.Y + 2), SpriteEffects.None,
                    Level / 1000f + Priorty + 0.081f);
                
                // The background fill sits at a depth 0.001 below the frame's.
                sp.Draw(Image, Pos, null, BackColor, 0, Vector2.Zero, new Vector2(Size.X, Size.Y),
                    SpriteEffects.None,
                    Level / 1000f + Priorty + 0.080f);
            }
        }
    }
}
