/*
 * Shows one poker table, run by a Manager, as a small remote window, and sends the player's
 * actions back to that manager. The constructor links the manager and this window to each other
 * and builds every label, button and sub-panel inside a single container panel. The manager, or
 * other callers, push table state in through property setters and Update/Set methods, and each of
 * these rewrites the matching label or card immediately. Button handlers send "$"-ended command
 * strings through the manager's TransactionMsg. Each frame, Update sets the move and resize flags
 * from what the mouse is over and advances the blink and winner animations. Draw then paints the
 * frame, the turn-timer bar and the blink and winner overlays.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Holdem.Controls;

namespace Holdem.UI
{
    /// <summary>
    /// Each instance is bound to exactly one Manager, given in the constructor, and registers
    /// itself as that manager's Remote.
    /// </summary>
    class RemoteWindow : Window
    {
        /// <summary>
        /// Backing field for IsAutoRoom; its setter also shows or hides the AUTO label.
        /// </summary>
        bool isAutoRoom;
        public bool IsAutoRoom
        {
            get { return isAutoRoom; }
            set
            {
                isAutoRoom = value;
                // The AUTO label is shown while the room is automatic and hidden again after.
                lblAuto.IsEnabled = value;
            }
        }

        /// <summary>
        /// Assigned once in the constructor, and never null after construction if a manager was
        /// passed in, since the constructor uses it at once.
        /// </summary>
        readonly Manager linkedManager;
        public Manager LinkedManager
        {
            get { return linkedManager; }
        }

        /// <summary>
        /// Copied from the manager at construction, when it is also written into lblRoomNum;
        /// setting it later does not change the label.
        /// </summary>
        public int RoomNum { get; set; }

        public decimal MyRoomProfit { get; set; }

        decimal buyin;
        public decimal Buyin
        {
            get { return buyin; }
            set
            {
                buyin = value;

                // In USD mode the credit amount is converted as Buyin * UsdCredit, with two
                // decimals above 10 and four otherwise: 0.5 credits at a rate of 3 shows 1.5, and
                // 25.678 shows 25.68. A nonzero BonusBuyin adds a second line " / bonus". Without
                // USD mode the raw credits are shown with up to three decimals.
                if (Game1.IsUsdMode) lblBuyin.Text = (BonusBuyin == 0) ? UserInfo.CapitalSymbol + (Buyin * Game1.UsdCredit).ToString((Buyin * Game1.UsdCredit > 10) ? "0.##" : "0.####") : UserInfo.CapitalSymbol + (Buyin * Game1.UsdCredit).ToString((Buyin * Game1.UsdCredit > 10) ? "0.##" : "0.####") + "\r\n / " + UserInfo.CapitalSymbol + (BonusBuyin * Game1.UsdCredit).ToString((BonusBuyin * Game1.UsdCredit > 10) ? "0.##" : "0.####");
                else lblBuyin.Text = (BonusBuyin == 0) ? Buyin.ToString("0.###") : Buyin.ToString("0.###") + "\r\n / " + BonusBuyin.ToString("0.###");
            }
        }
        decimal bonusBuyin;
        public decimal BonusBuyin
        {
            get { return bonusBuyin; }
            set
            {
                // This rebuilds the same text as the Buyin setter and reads both fields, so Buyin
                // and BonusBuyin can be set in either order.
                bonusBuyin = value;

                if (Game1.IsUsdMode) lblBuyin.Text = (BonusBuyin == 0) ? UserInfo.CapitalSymbol + (Buyin * Game1.UsdCredit).ToString((Buyin * Game1.UsdCredit > 10) ? "0.##" : "0.####") : UserInfo.CapitalSymbol + (Buyin * Game1.UsdCredit).ToString((Buyin * Game1.UsdCredit > 10) ? "0.##" : "0.####") + "\r\n / " + UserInfo.CapitalSymbol + (BonusBuyin * Game1.UsdCredit).ToString((BonusBuyin * Game1.UsdCredit > 10) ? "0.##" : "0.####");
                else lblBuyin.Text = (BonusBuyin == 0) ? Buyin.ToString("0.###") : Buyin.ToString("0.###") + "\r\n / " + BonusBuyin.ToString("0.###");
            }
        }
        /// <summary>
        /// The charge and show buttons are private; callers enable them through SetBtnBuyinCharge
        /// and SetBtnShow, and each disables itself again when clicked.
        /// </summary>
        readonly MainButton btnBuyinCharge;
        readonly MainButton btnShow;
        readonly CheckButton cBtnPause;
        readonly MainButton btnSitOut;
        readonly MainButton btnSelectRoom;

        readonly CheckButton cBtnAuto;
        readonly MainButton btnAutoSetting;
        readonly MainButton btnMainWindow;
        readonly StartPnl startPnl;

        public MainButton BtnSitOut
        {
            get { return btnSitOut; }
        }
        public MainButton BtnSelectRoom
        {
            get { return btnSelectRoom; }
        }
        public CheckButton CBtnPause
        {
            get { return cBtnPause; }
        }
        public CheckButton CBtnAuto
        {
            get { return cBtnAuto; }
        }
        public MainButton BtnAutoSetting
        {
            get { return btnAutoSetting; }
        }
        public MainButton BtnMainWindow
        {
            get { return btnMainWindow; }
        }

        /// <summary>
        /// The icon that toggles between zoomed-in and principal scale; IsZoomIn chooses which
        /// frame of its sprite is drawn.
        /// </summary>
        readonly ImageButton iBtnZoom;
        public bool IsZoomIn
        {
            get { return isZoomIn; }
            set
            {
                isZoomIn = value;
                // The guard skips the icon update if IsZoomIn is set while iBtnZoom is still
                // unassigned.
                if (iBtnZoom != null)
                {
                    // Picks the 50x40 frame at x 50 when zoomed in and at x 0 otherwise, within
                    // the "maxMinIcon" texture.
                    iBtnZoom.SrcRect = new Rectangle(isZoomIn ? 50 : 0, 0, 50, 40);
                }
            }
        }
        bool isZoomIn;

        readonly Label lblMyRank;
        public string Rank
        {
            get { return rank; }
            set
            {
                rank = value;
                // Suit tokens [0] to [3] become suit symbols before display, so "A[1] K[3]" shows
                // as "A◆ K♤"; the getter returns the replaced text.
                rank = rank.Replace("[0]", "♧");
                rank = rank.Replace("[1]", "◆");
                rank = rank.Replace("[2]", "❤");
                rank = rank.Replace("[3]", "♤");
                lblMyRank.Text = rank;
            }
        }
        string rank = "";

        readonly Label lblBuyin;
        readonly Label lblProbability;
        readonly Label lblProfit;
        readonly Label lblPauseTime;

        public bool IsPause
        {
            get { return isPause; }
            set 
            { 
                // One flag drives both the countdown label's visibility and the pause check
                // button's state, so the two stay in step.
                isPause = value;
                lblPauseTime.IsEnabled = value;
                CBtnPause.IsChecked = value;
            }
        }
        bool isPause;
        public TimeSpan PauseTime
        {
            get { return pauseTime; }
            set
            {
                pauseTime = value;
                // Shows minutes and seconds as "MM : SS", so 90 seconds shows as "01 : 30"; zero
                // or negative time shows nothing.
                lblPauseTime.Text = (pauseTime.TotalSeconds > 0) ? pauseTime.Minutes.ToString("00") + " : " + pauseTime.Seconds.ToString("00") : string.Empty;
            }
        }
        TimeSpan pauseTime;
        /// <summary>
        /// These three arrays hold one label per seat, sized by the manager's CntSeat. Every
        /// seat-indexed method below expects seat to lie in 0..CntSeat-1.
        /// </summary>
        readonly Label[] lblSeatArr;
        readonly Label[] lblStateArr;
        readonly Label[] lblBetOfBuyin;

        readonly Panel remoteControlContainerPnl;
        readonly Label lblRoomNum;
        readonly Label lblAuto;
        readonly Label lblPot;
        readonly Label lblSteak;

        readonly ControlBox cBox;
        readonly PreControlBox pcBox;

        /// <summary>
        /// The turn-timer state. timeOfTurn counts up toward waitTime, and processRate, between 0
        /// and 1, is the width fraction of the green bar drawn in Draw.
        /// </summary>
        bool isStartTimer;
        int timeOfTurn;
        bool isBlink;
        bool isOnLight;
        int timeOfBlink;
        int time;
        int winnerX;
        public bool IsStartTimer 
        { 
            get { return isStartTimer; }
            set
            {
                // Both starting and stopping the timer clear the elapsed time and the bar width,
                // so a new turn never inherits the previous progress.
                isStartTimer = value;
                timeOfTurn = 0;
                processRate = 0;
            }
        }
        public int TimeOfTurn
        {
            get { return timeOfTurn; }
            set 
            {
                // Writes are ignored while the timer is stopped.
                if (IsStartTimer)
                {
                    timeOfTurn = value;
                    // Once the elapsed time passes waitTime, the timer stops and resets through
                    // IsStartTimer.
                    if (timeOfTurn > waitTime)
                    {
                        timeOfTurn = 0;
                        IsStartTimer = false;
                    }
                    else
                    {
                        // waitTime can be shorter than originWaitTime when a turn is joined
                        // partway, so the bar starts partly filled. For example, with
                        // originWaitTime 30, waitTime 20 and timeOfTurn 5, the rate is (5 + 30 -
                        // 20) / 30 = 0.5.
                        processRate = (float)(timeOfTurn + originWaitTime - waitTime) / (float)originWaitTime;
                    }
                }
            }
        }

        /// <summary>
        /// The wall-clock gap between the last two enabled Update calls.
        /// </summary>
        TimeSpan intv;
        public bool IsBlink
        {
            get { return isBlink; }
            set 
            {
                // Blinking starts with the light on and a zeroed interval, so the first toggle
                // comes about 500 ms later.
                isBlink = value;
                isOnLight = value;
                timeOfBlink = 0;
            }
        }
        /// <summary>
        /// While true, Update steps winnerX and Draw shows the animated winner sprite.
        /// </summary>
        public bool IsWinner { get; set; }
        int originWaitTime;
        int waitTime;
        float processRate;

        /// <summary>
        /// Step sizes for card layout: each card sits 42 px right of the previous one, and hand
        /// cards sit one card height (59) below the center cards.
        /// </summary>
        readonly int cardWidth = 42;
        readonly int cardHeight = 59;
        List<Card> handList = new List<Card>();
        List<Card> centerCardList = new List<Card>();

        /// <summary>
        /// Starts at construction, so the first enabled Update measures the gap from then.
        /// </summary>
        DateTime prevDT = DateTime.Now;
        public RemoteWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Manager manager)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;


            linkedManager = manager;
            // Two-way link: the manager reaches this window through Remote, and this window
            // reaches the manager through linkedManager.
            linkedManager.Remote = this;

            lblRoomNum = new Label(dicImage, dicFont);
            lblRoomNum.Location = new Vector2(5, 0);
            lblRoomNum.FontColor = Color.White;

            RoomNum = linkedManager.RoomNum;
            lblRoomNum.Text = RoomNum.ToString("0");

            lblAuto = new Label(dicImage, dicFont);
            lblAuto.Location = new Vector2(50, 0);
            lblAuto.FontColor = Color.Tomato;
            lblAuto.HasShadow = true;
            lblAuto.FontSize = 0.9f;
            // Hidden until IsAutoRoom is set to true.
            lblAuto.Text = "AUTO\r\n" + Translation.Trans("Room").ToUpper();
            lblAuto.IsEnabled = false;
            lblMyRank = new Label(dicImage, dicFont);
            lblMyRank.Location = new Vector2(5, 70);
            lblMyRank.FontColor = Color.Yellow;
            lblMyRank.BackColor = Color.Black;
            lblMyRank.Text = "";
            lblMyRank.HasShadow = true;
            lblMyRank.Priorty = 0.4f;

            lblProbability = new Label(dicImage, dicFont);
            lblProbability.Location = new Vector2(120, 88);
            lblProbability.FontColor = Color.White;
            lblProbability.HasShadow = true;
            lblProbability.BackColor = Color.Black;

            lblProfit = new Label(dicImage, dicFont);
            lblProfit.Location = new Vector2(120, 130);
            lblProfit.Text = "0";
            lblProfit.FontColor = Color.White;
            lblProfit.HasShadow = true;
            lblProfit.BackColor = Color.Black;

            lblBuyin = new Label(dicImage, dicFont);
            lblBuyin.Location = new Vector2(120, 102);
            lblBuyin.FontColor = Color.White;
            lblBuyin.HasShadow = true;

            // Uses the larger arial20 font and stays hidden until IsPause is true. Its initial
            // text is empty because pauseTime is still zero.
            lblPauseTime = new Label(dicImage, dicFont, dicFont["arial20"]);
            lblPauseTime.Location = new Vector2(460, 115);
            lblPauseTime.Text = (pauseTime.TotalSeconds > 0) ? pauseTime.Minutes.ToString("00") + " : " + pauseTime.Seconds.ToString("00") : string.Empty;
            lblPauseTime.FontColor = Color.White;
            lblPauseTime.BackColor = Color.Black;
            lblPauseTime.IsEnabled = false;
            lblPauseTime.HasShadow = true;
            lblPauseTime.Priorty = 0.3f;
            // Seat rows are 14 px apart starting at y 20, so seat index 3 sits at y 62. The seat
            // number, bet ratio and state columns sit at x 235, 260 and 295.
            lblSeatArr = new Label[manager.CntSeat];
            for (int i = 0; i < lblSeatArr.Length; i++)
            {
                lblSeatArr[i] = new Label(dicImage, dicFont, dicFont["arial10"]);
                lblSeatArr[i].Location = new Vector2(235, i * 14 + 20);
                lblSeatArr[i].Text = (i + 1).ToString();
                lblSeatArr[i].FontColor = Color.White;
            }

            lblBetOfBuyin = new Label[manager.CntSeat];
            for (int i = 0; i < lblBetOfBuyin.Length; i++)
            {
                lblBetOfBuyin[i] = new Label(dicImage, dicFont);
                lblBetOfBuyin[i].Location = new Vector2(260, i * 14 + 20);
                lblBetOfBuyin[i].Text = " %";
                lblBetOfBuyin[i].FontColor = Color.White;
            }

            lblStateArr = new Label[manager.CntSeat];
            for (int i = 0; i < lblStateArr.Length; i++)
            {
                lblStateArr[i] = new Label(dicImage, dicFont, dicFont["arial10"]);
                lblStateArr[i].Location = new Vector2(295, i * 14 + 20);
                lblStateArr[i].Text = "-";
                lblStateArr[i].FontColor = Color.White;
            }

            lblPot = new Label(dicImage, dicFont);
            lblPot.Location = new Vector2(455, 25);
            lblPot.FontColor = Color.White;
            lblPot.Text = "Pot : 0";

            lblSteak = new Label(dicImage, dicFont);
            lblSteak.Location = new Vector2(100, 5);
            lblSteak.FontColor = Color.White;
            lblSteak.Text = Translation.Trans("Stake") + " : " + 0 + " / " + 0;

            // The control box, pre-control box and start panel share one location at (455, 55),
            // and each is linked to the manager's counterpart of the same kind.
            cBox = new ControlBox(dicImage, dicFont, null, linkedManager);
            cBox.Location = new Vector2(455, 55);
            cBox.IsSoleEnabled = true;
            cBox.LinkedCBox = linkedManager.CBox;

            pcBox = new PreControlBox(dicImage, dicFont);
            pcBox.Location = new Vector2(455, 55);
            pcBox.IsSoleEnabled = true;
            pcBox.LinkedPreCBox = linkedManager.PcBox;

            startPnl = new StartPnl(dicImage, dicFont);
            startPnl.Location = new Vector2(455, 55);
            // Start sends a participate command and Book sends a book command, both through the
            // handlers below.
            startPnl.PressBtnStart += BtnStart_MouseClick;
            startPnl.PressBtnBook += BtnBook_MouseClick;
            startPnl.IsSoleEnabled = true;
            startPnl.LinkedSPnl = linkedManager.SPnl;

            //buttons

            iBtnZoom = new ImageButton(dicImage, "maxMinIcon", new Rectangle(0, 0, 50, 40));
            iBtnZoom.Location = new Vector2(675, 0);
            iBtnZoom.Scale2 = new Vector2(0.5f, 0.5f);
            iBtnZoom.MouseClick += IBtnZoom_MouseClick;

            btnSitOut = new MainButton(dicImage, dicFont);
            btnSitOut.Location = new Vector2(370, 0);
            btnSitOut.Scale2 = new Vector2(0.9f, 0.6f);
            btnSitOut.FontScale = new Vector2(0.7f, 0.7f);
            btnSitOut.Text = Translation.Trans("Sit out");
            btnSitOut.MouseClick += BtnSitOut_MouseClick;
            btnSitOut.IsEnabled = false;
            btnSelectRoom = new MainButton(dicImage, dicFont);
            btnSelectRoom.Location = new Vector2(440, 0);
            btnSelectRoom.Scale2 = new Vector2(0.9f, 0.6f);
            btnSelectRoom.FontScale = new Vector2(0.7f, 0.7f);
            btnSelectRoom.Text = Translation.Trans("Lobby");
            // Lobby is handled by the manager's own close handler, not by this window.
            btnSelectRoom.MouseClick += LinkedManager.IBtnClose_MouseClick;
            btnSelectRoom.IsEnabled = true;
            cBtnPause = new CheckButton(dicImage, dicFont);
            cBtnPause.Location = new Vector2(300, 0);
            cBtnPause.Scale2 = new Vector2(0.8f, 0.6f);
            cBtnPause.FontScale = new Vector2(0.5f, 0.5f);
            cBtnPause.Text = Translation.Trans("Pause");
            cBtnPause.BackColor = Color.DarkSalmon;
            cBtnPause.FontColor = Color.White;
            cBtnPause.MouseClick += CBtnPause_MouseClick;
            cBtnPause.IsEnabled = false;
            cBtnAuto = new CheckButton(dicImage, dicFont);
            cBtnAuto.Location = new Vector2(515, 0);
            cBtnAuto.Scale2 = new Vector2(0.8f, 0.6f);
            cBtnAuto.FontScale = new Vector2(0.5f, 0.5f);
            cBtnAuto.Text = Translation.Trans("Auto");
            cBtnAuto.MouseClick += BtnAuto_MouseClick;
            // The lambda reads remoteControlContainerPnl when Checked fires, so the panel must
            // exist by then; it is assigned further down in this constructor. Checked turns the
            // panel blue, and unchecked restores the same dim-gray colors set at the end of the
            // constructor.
            cBtnAuto.Checked += () =>
            {
                if (cBtnAuto.IsChecked)
                {
                    remoteControlContainerPnl.BackColor = new Color(40, 80, 120);
                    remoteControlContainerPnl.DefaultBackColor = new Color(40, 80, 120);
                    remoteControlContainerPnl.OnCursorBackColor = new Color(50, 80, 120);
                }
                else
                {
                    remoteControlContainerPnl.BackColor = Color.DimGray;
                    remoteControlContainerPnl.DefaultBackColor = Color.DimGray;
                    remoteControlContainerPnl.OnCursorBackColor = new Color(115, 105, 105);
                }
            };
            // The pause, auto, auto-setting, main, charge, show and sit-out buttons all start
            // disabled; only Lobby starts enabled.
            cBtnAuto.IsEnabled = false;
            btnAutoSetting = new MainButton(dicImage, dicFont);
            btnAutoSetting.Location = new Vector2(580, 0);
            btnAutoSetting.Scale2 = new Vector2(0.9f, 0.6f);
            btnAutoSetting.FontScale = new Vector2(0.7f, 0.7f);
            btnAutoSetting.Text = Translation.Trans("Auto setting");
            btnAutoSetting.MouseClick += BtnAutoSetting_MouseClick;
            btnAutoSetting.IsEnabled = false;
            btnMainWindow = new MainButton(dicImage, dicFont);
            btnMainWindow.Location = new Vector2(645, 25);
            btnMainWindow.Scale2 = new Vector2(0.7f, 0.6f);
            btnMainWindow.FontScale = new Vector2(0.7f, 0.7f);
            btnMainWindow.Text = Translation.Trans("Main");
            // Shows the manager window, animates it to the origin and brings it to the front of
            // the window order.
            btnMainWindow.MouseClick += (object sender, MouseEventArgs e) =>
            {
                linkedManager.IsEnabled = true;
                linkedManager.SetPosAnimate(Vector2.Zero);
                linkedManager.SortWindow(linkedManager);
            };
            btnMainWindow.IsEnabled = false;
            btnBuyinCharge = new MainButton(dicImage, dicFont);
            btnBuyinCharge.Location = new Vector2(460, 70);
            btnBuyinCharge.Text = Translation.Trans("Charge");
            btnBuyinCharge.IsEnabled = false;
            // Sends the charge request, turns off the manager's own charge button and disables
            // this one, so a second click cannot repeat the request.
            btnBuyinCharge.MouseClick += (object s, MouseEventArgs e) =>
            {
                linkedManager.TransactionMsg("buyinCharge$", false);
                LinkedManager.SetBtnChargeByRemote(false);
                btnBuyinCharge.IsEnabled = false;                
            };
            btnShow = new MainButton(dicImage, dicFont);
            btnShow.Location = new Vector2(580, 70);
            btnShow.Text = Translation.Trans("Show\r\nCard");
            btnShow.IsEnabled = false;
            // Sends the show request, then hides the manager's show/muck panel and disables this
            // button, the same way the charge button does.
            btnShow.MouseClick += (object s, MouseEventArgs e) =>
            {
                linkedManager.TransactionMsg("showFold$", false);
                LinkedManager.SetShowMuckPnlByRemote(false);
                btnShow.IsEnabled = false;               
            };
            // Every control above lives in this one panel, and Update inspects its Controls for
            // mouse hover.
            remoteControlContainerPnl = new Panel(dicImage, dicFont);
            remoteControlContainerPnl.Name = "remoteEntryContainerPnl";
            remoteControlContainerPnl.Controls.Add(lblRoomNum);
            remoteControlContainerPnl.Controls.Add(lblAuto);
            remoteControlContainerPnl.Controls.Add(lblPot);
            remoteControlContainerPnl.Controls.Add(lblSteak);
            remoteControlContainerPnl.Controls.Add(lblMyRank);
            remoteControlContainerPnl.Controls.Add(lblBuyin);
            remoteControlContainerPnl.Controls.Add(lblProbability);
            remoteControlContainerPnl.Controls.Add(lblProfit);
            remoteControlContainerPnl.Controls.Add(lblPauseTime);
            remoteControlContainerPnl.Controls.Add(cBox);
            remoteControlContainerPnl.Controls.Add(pcBox);
            remoteControlContainerPnl.Controls.Add(startPnl);
            remoteControlContainerPnl.Controls.AddRange(lblSeatArr);
            remoteControlContainerPnl.Controls.AddRange(lblStateArr);
            remoteControlContainerPnl.Controls.AddRange(lblBetOfBuyin);
            remoteControlContainerPnl.Controls.Add(iBtnZoom);
            remoteControlContainerPnl.Controls.Add(btnSitOut);
            remoteControlContainerPnl.Controls.Add(cBtnPause);
            remoteControlContainerPnl.Controls.Add(cBtnAuto);
            remoteControlContainerPnl.Controls.Add(btnAutoSetting);
            remoteControlContainerPnl.Controls.Add(btnMainWindow);
            remoteControlContainerPnl.Controls.Add(btnBuyinCharge);
            remoteControlContainerPnl.Controls.Add(btnShow);
            remoteControlContainerPnl.Controls.Add(btnSelectRoom);

            remoteControlContainerPnl.BackColor = Color.DimGray;
            remoteControlContainerPnl.DefaultBackColor = Color.DimGray;
            remoteControlContainerPnl.OnCursorBackColor = new Color(115, 105, 105);
            this.Controls.Add(remoteControlContainerPnl);

            // On alignment only the zoom flag and icon reset to zoomed-out; no resize animation
            // runs.
            AlignWindows += RemoteWindow_AlignWindows;
            Dispose += RemoteWindow_Dispose;
        }

        private void RemoteWindow_Dispose(object sender, EventArgs e)
        {
            // Fresh empty lists replace the card lists; the old cards are not passed to
            // RemoveControl here.
            handList = new List<Card>();
            centerCardList = new List<Card>();
        }

        private void BtnAutoSetting_MouseClick(object sender, MouseEventArgs e)
        {
            // Toggles the manager's auto-setting window, then marks it active and sorts it forward
            // whether it was just shown or hidden.
            linkedManager.AcWin.IsEnabled = !linkedManager.AcWin.IsEnabled;
            linkedManager.AcWin.IsActive = true;
            linkedManager.AcWin.SortWindow(linkedManager.AcWin);
        }

        private void BtnAuto_MouseClick(object sender, MouseEventArgs e)
        {
            // Only flips the manager's auto flag; the panel colors change through cBtnAuto's
            // Checked handler.
            linkedManager.IsAuto = !linkedManager.IsAuto;
        }

        private void CBtnPause_MouseClick(object sender, MouseEventArgs e)
        {
            CheckButton cBtn = sender as CheckButton;
            // The check state after the click decides the message: checked sends pause$ and
            // unchecked sends cancelPause$.
            if (cBtn.IsChecked)
            {
                LinkedManager.TransactionMsg("pause$", true);
            }
            else
            {
                LinkedManager.TransactionMsg("cancelPause$", true);
            }
        }
        /// <summary>
        /// 나가기
        /// </summary>
        public void BtnSitOut_MouseClick(object sender, MouseEventArgs e)
        {
            // The auto-setting window is hidden before the sit-out request is sent.
            LinkedManager.AcWin.IsEnabled = false;
            LinkedManager.TransactionMsg("sitOut$", true);
        }

        private void BtnStart_MouseClick(object sender, MouseEventArgs e)
        {
            // Asks to join with both trailing participate fields set to -1.
            LinkedManager.TransactionMsg("participate$" + -1 + "$" + -1, true);
        }

        private void BtnBook_MouseClick(object sender, MouseEventArgs e)
        {
            LinkedManager.TransactionMsg("book$", true);
        }
        private void RemoteWindow_AlignWindows(object sender, EventArgs e)
        {
            // Raised through AlignWindows.
            IsZoomIn = false;
        }

        /// <summary>
        /// max, min
        /// </summary>
        private void IBtnZoom_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks during a running size animation are ignored, so zoom state and target scale
            // cannot change mid-animation.
            if (!isShowSizeAni)
            {
                IsZoomIn = !IsZoomIn;
                if (IsZoomIn)
                {
                    // Called only when zooming in, before destScale is chosen; zooming out
                    // animates back to principalScale3.
                    SetPrincipalWindowScale3();
                }
                destScale = IsZoomIn ? new Vector2(1f, 1f) : principalScale3;
                SetSizeAnimate();
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Set after base.LoadContent; only the room number uses the larger arial20 font.
            lblRoomNum.Font = dicFont["arial20"];

            // The window takes its size from the container panel, 700 x 150.
            remoteControlContainerPnl.Size = new Vector2(700, 150);
            Size = remoteControlContainerPnl.Size;
        }

        public void SetBtnBuyinCharge(bool isEnabled)
        {
            btnBuyinCharge.IsEnabled = isEnabled;
        }

        public void SetBtnShow(bool isEnabled)
        {
            btnShow.IsEnabled = isEnabled;
        }

        public void UpdateSteak(decimal sbAmt, decimal bbAmt)
        {
            // Both blinds are converted by UsdCredit and shown with up to three decimals. In USD
            // mode only the small blind carries the currency symbol, so 0.5 and 1 at a rate of 2
            // show as "Stake : symbol1 / 2".
            if (Game1.IsUsdMode) lblSteak.Text = Translation.Trans("Stake") + " : " + UserInfo.CapitalSymbol + (sbAmt * Game1.UsdCredit).ToString("0.###") + " / " + (bbAmt * Game1.UsdCredit).ToString("0.###");
            else lblSteak.Text = Translation.Trans("Stake") + " : " + sbAmt.ToString("0.###") + " / " + bbAmt.ToString("0.###");            
        }

        public void UpdatePot(decimal pot)
        {
            // The pot is converted and formatted the same way as the small blind in UpdateSteak.
            if (Game1.IsUsdMode) lblPot.Text = Translation.Trans("Pot") + " : " + UserInfo.CapitalSymbol + (pot * Game1.UsdCredit).ToString("0.###");
            else lblPot.Text = Translation.Trans("Pot") + " : " + pot.ToString("0.###");
        }

        public void UpdateBetOfBuyin(int seat, decimal ratio)
        {
            // The font goes back to white, undoing the red set by UpdateWinner. A ratio of 0.256
            // shows as "26%".
            lblBetOfBuyin[seat].FontColor = Color.White;
            lblBetOfBuyin[seat].Text = (ratio * 100).ToString("0") + "%";
        }

        public void UpdateDealer(int seat)
        {
            // At most one seat gets the " D" dealer suffix; every other seat gets its plain number
            // back. A seat outside the array range clears the marker from all seats.
            for (int i = 0; i < lblSeatArr.Length; i++)
            {
                if (i == seat)
                {
                    lblSeatArr[i].Text = (i + 1) + " D";
                }
                else
                {
                    lblSeatArr[i].Text = (i + 1).ToString();
                }
            }
        }

        public void SetMySeat(int seat, bool isMySeat)
        {
            // The local player's seat number is drawn red and the others white.
            lblSeatArr[seat].FontColor = isMySeat ? Color.Red : Color.White;
        }

        public void UpdateState(int seat, string state, Color backColor)
        {
            lblStateArr[seat].Text = state;
            lblStateArr[seat].BackColor = backColor;
        }

        public void UpdateWinner(int seat, string state)
        {
            // Replaces the seat's bet ratio with a red "Win" and paints its state cell dark green;
            // the next UpdateBetOfBuyin for that seat restores white.
            lblBetOfBuyin[seat].Text = Translation.Trans("Win");
            lblBetOfBuyin[seat].FontColor = Color.Red;
            UpdateState(seat, state, Color.DarkGreen);
        }

        public void ClearAllBetState()
        {
            // Clears only the state column, giving each cell empty text and a fully transparent
            // background; bet ratios and seat numbers stay as they are.
            foreach (var lblBetState in lblStateArr)
            {
                lblBetState.Text = string.Empty;
                lblBetState.BackColor = new Color(0, 0, 0, 0);
            }
        }

        public void SetHand(int kind, int num, bool isShowAni)
        {
            // Each new card is appended at the next slot, so the third hand card (index 2) lands
            // at x = 5 + 42 * 2 = 89 and y = 27 + 59 = 86.
            Card card = new Card(dicImage) { IsDestination = true, IsShowAni = isShowAni, IsShowBack = false };
            card.SetCard(kind, num);
            card.Scale2 = new Vector2(0.5f, 0.5f);
            card.Order = handList.Count;
            card.Location = new Vector2(5 + cardWidth * handList.Count, 27 + cardHeight);
            card.Priorty = 0.3f;
            handList.Add(card);
            AddControl(card);
        }

        public void SetCenterCard(int kind, int num, bool isShowAni)
        {
            Card card = new Card(dicImage) { IsDestination = true, IsShowAni = isShowAni, IsShowBack = false };
            card.SetCard(kind, num);
            card.Scale2 = new Vector2(0.5f, 0.5f);
            card.Order = centerCardList.Count;
            // Center cards use the same horizontal step as hand cards, in the row at y 27 above
            // the hand.
            card.Location = new Vector2(5 + cardWidth * centerCardList.Count, 27);
            card.Priorty = 0.3f;
            centerCardList.Add(card);
            AddControl(card);
        }

        public void SetProfit(decimal myRoomProfit)
        {
            MyRoomProfit = myRoomProfit;
            string prf = string.Empty;
            // The magnitude is formatted with up to three decimals and the sign is added below, so
            // -1.2345 shows as "- 1.235" in red.
            if (Game1.IsUsdMode) prf = UserInfo.CapitalSymbol + Math.Abs(myRoomProfit * Game1.UsdCredit).ToString("0.###");
            else prf = Math.Abs(myRoomProfit).ToString("0.###");
            // Positive profit shows yellow with "+ ", negative shows red with "- ", and zero shows
            // plain white.
            if (myRoomProfit > 0)
            {
                lblProfit.Text = "+ " + prf;
                lblProfit.FontColor = Color.Yellow;
            }
            else if (myRoomProfit < 0)
            {
                lblProfit.Text = "- " + prf;
                lblProfit.FontColor = Color.Red;
            }
            else
            {
                lblProfit.Text = prf;
                lblProfit.FontColor = Color.White;
            }
        }

        public void IniCenterCardList()
        {
            // Each card is removed from the window before the list is replaced, so no old card
            // stays drawn.
            centerCardList.ForEach((c) =>
            {
                RemoveControl(c);
            });
            centerCardList = new List<Card>();
        }

        public void IniHandList()
        {
            handList.ForEach((h) =>
            {
                RemoveControl(h);
            });
            handList = new List<Card>();
            // The rank text belongs to the hand, so it is cleared along with the hand cards.
            Rank = "";
        }

        /// <summary>
        /// 1개의 핸드가 끝나고 '초기 상태로 돌아가기 위한 작업'
        /// </summary>
        public void Reset()
        {
            // Setting Buyin and BonusBuyin to 0 makes their setters write "0" into lblBuyin, so
            // the label must be emptied after them, not before.
            Buyin = 0;
            BonusBuyin = 0;
            lblBuyin.Text = string.Empty;
            IsStartTimer = false;
        }

        public void SetLblProbability(bool isEnabled, string text = null, Color fontColor = new Color())
        {
            // A null text toggles visibility only and keeps the current text and color.
            lblProbability.IsEnabled = isEnabled;
            // fontColor defaults to new Color(), whose four channels are all zero, so callers that
            // pass text should also pass a color.
            if (text != null)
            {
                lblProbability.Text = text;
                lblProbability.FontColor = fontColor;
            }
        }

        public void SetTimer(int waitTime, int originTime)
        {
            // Setting IsStartTimer first clears the previous progress; the wait times stored next
            // are read later by the TimeOfTurn setter.
            IsStartTimer = true;
            this.waitTime = waitTime;
            this.originWaitTime = originTime;
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            // Resizing is turned off while the mouse is over an enabled ControlBox or
            // PreControlBox among the panel's direct children.
            if (remoteControlContainerPnl.Controls.Count((c) =>
            {
                if (c.IsEnabled)
                {
                    if (c is ControlBox || c is PreControlBox)
                    {
                        return c.Rect.Intersects(mouseRect);
                    }
                }
                return false;
            }) > 0)
            {
                isAbleReSizeScale = false;
            }
            else
            {
                isAbleReSizeScale = true;
            }
            // Moving the window is turned off while the mouse is over an enabled Button in the
            // panel.
            if (remoteControlContainerPnl.Controls.Count((c) => c.IsEnabled && c is Button && c.Rect.Intersects(mouseRect)) > 0)
            {
                isAbleMoveWin = false;
            }
            else
            {
                isAbleMoveWin = true;
            }
            // Both flags are set before base.Update runs for this frame.
            base.Update(mouseRect, gameTime);

            if (IsEnabled)
            {
                // Timing uses wall-clock time and advances only while the window is enabled, so
                // the first interval after re-enabling includes the disabled span.
                intv = DateTime.Now - prevDT;
                prevDT = DateTime.Now;

                #region blink
                if (IsBlink)
                {
                    // TimeSpan.Milliseconds is the 0-999 component of the interval, and the light
                    // toggles after more than 500 ms have accumulated.
                    timeOfBlink += intv.Milliseconds;
                    if (timeOfBlink > 500)
                    {
                        timeOfBlink = 0;
                        isOnLight = !isOnLight;
                    }
                }
                #endregion

                #region winner
                if (IsWinner)
                {
                    // After more than 200 ms the frame advances; winnerX cycles 0, 1, 2, 3 and
                    // wraps to 0, matching the four 100 px frames Draw selects.
                    time += intv.Milliseconds;
                    if (time > 200)
                    {
                        time = 0;
                        winnerX++;
                        if (winnerX > 3)
                        {
                            winnerX = 0;
                        }
                    }
                }
                #endregion
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            if (IsVisible)
            {
                // FrontToBack sorting lets each overlay's layer depth place it above or below the
                // panel contents.
                sp.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

                DrawWindowFrame(sp);

                if (IsStartTimer)
                {
                    // The timer bar is stretched to processRate of the window width: at 0.5 on a
                    // 700 px window it is 350 px wide.
                    sp.Draw(Image, Pos - Center, null, new Color(0, 100, 0, 0), 0, Vector2.Zero, new Vector2(Size.X * processRate, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.082f);
                }

                if (IsBlink)
                {
                    // The red overlay covers the whole window, at alpha 150 while the light is on
                    // and 0 while it is off.
                    sp.Draw(Image, Pos - Center, null, new Color(255, 0, 0, isOnLight ? 150 : 0), 0, Vector2.Zero, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.082f);
                }

                if (IsWinner)
                {
                    // The winner sprite is placed at (460, 110) scaled by Scale3 so it follows
                    // zoom, using frame winnerX from the "winner" texture at a fixed depth of
                    // 0.35.
                    sp.Draw(dicImage["winner"], Pos + new Vector2(460, 110) * Scale3, new Rectangle(100 * winnerX, 0, 100, 25), Color.White, 0, Vector2.Zero, Scale3 * 1.6f, SpriteEffects.None, 0.35f);
                }

                // This window's batch is ended before the windows in SortedWindowList draw, so
                // they are drawn after it and not inside it.
                sp.End();
                foreach (var w in SortedWindowList)
                {
                    w.Draw(sp);
                }
            }
        }
    }
}
