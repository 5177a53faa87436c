/*
 * Holds the state of a poker table manager window and the controls it drives, and keeps a linked
 * Remote window and an auto-control window in step with it. Most property setters store a value in
 * a backing field and then push it to the local controls and to the matching controls on Remote,
 * so changing state through the property updates both views at once. The IsAutoRoom and
 * IsParticipated setters use Remote without a null check, so Remote must be assigned before either
 * is set. ManagerRoomProfit also rebuilds its label text, choosing a USD or plain format.
 */
using System;
using System.Security.Cryptography;

using Holdem.Controls;
using Holdem.UI;

namespace Holdem
{
    internal partial class Manager : Window
    {
        #region Constants

        //UI
        private bool isRental = false;
        /// <summary>
        /// Backing field for ManagerRoomProfit; the label text is refreshed only through the
        /// property setter, so writing this field directly leaves the display stale.
        /// </summary>
        private decimal managerRoomProfit;
        private bool isAutoRoom;
        private bool isAuto;

        //Etc

        public new bool IsLoading
        {
            get
            {
                return base.IsLoading;
            }
            // Hides the base IsLoading. The getter reads the base value, and the setter forwards
            // the value to Remote as well.
            set
            {
                base.IsLoading = value;
                // Remote can be null here, so the loading state reaches the remote window only
                // once one is attached.
                if(Remote != null)
                    Remote.IsLoading = value;
            }
        }

        #endregion

        #region Fields

        //---------------------------------------------------
        //UI
        //---------------------------------------------------
        readonly Holdem.UI.PlayerContextMenu pcm;

        //---------------------------------------------------
        //Layout
        //---------------------------------------------------
        readonly LocationControl centerCtrl;
        readonly LocationControl centerCtrl2;

        //---------------------------------------------------
        //Control
        //---------------------------------------------------
        readonly Label lblRoomNum;
        readonly LabelButton lBtnTotalPot;
        readonly LabelButton lBtnSteak;
        readonly LabelButton lBtnMyCredit;
        readonly LabelButton lBtnMyBonus;
        readonly LabelButton lBtnProfit;
        readonly Label lblPauseTime;
        readonly Label lblRound;
        readonly Label lblProbability;
        readonly LabelButton lBtnManagerProfit;

        readonly TextBox txtTitle;
        readonly MainButton btnTitle;
        readonly Label lblTitle;
        readonly MainButton btnSendBonus;

        public bool IsGotUserInfo { get; set;}

        /// <summary>
        /// Window that mirrors this one; several setters below copy their state onto its controls.
        /// </summary>
        public Holdem.UI.RemoteWindow Remote { get; set;}

        //---------------------------------------------------
        //Panel
        //---------------------------------------------------
        readonly DealerBtnPnl dealer;
        readonly ShowMuckPnl smPnl;
        readonly StartPnl startPnl;

        //---------------------------------------------------
        //Button
        //---------------------------------------------------
        readonly MainButton btnBuyinCharge;
        readonly MainButton btnSelectRoom;
        readonly MainButton btnSitOut;
        readonly MainButton btnAlign;
        readonly MainButton btnCascade;
        readonly MainButton btnSize50;
        readonly MainButton btnSize80;
        readonly MainButton btnSize100;
        readonly MainButton btnSizeFull;
        readonly MainButton btnRoomOption;
        readonly MainButton btnOnLogWin;
        readonly CheckButton cBtnAuto;
        readonly MainButton btnAutoSetting;
        readonly CheckButton cBtnPause;

        //---------------------------------------------------
        //Control Box
        //---------------------------------------------------
        readonly ControlBox cBox;
        readonly PreControlBox pcBox;

        //---------------------------------------------------
        //Window
        //---------------------------------------------------
        readonly BuyinWindow buyinWin;
        readonly LogTabWindow ltWin;
        readonly RoomOptionWindow roWin;
        /// <summary>
        /// Unlike the other windows, this one is not readonly because AcWin can replace it; it may
        /// be null, which IsAuto checks for.
        /// </summary>
        Holdem.UI.AutoControlWindow acWin;

		public Holdem.UI.AutoControlWindow AcWin
		{
			get { return acWin; }
			set { acWin = value; }
		}
        //---------------------------------------------------
        //Event
        //---------------------------------------------------
        public event EventHandler<StateEventArgs> OpenSendBonusWin;
        protected virtual void OnOpenSendBonusWin(StateEventArgs e)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler<StateEventArgs> handler = OpenSendBonusWin;
            if(handler != null)
                handler(this, e);
        }

        public event EventHandler<StateEventArgs> OpenMsgSendWin;
        protected virtual void OnOpenMsgSendWin(StateEventArgs e)
        {
            // Same local-copy pattern as OnOpenSendBonusWin.
            EventHandler<StateEventArgs> handler = OpenMsgSendWin;
            if(handler != null)
                handler(this, e);
        }

        public event LoadUserPhotoHandler LoadPhoto;
        public event EventHandler SelectRoom;

        //---------------------------------------------------
        //Etc
        //---------------------------------------------------
        private bool isPause = false;
        private int pauseWaitTime = 2000;
        private string logFileName;
        /// <summary>
        /// Static, so a single flag is shared by every Manager instance.
        /// </summary>
        public static bool IsExiting = false;
        private readonly Random rnd;

                #endregion

        #region Properties

        /// <summary>
        /// Returns the control box linked to cBox, not cBox itself; CBox returns the local one.
        /// </summary>
        public ControlBox RCbox
        {
            get
            {
                return cBox.LinkedCBox;
            }
        }

        /// <summary>
        /// Counterpart of RCbox for the pre-action box; PcBox returns the local one.
        /// </summary>
        public PreControlBox RpcBox
        {
            get
            {
                return pcBox.LinkedPreCBox;
            }
        }

        public bool IsRental
        {
            get
            {
                return isRental;
            }
            set
            {
                isRental = value;

                // Only lBtnManagerProfit is tested; txtTitle, btnTitle and btnSendBonus are used
                // on the strength of that one check. All four controls are enabled only when the
                // room is rented.
                if(lBtnManagerProfit != null)
                {
                    lBtnManagerProfit.IsEnabled = value;
                    txtTitle.IsEnabled = value;
                    btnTitle.IsEnabled = value;
                    btnSendBonus.IsEnabled = value;
                }
            }
        }

        public decimal ManagerRoomProfit
        {
            get
            {
                return managerRoomProfit;
            }
            set
            {
                managerRoomProfit = value;

                if(lBtnManagerProfit != null)
                {
                    if(Game1.IsUsdMode)
                    {
                        // USD mode shows profit times Game1.UsdCredit, with two decimals above 10
                        // and four otherwise, trailing zeros dropped. For example, profit 5 at
                        // rate 3 gives 15, shown as "15"; profit 0.01 at rate 3 gives 0.03, shown
                        // as "0.03".
                        lBtnManagerProfit.Text = Translation.Trans("Manager profit") + " : " + UserInfo.CapitalSymbol + (ManagerRoomProfit * Game1.UsdCredit).ToString(ManagerRoomProfit * Game1.UsdCredit > 10 ? "0.##" : "0.####");
                    }
                    else
                    {
                        // Credit mode shows at most three decimals with trailing zeros dropped, so
                        // 2.5 shows as "2.5".
                        lBtnManagerProfit.Text = Translation.Trans("Manager profit") + " : " + ManagerRoomProfit.ToString("0.###");
                    }
                }
            }
        }

        public bool IsAutoRoom
        {
            get
            {
                return isAutoRoom;
            }
            set
            {
                isAutoRoom = value;

                // Freezes the auto check button on both windows and passes the flag to both
                // control boxes and to Remote.
                cBtnAuto.IsFrozen = value;
                Remote.CBtnAuto.IsFrozen = value;

                cBox.IsAutoRoom = value;
                pcBox.IsAutoRoom = value;

                Remote.IsAutoRoom = value;

                // The label gets the "(AUTO)" suffix only when the flag is set to true. Setting it
                // to false leaves the text unchanged until RoomNum is assigned again.
                if(value)
                {
                    lblRoomNum.Text = Translation.Trans("Room NO.") + RoomNum + " (AUTO)";
                }
            }
        }

        public bool IsAuto
        {
            get
            {
                return isAuto;
            }
            set
            {
                isAuto = value;

                // Ticks or clears the auto check button locally and, when attached, on Remote.
                cBtnAuto.IsChecked = value;

                if(Remote != null)
                    Remote.CBtnAuto.IsChecked = value;

                if(acWin != null)
                {
                    // Turning auto on sets both IsOn and IsStaticAuto on the auto-control window.
                    // Turning it off clears only IsStaticAuto, so IsOn keeps its earlier value.
                    if(value)
                    {
                        acWin.IsOn = true;
                        acWin.IsStaticAuto = true;
                    }
                    else
                    {
                        acWin.IsStaticAuto = false;
                    }
                }
            }
        }

        public ControlBox CBox
        {
            get
            {
                return cBox;
            }
        }

        public PreControlBox PcBox
        {
            get
            {
                return pcBox;
            }
        }

        public StartPnl SPnl
        {
            get
            {
                return startPnl;
            }
        }

        private bool isParticipated = false;

        public bool IsParticipated
        {
            get
            {
                return isParticipated;
            }
            set
            {
                isParticipated = value;

                // When joining, SetMyPlayer is expected to fill myPlayer; the seat is marked on
                // Remote only if a player was found.
                if(isParticipated)
                {
                    SetMyPlayer();
                    if(myPlayer != null)
                        Remote.SetMySeat(myPlayer.SeatNumber, true);
                }
                else
                {
                    // The seat number is read and unmarked on Remote before myPlayer is cleared;
                    // reversing these steps would lose the seat to unmark.
                    if(myPlayer != null)
                    {
                        Remote.SetMySeat(myPlayer.SeatNumber, false);
                        myPlayer = null;
                    }
                }

                // Sit-out, pause and auto buttons follow participation on both windows, while the
                // auto-setting and main-window buttons exist only on Remote.
                btnSitOut.IsEnabled = value;
                Remote.BtnSitOut.IsEnabled = value;
                cBtnPause.IsEnabled = value;
                Remote.CBtnPause.IsEnabled = value;
                cBtnAuto.IsEnabled = value;
                Remote.CBtnAuto.IsEnabled = value;
                Remote.BtnAutoSetting.IsEnabled = value;
                Remote.BtnMainWindow.IsEnabled = value;
            }
        }

        public bool IsPlaying { get; set;}

        public int RoomNum
        {
            get
            {
                return roomNum;
            }
            set
            {
                roomNum = value;
                // Rewrites the label without any "(AUTO)" suffix, so IsAutoRoom must be set after
                // RoomNum for the suffix to show.
                lblRoomNum.Text = Translation.Trans("Room NO.") + roomNum;
            }
        }

        public decimal PrincipalBet { get; set;}
        public decimal SbAmt { get; set;}
        public decimal BbAmt { get; set;}

        private decimal callAmt;
        private decimal raiseAmt;
        private decimal pot;
        private decimal buyin;
        private decimal bonusBuyin;
        private int myRank;
        private bool isBtnActive;
        private int cntStartTurnPlayers;
        private bool isSetTop5Card;
        private bool hasLastRank;

        private int mySeat;
        private int roomNum;
        /// <summary>
        /// The seated player for this manager; null while not participating.
        /// </summary>
        private Player myPlayer;

        private int predicateCnt;
        private int nowCntCenter;
        private bool isProcPredicate;
        private bool isSetPredicatedResult;
        private decimal minAmt;
        private bool isMove;
        private TimeSpan pauseTime;
        private TimeSpan intv;
        private int managerChatTime;
        private bool isCreateLogFile;

        public decimal TurnBetAmt
        {
            get
            {
                // With no seated player the turn bet reads as 0 instead of failing.
                if(myPlayer == null)
                    return 0;

                return myPlayer.TurnBetAmt;
            }
        }

        public decimal StartBuyin { get; set;}
        public decimal MyRoomProfit { get; set;}
        public bool IsSitOut { get; set; }

        /// <summary>
        /// Exposes the centre LocationControl only as a base Control.
        /// </summary>
        public Control CenterCtrl
        {
            get
            {
                return centerCtrl;
            }
        }

        public Control CenterCtrl2
        {
            get
            {
                return centerCtrl2;
            }
        }

        #endregion

        #region Methods
        #endregion
    }
}
