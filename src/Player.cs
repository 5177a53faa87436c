/*
 * Represents one seat at a poker table. It holds that seat's user id, its chip stacks, its bet
 * state and its two cards, and it animates and draws them each frame. The parent Manager places
 * the panel through ModifiedSeat and deals cards through RecvHand and OpenHand. It shows actions
 * through StrBet and moves chips with SetMtm. Update advances every timer and animation from
 * wall-clock time, and Draw paints them in depth-ordered layers. The two card arrays come from the
 * caller and are used by reference. When the seat belongs to UserInfo.Id, several setters also
 * copy their value to manager.Remote and LinkedTaskIcon. LoadContent must run before ChatMsg is
 * set or Draw runs, because it assigns the fonts and textures they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;
using MouseEventArgs = Holdem.Controls.MouseEventArgs;

namespace Holdem
{
    /// <summary>
    /// One seat panel. Its seat chip, its card anchors and any moving-chip animation are added as
    /// child controls, so the GamePanel base updates and draws them with the panel.
    /// </summary>
    class Player : GamePanel
    {
        /// <summary>
        /// Raised by SendBonus with the seat's id when the seat is occupied; subscribers open the
        /// bonus window for that user.
        /// </summary>
        public event EventHandler<StateEventArgs> OpenSendBonusWin;
        public event EventHandler<StateEventArgs> OpenMsgSendWin;
        /// <summary>
        /// Raises OpenMsgSendWin only when at least one handler is attached.
        /// </summary>
        protected virtual void OnOpenMsgSendWin(StateEventArgs e)
        {
            if (OpenMsgSendWin != null) OpenMsgSendWin(this, e);
        }

        /// <summary>
        /// True once StrBet holds any non-empty action. Draw then shows the plain panel frame
        /// tinted by betPanelColor instead of the BetPnl image.
        /// </summary>
        bool isBet;
        bool isPause;
        bool isReconnecting;
        bool isBooked;
        bool isPlaying;
        string id;
        /// <summary>
        /// Backing field of IsStartTimer; the setter also zeroes time and startAngle.
        /// </summary>
        bool isStartTimer;
        /// <summary>
        /// The stack total at the start of the turn. It is the divisor for both ratio properties,
        /// and zero makes both return 0.
        /// </summary>
        decimal turnStartTotalBuyin;
        decimal buyin;
        decimal bonusBuyin;
        decimal turnBetAmt;
        /// <summary>
        /// Mirrors seatChip.ChipAmount; FrontChipAmt writes both at once.
        /// </summary>
        decimal frontChipAmt;
        bool isSB;
        bool isBB;
        bool isFold;
        bool isWinner;
        /// <summary>
        /// The chip pile drawn in front of the seat. It is created once in the constructor and
        /// positioned by ModifiedSeat.
        /// </summary>
        readonly Chip seatChip;
        /// <summary>
        /// Seat index in table layout order. Its setter picks the panel position from Parent's
        /// CntSeat.
        /// </summary>
        int modifiedSeat;
        int seatNumber;
        readonly Random rnd;
        readonly int cardWidth = 84;
        readonly int cardHeight = 118;
        readonly float cardSize = 0.7f;
        /// <summary>
        /// Start positions of the mini cards, saved when IsFold becomes true so Update can animate
        /// them from there back to the table center.
        /// </summary>
        Vector2[] miniCardDestination = new Vector2[2];
        /// <summary>
        /// Anchors the mini cards fly to. The two following arrays are the big-card anchors: spread
        /// for the local user and overlapped for everyone else.
        /// </summary>
        LocationControl[] miniHandLocCtrlArr = new LocationControl[2];
        LocationControl[] handLocCtrlArr = new LocationControl[2];
        LocationControl[] handLocCtrlArr2 = new LocationControl[2];
        Manager manager;
        Color betPanelColor = Color.White;
        /// <summary>
        /// Texture and font tables shared with the rest of the game. LoadContent and the Chip and
        /// Card constructors read them by key.
        /// </summary>
        readonly Dictionary<string, Texture2D> dicImage;
        readonly Dictionary<string, SpriteFont> dicFont;
        /// <summary>
        /// True while the buy-in charge animation plays; ChargeBuyin sets it and Update clears it
        /// after about 3 seconds.
        /// </summary>
        bool isCharge;
        Vector2 bankruptCenter;
        Texture2D bankruptImg;
        Texture2D chargeAni;
        Texture2D winnerAni;
        /// <summary>
        /// Wall-clock time since the previous Update. It is measured with DateTime.Now rather than
        /// GameTime, so timers follow real elapsed time even when frames are slow.
        /// </summary>
        TimeSpan intv;
        DateTime prevDT = DateTime.Now;
        /// <summary>
        /// Auto sit-out delay in whole seconds. Zero means no delay has been chosen yet.
        /// </summary>
        int rndDelay;
        int autoSitOutTime;
        bool isPressed;
        /// <summary>
        /// True while a folded local user's card faces are revealed by hovering.
        /// </summary>
        bool isShowBack;
        /// <summary>
        /// Angle in radians where the turn-timer arc starts; Update recomputes it each frame from
        /// time and the wait times.
        /// </summary>
        float startAngle;
        /// <summary>
        /// Millisecond counter shared by the turn timer and the winner animation. Setting
        /// IsStartTimer zeroes it.
        /// </summary>
        int time;
        int chargeTime;
        int chargeDueTime;
        /// <summary>
        /// Current frame cell in the charge animation sheet: X runs 0 to 4 and Y runs 0 to 1.
        /// </summary>
        Point chargeAniVect = new Point(0, 0);
        int bankruptTime;
        int bankruptDueTime;
        /// <summary>
        /// Scale of the bankrupt image. It starts at 2 and shrinks toward 1 while IsBankrupt is
        /// set.
        /// </summary>
        float bankruptZoom = 2f;
        int chatTime;
        /// <summary>
        /// Winner animation frame from 0 to 3; Draw takes 100-pixel-wide frames from winnerAni.
        /// </summary>
        int winnerX;
        bool isEmpty = true;
        string chatMsg = "";
        string strBet = "";
        string rank = "";
        string betTxt = "";

        Texture2D defaultBetPnl;
        public Texture2D BetPnl;
        SpriteFont arial10;
        SpriteFont arial16;
        Texture2D unitImage;
        Texture2D unitLine;
        readonly LoadUserPhotoHandler loadUserPhoto;
        /// <summary>
        /// The single chip animation in flight. SetMtm replaces it, and Update removes it on
        /// arrival and settles seatChip to turnBetAmt.
        /// </summary>
        MovingTableMoney mtm;
        /// <summary>
        /// Cards of the final best-five display, built by SetTop5Card and compared against handArr
        /// by SetBehindCard.
        /// </summary>
        public List<Card> Top5CardList = new List<Card>();
        Card[] handArr = new Card[2];
        Card[] miniHandArr = new Card[2];

        /// <summary>
        /// Stores the shared tables, callbacks and the caller's card arrays, then builds the seat
        /// chip and the three pairs of card anchors. Registering them as child controls lets the
        /// base panel update and draw them. The SeatNumber setter only stores the value; placement
        /// waits for ModifiedSeat.
        /// </summary>
        public Player(string id, int number, Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, LoadUserPhotoHandler loadUserPhoto, Card[] handArr, Card[] miniHandArr, Random rnd, Manager manager)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            this.rnd = rnd;
            this.manager = manager;
            this.loadUserPhoto = loadUserPhoto;
            this.id = id;
            this.SeatNumber = number;
            this.handArr = handArr;
            this.miniHandArr = miniHandArr;

            seatChip = new Chip(dicImage, dicFont);

            // All three anchor arrays have length 2, so one loop bound covers them.
            for (int i = 0; i < handLocCtrlArr.Length; i++)
            {
                miniHandLocCtrlArr[i] = new LocationControl();
                handLocCtrlArr[i] = new LocationControl();
                handLocCtrlArr2[i] = new LocationControl();
            }

            // Base draw depth of the panel. Draw adds small offsets to Level / 1000f + Priorty to
            // stack its layers.
            Priorty = 0.1f;
            Controls.Add(seatChip);
            Controls.AddRange(handLocCtrlArr);
            Controls.AddRange(handLocCtrlArr2);
            Controls.AddRange(miniHandLocCtrlArr);
        }

        /// <summary>
        /// Drops the card and anchor arrays and empties Top5CardList. After this, any call that
        /// indexes those arrays, such as Reset, RecvHand, ModifiedSeat or Update, throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            handArr = null;
            miniHandArr = null;
            Top5CardList = new List<Card>();
            miniCardDestination = null;
            miniHandLocCtrlArr = null;
            handLocCtrlArr = null;
            handLocCtrlArr2 = null;
        }

        /// <summary>
        /// Works only for an occupied seat: an empty or null id sends nothing.
        /// </summary>
        public void SendBonus(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(id)) OpenSendBonusWin(this, new StateEventArgs(id));
        }

        public void WriteMessage(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(id)) OpenMsgSendWin(this, new StateEventArgs(id));
        }

        /// <summary>
        /// Server requests have the form command$argument and go through manager.TransactionMsg.
        /// Reporting and denying require a photo that is not yet denied, while allowing requires a
        /// denied one, so each request matches the current IsDeniedPhoto state.
        /// </summary>
        public void SendReportPhoto(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(id) && !IsDeniedPhoto) manager.TransactionMsg("reportPhoto$" + id, true);
        }

        public void SendAllowDeniedPhoto(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(id) && IsDeniedPhoto) manager.TransactionMsg("allowDeniedPhoto$" + id, true);
        }

        public void SendDenyPhoto(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(id) && !IsDeniedPhoto) manager.TransactionMsg("denyUserPhoto$" + id, true);
        }

        /// <summary>
        /// The sender must be a ContextMenuElement. Any other sender makes the as cast yield null,
        /// and reading Order then throws.
        /// </summary>
        public void CmElement_MouseClick(object sender, MouseEventArgs e)
        {
            Manager.WriteLine((sender as ContextMenuElement).Order);
        }

        /// <summary>
        /// Clearing BetPnl makes Draw fall back to the default panel frame, so the user's image
        /// disappears at once.
        /// </summary>
        public void SetDenyUserPhoto()
        {
            BetPnl = null;
            IsDeniedPhoto = true;
        }

        /// <summary>
        /// Goes through SetPhoto, so IsDeniedPhoto is cleared only when the new name doesn't start
        /// with the denied prefix.
        /// </summary>
        public void SetCancelDenyUser(string pPhoto)
        {
            SetPhoto(pPhoto);
        }

        /// <summary>
        /// Returns the seat to empty between users. Id is cleared first so the Id setter can still
        /// see the old id; if that was the local user, it resets the remote view and stops the task
        /// icon timer. The IsBooked setter also writes IsEmpty true. The chip animation is removed
        /// and ReturnAmt zeroed so Update cannot later credit returned chips to a cleared seat.
        /// </summary>
        public void Initialize()
        {
            Id = "";
            IsEmpty = true;
            Photo = "";
            IsDeniedPhoto = false;
            BetPnl = null;
            Buyin = 0;
            BonusBuyin = 0;
            chatMsg = string.Empty;
            chatTime = 0;
            chargeTime = 0;
            chargeDueTime = 0;
            chargeAniVect = new Point(0, 0);
            isCharge = false;
            IsBankrupt = false;
            bankruptTime = 0;
            bankruptDueTime = 0;
            bankruptZoom = 2f;
            isReconnecting = false;
            IsBooked = false;
            RemoveControl(mtm);
            mtm = null;
            ReturnAmt = 0;
        }

        /// <summary>
        /// Clears per-hand state between deals while keeping the user, the stacks and the photo.
        /// IsStartTimer goes through its setter, which zeroes time and startAngle and mirrors to
        /// the remote view for the local user. The Card objects are reset in place because the
        /// arrays belong to the caller.
        /// </summary>
        public void Reset()
        {
            Top5CardList = new List<Card>();
            IsStartTimer = false;
            time = 0;
            IsTurn = false;
            IsDealer = false;
            IsSB = false;
            IsBB = false;
            Rank = "";
            RankOrder = 0;
            PrevRankOrder = 0;
            IsAllin = false;
            BetTxt = "";
            StrBet = "";
            IsFold = false;
            IsWinner = false;
            IsShowCard = false;
            IsSetFrontChip = false;
            IsPlaying = false;
            IsSetHand = false;
            IsOpenedHand = false;
            for (int i = 0; i < handArr.Length; i++)
            {
                handArr[i].Reset();
                miniHandArr[i].Reset();
            }
            RemoveControl(mtm);
        }

        /// <summary>
        /// Writes the id field directly, so the Id setter's local-user reset never runs here.
        /// Marking the seat non-empty enables double press through the IsEmpty setter.
        /// </summary>
        public void SetUser(string id, string pPhoto, string voice)
        {
            this.id = id;
            Voice = voice;
            isBooked = false;
            IsEmpty = false;
            SetPhoto(pPhoto);
        }

        /// <summary>
        /// Looks only at the text before the first '.'. A "denied_-" prefix marks the photo denied
        /// and leaves Photo unchanged. A "noPhoto_-" prefix stores the name but skips the loader.
        /// Any other name, for example "abc.jpg" with prefix "abc", is stored and passed to
        /// loadUserPhoto. A null pPhoto throws in Split; the catch swallows it and the state stays
        /// unchanged.
        /// </summary>
        public void SetPhoto(string pPhoto)
        {
            try
            {
                if (pPhoto.Split('.')[0] == "denied_-")
                {
                    IsDeniedPhoto = true;
                }
                else
                {
                    IsDeniedPhoto = false;
                    Photo = pPhoto;
                    if (pPhoto.Split('.')[0] != "noPhoto_-") loadUserPhoto(this);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears only the photo and pause state; the id, stacks and cards remain until Initialize.
        /// </summary>
        public void Exit()
        {
            Photo = "";
            IsDeniedPhoto = false;
            BetPnl = null;
            isPause = false;
        }

        public bool IsPause
        {
            get { return isPause; }
            set { isPause = value; }
        }

        public bool IsReconnecting
        {
            get { return isReconnecting; }
            set { isReconnecting = value; }
        }

        /// <summary>
        /// Couples booking to occupancy: booking a seat marks it occupied, and clearing the booking
        /// marks it empty.
        /// </summary>
        public bool IsBooked
        {
            get { return isBooked; }
            set
            {
                isBooked = value;
                IsEmpty = !value;
            }
        }

        /// <summary>
        /// Occupied seats accept double press and empty ones don't, because IsAbleDoublePress is
        /// kept opposite to isEmpty.
        /// </summary>
        public bool IsEmpty
        {
            get { return isEmpty; }
            set
            {
                isEmpty = value;
                IsAbleDoublePress = !value;
            }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
            set { isPlaying = value; }
        }

        /// <summary>
        /// The check reads the old id before assigning. Only clearing the local user's own id
        /// resets manager.Remote and stops the task icon timer; setting a non-empty id, or clearing
        /// someone else's, does neither.
        /// </summary>
        public string Id
        {
            get { return id; }
            set
            {
                if (Id == UserInfo.Id && string.IsNullOrEmpty(value))
                {
                    manager.Remote.Reset();
                    manager.LinkedTaskIcon.IsStartTimer = false;
                }
                id = value;
            }
        }

        public string Photo { get; set; }

        public bool IsDeniedPhoto { get; set; }

        public string Voice { get; set; }

        /// <summary>
        /// Any assignment restarts the 5-second display timer that Update keeps. The setter needs
        /// arial10 from LoadContent. Text wider than 300 pixels in arial10 gets "\r\n" breaks so
        /// the chat bubble stays narrow.
        /// </summary>
        public string ChatMsg
        {
            get { return chatMsg; }
            set
            {
                chatTime = 0;
                if (arial10.MeasureString(value).X > 300)
                {
                    string temp = string.Empty;
                    // temp grows one character at a time, mirroring value including the breaks
                    // already inserted. Once a break is in place, MeasureString reports the widest
                    // line, so the next break comes only when the new line passes 300.
                    for (int i = 0; i < value.Length; i++)
                    {
                        temp += value[i];
                        if (arial10.MeasureString(temp).X > 300)
                        {
                            // The break goes before index i-1, so the last two characters of the
                            // overflowing prefix start the new line. For example, if the prefix
                            // first exceeds 300 at i = 40, characters 39 and 40 move down. Then i
                            // jumps to 42, where old index 40 now sits in value, keeping i aligned
                            // with value.
                            temp = temp.Insert(i - 1, "\r\n");
                            value = value.Insert(i - 1, "\r\n");
                            i += 2;
                        }
                    }
                }
                chatMsg = value;
            }
        }

        public int OriginWaitTime { get; set; }

        public int WaitTime { get; set; }

        public bool IsSetHand { get; set; }

        public bool IsOpenedHand { get; set; }

        public bool IsTurn { get; set; }

        public bool IsBankrupt { get; set; }

        /// <summary>
        /// Every assignment restarts the count and the arc, even when the value is unchanged. For
        /// the local user it also mirrors to the remote view and the task icon. That step reads
        /// Parent as Manager, so Parent must be a Manager then.
        /// </summary>
        public bool IsStartTimer
        {
            get { return isStartTimer; }
            set
            {
                isStartTimer = value;
                time = 0;
                startAngle = 0f;

                if (id == UserInfo.Id)
                {
                    Manager man = Parent as Manager;
                    man.Remote.IsStartTimer = isStartTimer;
                    man.LinkedTaskIcon.IsStartTimer = isStartTimer;
                }
            }
        }

        public decimal TurnStartTotalBuyin
        {
            get { return turnStartTotalBuyin; }
            set { turnStartTotalBuyin = value; }
        }

        /// <summary>
        /// Stores the chip stack and, for the local user, copies it to manager.Remote. ChargeBuyin
        /// and the ReturnAmt credit in Update both go through here, so the remote view stays in
        /// step.
        /// </summary>
        public decimal Buyin
        {
            get { return buyin; }
            set
            {
                buyin = value;
                if (Id == UserInfo.Id)
                {
                    manager.Remote.Buyin = value;
                }
            }
        }

        public decimal BonusBuyin
        {
            get { return bonusBuyin; }
            set
            {
                bonusBuyin = value;
                if (Id == UserInfo.Id)
                {
                    manager.Remote.BonusBuyin = value;
                }
            }
        }

        public bool IsSetFrontChip { get; set; }

        public decimal ReturnAmt { get; set; }
        public decimal PrevRatioBetOfBuyin { get; set; }

        /// <summary>
        /// Share of the turn-start stack that is now gone. Example: a turn-start total of 1000 with
        /// Buyin 600 and BonusBuyin 150 gives 1 - 750/1000 = 0.25. A turn-start total of 0 or below
        /// returns 0 instead of dividing.
        /// </summary>
        public decimal RatioBetOfBuyin
        {
            get
            {
                return turnStartTotalBuyin > 0 ? 1 - (Buyin + BonusBuyin) / turnStartTotalBuyin : 0;
            }
        }

        /// <summary>
        /// Share of the turn-start stack bet this turn; for example, 200 out of 1000 gives 0.2. A
        /// total of 0 or below returns 0.
        /// </summary>
        public decimal RatioTurnBetOfBuyin
        {
            get
            {
                return turnStartTotalBuyin > 0 ? turnBetAmt / turnStartTotalBuyin : 0;
            }
        }

        public decimal ProfitAmt { get; set; }

        public decimal TurnBetAmt
        {
            get { return turnBetAmt; }
            set
            {
                turnBetAmt = value;
            }
        }

        /// <summary>
        /// Changes the seat chip immediately, without the moving-chip animation SetMtm plays.
        /// </summary>
        public decimal FrontChipAmt
        {
            get { return frontChipAmt; }
            set
            {
                frontChipAmt = value;
                seatChip.ChipAmount = value;
            }
        }

        /// <summary>
        /// Records the new turn total but animates only the part not already on the chip. Example:
        /// the chip shows 50 and amt is 150, so 100 moves, and on arrival Update sets the chip to
        /// 150. If amt is not larger than the chip amount, SetMtm does nothing and the chip keeps
        /// its old value.
        /// </summary>
        public void SetMtmPlayerToFront(decimal amt)
        {
            turnBetAmt = amt;
            SetMtm(amt - seatChip.ChipAmount, false, false);
        }

        public bool IsDealer { get; set; }

        public bool IsSB
        {
            get { return isSB; }
            set { isSB = value; }
        }

        public bool IsBB
        {
            get { return isBB; }
            set { isBB = value; }
        }

        public bool IsPB { get; set; }

        /// <summary>
        /// Setting true starts the fold animation. Each mini card's current position becomes its
        /// start, the table center becomes its target, and a ratio of 0 with IsDestination false
        /// lets Update's hand loop move it there at 0.06 per frame. The big cards turn face-down.
        /// Setting false leaves the cards alone. Parent must be a Manager here.
        /// </summary>
        public bool IsFold
        {
            get { return isFold; }
            set
            {
                isFold = value;

                if (isFold)
                {
                    for (int i = 0; i < miniHandArr.Length; i++)
                    {
                        miniCardDestination[i] = miniHandArr[i].Pos;
                        miniHandArr[i].DestCtrl = (Parent as Manager).CenterCtrl;
                        miniHandArr[i].IsDestination = false;
                        miniHandArr[i].RatioToDestination = 0;

                        handArr[i].IsShowBack = true;
                    }
                }
            }
        }

        /// <summary>
        /// For the local user, mirrors the winner flag to manager.Remote. Update reads it to cycle
        /// the winner frames.
        /// </summary>
        public bool IsWinner
        {
            get { return isWinner; }
            set
            {
                isWinner = value;
                if (Id == UserInfo.Id)
                {
                    manager.Remote.IsWinner = value;
                }
            }
        }

        public bool IsShowCard { get; set; }

        public bool IsAllin { get; set; }

        /// <summary>
        /// Turns the server action keyword into a label and a panel tint, and always stops the turn
        /// timer through IsStartTimer. Any non-empty value sets isBet. A keyword outside the listed
        /// ones therefore keeps the previous label and color. A null or empty value clears the
        /// label, unsets isBet and restores white, so Draw can show BetPnl again.
        /// </summary>
        public string StrBet
        {
            get { return strBet; }
            set
            {
                strBet = value;
                IsStartTimer = false;

                isBet = true;
                if (strBet == "call")
                {
                    BetTxt = "Call";
                    betPanelColor = Color.Green;
                }
                else if (strBet == "check")
                {
                    BetTxt = "Check";
                    betPanelColor = Color.Yellow;
                }
                else if (strBet == "bet")
                {
                    BetTxt = "Bet";
                    betPanelColor = Color.Blue;
                }
                else if (strBet == "raise")
                {
                    BetTxt = "Raise";
                    betPanelColor = Color.SkyBlue;
                }
                else if (strBet == "fold")
                {
                    BetTxt = "Fold";
                    betPanelColor = Color.Red;
                }
                else if (strBet == "allin")
                {
                    // All-in is the only action that also sets a state flag; IsAllin stays set
                    // until Reset.
                    IsAllin = true;
                    BetTxt = "All-In";
                    betPanelColor = Color.RoyalBlue;
                }
                else if (strBet == "sb")
                {
                    BetTxt = "Small\r\nBlind";
                    betPanelColor = Color.Bisque;
                }
                else if (strBet == "bb")
                {
                    BetTxt = "Big\r\nBlind";
                    betPanelColor = Color.Bisque;
                }
                else if (strBet == "pb")
                {
                    BetTxt = "Post\r\nBlind";
                    betPanelColor = Color.Bisque;
                }
                else if (string.IsNullOrEmpty(strBet))
                {
                    BetTxt = "";
                    isBet = false;
                    betPanelColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Replaces the [0] to [3] placeholders with suit glyphs, for example "Pair [2]" becomes
        /// "Pair ❤". A null value throws at the first Replace.
        /// </summary>
        public string Rank
        {
            get { return rank; }
            set
            {
                rank = value;
                rank = rank.Replace("[0]", "♧");
                rank = rank.Replace("[1]", "◆");
                rank = rank.Replace("[2]", "❤");
                rank = rank.Replace("[3]", "♤");
            }
        }

        public string ConvertedRank { get { return rank; } }

        public int RankOrder { get; set; }

        public int PrevRankOrder { get; set; }

        public Chip SeatChip { get { return seatChip; } }

        public Rectangle RectChip { get { return seatChip.Rect; } }

        public Vector2 ChipPos { get { return seatChip.Pos; } }

        public bool IsPressedSit { get; set; }

        public bool IsSetSeat { get; set; }

        public Vector2 DealerBtnLoc { get; set; }

        /// <summary>
        /// Places the panel, its chip and the dealer button for the table size in Parent's CntSeat,
        /// so Parent must already be a Manager. Panel locations add Manager.TempSetPos.
        /// DealerBtnLoc also adds the panel Location, while seatChip.Location holds only the
        /// offset. A seat count other than 9, 6 or 4, or an index outside the table's range, leaves
        /// the position unchanged. The card anchors and card targets are then rebuilt from the
        /// result.
        /// </summary>
        public int ModifiedSeat
        {
            get { return modifiedSeat; }
            set
            {
                modifiedSeat = value;

                // 9인 테이블
                if ((Parent as Manager).CntSeat == 9)
                {
                    if (modifiedSeat == 0)
                    {
                        Location = new Vector2(360, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(60, -50);
                        DealerBtnLoc = new Vector2(10, -40) + Location;
                    }
                    else if (modifiedSeat == 1)
                    {
                        Location = new Vector2(150, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(40, -50);
                        DealerBtnLoc = new Vector2(20, -50) + Location;
                    }
                    else if (modifiedSeat == 2)
                    {
                        Location = new Vector2(20, 250) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(120, 40);
                        DealerBtnLoc = new Vector2(200, 40) + Location;
                    }
                    else if (modifiedSeat == 3)
                    {
                        Location = new Vector2(70, 80) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(110, 70);
                        DealerBtnLoc = new Vector2(100, 70) + Location;
                    }
                    else if (modifiedSeat == 4)
                    {
                        Location = new Vector2(250, 20) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(60, 80);
                        DealerBtnLoc = new Vector2(30, 90) + Location;
                    }
                    else if (modifiedSeat == 5)
                    {
                        Location = new Vector2(490, 20) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(0, 80);
                        DealerBtnLoc = new Vector2(-30, 90) + Location;
                    }
                    else if (modifiedSeat == 6)
                    {
                        Location = new Vector2(670, 80) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(-50, 70);
                        DealerBtnLoc = new Vector2(20, 100) + Location;
                    }
                    else if (modifiedSeat == 7)
                    {
                        Location = new Vector2(720, 250) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(-60, 40);
                        DealerBtnLoc = new Vector2(-50, 10) + Location;
                    }
                    else if (modifiedSeat == 8)
                    {
                        Location = new Vector2(590, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(-40, -50);
                        DealerBtnLoc = new Vector2(30, -60) + Location;
                    }
                }
                // 6인 테이블
                if ((Parent as Manager).CntSeat == 6)
                {
                    if (modifiedSeat == 0)
                    {
                        Location = new Vector2(200, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(40, -50);
                        DealerBtnLoc = new Vector2(10, -50) + Location;
                    }
                    else if (modifiedSeat == 1)
                    {
                        Location = new Vector2(20, 220) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(120, 40);
                        DealerBtnLoc = new Vector2(200, 40) + Location;
                    }
                    else if (modifiedSeat == 2)
                    {
                        Location = new Vector2(200, 20) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(60, 80);
                        DealerBtnLoc = new Vector2(30, 120) + Location;
                    }
                    else if (modifiedSeat == 3)
                    {
                        Location = new Vector2(540, 20) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(0, 80);
                        DealerBtnLoc = new Vector2(-30, 90) + Location;
                    }
                    else if (modifiedSeat == 4)
                    {
                        Location = new Vector2(720, 220) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(-60, 40);
                        DealerBtnLoc = new Vector2(-50, 10) + Location;
                    }
                    else if (modifiedSeat == 5)
                    {
                        Location = new Vector2(540, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(-40, -50);
                        DealerBtnLoc = new Vector2(70, -20) + Location;
                    }
               }
                // 4인 테이블
                if ((Parent as Manager).CntSeat == 4)
                {
                    if (modifiedSeat == 0)
                    {
                        Location = new Vector2(200, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(40, -50);
                        DealerBtnLoc = new Vector2(10, -50) + Location;
                    }
                    else if (modifiedSeat == 1)
                    {
                        Location = new Vector2(200, 20) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(60, 80);
                        DealerBtnLoc = new Vector2(30, 120) + Location;
                    }
                    else if (modifiedSeat == 2)
                    {
                        Location = new Vector2(540, 20) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(0, 80);
                        DealerBtnLoc = new Vector2(-30, 90) + Location;
                    }
                    else if (modifiedSeat == 3)
                    {
                        Location = new Vector2(540, 400) + Manager.TempSetPos;
                        seatChip.Location = new Vector2(-40, -50);
                        DealerBtnLoc = new Vector2(70, -20) + Location;
                    }
                }

                // The anchor sits 80% of the way from the panel toward the seat chip, that is
                // Pos*0.2 + chipPos*0.8, then moves one card width per index and one card height
                // down. Example: Pos (100,100) and chip (150,50) give (140,60) before the card
                // offsets.
                for (int i = 0; i < miniHandLocCtrlArr.Length; i++)
                {
                    miniHandLocCtrlArr[i].Location2 = Pos - (Pos - seatChip.Pos) * 0.8f + new Vector2(miniHandArr[0].Size.X * i, miniHandArr[0].Size.Y);
                }

                // The local user's big cards sit side by side to the right of the panel at full
                // card width; the next loop overlaps everyone else's at 30% of that width.
                for (int i = 0; i < handLocCtrlArr.Length; i++)
                {
                    handLocCtrlArr[i].Location = new Vector2(OriginSize.X + handArr[i].OriginSize.X * i, 0);
                }

                for (int i = 0; i < handLocCtrlArr2.Length; i++)
                {
                    handLocCtrlArr2[i].Location = new Vector2(OriginSize.X + handArr[i].OriginSize.X * 0.3f * i, 0);
                }

                if (Parent != null)
                {
                    for (int i = 0; i < handArr.Length; i++)
                    {
                        if (handArr[i] != null)
                        {
                            miniHandArr[i].DestCtrl = miniHandLocCtrlArr[i];
                            // Tilts the mini cards toward the table center by atan(-dx/dy) of the
                            // vector from the panel center to CenterCtrl. When dy is 0, the float
                            // division gives infinity and the angle becomes ±π/2.
                            miniHandArr[i].Rotation = (float)Math.Atan(-((Parent as Manager).CenterCtrl.Pos.X - (Location + Center).X) / ((Parent as Manager).CenterCtrl.Pos.Y - (Location + Center).Y));

                            if (id == UserInfo.Id)
                            {
                                handArr[i].DestCtrl = handLocCtrlArr[i];
                            }
                            else
                            {
                                handArr[i].DestCtrl = handLocCtrlArr2[i];
                            }

                            // Cards that have already arrived jump straight to their new
                            // Destination, so a relayout moves them without a new flight.
                            if (handArr[i].IsDestination)
                            {
                                handArr[i].Location2 = handArr[i].Destination;
                            }
                            if (miniHandArr[i].IsDestination)
                            {
                                miniHandArr[i].Location2 = miniHandArr[i].Destination;
                            }
                        }
                    }
                }
            }
        }

        public int SeatNumber
        {
            get { return seatNumber; }
            set { seatNumber = value; }
        }

        /// <summary>
        /// Starts one chip animation, replacing any earlier one; amounts of 0 or below do nothing.
        /// By default its endpoints are seatChip and this panel, and only this route sets
        /// IsZoomInOut, which later triggers the chip sound. isToCenter uses CenterCtrl2 and
        /// seatChip. isReturn uses this panel and seatChip in the reverse order of the default. Any
        /// exception is swallowed.
        /// </summary>
        public void SetMtm(decimal addChip, bool isToCenter, bool isReturn)
        {
            try
            {
                if (addChip > 0)
                {
                    RemoveControl(mtm);
                    if (!isReturn)
                    {
                        if (!isToCenter)
                        {
                            mtm = new MovingTableMoney(seatChip, this, addChip, dicImage, dicFont);
                            mtm.IsZoomInOut = true;
                        }
                        else
                        {
                            mtm = new MovingTableMoney(manager.CenterCtrl2, seatChip, addChip, dicImage, dicFont);
                            mtm.IsZoomInOut = false;
                        }
                    }
                    else
                    {
                        mtm = new MovingTableMoney(this, seatChip, addChip, dicImage, dicFont);
                        mtm.IsZoomInOut = false;
                    }
                    AddControl(mtm);

                    mtm.RatioToDestination = 0f;
                    // At ratio 0 this is FromLoc shifted by the scaled panel center, the same
                    // formula Update advances each frame, so the first drawn frame matches the
                    // start.
                    mtm.Location2 = (mtm.ToLoc - mtm.FromLoc) * mtm.RatioToDestination + mtm.FromLoc + Center * Scale3;
                    mtm.IsMove = true;
                }
            }
            catch (Exception)
            {
            }
        }

        public bool IsEmptySeatChip()
        {
            return seatChip.ChipAmount == 0;
        }

        /// <summary>
        /// Starts the charge animation and adds through the Buyin and BonusBuyin setters, so the
        /// remote view is updated for the local user.
        /// </summary>
        public void ChargeBuyin(decimal addBuyin, decimal addBonusBuyin)
        {
            isCharge = true;
            Buyin += addBuyin;
            BonusBuyin += addBonusBuyin;
        }

        #region Hand
        /// <summary>
        /// Copies the two references into a new array, so the returned list can be changed without
        /// touching handArr.
        /// </summary>
        public List<Card> GetHandList()
        {
            Card[] arr = new Card[2];
            handArr.CopyTo(arr, 0);
            return arr.ToList();
        }

        /// <summary>
        /// The slot is the number of mini cards already enabled: 0 for the first card and 1 for the
        /// second, which also sets IsSetHand. Both cards start at the table center and fly to their
        /// anchor at 0.1 per Update. When isMoving is false, the ratio starts at 1, so the next
        /// Update places the card at once.
        /// </summary>
        public void RecvHand(int kind, int num, bool isMoving)
        {
            int count = 2 - miniHandArr.Count(mh => !mh.IsEnabled);
            if (count == 1)
            {
                IsSetHand = true;
            }
            handArr[count].Location2 = manager.CenterCtrl.Pos;
            handArr[count].SetCard(kind, num);

            miniHandArr[count].Location2 = manager.CenterCtrl.Pos;
            miniHandArr[count].Order = count;
            miniHandArr[count].IsEnabled = true;
            miniHandArr[count].DestCtrl = miniHandLocCtrlArr[count];
            miniHandArr[count].Rotation = (float)Math.Atan(-(manager.CenterCtrl.Pos.X - this.Pos.X) / (manager.CenterCtrl.Pos.Y - this.Pos.Y));

            if (!isMoving) miniHandArr[count].RatioToDestination = 1;
        }

        /// <summary>
        /// The slot is 2 minus the number of cards whose Kind is -1. With both at -1 the card fills
        /// slot 0; with one at -1 it fills slot 1 and marks the hand opened; with none at -1
        /// nothing changes. The card is placed at its destination face up with its show animation.
        /// Any exception is swallowed.
        /// </summary>
        public void OpenHand(int kind, int num)
        {
            try
            {
                int count = 2 - handArr.Count(h => h.Kind == -1);
                if (count == 1)
                {
                    IsOpenedHand = true;
                }
                if (count < 2)
                {
                    handArr[count].SetCard(kind, num);
                    handArr[count].Location2 = handArr[count].Destination;
                    handArr[count].IsDestination = true;
                    handArr[count].IsShowAni = true;

                    handArr[count].IsEnabled = true;
                    handArr[count].IsShowBack = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Skips entries with -1 in kind or num. Each accepted card is drawn with the lower
        /// priority 0.02, and a hand card with the same kind and number is flagged as part of the
        /// best five.
        /// </summary>
        public void SetTop5Card(int kind, int num)
        {
            if (kind != -1 && num != -1)
            {
                Card top5Card = new Card(dicImage);
                top5Card.Priorty = 0.02f;
                top5Card.SetCard(kind, num);
                top5Card.IsTop5Card = true;
                Top5CardList.Add(top5Card);

                foreach (Card h in handArr)
                {
                    if (h.Kind == top5Card.Kind && h.Num == top5Card.Num)
                        h.IsTop5Card = true;
                }
            }
        }

        /// <summary>
        /// Clears IsBehind on every hand card matching a best-five card. Calling SetAllHandBehind
        /// first and then this leaves only the cards outside the best five marked behind.
        /// </summary>
        public void SetBehindCard()
        {
            foreach (Card t in Top5CardList)
            {
                foreach (Card h in handArr)
                {
                    if (t.Kind == h.Kind && t.Num == h.Num)
                    {
                        h.IsBehind = false;
                        foreach (Card hh in handArr)
                        {
                            if (hh.Kind == h.Kind && hh.Num == h.Num)
                                hh.IsBehind = false;
                        }
                    }
                }
            }
        }

        public void SetAllHandBehind()
        {
            foreach (Card h in handArr)
            {
                h.IsBehind = true;
            }
        }
        #endregion  Hand

        /// <summary>
        /// Every key read here must exist in the shared tables, or a KeyNotFoundException is
        /// thrown. Size is one quarter of the betPanel strip's width, matching the 60-pixel frames
        /// Draw takes at x 0, 60, 120 and 180. Center is half that size and is used as the draw
        /// origin throughout.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            defaultBetPnl = dicImage["betPanel"];
            unitImage = dicImage["unit"];
            unitLine = dicImage["unitLine"];
            winnerAni = dicImage["winner"];
            chargeAni = dicImage["chargeAni"];
            bankruptImg = dicImage["bankrupt"];
            arial10 = dicFont["arial10"];
            arial16 = dicFont["arial16"];
            
            Size = new Vector2(defaultBetPnl.Width / 4, defaultBetPnl.Height);
            Center = new Vector2(Size.X, Size.Y) / 2;
            bankruptCenter = new Vector2(bankruptImg.Width, bankruptImg.Height) / 2;
        }

        /// <summary>
        /// Asks the server to sit the local user out; the request carries no argument after the
        /// separator.
        /// </summary>
        void AutoSitOut()
        {
            manager.TransactionMsg("sitOut$", true);
        }

        /// <summary>
        /// Runs the base update and every seat animation only once IsSetSeat is true. Hover scaling
        /// for empty seats runs in every case. Any exception is reported, logged through
        /// RWConnection and rethrown.
        /// </summary>
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            try
            {
                // Every timer below adds the whole elapsed time in milliseconds.
                intv = DateTime.Now - prevDT;
                prevDT = DateTime.Now;

                if (IsSetSeat)
                {
                    base.Update(mouseRect, gameTime);

                    //자동 sit_out
                    if (id == UserInfo.Id && manager.IsSitOut)
                    {
                        // The delay is chosen once per sit-out request: 1 to 12 seconds when
                        // IsSitDelay is set (Next excludes 13), otherwise 1. With a delay of 5,
                        // the request goes out once more than 5000 ms have passed. The counters
                        // reset and IsSitOut is cleared, so exactly one request is sent.
                        if (rndDelay == 0) rndDelay = MainActivity.IsSitDelay ? StaticRandom.Instance.Next(1, 13) : 1;
                        autoSitOutTime += (int)intv.TotalMilliseconds;
                        if (autoSitOutTime > rndDelay * 1000)
                        {
                            rndDelay = 0;
                            autoSitOutTime = 0;
                            manager.IsSitOut = false;
                            AutoSitOut();
                        }
                    }

                    // 패 보기(Fold)
                    if (UserInfo.Id == id && isFold)
                    {
                        // A folded local user can peek: hovering over either big card shows both
                        // faces, and leaving hides them again. isShowBack records the revealed
                        // state so the faces are switched only on a change, not on every frame.
                        if (handArr[0].Rect.Contains(mouseRect) || handArr[1].Rect.Contains(mouseRect))
                        {
                            if (!isShowBack)
                            {
                                isShowBack = true;
                                foreach (Card h in handArr)
                                    h.IsShowBack = false;
                            }
                        }
                        else
                        {
                            if (isShowBack)
                            {
                                isShowBack = false;
                                foreach (Card h in handArr)

                                    h.IsShowBack = true;
                            }
                        }
                    }

                    // Chip 움직이기
                    if (mtm != null)
                    {
                        // Moves the chips linearly by 0.03 of the path per frame. This counts
                        // frames, not time, so the ratio first reaches 1 or more after 34 frames.
                        if (mtm.RatioToDestination < 1f)
                        {
                            mtm.Location2 = (mtm.ToLoc - mtm.FromLoc) * mtm.RatioToDestination + mtm.FromLoc + Center * Scale3;
                            mtm.RatioToDestination += 0.03f;
                        }
                        else
                        {
                            if (mtm.IsZoomInOut)
                            {
                                // ChipCount.Count splits the amount into a list. One non-zero
                                // entry plays "chip1", two or more play "chip2", and only
                                // animations started with IsZoomInOut play a sound.
                                List<int> arr = new List<int>();
                                arr = ChipCount.Count(mtm.ChipAmount);
                                int cnt = arr.Count(t => t > 0);

                                if (cnt == 1)
                                {
                                    (Parent as Manager).PlayEffect("chip1");
                                }
                                else if (cnt >= 2)
                                {
                                    (Parent as Manager).PlayEffect("chip2");
                                }
                            }

                            RemoveControl(mtm);
                            mtm = null;
                            // On arrival the chip shows the whole turn total, which is why
                            // SetMtmPlayerToFront animates only the difference.
                            seatChip.ChipAmount = turnBetAmt;

                            // Returned chips are credited to Buyin only when the animation lands
                            // and only if the seat is still occupied. The amount is cleared either
                            // way so it is never credited twice.
                            if (ReturnAmt > 0)
                            {
                                if (!IsEmpty)
                                {
                                    Buyin += ReturnAmt;
                                }
                                ReturnAmt = 0;
                            }
                        }
                    }

                    // Hand 움직이기
                    for (int i = 0; i < miniHandArr.Length; i++)
                    {
                        // Only enabled mini cards still in flight move. A normal deal comes from
                        // CenterCtrl at 0.1 per frame; a fold goes from the saved start at 0.06
                        // per frame, set up by the IsFold setter.
                        if (miniHandArr[i] != null && !miniHandArr[i].IsDestination && miniHandArr[i].IsEnabled)
                        {
                            if (miniHandArr[i].RatioToDestination < 1f)
                            {
                                if (!IsFold)
                                {
                                    miniHandArr[i].Location2 = (miniHandArr[i].Destination - (Parent as Manager).CenterCtrl.Pos) * miniHandArr[i].RatioToDestination + (Parent as Manager).CenterCtrl.Pos;
                                    miniHandArr[i].RatioToDestination += 0.1f;
                                }
                                else
                                {
                                    miniHandArr[i].Location2 = (miniHandArr[i].Destination - miniCardDestination[i]) * miniHandArr[i].RatioToDestination + miniCardDestination[i];
                                    miniHandArr[i].RatioToDestination += 0.06f;
                                }
                            }

                            // On arrival the mini card snaps to its target, and the matching big
                            // card snaps into place with its show animation. Only the local user's
                            // big card turns face up. On a fold, the mini card is disabled and the
                            // local user's face is hidden again.
                            if (miniHandArr[i].RatioToDestination >= 1f)
                            {
                                miniHandArr[i].IsDestination = true;
                                miniHandArr[i].Location2 = miniHandArr[i].Destination;

                                handArr[i].Location2 = handArr[i].Destination;
                                handArr[i].IsDestination = true;
                                handArr[i].IsShowAni = true;

                                if (Id == UserInfo.Id)
                                {
                                    handArr[i].IsEnabled = true;
                                    handArr[i].IsShowBack = false;
                                }
                                if (IsFold)
                                {
                                    miniHandArr[i].IsEnabled = false;

                                    if (Id == UserInfo.Id)
                                    {
                                        handArr[i].IsShowBack = true;
                                    }
                                }
                            }
                        }
                    }

                    // Turn Count
                    if (IsTurn && IsStartTimer)
                    {
                        time += (int)intv.TotalMilliseconds;

                        if (id == UserInfo.Id)
                        {
                            manager.Remote.TimeOfTurn = time;
                            manager.LinkedTaskIcon.TimeOfTurn = time;
                        }

                        if (time > WaitTime)
                        {
                            time = 0;
                            IsStartTimer = false;
                        }
                        else
                        {
                            startAngle = MathHelper.TwoPi * (time + OriginWaitTime - WaitTime) / OriginWaitTime;
                        }
                    }

                    // Win
                    if (IsWinner)
                    {
                        time += (int)intv.TotalMilliseconds;
                        if (time > 200)
                        {
                            time = 0;
                            winnerX++;
                            if (winnerX > 3) winnerX = 0;
                        }
                    }

                    // Charge Buyin
                    if (isCharge)
                    {
                        chargeTime += (int)intv.TotalMilliseconds;
                        if (chargeTime > 150)
                        {
                            chargeDueTime += chargeTime;
                            chargeTime = 0;

                            if (chargeDueTime > 3000)
                            {
                                isCharge = false;
                                chargeDueTime = 0;
                            }
                            else
                            {
                                chargeAniVect.X++;
                                if (chargeAniVect.X > 4)
                                {
                                    chargeAniVect.X = 0;
                                    chargeAniVect.Y++;
                                    if (chargeAniVect.Y > 1) chargeAniVect.Y = 0;
                                }
                            }
                        }
                    }

                    // Bankrupt
                    if (IsBankrupt)
                    {
                        bankruptTime += (int)intv.TotalMilliseconds;
                        if (bankruptTime > 20)
                        {
                            bankruptDueTime += bankruptTime;
                            bankruptTime = 0;

                            if (bankruptZoom > 1) bankruptZoom -= 0.2f;
                            if (bankruptDueTime > 3000)
                            {
                                bankruptZoom = 2f;
                                bankruptDueTime = 0;
                                IsBankrupt = false;
                            }
                        }
                    }

                    // Chat Message
                    if (!string.IsNullOrEmpty(ChatMsg))
                    {
                        chatTime += (int)intv.TotalMilliseconds;

                        if (chatTime > 5000)
                        {
                            chatTime = 0;
                            ChatMsg = string.Empty;
                        }
                    }
                }

                // An empty seat reacts to the pointer only when the game isn't loading and the
                // local user has no seat yet (IsParticipated false). Hover scales it to 1.1, a
                // mouse or touch press to 0.9, and release or leaving to 1.0. In every other case
                // Scale is held at 1.0.
                if (!manager.IsLoading && IsEmpty && !(Parent as Manager).IsParticipated)
                {
                    if (IsEnabled && IsFront)
                    {

                        if (Rect.Intersects(mouseRect))
                        {
                            Scale = 1.1f;

                            if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                            {
                                if (!isPressed) isPressed = true;
                                Scale = 0.9f;
                            }
                            else
                            {
                                if (isPressed)
                                {
                                    isPressed = false;
                                    Scale = 1.0f;
                                }
                            }
                        }
                        if (!Rect.Intersects(mouseRect))
                        {
                            isPressed = false;
                            Scale = 1.0f;
                        }
                    }
                }
                else
                {
                    Scale = 1.0f;
                }
            }
            catch (Exception e)
            {
                Manager.MsgBox("player update => " + e);
                RWConnection.Write("err$player update => " + e + "[" + UserInfo.Id + "]", false);
                throw;
            }
        }

        string BetTxt { get { return betTxt; } set { betTxt = value; } }

        /// <summary>
        /// Paints the panel only once IsSetSeat is true. Layers share the depth Level / 1000f +
        /// Priorty, and the added offsets, from 0.01 up to 0.26, order the frame, labels, timer and
        /// overlays relative to each other. Exceptions are reported, logged and rethrown as in
        /// Update.
        /// </summary>
        public override void Draw(SpriteBatch sp)
        {
            try
            {
                if (IsSetSeat)
                {
                    #region draw basic panel
                    if (IsEmpty)
                    {
                        // An empty seat uses frame x=120 when the local user already has a seat
                        // and frame x=60 when the seat can still be taken.
                        if ((Parent as Manager).IsParticipated)
                        {
                            sp.Draw(defaultBetPnl, Pos, new Rectangle(120, 0, 60, 58), Color.White, 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                        }
                        else
                        {
                            sp.Draw(defaultBetPnl, Pos, new Rectangle(60, 0, 60, 58), Color.White, 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                        }
                    }
                    else
                    {
                        // A booked seat shows the translated "Booking" label on a dark backing
                        // over frame 0 tinted black.
                        if (isBooked)
                        {
                            string str = Translation.Trans("Booking");
                            sp.Draw(unitImage, Pos - Center * Scale3 - new Vector2(0, 0), null, new Color(0f, 0f, 0f, 0.8f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(str).X + 2, arial10.MeasureString(str).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.14f);
                            sp.DrawString(arial10, str, Pos, Color.Yellow, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.15f);
                            sp.Draw(defaultBetPnl, Pos, new Rectangle(0, 0, 60, 58), Color.Black, 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                        }
                        else
                        {
                            // A seat that isn't playing shows "Waiting" unless it is paused; a
                            // paused seat shows "Pause" whether or not it is playing.
                            if (!IsPlaying && !isPause)
                            {
                                string str = Translation.Trans("Waiting");
                                sp.Draw(unitImage, Pos - Center * Scale3 - new Vector2(0, 0), null, new Color(0f, 0f, 0f, 0.8f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(str).X + 2, arial10.MeasureString(str).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.14f);
                                sp.DrawString(arial10, str, Pos, Color.Red, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.15f);
                            }
                            else if (isPause)
                            {
                                string str = Translation.Trans("Pause");
                                sp.Draw(unitImage, Pos - Center * Scale3 - new Vector2(0, 0), null, new Color(0f, 0f, 0f, 0.8f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(str).X + 2, arial10.MeasureString(str).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.14f);
                                sp.DrawString(arial10, str, Pos, Color.Red, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.15f);
                            }

                            // The user's image shows only when no action label is active. Frame
                            // 180 is drawn slightly above it, and the image is scaled to the 60x58
                            // frame, so a 120x116 image is drawn at 0.5.
                            if (BetPnl != null && !isBet)
                            {
                                sp.Draw(defaultBetPnl, Pos, new Rectangle(180, 0, 60, 58), Color.White, 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.01f);
                                sp.Draw(BetPnl, Pos, null, betPanelColor, 0f, new Vector2(BetPnl.Width, BetPnl.Height) / 2, new Vector2(60f / BetPnl.Width, 58f / BetPnl.Height) * Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                            }
                            else
                            {
                                sp.Draw(defaultBetPnl, Pos, new Rectangle(0, 0, 60, 58), betPanelColor, 0f, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                            }

                            // Marks the seat whose turn it is with a translucent gray square 70
                            // units wide, centered like the panel.
                            if (IsTurn)
                            {
                                sp.Draw(unitImage, Pos, null, new Color(100, 100, 100, 100), 0f, Center, new Vector2(70, 70) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.11f);
                            }
                        }

                        // The reconnecting notice sits 20 units lower than the status labels and
                        // on a higher layer, so it shows over them.
                        if (isReconnecting)
                        {
                            string str = Translation.Trans("Reconnecting") + "..";
                            sp.Draw(unitImage, Pos + (-Center + new Vector2(0, 20)) * Scale3, null, new Color(0f, 0f, 0f, 0.8f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(str).X + 2, arial10.MeasureString(str).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.25f);
                            sp.DrawString(arial10, str, Pos + new Vector2(0, 20) * Scale3, Color.Red, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.26f);
                        }
                    }
                    // The action label is drawn twice: light gray on top, and black offset by
                    // (1,2) one layer lower as a shadow.
                    sp.DrawString(arial16, BetTxt, Pos - Center * Scale3, Color.LightGray, 0f, Vector2.Zero, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
                    sp.DrawString(arial16, BetTxt, Pos + (-Center + new Vector2(1, 2)) * Scale3, Color.Black, 0f, Vector2.Zero, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.09f);
                    #endregion draw basic panel

                    #region draw name
                    // The backing behind the name is the measured width of id plus 2 pixels, 17
                    // units above the panel.
                    sp.Draw(unitImage, Pos + (-Center - new Vector2(0, 17)) * Scale3, null, new Color(0f, 0f, 0f, 0.8f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(id).X + 2, arial10.MeasureString(id).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.09f);
                    sp.DrawString(arial10, id, new Vector2(Pos.X, Pos.Y - 17 * Scale3.Y), Color.White, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
                    #endregion draw name

                    #region draw buyin
                    // The local user sees the main and bonus stacks on two lines when a bonus
                    // exists; other seats show only their sum. In USD mode the amount is
                    // multiplied by Game1.UsdCredit and shown with 2 decimals above 10, otherwise
                    // 4. For example, 3 × 5 = 15 shows "15" and 1 × 0.5 shows "0.5". A zero total
                    // shows an empty string.
                    if (id == UserInfo.Id)
                    {
                        if (BonusBuyin > 0)
                        {
                            string str = string.Empty;
                            if (Game1.IsUsdMode)
                            {
                                str = Buyin + BonusBuyin != 0 ? UserInfo.CapitalSymbol + (Buyin * Game1.UsdCredit).ToString(Buyin * Game1.UsdCredit > 10 ? "0.##" : "0.####") + "\r\n / " + UserInfo.CapitalSymbol + (BonusBuyin * Game1.UsdCredit).ToString(BonusBuyin * Game1.UsdCredit > 10 ? "0.##" : "0.####") : "";
                            }
                            else
                            {
                                str = Buyin + BonusBuyin != 0 ? Buyin.ToString("0.###") + "\r\n / " + BonusBuyin.ToString("0.###") : "";
                            }
                            // Text wider than 60 pixels has its origin pushed right by the
                            // overflow, so it extends to the left instead of past the panel. A
                            // width of 80 gives f = 20.
                            var f = arial10.MeasureString(str).X - 60;
                            f = f > 0 ? f : 0;
                            sp.DrawString(arial10, str, new Vector2(Pos.X, Pos.Y + 60 * Scale3.Y), Color.White, 0f, Center + new Vector2(f, 0) * Scale3, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
                            sp.DrawString(arial10, str, Pos + new Vector2(2, 62) * Scale3, Color.Black, 0f, Center + new Vector2(f, 0) * Scale3, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.09f);
                        }
                        else
                        {
                            string str = string.Empty;
                            if (Game1.IsUsdMode)
                            {
                                str = Buyin + BonusBuyin != 0 ? UserInfo.CapitalSymbol + (Buyin * Game1.UsdCredit).ToString(Buyin * Game1.UsdCredit > 10 ? "0.##" : "0.####") : "";
                            }
                            else
                            {
                                str = Buyin + BonusBuyin != 0 ? Buyin.ToString("0.###") : "";
                            }
                            var f = arial10.MeasureString(str).X - 60;
                            f = f > 0 ? f : 0;
                            sp.DrawString(arial10, str, new Vector2(Pos.X, Pos.Y + 60 * Scale3.Y), Color.White, 0f, Center + new Vector2(f, 0) * Scale3, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
                            sp.DrawString(arial10, str, Pos + new Vector2(2, 62) * Scale3, Color.Black, 0f, Center + new Vector2(f, 0) * Scale3, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.09f);
                        }
                    }
                    else
                    {
                        string str = string.Empty;
                        if (Game1.IsUsdMode)
                        {
                            str = Buyin + BonusBuyin != 0 ? UserInfo.CapitalSymbol + ((Buyin + BonusBuyin) * Game1.UsdCredit).ToString((Buyin + BonusBuyin) * Game1.UsdCredit > 10 ? "0.##" : "0.####") : "";
                        }
                        else
                        {
                            str = Buyin + BonusBuyin != 0 ? (Buyin + BonusBuyin).ToString("0.###") : "";
                        }
                        var f = arial10.MeasureString(str).X - 60;
                        f = f > 0 ? f : 0;
                        sp.DrawString(arial10, str, new Vector2(Pos.X, Pos.Y + 60 * Scale3.Y), Color.White, 0f, Center + new Vector2(f, 0) * Scale3, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
                        sp.DrawString(arial10, str, Pos + new Vector2(2, 62) * Scale3, Color.Black, 0f, Center + new Vector2(f, 0) * Scale3, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.09f);
                    }
                    #endregion draw buyin

                    #region draw rank
                    // The hand rank sits to the right of the panel on the buy-in line, over a
                    // half-transparent backing.
                    if (Rank != "")
                    {
                        sp.Draw(unitImage, Pos + Center * Scale3, null, new Color(0f, 0f, 0f, 0.5f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(Rank).X + 2, arial10.MeasureString(Rank).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.21f);
                        sp.DrawString(arial10, Rank, new Vector2(Pos.X + Size.X, Pos.Y + 60 * Scale3.Y), Color.Yellow, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.22f);
                    }
                    #endregion draw rank

                    #region draw winner
                    if (IsWinner)
                    {
                        // Draws the current 100x25 frame of the winner sheet, picked by winnerX.
                        sp.Draw(winnerAni, Pos - new Vector2(20, 39) * Scale3, new Rectangle(100 * winnerX, 0, 100, 25), Color.White, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.11f);
                    }
                    #endregion

                    #region draw charge ani
                    if (isCharge)
                    {    
                        // Draws the 100x40 cell of the charge sheet at column chargeAniVect.X and
                        // row chargeAniVect.Y.
                        sp.Draw(chargeAni, Pos + new Vector2(-20, 5) * Scale3, new Rectangle(100 * chargeAniVect.X, 40 * chargeAniVect.Y, 100, 40), Color.White, 0f, Center, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.11f);
                    }
                    #endregion

                    #region draw bankrupt
                    if (IsBankrupt)
                    {
                        // The bankrupt image is centered on the panel and scaled by the shrinking
                        // zoom Update maintains.
                        sp.Draw(bankruptImg, Pos, null, Color.White, 0f, bankruptCenter, bankruptZoom * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.11f);
                    }
                    #endregion

                    #region draw timer
                    if (IsTurn && IsStartTimer)
                    {
                        // Sweeps short line sprites from -π/2 + startAngle to 3π/2 in 0.005-radian
                        // steps, so more of the turn used means a shorter arc. The origin (-50,0)
                        // puts each segment 50 units out from Pos. With startAngle 0 this is about
                        // 1257 draws per frame.
                        for (float i = -MathHelper.PiOver2 + startAngle; i < MathHelper.TwoPi - MathHelper.PiOver2; i += 0.005f)
                        {
                            // Brightness falls as the angle grows, so the arc fades along its
                            // length.
                            float n = 1 - i / (MathHelper.TwoPi - startAngle);
                            sp.Draw(unitLine, Pos, null, new Color(n * 0.1f, n * 0.9f, n * 0.2f, 1f), i, new Vector2(-50, 0), Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.05f);
                        }
                    }
                    #endregion draw timer

                    #region draw clip
                    // The chat bubble sits 30 units below the panel top, on a backing sized to the
                    // wrapped text that the ChatMsg setter produced.
                    if (!string.IsNullOrEmpty(ChatMsg))
                    {
                        sp.Draw(unitImage, Pos + (-Center + new Vector2(0, 30)) * Scale3, null, new Color(0f, 0f, 0f, 0.5f), 0f, Vector2.Zero, new Vector2(arial10.MeasureString(ChatMsg).X + 2, arial10.MeasureString(ChatMsg).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.23f);
                        sp.DrawString(arial10, ChatMsg, Pos + (-Center + new Vector2(0, 30)) * Scale3, Color.White, 0f, Vector2.Zero, Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.24f);
                    }
                    #endregion
                    // Runs after the panel layers and only when IsSetSeat is true.
                    base.Draw(sp);
                }
            }
            catch (Exception e)
            {
                Manager.MsgBox("player draw => " + e);
                RWConnection.Write("err$player draw => " + e + "[" + UserInfo.Id + "]", false);
                throw;
            }
        }
    }
}
