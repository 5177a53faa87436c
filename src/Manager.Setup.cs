/*
 * Builds one room's poker table window and carries its settings traffic. The constructor creates
 * every label, button, panel and child window, places most of them at fixed offsets plus
 * TempSetPos, wires their events, adds them to Controls, and only then builds the seats through
 * SetPlayerList. Outgoing changes such as the room title and the auto-charge ratio are sent as
 * "$"-joined command strings through TransactionMsg. The matching public setters apply incoming
 * values to the controls without sending anything back. The size buttons animate the window's
 * scale and, when the scaled window would overflow the activity area, also animate its position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Holdem.Controls;
using Microsoft.Xna.Framework.Graphics;
using Holdem.UI;

namespace Holdem
{
    internal partial class Manager : Window
    {
        #region Variables
        /// <summary>
        /// The field is readonly, so this list object is never replaced, but its contents can still
        /// be changed by other code.
        /// </summary>
        private readonly List<Player> playerList = new List<Player>();
        private DateTime pauseCheckedTime = DateTime.Now;
        string tempErr = string.Empty;
        string callCheck = "";
        string raise = "";
        List<Card> topCardList = new List<Card>();
        List<Card> myHandList = new List<Card>();
        List<Card> centerCardList = new List<Card>();
        private int prevTblNum = -1;
        /// <summary>
        /// The 9 is only a default; the constructor overwrites it with the cntSeat argument.
        /// </summary>
        public int CntSeat = 9;         // 개설된 좌석의 수
        private decimal autoFactor1 = 0.20m;
        private decimal autoFactor2 = 0.50m;
        /// <summary>
        /// Five rows, each holding exactly two decimal factors, so any row index used with this
        /// table must stay within 0–4.
        /// </summary>
        private decimal[][] myRankFactorArr = new decimal[][]
        {
            new decimal[] { 5.5m, 2.5m },
            new decimal[] { 5m, 3m },
            new decimal[] { 5m, 2.5m },
            new decimal[] { 6m, 2m },
            new decimal[] { 6m, 2m }
        };
        private List<TableMoney> tblMoneyList = new List<TableMoney>();
        private int prevSeat = -1;
        private string managerChatMsg = "";
        private DateTime prevDT = DateTime.Now;
        public int IsOpenSeatBuyinWin = -1;
        private int cardWidth = 58;
        private int cardHeight = 82;
        private float cardSize = 0.7f;
        private Color txtColor = Color.White;
        #endregion

        /// <summary>
        /// The order of steps matters here. rnd must exist before ControlBox receives it,
        /// TempSetPos must be set before any "+ TempSetPos" location is computed, and SetPlayerList
        /// runs last, after all controls have been added.
        /// </summary>
        public Manager(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect, int cntSeat)
            : base(dicImage, dicFont, htEffect)
        {
            HasComboBox = true;
            HasCloseWin = true;
            HasMinWin = true;
            // Created before the controls because the same Random instance is handed to ControlBox
            // further down.
            rnd = new Random();
            // On mobile, every control whose location adds TempSetPos moves 30 pixels down. The
            // header row (Align, Cascade, the size buttons, lblTitle) and btnOnLogWin use absolute
            // locations and stay where they are.
            if (MainActivity.IsMobile)
            {
                TempSetPos = new Vector2(0f, 30f);
            }
            // The field is set for later readers, but SetPlayerList at the end of the constructor
            // is passed the parameter itself.
            CntSeat = cntSeat;

            centerCtrl = new LocationControl();
            centerCtrl.Name = "centerCtrl";
            centerCtrl2 = new LocationControl();

            lblRoomNum = new Label(dicImage, dicFont, dicFont["arial11"]);
            lblRoomNum.Location = new Vector2(-210f, 0f) + TempSetPos;
            // RoomNum is read once, here, so this label shows whatever RoomNum holds at
            // construction time.
            lblRoomNum.Text = Translation.Trans("Room NO.") + RoomNum.ToString();
            lblRoomNum.FontColor = Color.White;
            lblRoomNum.BackColor = Color.Black;
            lblRoomNum.HasShadow = true;

            lBtnTotalPot = new LabelButton(dicImage, dicFont) { Font = dicFont["arial11"] };
            lBtnTotalPot.Location = new Vector2(-215f, 40f) + TempSetPos;
            // "0.###" prints at most three decimals and drops trailing zeros, so a pot of 12.5000
            // shows as "12.5" and 3 shows as "3".
            lBtnTotalPot.Text = Translation.Trans("Total Pot") + " : " + Pot.ToString("0.###");
            lBtnTotalPot.FontColor = Color.White;
            lBtnTotalPot.BackColor = Color.Black;
            lBtnTotalPot.HasShadow = true;
            // Clicking any of the money labels (pot, stake, credit, bonus, profit, manager profit)
            // calls the same Game1.SetBtcUsd handler.
            lBtnTotalPot.MouseClick += (s, e) => Game1.SetBtcUsd();

            lBtnSteak = new LabelButton(dicImage, dicFont) { Font = dicFont["arial11"] };
            lBtnSteak.Location = new Vector2(-215f, 80f) + TempSetPos;
            lBtnSteak.Text = Translation.Trans("Stake") + " : " + SbAmt + " / " + BbAmt;
            lBtnSteak.FontColor = Color.White;
            lBtnSteak.BackColor = Color.Black;
            lBtnSteak.HasShadow = true;
            lBtnSteak.MouseClick += (s, e) => Game1.SetBtcUsd();

            lBtnMyCredit = new LabelButton(dicImage, dicFont) { Font = dicFont["arial11"] };
            lBtnMyCredit.Location = new Vector2(-215f, 120f) + TempSetPos;
            lBtnMyCredit.Text = Translation.Trans("My Credit") + " : " + UserInfo.Credit.ToString("0.###");
            lBtnMyCredit.FontColor = Color.White;
            lBtnMyCredit.BackColor = Color.Black;
            lBtnMyCredit.HasShadow = true;
            lBtnMyCredit.MouseClick += (s, e) => Game1.SetBtcUsd();

            lBtnMyBonus = new LabelButton(dicImage, dicFont) { Font = dicFont["arial11"] };
            lBtnMyBonus.Location = new Vector2(-215f, 160f) + TempSetPos;
            lBtnMyBonus.Text = Translation.Trans("My Bonus") + " : " + UserInfo.Bonus.ToString("0.###");
            lBtnMyBonus.FontColor = Color.White;
            lBtnMyBonus.BackColor = Color.Black;
            lBtnMyBonus.HasShadow = true;
            lBtnMyBonus.MouseClick += (s, e) => Game1.SetBtcUsd();

            lBtnProfit = new LabelButton(dicImage, dicFont) { Font = dicFont["arial11"] };
            lBtnProfit.Location = new Vector2(-215f, 200f) + TempSetPos;
            lBtnProfit.Text = Translation.Trans("My profit") + " : " + MyRoomProfit.ToString("0.###");
            lBtnProfit.FontColor = Color.White;
            lBtnProfit.HasShadow = true;
            lBtnProfit.BackColor = Color.Black;
            lBtnProfit.MouseClick += (s, e) => Game1.SetBtcUsd();

            lBtnManagerProfit = new LabelButton(dicImage, dicFont) { Font = dicFont["arial11"] };
            lBtnManagerProfit.Location = new Vector2(-215f, 290f) + TempSetPos;
            lBtnManagerProfit.Text = Translation.Trans("Manager profit") + " : " + ManagerRoomProfit.ToString("0.###");
            lBtnManagerProfit.FontColor = Color.White;
            lBtnManagerProfit.HasShadow = true;
            lBtnManagerProfit.BackColor = Color.Black;
            // This label starts disabled, as do the title box, the Modify button, Send Bonus, the
            // pause label, the log window, Sit out, Pause, Charge and Auto. Code outside this
            // constructor has to enable them.
            lBtnManagerProfit.IsEnabled = false;
            lBtnManagerProfit.MouseClick += (s, e) => Game1.SetBtcUsd();

            txtTitle = new TextBox(dicImage, dicFont);
            txtTitle.Location = new Vector2(-210f, 310f) + TempSetPos;
            // Pressing Enter in the title box and clicking Modify take the same path, so both get
            // the same character stripping in SendRoomTitle.
            txtTitle.PressEnter += (s, e) => SendRoomTitle();
            txtTitle.IsEnabled = false;

            btnTitle = new MainButton(dicImage, dicFont);
            btnTitle.Location = new Vector2(-75f, 307f) + TempSetPos;
            btnTitle.Text = Translation.Trans("Modify");
            btnTitle.MouseClick += (s, e) => SendRoomTitle();
            btnTitle.IsEnabled = false;

            lblTitle = new Label(dicImage, dicFont, dicFont["arial16"]);
            lblTitle.Location = new Vector2(450f, 5f);
            lblTitle.Text = "Good Luck";
            lblTitle.BackColor = Color.Black;
            lblTitle.FontColor = Color.White;

            btnSendBonus = new MainButton(dicImage, dicFont);
            btnSendBonus.Location = new Vector2(-120f, 240f) + TempSetPos;
            btnSendBonus.Text = Translation.Trans("Send") + "\r\nBonus";
            btnSendBonus.MouseClick += (s, e) => OnOpenSendBonusWin(new StateEventArgs(string.Empty));
            btnSendBonus.IsEnabled = false;

            lblPauseTime = new Label(dicImage, dicFont, dicFont["arial20"]);
            lblPauseTime.Location = new Vector2(-210f, 350f) + TempSetPos;
            // Mobile drops the "Pause Time" heading. The countdown appears only when pauseTime is
            // positive, formatted as two-digit minutes and seconds: 95 seconds gives "01 : 35".
            // Minutes is the 0–59 component, so hours are not shown.
            lblPauseTime.Text = (MainActivity.IsMobile ? string.Empty : Translation.Trans("Pause Time") + "\r\n")
                + (pauseTime.TotalSeconds > 0 ? pauseTime.Minutes.ToString("00") + " : " + pauseTime.Seconds.ToString("00") : string.Empty);
            lblPauseTime.FontColor = Color.White;
            lblPauseTime.BackColor = Color.Black;
            lblPauseTime.IsEnabled = false;
            lblPauseTime.HasShadow = true;

            lblRound = new Label(dicImage, dicFont, dicFont["arial16"]);
            lblRound.Location = new Vector2(850f, 420f) + TempSetPos;
            lblRound.HasShadow = true;
            lblRound.FontColor = Color.White;
            lblRound.BackColor = Color.Black;

            lblProbability = new Label(dicImage, dicFont, dicFont["arial20"]);
            lblProbability.Location = new Vector2(850f, 450f) + TempSetPos;
            lblProbability.HasShadow = true;
            lblProbability.FontColor = Color.White;
            lblProbability.BackColor = Color.Black;

            dealer = new DealerBtnPnl(dicImage);
            dealer.Location = new Vector2(380f, 300f) + TempSetPos;
            // Location and ToLoc start out equal, so the dealer button begins at rest on its
            // target point.
            dealer.ToLoc = new Vector2(380f, 300f) + TempSetPos;

            ltWin = new LogTabWindow(dicImage, dicFont);
            ltWin.Location = new Vector2(-230f, 430f) + TempSetPos;
            ltWin.SetSaveLog += SetSaveLog;
            ltWin.IsEnabled = false;

            // The Show and Muck click handlers are passed into the panel's constructor instead of
            // being attached as events afterwards.
            smPnl = new ShowMuckPnl(dicImage, dicFont, BtnShow_MouseClick, BtnMuck_MouseClick);
            smPnl.Location = new Vector2(550f, 530f) + TempSetPos;

            btnAlign = new MainButton(dicImage, dicFont);
            btnAlign.Location = new Vector2(30f, 5f);
            btnAlign.Text = Translation.Trans("Align");
            // parentWin is read when the button is clicked, not when it is built. The lambda
            // supplies RoomNum as the int key, so the Manager windows are ordered by room number.
            btnAlign.MouseClick += (sender, e) => parentWin.AlignWindow<Manager, int>(this, w => (w as Manager).RoomNum, true);

            btnCascade = new MainButton(dicImage, dicFont);
            btnCascade.Location = new Vector2(100f, 5f);
            btnCascade.Text = Translation.Trans("Cascade");
            btnCascade.MouseClick += (sender, e) => parentWin.CascadeWindow<Manager, int>(this, w => (w as Manager).RoomNum, true);

            btnSize50 = new MainButton(dicImage, dicFont);
            btnSize50.Location = new Vector2(180f, 5f);
            btnSize50.Text = "50%";
            btnSize50.MouseClick += BtnSize50_MouseClick;

            btnSize80 = new MainButton(dicImage, dicFont);
            btnSize80.Location = new Vector2(250f, 5f);
            btnSize80.Text = "80%";
            btnSize80.MouseClick += BtnSize80_MouseClick;

            btnSize100 = new MainButton(dicImage, dicFont);
            btnSize100.Location = new Vector2(320f, 5f);
            btnSize100.Text = "100%";
            btnSize100.MouseClick += BtnSize100_MouseClick;

            btnSizeFull = new MainButton(dicImage, dicFont);
            btnSizeFull.Location = new Vector2(390f, 5f);
            btnSizeFull.Text = Translation.Trans("Full");
            btnSizeFull.MouseClick += BtnSizeFull_MouseClick;

            // startPnl, cBox and pcBox all sit at the same offset point (550, 550), so they occupy
            // one spot on the table.
            startPnl = new StartPnl(dicImage, dicFont);
            startPnl.Location = new Vector2(550f, 550f) + TempSetPos;
            startPnl.PressBtnStart += BtnStart_MouseClick;
            startPnl.PressBtnBook += BtnBook_MouseClick;
            startPnl.IsSoleEnabled = true;

            btnSelectRoom = new MainButton(dicImage, dicFont);
            btnSelectRoom.Location = new Vector2(250f, 550f) + TempSetPos;
            // Created on every platform but added to Controls only on mobile. On mobile it reuses
            // the close handler to return to the lobby.
            btnSelectRoom.Text = "Lobby";
            btnSelectRoom.MouseClick += IBtnClose_MouseClick;

            btnSitOut = new MainButton(dicImage, dicFont);
            btnSitOut.Location = new Vector2(250f, 600f) + TempSetPos;
            btnSitOut.Scale2 = new Vector2(1.2f, 1f);
            btnSitOut.Text = Translation.Trans("Sit out");
            btnSitOut.MouseClick += BtnSitOut_MouseClick;
            btnSitOut.IsEnabled = false;

            cBtnPause = new CheckButton(dicImage, dicFont);
            cBtnPause.Location = new Vector2(150f, 600f) + TempSetPos;
            cBtnPause.Text = Translation.Trans("Pause");
            cBtnPause.BackColor = Color.DarkSalmon;
            cBtnPause.FontColor = Color.White;
            cBtnPause.MouseClick += CBtnPause_MouseClick;
            cBtnPause.IsEnabled = false;

            btnBuyinCharge = new MainButton(dicImage, dicFont);
            btnBuyinCharge.Location = new Vector2(450f, 550f) + TempSetPos;
            btnBuyinCharge.Text = Translation.Trans("Charge");
            btnBuyinCharge.MouseClick += BtnbuyinChagre_MouseClick;
            btnBuyinCharge.IsEnabled = false;

            cBox = new ControlBox(dicImage, dicFont, rnd, this);
            cBox.Location = new Vector2(550f, 550f) + TempSetPos;
            cBox.IsSoleEnabled = true;

            pcBox = new PreControlBox(dicImage, dicFont);
            pcBox.Location = new Vector2(550f, 550f) + TempSetPos;
            pcBox.IsEnabled = false;
            pcBox.IsSoleEnabled = true;

            cBtnAuto = new CheckButton(dicImage, dicFont);
            cBtnAuto.Location = new Vector2(350f, 550f) + TempSetPos;
            cBtnAuto.Text = Translation.Trans("Auto");
            cBtnAuto.MouseClick += BtnAuto_MouseClick;
            cBtnAuto.IsEnabled = false;

            btnAutoSetting = new MainButton(dicImage, dicFont);
            btnAutoSetting.Location = new Vector2(350f, 600f) + TempSetPos;
            btnAutoSetting.Scale2 = new Vector2(1.2f, 1f);
            btnAutoSetting.Text = Translation.Trans("Auto setting");
            btnAutoSetting.MouseClick += BtnAutoSetting_MouseClick;
            btnAutoSetting.IsEnabled = true;

            buyinWin = new BuyinWindow(dicImage, dicFont, htEffect);
            buyinWin.Location = new Vector2(200f, 100f) + TempSetPos;
            buyinWin.IsEnabled = false;
            buyinWin.IsPopUp = true;
            // The buy-in popup and the player context menu get explicit Priorty values (0.48 and
            // 0.9); other controls keep their default.
            buyinWin.Priorty = 0.48f;

            pcm = new PlayerContextMenu(dicImage, dicFont);
            pcm.Priorty = 0.9f;
            pcm.IsEnabled = false;

            roWin = new RoomOptionWindow(dicImage, dicFont, htEffect);
            roWin.IsEnabled = false;
            roWin.SetAutoChargeRatio += RoWin_SetAutoChargeRatio;

            btnRoomOption = new MainButton(dicImage, dicFont);
            btnRoomOption.Location = new Vector2(-210f, 240f) + TempSetPos;
            btnRoomOption.Text = Translation.Trans("Room\r\nOption");
            btnRoomOption.MouseClick += BtnRoomOption_MouseClick;

            btnOnLogWin = new MainButton(dicImage, dicFont);
            btnOnLogWin.Location = new Vector2(35f, 670f);
            btnOnLogWin.Text = Translation.Trans("On Log Window");
            // The first click on a hidden, non-minimized log window only enables it. Every later
            // click flips IsMinimized. For example, hidden → shown, then shown → minimized, then
            // minimized → restored.
            btnOnLogWin.MouseClick += (s, e) =>
            {
                if (!ltWin.IsEnabled && !ltWin.IsMinimized)
                {
                    ltWin.IsEnabled = true;
                    return;
                }
                ltWin.IsMinimized = !ltWin.IsMinimized;
            };

            // Closing is handled by Manager_CloseWindow.
            CloseWindow += Manager_CloseWindow;

            Controls.Add(lblRoomNum);
            Controls.Add(lBtnTotalPot);
            Controls.Add(lBtnSteak);
            Controls.Add(lBtnMyCredit);
            Controls.Add(lBtnMyBonus);
            Controls.Add(lBtnProfit);
            Controls.Add(lblPauseTime);
            Controls.Add(lblRound);
            Controls.Add(lblProbability);
            Controls.Add(smPnl);
            Controls.Add(startPnl);
            Controls.Add(btnSitOut);
            Controls.Add(cBtnPause);
            Controls.Add(btnBuyinCharge);
            Controls.Add(cBox);
            Controls.Add(pcBox);
            Controls.Add(buyinWin);
            Controls.Add(ltWin);
            Controls.Add(dealer);
            Controls.Add(centerCtrl);
            Controls.Add(centerCtrl2);
            Controls.Add(pcm);
            Controls.Add(btnAlign);
            Controls.Add(btnCascade);
            Controls.Add(btnSize50);
            Controls.Add(btnSize80);
            Controls.Add(btnSize100);
            Controls.Add(btnSizeFull);
            Controls.Add(cBtnAuto);
            Controls.Add(btnAutoSetting);
            Controls.Add(roWin);
            Controls.Add(btnRoomOption);
            Controls.Add(btnOnLogWin);
            Controls.Add(lBtnManagerProfit);
            Controls.Add(txtTitle);
            Controls.Add(btnTitle);
            Controls.Add(lblTitle);
            Controls.Add(btnSendBonus);
            // Only on mobile is the Lobby button placed in the control list, so only there can it
            // be drawn or clicked.
            if (MainActivity.IsMobile)
            {
                Controls.Add(btnSelectRoom);
            }

            // Seat setup runs after all table controls exist and have been added.
            SetPlayerList(cntSeat);
        }

        #region Manager Clients Functions

        #region Title
        /// <summary>
        /// Removes the characters that the command format uses before building
        /// "setRoomTitle$&lt;title&gt;". "#&gt;" is removed before "#" so that the "&gt;" goes too:
        /// "a#&gt;b" becomes "ab", whereas the reverse order would leave "a&gt;b". Likewise
        /// "Hi/$you" is sent as "setRoomTitle$Hiyou".
        /// </summary>
        private void SendRoomTitle()
        {
            var sendTitle = txtTitle.Text;
            sendTitle = sendTitle.Replace("/", "");
            sendTitle = sendTitle.Replace("$", "");
            sendTitle = sendTitle.Replace("@", "");
            sendTitle = sendTitle.Replace("#>", "");
            sendTitle = sendTitle.Replace("#", "");
            sendTitle = sendTitle.Replace("_i$_", "");

            TransactionMsg("setRoomTitle$" + sendTitle, false);
        }

        /// <summary>
        /// Updates both the editable box and the header label. A non-empty managerId is prefixed in
        /// brackets, so title "Fun" with id "m1" displays as "[m1] Fun". With a null or empty id
        /// the label shows only "Fun".
        /// </summary>
        public void SetRoomTitle(string pTitle, string managerId)
        {
            txtTitle.SetTypedText(pTitle, null);
            lblTitle.Text = (!String.IsNullOrEmpty(managerId) ? ("[" + managerId + "] ") : "") + pTitle;
        }
        #endregion

        #region AutoCharge
        /// <summary>
        /// Raised by the room option window. It sends that window's current ratio, using the
        /// decimal's default string form, after "setAutoCharge$".
        /// </summary>
        void RoWin_SetAutoChargeRatio(object sender, EventArgs e)
        {
            TransactionMsg("setAutoCharge$" + roWin.AutoReChargeBuyinRatio, false);
        }

        /// <summary>
        /// Only stores the value in the option window. Nothing is sent from here, so this is the
        /// path for applying a ratio that arrived from elsewhere.
        /// </summary>
        public void SetAutoChargeRatio(decimal ratio)
        {
            roWin.AutoReChargeBuyinRatio = ratio;
        }
        #endregion

        /// <summary>
        /// Each click flips the option window between shown and hidden.
        /// </summary>
        private void BtnRoomOption_MouseClick(object sender, MouseEventArgs e)
        {
            roWin.IsEnabled = !roWin.IsEnabled;
        }

        /// <summary>
        /// Passes both image names straight to the option window's selection properties.
        /// </summary>
        public void SetTableImg(string tableImg, string bgTableImg)
        {
            roWin.SelectedTable = tableImg;
            roWin.SelectedBgImage = bgTableImg;
        }

        #region 그림 확률 표시 보이기숨기기 관련
        /// <summary>
        /// Shows or hides the round and probability labels together. Remote is told the new state
        /// with no text and a default Color.
        /// </summary>
        public void SetPnlProbabilityEnabled(bool isEnabled)
        {
            lblRound.IsEnabled = isEnabled;
            lblProbability.IsEnabled = isEnabled;
            Remote.SetLblProbability(isEnabled, null, new Color());
        }

        /// <summary>
        /// Setting the text also forces the label visible. Center is recomputed from OriginSize
        /// after the text changes, so it matches the new text's width. Remote receives the same
        /// text and color.
        /// </summary>
        public void SetTableProbability(string prob, Color fontColor)
        {
            lblProbability.IsEnabled = true;
            lblProbability.Text = prob;
            lblProbability.Center = new Vector2(lblProbability.OriginSize.X / 2, 0);
            lblProbability.FontColor = fontColor;

            Remote.SetLblProbability(true, prob, fontColor);
        }

        /// <summary>
        /// Same centering as the probability label. It does not change visibility and does not
        /// notify Remote.
        /// </summary>
        public void SetTableRound(string round)
        {
            lblRound.Text = round;
            lblRound.Center = new Vector2(lblRound.OriginSize.X / 2, 0);
        }
        #endregion       

        List<List<Card>> pairList = new List<List<Card>>();
        List<List<Card>> handList = new List<List<Card>>();

        /// <summary>
        /// Dedicated object for lock statements; being readonly, the lock target can never be
        /// swapped.
        /// </summary>
        readonly object predicateLock = new object();
        /// <summary>
        /// Starts at -1 before any result is stored.
        /// </summary>
        int setPredicatedResult = -1;

        /// <summary>
        /// The only teardown here is disabling acWin; other controls are left as they are.
        /// </summary>
        public void DisposeManager()
        {
            acWin.IsEnabled = false;
        }

        /// <summary>
        /// Each axis is scaled independently to fill the activity, so the aspect ratio can change.
        /// An activity of 1920×1080 with OriginSize 1280×720 gives a scale of 1.5×1.5. Position is
        /// then animated to the top-left corner.
        /// </summary>
        private void BtnSizeFull_MouseClick(object sender, MouseEventArgs e)
        {
            SetSizeAnimate(5, 0, new Vector2(Game1.ActivityWidth / OriginSize.X, Game1.ActivityHeight / OriginSize.Y));
            DestPos = Vector2.Zero;
            SetPosAnimate(5, 0);
        }

        private void BtnSize100_MouseClick(object sender, MouseEventArgs e)
        {
            // Nothing happens when the scale already equals FirstScale3, so repeated clicks start
            // no animation.
            if (Scale3 != new Vector2(1f, 1f) * FirstScale3)
            {
                SetSizeAnimate(5, 0, new Vector2(1f, 1f) * FirstScale3);

                // Window의 크기가 작아져서 Width보다 Pos가 커졌거나 Height보다 Pos가 커진 경우.
                if (Pos.X + OriginSize.X * destScale.X > Game1.ActivityWidth || Pos.Y + OriginSize.Y * destScale.Y > Game1.ActivityHeight)
                {
                    // A null marks an axis that does not overflow. That axis falls back to the
                    // current Pos, so only the overflowing edge is moved.
                    float? resultX = null, resultY = null;

                    if (Pos.X + OriginSize.X * destScale.X > Game1.ActivityWidth)
                    {
                        // Puts the right edge on the activity width. With Pos.X 900, OriginSize.X
                        // 1280 and destScale.X 0.8, the right edge is 1924 > 1920, so X becomes
                        // 1920 − 1024 = 896.
                        resultX = Game1.ActivityWidth - OriginSize.X * destScale.X;
                    }
                    if (Pos.Y + OriginSize.Y * destScale.Y > Game1.ActivityHeight)
                    {
                        resultY = Game1.ActivityHeight - OriginSize.Y * destScale.Y;
                    }

                    // Y is kept when only X overflows, and the reverse; the position animation
                    // starts only inside the overflow branch.
                    DestPos = new Vector2(resultX ?? Pos.X, resultY ?? Pos.Y);
                    SetPosAnimate(5, 0);
                }
            }
        }

        private void BtnSize80_MouseClick(object sender, MouseEventArgs e)
        {
            // The target is 80% of FirstScale3. The check compares against that product, so the
            // button does nothing when the window is already at 80%.
            if (Scale3 != new Vector2(1f, 1f) * 0.8f * FirstScale3)
            {
                SetSizeAnimate(5, 0, new Vector2(0.8f, 0.8f) * FirstScale3);

                // Window의 크기가 작아져서 Width보다 Pos가 커졌거나 Height보다 Pos가 커진 경우.
                if (Pos.X + OriginSize.X * destScale.X > Game1.ActivityWidth || Pos.Y + OriginSize.Y * destScale.Y > Game1.ActivityHeight)
                {
                    float? resultX = null, resultY = null;

                    if (Pos.X + OriginSize.X * destScale.X > Game1.ActivityWidth)
                    {
                        // If the scaled width exceeds the activity width, this result is negative
                        // and the left edge moves past zero.
                        resultX = Game1.ActivityWidth - OriginSize.X * destScale.X;
                    }
                    if (Pos.Y + OriginSize.Y * destScale.Y > Game1.ActivityHeight)
                    {
                        resultY = Game1.ActivityHeight - OriginSize.Y * destScale.Y;
                    }

                    // Position is animated with the same arguments (5, 0) as the size change, so
                    // the two animations start together.
                    DestPos = new Vector2(resultX ?? Pos.X, resultY ?? Pos.Y);
                    SetPosAnimate(5, 0);
                }
            }
        }
        #endregion
    }
}
