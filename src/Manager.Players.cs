using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Holdem.Controls;

namespace Holdem
{
    internal partial class Manager : Window
    {
        #region Seats and players
        /// <summary>
        /// One Player per seat, each with its two hole cards and two mini cards, which the table
        /// itself draws. A click on an empty seat asks for that seat (okBookSeat$/failBookSeat$,
        /// then booking$ and requestParticipate$); a right click or double tap opens the player
        /// menu.
        /// </summary>
        void SetPlayerList(int cntSeat)
        {
            centerCtrl.Location = new Vector2(400f, 170f) + TempSetPos;
            centerCtrl2.Location = new Vector2(400f, 250f) + TempSetPos;

            for (int i = 0; i < cntSeat; i++)
            {
                Card[] handArr = new Card[2];
                Card[] miniHandArr = new Card[2];
                for (int j = 0; j < 2; j++)
                {
                    handArr[j] = new Card(dicImage) { Scale2 = new Vector2(cardSize, cardSize) };
                    miniHandArr[j] = new Card(dicImage) { Scale2 = new Vector2(cardSize, cardSize) / 2f };
                    // Reset marks the cards as not dealt (Kind -1, disabled), which RecvHand and
                    // OpenHand count on.
                    handArr[j].Reset();
                    miniHandArr[j].Reset();
                    Controls.Add(handArr[j]);
                    Controls.Add(miniHandArr[j]);
                }

                Player p = new Player(string.Empty, i, dicImage, dicFont, pl => { if (LoadPhoto != null) LoadPhoto(pl); }, handArr, miniHandArr, rnd, this);
                p.MouseClick += (s, e) =>
                {
                    Player seat = s as Player;
                    if (!IsLoading && !IsParticipated && seat.IsEmpty)
                        TransactionMsg("participate$-1$" + seat.SeatNumber, true);
                };
                p.MouseRightClick += pcm.SetContextMenu;
                p.OpenMsgSendWin += (s, e) => OnOpenMsgSendWin(e);
                p.OpenSendBonusWin += (s, e) => OnOpenSendBonusWin(e);
                playerList.Add(p);
                Controls.Add(p);
            }

            SetModifiedSeat();
        }

        void SetMyPlayer()
        {
            myPlayer = playerList.Find(p => p.Id == UserInfo.Id);
        }

        /// <summary>
        /// The nickname is not shown; seats show the user id.
        /// </summary>
        public void SetPlayer(string userId, int seat, string nickName, string photo)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                p.SetUser(userId, photo, userId == UserInfo.Id ? UserInfo.Voice : p.Voice);
            }
        }

        /// <summary>
        /// The messages name players by seat; only an occupied seat is found.
        /// </summary>
        public Player FindPlayer(int userId)
        {
            return playerList.Find(p => p.SeatNumber == userId && !string.IsNullOrEmpty(p.Id));
        }

        public void RemovePlayer(int seat)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                p.Reset();
                p.Exit();
                p.Initialize();
            }
        }

        public int GetUserSeat(string id)
        {
            var p = playerList.Find(p2 => p2.Id == id);
            return p != null ? p.SeatNumber : -1;
        }

        /// <summary>
        /// Lays the seats out so the user's own seat is at layout place 0, the bottom of the
        /// table; without a seat of the user's the seat numbers are the places.
        /// </summary>
        public void SetModifiedSeat()
        {
            var me = playerList.Find(p => p.Id == UserInfo.Id);
            int baseSeat = me != null ? me.SeatNumber : 0;

            foreach (var p in playerList)
            {
                p.ModifiedSeat = (p.SeatNumber - baseSeat + CntSeat) % CntSeat;
                p.IsSetSeat = true;
            }
        }

        /// <summary>
        /// Start while a seat is free, Booking when the table is full, here and on the remote tile.
        /// </summary>
        public void CheckFullPlayer()
        {
            int val = playerList.Exists(p => p.IsEmpty) ? 0 : 1;
            startPnl.SetBtn(val);
            startPnl.LinkedSPnl.SetBtn(val);
        }

        public void SetIsPlaying(int seat)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                p.IsPlaying = true;
                if (p.Id == UserInfo.Id)
                    IsPlaying = true;
                cntStartTurnPlayers = playerList.Count(p2 => p2.IsPlaying);
            }
        }

        public void SetPausePlayer(int seat, bool isPause)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
                p.IsPause = isPause;
        }

        public void SetPlayerVoice(int seat, string voice)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
                p.Voice = voice;
        }

        /// <summary>
        /// A booked seat is held for a user who is choosing a buy-in; it counts as taken.
        /// </summary>
        public void BookSeat(int seat)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
                p.IsBooked = true;
        }

        public void CancelBookingSeat(int seat)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat && p2.IsBooked);
            if (p != null)
                p.IsBooked = false;
        }

        public void SetBankrupt(int seat)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                p.IsBankrupt = true;
                PlayEffect("bankrupt");
            }
        }

        /// <summary>
        /// The user has left the seat but stays at the table.
        /// </summary>
        public void SitOut()
        {
            IsParticipated = false;
            IsPlaying = false;
            IsPause = false;
            cBox.IsEnabled = false;
            pcBox.IsEnabled = false;
            SetBtnCharge(false, 0);
            SetStartPnl(true);
            CheckFullPlayer();
        }

        /// <summary>
        /// Clears the hand: cards, board, pots, bets, winner marks and the prediction state.
        /// Without isKeepPlayers every seat is emptied too, as before a full table snapshot.
        /// isEffect plays the sound of the cards being gathered.
        /// </summary>
        public void ResetTable(bool isKeepPlayers, bool isEffect)
        {
            foreach (var p in playerList)
            {
                p.Reset();
                p.TurnBetAmt = 0;
                p.FrontChipAmt = 0;
                p.ProfitAmt = 0;
                p.PrevRatioBetOfBuyin = 0;
                if (!isKeepPlayers)
                {
                    p.Exit();
                    p.Initialize();
                }
            }

            centerCardList.ForEach(c => RemoveControl(c));
            centerCardList = new List<Card>();
            myHandList = new List<Card>();
            lock (tblMoneyList)
            {
                tblMoneyList.ForEach(t => RemoveControl(t));
                tblMoneyList.Clear();
            }

            Remote.IniCenterCardList();
            Remote.IniHandList();
            Remote.ClearAllBetState();
            Pot = 0;
            myRank = 0;
            hasLastRank = false;
            isSetTop5Card = false;
            isMove = false;
            prevSeat = -1;
            prevTblNum = -1;
            IsPlaying = false;
            cntStartTurnPlayers = 0;
            nowCntCenter = 0;
            isSetPredicatedResult = false;
            setPredicatedResult = -1;
            cBox.IsEnabled = false;
            pcBox.IsEnabled = false;
            NextTurn();

            if (isEffect)
                PlayEffect("card_fold");
        }

        public void SetCancelDenyUser(string pId, string pPhoto, bool isOk)
        {
            var p = playerList.Find(p2 => p2.Id == pId);
            if (p != null)
            {
                if (isOk)
                    p.SetCancelDenyUser(pPhoto);
                NoticeResult(Translation.Trans(isOk ? "OK, Allowed" : "Failed to allow photo"), 3000, isOk ? "confirm" : "fail");
            }
        }

        public void SetCancelDenyUser(Dictionary<string, string> idToPhoto)
        {
            foreach (var p in playerList.Where(p2 => !string.IsNullOrEmpty(p2.Id) && idToPhoto.ContainsKey(p2.Id)))
            {
                p.SetCancelDenyUser(idToPhoto[p.Id]);
            }
        }

        /// <summary>
        /// result: 1 = the id is already in the denied list, 2 = the list is full (30).
        /// </summary>
        public void SetDenyUserPhoto(string pId, bool isOk, int result)
        {
            var p = playerList.Find(p2 => p2.Id == pId);
            if (p != null)
            {
                if (isOk)
                    p.SetDenyUserPhoto();
                NoticeResult(Translation.Trans(isOk ? "OK, Denied" : "It is not saved to List") + GetDeniedListResult(result), 3000, isOk ? "confirm" : "fail");
            }
        }

        /// <summary>
        /// A failed report was still reported, only not saved to the denied list.
        /// </summary>
        public void SetReportPhoto(string pId, bool isOk, int result)
        {
            var p = playerList.Find(p2 => p2.Id == pId);
            if (p != null)
            {
                if (isOk)
                    p.SetDenyUserPhoto();
                NoticeResult(Translation.Trans("OK, Reported") + " (" + pId + ") " + Translation.Trans("Photo")
                    + (isOk ? string.Empty : "\r\n" + Translation.Trans("But, not be saved to List")) + GetDeniedListResult(result), 3000, isOk ? "confirm" : "fail");
            }
        }

        string GetDeniedListResult(int result)
        {
            if (result == 1)
                return "\r\n" + Translation.Trans("(It has been already saved in List)");
            if (result == 2)
                return "\r\n" + Translation.Trans("(The Max Count of List is 30)");
            return string.Empty;
        }
        #endregion

        #region Money
        public decimal Pot
        {
            get
            {
                return pot;
            }
            set
            {
                pot = value;
                lBtnTotalPot.Text = Translation.Trans("Total Pot") + " : " + (Game1.IsUsdMode ? UserInfo.CapitalSymbol + (pot * Game1.UsdCredit).ToString(pot * Game1.UsdCredit > 10 ? "0.##" : "0.####") : pot.ToString("0.###"));
                Remote.UpdatePot(pot);
            }
        }

        /// <summary>
        /// The user's whole stack, cash and bonus, which an all-in bets.
        /// </summary>
        public decimal TotalBuyin
        {
            get
            {
                return myPlayer != null ? myPlayer.Buyin + myPlayer.BonusBuyin : 0;
            }
        }

        public decimal CallAmt
        {
            get
            {
                return callAmt;
            }
            set
            {
                callAmt = value;
                cBox.CallAmt = value;
                RCbox.CallAmt = value;
                pcBox.CallAmt = value;
                RpcBox.CallAmt = value;
            }
        }

        /// <summary>
        /// The minimum raise step; SetButton adds the user's turn bet to it.
        /// </summary>
        public decimal RaiseAmt
        {
            get
            {
                return raiseAmt;
            }
            set
            {
                raiseAmt = value;
            }
        }

        /// <summary>
        /// "Call" or "Check"; the control boxes send it as the action.
        /// </summary>
        public string CallCheck
        {
            get
            {
                return callCheck;
            }
            set
            {
                callCheck = value;
                cBox.CallCheck = value;
                RCbox.CallCheck = value;
                pcBox.CallCheck = value;
                RpcBox.CallCheck = value;
            }
        }

        /// <summary>
        /// "Bet" or "Raise"; the control boxes send it with the amount.
        /// </summary>
        public string Raise
        {
            get
            {
                return raise;
            }
            set
            {
                raise = value;
                cBox.Raise = value;
                RCbox.Raise = value;
                pcBox.Raise = value;
                RpcBox.Raise = value;
            }
        }

        /// <summary>
        /// Starts a hand or a street: the pot starts at baseAmt, and the raise slider runs up to
        /// what the user holds for this street, the stack plus the street's bet so far.
        /// </summary>
        public void IniBet(decimal baseAmt)
        {
            Pot = baseAmt;
            cBox.IniBet(TotalBuyin + TurnBetAmt);
            RCbox.IniBet(TotalBuyin + TurnBetAmt);
        }

        public void IsAllin()
        {
            cBox.IsAllin();
            RCbox.IsAllin();
        }

        /// <summary>
        /// cmpAmt is the cash stack and cmpAmtC the bonus stack; a cmpAmt of -1 (turn$ without
        /// buttons) leaves the stack as it is.
        /// </summary>
        public void UpdateBuyin(int seat, decimal cmpAmt, decimal cmpAmtC)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null && cmpAmt != -1)
            {
                p.Buyin = cmpAmt;
                p.BonusBuyin = cmpAmtC;
            }
        }

        public void UpdateTurnStartTotalBuyin(int seat, decimal amt)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
                p.TurnStartTotalBuyin = amt;
        }

        /// <summary>
        /// A top-up: the seat's stack grows to buyin, with the charge animation; startBuyin is
        /// the user's buy-in after the charge.
        /// </summary>
        public void ChargeBuyin(int seat, decimal startBuyin, decimal buyin)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                p.ChargeBuyin(buyin - p.Buyin, 0);
                if (p.Id == UserInfo.Id)
                    StartBuyin = startBuyin;
                PlayEffect("charge");
            }
        }

        /// <summary>
        /// An uncalled bet goes back: the seat's bet drops to userBet, the rest moves from the
        /// pile to the seat, and on landing the stack becomes cmpAmt.
        /// </summary>
        public void SetReturnChip(int seat, decimal userBet, decimal cmpAmt)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                decimal returnAmt = p.TurnBetAmt - userBet;
                p.TurnBetAmt = userBet;
                p.FrontChipAmt = userBet;
                if (returnAmt > 0)
                {
                    p.ReturnAmt = cmpAmt - p.Buyin;
                    p.SetMtm(returnAmt, false, true);
                    PlayEffect("chip3");
                }
                else
                {
                    p.Buyin = cmpAmt;
                }
            }
        }

        /// <summary>
        /// Each winner takes the chips won in front of the seat back into the stack.
        /// </summary>
        public void SetPlayerGetFrontChip()
        {
            foreach (var p in playerList.Where(p2 => p2.IsSetFrontChip))
            {
                p.ReturnAmt = p.FrontChipAmt;
                p.SetMtm(p.FrontChipAmt, false, true);
                p.FrontChipAmt = 0;
                p.IsSetFrontChip = false;
            }
        }

        /// <summary>
        /// After a hand the seated user may top up when the stack is below the buy-in (isBase)
        /// and there is something to charge.
        /// </summary>
        public void SetBtnCharge(bool isBase, decimal charge)
        {
            bool isEnabled = IsParticipated && isBase && charge > 0;
            SetBtnChargeByRemote(isEnabled);
            Remote.SetBtnBuyinCharge(isEnabled);
        }

        /// <summary>
        /// The remote tile has already changed its own button.
        /// </summary>
        public void SetBtnChargeByRemote(bool isEnabled)
        {
            btnBuyinCharge.IsEnabled = isEnabled;
        }

        public void UpdateSteak()
        {
            lBtnSteak.Text = Translation.Trans("Stake") + " : " + (Game1.IsUsdMode ? UserInfo.CapitalSymbol + (SbAmt * Game1.UsdCredit).ToString("0.###") + " / " + (BbAmt * Game1.UsdCredit).ToString("0.###") : SbAmt.ToString("0.###") + " / " + BbAmt.ToString("0.###"));
            Remote.UpdateSteak(SbAmt, BbAmt);
        }

        /// <summary>
        /// Seats draw their stacks in the current mode each frame; the remote tile's label and the
        /// buy-in window keep text, so they are rebuilt.
        /// </summary>
        public void ConvertPlayerBuyin()
        {
            Remote.Buyin = Remote.Buyin;
            buyinWin.ConvertBuyin();
        }
        #endregion

        #region Cards and showdown
        /// <summary>
        /// Deals one hole card round. A face value (recv$) is the user's own card; -1/-1 (hand$)
        /// is a face-down card for every other seat in the hand. isMuck deals without the
        /// animation.
        /// </summary>
        public void SetHand(int left, int right, bool isMuck)
        {
            foreach (var p in playerList)
            {
                if (p.IsPlaying && (left != -1) == (p.Id == UserInfo.Id))
                    p.RecvHand(left, right, !isMuck);
            }

            if (left != -1)
            {
                myHandList.Add(new Card(left, right));
                Remote.SetHand(left, right, !isMuck);
            }
            PlayEffect("dealcard");
        }

        public void SetHand(int left, int right, Player player)
        {
            player.OpenHand(left, right);
        }

        /// <summary>
        /// An opened hand goes into the hand history once (openHand$ and rankNCard$ may both
        /// show it).
        /// </summary>
        public void ShowHand(Player player)
        {
            if (!player.IsShowCard)
            {
                player.IsShowCard = true;
                ltWin.SetGameLog(player.Id + " : " + string.Join(" ", player.GetHandList().Where(c => c.Kind != -1).Select(c => CardText(c))), true, Color.Yellow);
            }
        }

        /// <summary>
        /// Board cards lie in a row on the table centre. A new card starts a new street, so the
        /// prediction of the last one no longer counts.
        /// </summary>
        public void SetCenter(int left, int right, bool isNew)
        {
            Card card = new Card(dicImage) { Scale2 = new Vector2(cardSize, cardSize), IsDestination = true, IsShowAni = isNew, IsShowBack = false };
            card.SetCard(left, right);
            card.Order = centerCardList.Count;
            card.Location = centerCtrl.Location + new Vector2(cardWidth * (centerCardList.Count - 2) - cardWidth / 2f, -cardHeight / 2f);
            centerCardList.Add(card);
            AddControl(card);
            Remote.SetCenterCard(left, right, isNew);

            isSetPredicatedResult = false;
            setPredicatedResult = -1;
            if (isNew)
                PlayEffect("cardappear");
        }

        public void SetTop5Card(Player player, int left, int right)
        {
            player.SetTop5Card(left, right);
            isSetTop5Card = true;
        }

        /// <summary>
        /// Shows which cards won the pot: when a new pot is paid, every card goes behind; then
        /// the seat's best five, on the board and in its hand, come forward. A split pot brings
        /// each winner's cards forward. Without a showdown there is nothing to show.
        /// </summary>
        public void SetForwardCard(int seat, int potIndex)
        {
            var p = FindPlayer(seat);
            if (p != null && isSetTop5Card)
            {
                if (prevTblNum != potIndex)
                {
                    prevTblNum = potIndex;
                    centerCardList.ForEach(c => c.IsBehind = true);
                    playerList.ForEach(p2 => p2.SetAllHandBehind());
                }

                foreach (Card c in centerCardList.Where(c => p.Top5CardList.Contains(c)))
                {
                    c.IsTop5Card = true;
                    c.IsBehind = false;
                }
                p.SetBehindCard();
            }
        }

        public void SetWinner(int seat)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seat);
            if (p != null)
            {
                p.IsWinner = true;
                Remote.UpdateWinner(seat, p.Rank);
            }
        }

        public void SetLastRank(int userId, string best)
        {
            var p = FindPlayer(userId);
            if (p != null)
            {
                p.Rank = best;
                hasLastRank = true;
            }
        }

        /// <summary>
        /// The user's hand rank (myRank$), sent whenever the user's cards or the board change. It
        /// is shown on the remote tile and starts the prediction for this street.
        /// </summary>
        public void SetRank(int userId, string nickName, int ranking, List<Card> rankCards, List<Card> forwardCards, List<Card> additionalCards)
        {
            myRank = ranking;
            Remote.Rank = (RankOrder)ranking + " : " + string.Join(" ", rankCards.Concat(forwardCards).Concat(additionalCards).Select(c => CardText(c)));

            if (myHandList.Count == 2)
            {
                List<Card> center = new List<Card>(centerCardList);
                List<Card> hand = new List<Card>(myHandList);
                int cntCenter = nowCntCenter;
                new Thread(() =>
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    PredicateRanking(center, hand, ranking, cntCenter);
                }).Start();
            }
        }

        /// <summary>
        /// Share of the opponent hands with the user's rank that beat the user's hand: every two
        /// unseen cards with the board make one opponent hand.
        /// </summary>
        decimal GetMyRankOfRankRatio(int pMyRank, List<Card> deckList, List<Card> pCenterCardList, List<Card> pMyHandList)
        {
            List<Card> topCard = new List<Card>();
            SetRanking(pCenterCardList.Concat(pMyHandList).ToList(), ref topCard);
            TempPlayer me = new TempPlayer() { Rank = pMyRank, TopCard = topCard, IsMe = true };
            List<TempPlayer> tpList = new List<TempPlayer>() { me };

            for (int i = 0; i < deckList.Count; i++)
            {
                for (int j = i + 1; j < deckList.Count; j++)
                {
                    List<Card> top = new List<Card>();
                    if (SetRanking(new List<Card>(pCenterCardList) { deckList[i], deckList[j] }, ref top) == pMyRank)
                    {
                        tpList.Add(new TempPlayer() { Rank = pMyRank, TopCard = top });
                    }
                }
            }

            AnalysisRank(tpList, pMyRank, false);

            int cntOther = tpList.Count - 1;
            return cntOther > 0 ? (decimal)tpList.Count(t => !t.IsMe && t.RankOfRankArr[pMyRank] < me.RankOfRankArr[pMyRank]) / cntOther : 0;
        }

        void SetCardLog(List<Card> cards)
        {
            if (cards.Count > 0)
                ltWin.SetGameLog(string.Join(" ", cards.Select(c => CardText(c))), true, Color.Red);
        }

        /// <summary>
        /// Kind 0..3 is clubs, diamonds, hearts, spades; Num 0..12 is 2..A.
        /// </summary>
        static string CardText(Card c)
        {
            return "♧◆❤♤"[c.Kind] + "2 3 4 5 6 7 8 9 10 J Q K A".Split(' ')[c.Num];
        }
        #endregion

        #region Turn and pause
        /// <summary>
        /// turn$ gives the time left and the whole turn time in seconds; the seat on turn
        /// (SetTurn) shows the countdown.
        /// </summary>
        public void StartTimer(int phase, int time, int screenNameTime)
        {
            foreach (var p in playerList)
            {
                p.WaitTime = time * 1000;
                p.OriginWaitTime = screenNameTime * 1000;
                p.IsStartTimer = true;
            }
            Remote.SetTimer(time * 1000, screenNameTime * 1000);
        }

        public bool IsPause
        {
            get
            {
                return isPause;
            }
            set
            {
                isPause = value;
                cBtnPause.IsChecked = value;
                lblPauseTime.IsEnabled = value;
                Remote.IsPause = value;
            }
        }

        /// <summary>
        /// The server granted a pause of time seconds; Update counts it down.
        /// </summary>
        public void SetPauseStartTime(int time)
        {
            pauseCheckedTime = DateTime.Now;
            pauseWaitTime = time;
            IsPause = true;
        }
        #endregion
    }
}
