/*
 * Estimates percentages of board outcomes by listing every remaining card or card pair, routes
 * turn changes to the local control boxes, and shows bets, pots, winners, credit and chat in logs
 * and on-screen labels. The public methods look up entries in the shared playerList by seat number
 * or user Id, and many of them pass the change on to Remote, acWin or ltWin. IniTurn clears
 * per-round bet state before the next betting round. DisplayTableMoney builds the pot controls in
 * tblMoneyList that SetTableMoney later moves chips from, and both take a Monitor lock on that
 * list. Amounts are shown raw with up to three decimals, or in USD mode multiplied by
 * Game1.UsdCredit with a precision that depends on size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Holdem.Controls;
using Holdem.UI;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using Microsoft.Xna.Framework.Media;

namespace Holdem
{
    partial class Manager : Window
    {
        public int CancelBuyinWinTime { get; set; }
        public bool IsForcedCancelBuyinWin { get; set; }
        public int IsForcedToLobbyTime { get; set; }
        public int IsForcedSitOutTime { get; set; }

        /// <summary>
        /// Lists every way the board can be completed and reports what share of those outcomes
        /// SetRank scores in the ranks kept below, writing percentages into acWin slots 21, 23 and
        /// 24. With a board of more than four cards nothing is left to draw, so the three slots are
        /// zeroed instead.
        /// </summary>
        private void PrevStraightProbability(List<Card> deckList, List<Card> pCenterCardList, List<Card> pMyHandList, int pMyRank)
        {
            if (pCenterCardList.Count <= 4)
            {
                var sfCounts = new List<List<Card>>();
                ulong loop = 0;

                // A three-card board draws two more cards, so every unordered pair from deckList
                // is tried. For example, 47 cards in deckList give 47 × 46 / 2 = 1081 pairs. Any
                // other board size of four or fewer, including 0, 1 or 2, takes the one-card
                // branch below.
                if (pCenterCardList.Count == 3)
                {
                    var pairDeckLst = new List<List<Card>>();
                    for (int i = 0; i < deckList.Count; i++)
                    {
                        for (int j = i + 1; j < deckList.Count; j++)
                        {
                            pairDeckLst.Add(new List<Card>() { deckList[i], deckList[j] });
                        }
                    }

                    foreach (var pairDecks in pairDeckLst)
                    {
                        var tmpCards = new List<Card>();

                        tmpCards.AddRange(pCenterCardList);
                        tmpCards.AddRange(pMyHandList);
                        tmpCards.AddRange(pairDecks);
                        // loop counts the outcomes built and becomes the denominator through
                        // Combination(loop, 1).
                        loop++;
                        // Each candidate hand is the board plus the player's cards plus the drawn
                        // cards. It is sorted by Num and then Kind, both descending, so SetRank
                        // always receives the cards from high to low.
                        sfCounts.Add(tmpCards.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
                    }
                }
                else
                {
                    foreach (var deckSuit in deckList)
                    {
                        var tmpCards = new List<Card>();

                        tmpCards.AddRange(pCenterCardList);
                        tmpCards.AddRange(pMyHandList);
                        tmpCards.Add(deckSuit);
                        loop++;
                        sfCounts.Add(tmpCards.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
                    }
                }

                // The copy is the list that gets filtered. sfCounts itself is still being
                // enumerated, and removing items from it inside the foreach would throw.
                var sfCountClone = new List<List<Card>>(sfCounts);
                var straightFlushList = new List<List<Card>>();
                var royalStraightFlushList = new List<List<Card>>();

                foreach (var sfCount in sfCounts)
                {
                    int thisRank = SetRank(sfCount);
                    switch (thisRank)
                    {
                        case 10:
                            straightFlushList.Add(sfCount);
                            break;
                        case 11:
                            royalStraightFlushList.Add(sfCount);
                            break;
                    }
                    // Which outcomes survive depends on the player's current rank. Below 4,
                    // outcomes ranked 4, 5, 6, 10 or 11 are kept. From 4 to 9, only 10 and 11 are
                    // kept, so slot 21 comes out 0. At 10 or more nothing is removed, and slot 21
                    // counts every outcome outside 10 and 11.
                    if (pMyRank < 4)
                    {
                        if (thisRank != 4 && thisRank != 5 && thisRank != 6 && thisRank != 10 && thisRank != 11)
                        {
                            // Remove relies on List equality by reference. Each candidate is its
                            // own list object, so only that outcome is dropped.
                            sfCountClone.Remove(sfCount);
                        }
                    }
                    else if (pMyRank < 10)
                    {
                        if (thisRank != 10 && thisRank != 11)
                        {
                            sfCountClone.Remove(sfCount);
                        }
                    }
                }

                // The kept count minus the outcomes ranked 10 or 11 leaves the share for slot 21.
                // For example, with 40 kept, 2 ranked 10, 0 ranked 11 and loop 46, the value is 38
                // / Combination(46, 1) × 100.
                acWin.SetCenterProbability(21, (decimal)(sfCountClone.Count - (straightFlushList.Count + royalStraightFlushList.Count)) / Combination(loop, 1) * 100);
                // Slots 23 and 24 go through AddCenterProbability, while slot 21 goes through
                // SetCenterProbability. PrevFlushProbability writes the same two slots.
                acWin.AddCenterProbability(23, (decimal)straightFlushList.Count / Combination(loop, 1) * 100);
                acWin.AddCenterProbability(24, (decimal)royalStraightFlushList.Count / Combination(loop, 1) * 100);
            }
            else
            {
                acWin.SetCenterProbability(21, 0);
                acWin.SetCenterProbability(23, 0);
                acWin.SetCenterProbability(24, 0);
            }
        }

        /// <summary>
        /// Same enumeration as PrevStraightProbability, but the filter keeps rank 7 instead of
        /// ranks 4 to 6, and the result goes to slot 22. The outcomes ranked 10 and 11 are passed
        /// again to slots 23 and 24.
        /// </summary>
        private void PrevFlushProbability(List<Card> deckList, List<Card> pCenterCardList, List<Card> pMyHandList, int pMyRank)
        {
            if (pCenterCardList.Count <= 4)
            {
                var sfCounts = new List<List<Card>>();
                ulong loop = 0;

                if (pCenterCardList.Count == 3)
                {
                    var pairDeckLst = new List<List<Card>>();
                    for (int i = 0; i < deckList.Count; i++)
                    {
                        for (int j = i + 1; j < deckList.Count; j++)
                        {
                            pairDeckLst.Add(new List<Card>() { deckList[i], deckList[j] });
                        }
                    }

                    foreach (var pairDecks in pairDeckLst)
                    {
                        var tmpCards = new List<Card>();

                        tmpCards.AddRange(pCenterCardList);
                        tmpCards.AddRange(pMyHandList);
                        tmpCards.AddRange(pairDecks);
                        loop++;
                        sfCounts.Add(tmpCards.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
                    }
                }
                else
                {
                    foreach (var deckSuit in deckList)
                    {
                        var tmpCards = new List<Card>();

                        tmpCards.AddRange(pCenterCardList);
                        tmpCards.AddRange(pMyHandList);
                        tmpCards.Add(deckSuit);
                        loop++;
                        sfCounts.Add(tmpCards.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
                    }
                }

                var sfCountClone = new List<List<Card>>(sfCounts);
                var straightFlushList = new List<List<Card>>();
                var royalStraightFlushList = new List<List<Card>>();

                foreach (var sfCount in sfCounts)
                {
                    int thisRank = SetRank(sfCount);
                    switch (thisRank)
                    {
                        case 10:
                            straightFlushList.Add(sfCount);
                            break;
                        case 11:
                            royalStraightFlushList.Add(sfCount);
                            break;
                    }
                    // Below rank 7 only outcomes ranking 7, 10 or 11 are kept. From 7 up to 9
                    // only the 10 and 11 outcomes are kept, so slot 22 comes out 0.
                    if (pMyRank < 7)
                    {
                        if (thisRank != 7 && thisRank != 10 && thisRank != 11)
                        {
                            sfCountClone.Remove(sfCount);
                        }
                    }
                    else if (pMyRank < 10)
                    {
                        if (thisRank != 10 && thisRank != 11)
                        {
                            sfCountClone.Remove(sfCount);
                        }
                    }
                }

                // Subtracting the outcomes ranked 10 and 11 leaves only the rank-7 outcomes when
                // pMyRank is below 7. When pMyRank is 10 or more, nothing was filtered, and this
                // counts every outcome except those two ranks.
                acWin.SetCenterProbability(22, (decimal)(sfCountClone.Count - (straightFlushList.Count + royalStraightFlushList.Count)) / Combination(loop, 1) * 100);
                acWin.AddCenterProbability(23, (decimal)straightFlushList.Count / Combination(loop, 1) * 100);
                acWin.AddCenterProbability(24, (decimal)royalStraightFlushList.Count / Combination(loop, 1) * 100);

                return;
            }
            else
            {
                acWin.SetCenterProbability(22, 0);
                acWin.SetCenterProbability(23, 0);
                acWin.SetCenterProbability(24, 0);
            }
        }

        /// <summary>
        /// Groups board cards that share a Num. A card already in a group starts none, so three of
        /// a kind gives one group of three, not also a group of two.
        /// </summary>
        private List<List<Card>> GetCenterCardPairList(List<Card> pCenterCardList)
        {
            // Example: board 5, 5, 5, K, K. At i = 0 the group [5, 5, 5] is built. At i = 1 and i
            // = 2 the card is already grouped and is skipped. At i = 3 the group [K, K] is built.
            // Groups come out in order of their first card.
            var pairCenterCardList = new List<List<Card>>();

            for (int i = 0; i < pCenterCardList.Count; i++)
            {
                // The membership check relies on Card equality through Contains. Without this
                // check, i = 1 in the example would start a second group [5, 5].
                if (pairCenterCardList.Exists(g => g.Contains(pCenterCardList[i])))
                {
                    continue;
                }

                var innerCenterCardList = new List<Card>();

                for (int j = i + 1; j < pCenterCardList.Count; j++)
                {
                    if (pCenterCardList[i].Num == pCenterCardList[j].Num)
                    {
                        // The anchor card is added only when its first match is found, so cards
                        // with no match never form a one-card group.
                        if (innerCenterCardList.Count == 0)
                        {
                            innerCenterCardList.Add(pCenterCardList[i]);
                        }
                        innerCenterCardList.Add(pCenterCardList[j]);
                    }
                }

                if (innerCenterCardList.Count > 0)
                {
                    pairCenterCardList.Add(innerCenterCardList);
                }
            }

            return pairCenterCardList;
        }

        /// <summary>
        /// cBox is enabled by SetTurn only on the local player's turn when no pre-selected action
        /// was sent. A fold request at any other time does nothing.
        /// </summary>
        public void SendFold()
        {
            if (cBox.IsEnabled)
            {
                cBox.SendFold();
            }
        }

        /// <summary>
        /// Marks the player in seatNum as the one to act and clears IsTurn on every other player.
        /// Returns true only when that seat belongs to the local user. Any exception thrown in the
        /// loop is swallowed, and the result stays whatever was set before the throw.
        /// </summary>
        public bool SetTurn(int seatNum, bool isAblePreCtrlBox)
        {
            bool isSetTurn = false;
            pcBox.IsEnabled = isAblePreCtrlBox;

            try
            {
                foreach (var p in playerList)
                {
                    if (p.SeatNumber == seatNum)
                    {
                        p.IsTurn = true;
                        if (p.Id == UserInfo.Id)
                        {
                            SetShowMuckPnl(false);

                            // A pre-selected action on pcBox is sent right away. "cBtnChkFold",
                            // "cBtnCallFold" and "cBtnCall" all send a call, and an unknown button
                            // name sends nothing. In this branch cBox stays in whatever enabled
                            // state it already had.
                            if (pcBox.IsReserved())
                            {
                                string strBtnName = pcBox.ReservedButton();
                                if (strBtnName == "cBtnChkFold" || strBtnName == "cBtnCallFold" || strBtnName == "cBtnCall")
                                {
                                    cBox.SendCall();
                                }
                                else if (strBtnName == "cBtnBet")
                                {
                                    cBox.SendBet();
                                }
                                else if (strBtnName == "cBtnFold")
                                {
                                    cBox.SendFold();
                                }
                                else if (strBtnName == "cBtnAllin")
                                {
                                    cBox.SendAllin();
                                }
                            }
                            else
                            {
                                // Without a pre-selected action, a background thread polls once a
                                // second. It stops waiting when isSetPredicatedResult is set,
                                // IsPlaying turns false, or setPredicatedResult leaves -1.
                                new Thread(() =>
                                {
                                    // Fixes this thread's culture so that any number formatting or
                                    // parsing done inside AutoByProbability does not depend on the
                                    // machine's regional settings.
                                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                                    while (!isSetPredicatedResult && IsPlaying && setPredicatedResult == -1)
                                    {
                                        Thread.Sleep(1000);
                                    }

                                    if (isSetPredicatedResult)
                                    {
                                        // The automatic action runs only if the predicted result
                                        // was made for the board as it is now. setPredicatedResult
                                        // is compared with the number of center cards, so a
                                        // prediction left over from an earlier street is ignored.
                                        if (IsPlaying && setPredicatedResult == centerCardList.Count)
                                        {
                                            var me = playerList.Find(p2 => p2.Id == UserInfo.Id);
                                            if (me != null)
                                            {
                                                AutoByProbability();
                                            }
                                        }
                                    }
                                }).Start();

                                cBox.IsEnabled = true;
                            }

                            // Both pre-action boxes are cleared once the local turn starts,
                            // whether or not a reserved action was sent.
                            pcBox.ResetCheck();
                            RpcBox.ResetCheck();

                            isSetTurn = true;

                            PlayEffect("turn");
                        }
                        else
                        {
                            // Another player's turn locks the local action box.
                            cBox.IsEnabled = false;
                        }
                    }
                    else
                    {
                        p.IsTurn = false;
                    }
                }
            }
            catch (Exception)
            {
            }

            return isSetTurn;
        }

        /// <summary>
        /// Moves acWin to its next turn and hides the round and probability labels, both locally
        /// and on Remote.
        /// </summary>
        private void NextTurn()
        {
            acWin.NextTurn();

            lblRound.IsEnabled = false;
            lblProbability.IsEnabled = false;
            Remote.SetLblProbability(false, null, default(Color));
        }

        public void IniTimer()
        {
            foreach (var p in playerList)
            {
                p.IsStartTimer = false;
            }
        }

        /// <summary>
        /// A reconnect change also stops that seat's timer, whatever the new state is.
        /// </summary>
        public void SetReconnectingUser(int pSeat, bool isReconnecting)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == pSeat);
            if (p != null)
            {
                p.IsReconnecting = isReconnecting;
                p.IsStartTimer = false;
            }
        }

        /// <summary>
        /// Refreshes the call and raise captions and the minimum raise on the local and mirrored
        /// control boxes. It does nothing unless the local user is seated and playing.
        /// </summary>
        public void SetButton()
        {
            var p = playerList.Find(p2 => p2.Id == UserInfo.Id && p2.IsPlaying);

            if (p != null)
            {
                // The minimum raise target is the raise step plus what this player has already put
                // in this round. For example, RaiseAmt 2 and TurnBetAmt 1 give 3.
                minAmt = RaiseAmt + TurnBetAmt;
                WriteLine("========= turnbetAmt : " + TurnBetAmt + " / " + RaiseAmt.ToString("0.###"));

                string strCallStr = string.Empty;
                // The amount is shown only when the caption is "Call". In USD mode the amount is
                // CallAmt × UsdCredit with two decimals above 10 and four otherwise. For example,
                // 0.5 × 3 = 1.5 shows as "1.5", and 4 × 3 = 12 shows as "12". Otherwise the raw
                // amount is shown with up to three decimals.
                strCallStr = Game1.IsUsdMode ? callCheck + (callCheck == "Call" ? "\r\n" + UserInfo.CapitalSymbol + (CallAmt * Game1.UsdCredit).ToString((CallAmt * Game1.UsdCredit) > 10 ? "0.##" : "0.####") : "") : callCheck + (callCheck == "Call" ? "\r\n" + CallAmt.ToString("0.###") : "");

                cBox.SetCallStr(strCallStr);

                string strBetStr = string.Empty;
                strBetStr = Game1.IsUsdMode ? Raise + "\r\n" + UserInfo.CapitalSymbol + (minAmt * Game1.UsdCredit).ToString((minAmt * Game1.UsdCredit) > 10 ? "0.##" : "0.####") : Raise + "\r\n" + minAmt.ToString("0.###");

                cBox.SetBetStr(strBetStr);
                pcBox.SetCallStr();
                pcBox.SetBetStr(Raise);

                // RCbox and RpcBox receive the same captions as cBox and pcBox, so the two sets
                // stay in step.
                RCbox.SetCallStr(strCallStr);
                RCbox.SetBetStr(strBetStr);
                RpcBox.SetCallStr();
                RpcBox.SetBetStr(Raise);

                // Minimum values are pushed only when TotalBuyin is positive. A raise that reaches
                // or passes the chips left for this turn is relabelled "All-in" on cBox only.
                if (TotalBuyin > 0)
                {
                    cBox.SetMinValue(minAmt);
                    cBox.RaiseAmt = minAmt;
                    pcBox.RaiseAmt = minAmt;

                    RCbox.SetMinValue(minAmt);
                    RCbox.RaiseAmt = minAmt;
                    RpcBox.RaiseAmt = minAmt;

                    if (cBox.RaiseAmt >= cBox.TotalBuyinOfTurn)
                    {
                        cBox.SetBetStr("All-in");
                    }
                }
            }
        }

        /// <summary>
        /// Resets per-round bet state before the next betting round and locks both local action
        /// boxes until SetTurn enables them again.
        /// </summary>
        public void IniTurn()
        {
            NextTurn();

            // Counts seated players and those among them who can no longer act because they are
            // all-in or folded. For example, 4 seated with 2 folded and 1 all-in gives 4 − 3 = 1,
            // so newhand is true.
            int activePlayers = playerList.Count(p => !p.IsEmpty);
            int empty = playerList.Count(p => !p.IsEmpty && (p.IsAllin || p.IsFold));
            bool newhand = (activePlayers - empty <= 1);

            foreach (var p in playerList)
            {
                p.TurnBetAmt = 0;
                p.FrontChipAmt = 0;
                p.ProfitAmt = 0;
                p.IsTurn = false;
                // When at most one player can still act, every label is kept. Otherwise only the
                // labels of all-in and folded players survive.
                if (!newhand && p.StrBet != "allin" && p.StrBet != "fold")
                {
                    p.StrBet = "";
                    Remote.UpdateState(p.SeatNumber, string.Empty, Color.Transparent);
                }
            }

            cBox.IsEnabled = false;
            pcBox.IsEnabled = false;
        }

        /// <summary>
        /// Only an occupied seat can take the button. An empty or unknown seat leaves every dealer
        /// flag unchanged.
        /// </summary>
        public void SetDealer(int seatNum, bool pIsMoving)
        {
            var p = playerList.Find(p2 => !p2.IsEmpty && p2.SeatNumber == seatNum);

            if (p != null)
            {
                p.IsDealer = true;
                Remote.UpdateDealer(seatNum);

                ltWin.SetGameLog("Dealer is " + p.Id, true, Color.Yellow);

                foreach (var p1 in playerList)
                {
                    if (p1 == p)
                    {
                        p1.IsDealer = true;
                        // ToLoc is the button's target. When pIsMoving is false, the button is
                        // also placed there at once instead of travelling.
                        dealer.ToLoc = p1.DealerBtnLoc;
                        if (!pIsMoving)
                        {
                            dealer.Location = p1.DealerBtnLoc;
                        }
                    }
                    else
                    {
                        p1.IsDealer = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the flag. Clearing IsSB, IsBB and IsPB is not handled by these three methods.
        /// </summary>
        public void SetSBPos(int seatNum)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seatNum);
            if (p != null)
            {
                p.IsSB = true;
            }
        }

        public void SetBBPos(int seatNum)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seatNum);
            if (p != null)
            {
                p.IsBB = true;
            }
        }

        public void SetPBPos(int seatNum)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seatNum);
            if (p != null)
            {
                p.IsPB = true;
            }
        }

        /// <summary>
        /// A null or empty strBet is ignored entirely.
        /// </summary>
        public void UpdateStrBet(int seatNum, string strBet, bool isRecord)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seatNum);
            if (p != null && !string.IsNullOrEmpty(strBet))
            {
                p.StrBet = strBet;
                // The label is drawn before IsFold is set, so SetBetState sees the player as not
                // yet folded.
                SetBetState(seatNum, strBet, p);

                if (strBet == "fold")
                {
                    p.IsFold = true;
                }

                // isRecord adds a log line and a voice effect named from p.Voice plus the action.
                // Blind actions are logged without a sound, and unrecognised strings log nothing.
                if (isRecord)
                {
                    if (strBet == "fold")
                    {
                        ltWin.SetGameLog(p.Id + " is Fold ({0})", p.TurnBetAmt, true, Color.Yellow);
                        PlayEffect(p.Voice + "Fold");
                    }
                    else if (strBet == "allin")
                    {
                        ltWin.SetGameLog(p.Id + " is All-in ({0})", p.TurnBetAmt, true, Color.Yellow);
                        PlayEffect(p.Voice + "All_in");
                    }
                    else if (strBet == "bet")
                    {
                        ltWin.SetGameLog(p.Id + " is Bet ({0})", p.TurnBetAmt, true, Color.Yellow);
                        PlayEffect(p.Voice + "Bet");
                    }
                    else if (strBet == "call")
                    {
                        ltWin.SetGameLog(p.Id + " is Call ({0})", p.TurnBetAmt, true, Color.Yellow);
                        PlayEffect(p.Voice + "Call");
                    }
                    else if (strBet == "check")
                    {
                        ltWin.SetGameLog(p.Id + " is Check ({0})", p.TurnBetAmt, true, Color.Yellow);
                        PlayEffect(p.Voice + "Check");
                    }
                    else if (strBet == "raise")
                    {
                        ltWin.SetGameLog(p.Id + " is Raise ({0})", p.TurnBetAmt, true, Color.Yellow);
                        PlayEffect(p.Voice + "Raise");
                    }
                    else if (strBet == "sb")
                    {
                        ltWin.SetGameLog("Small Blind is " + p.Id, true, Color.Yellow);
                    }
                    else if (strBet == "bb")
                    {
                        ltWin.SetGameLog("Big Blind is " + p.Id, true, Color.Yellow);
                    }
                    else if (strBet == "pb")
                    {
                        ltWin.SetGameLog("Post Blind is " + p.Id, true, Color.Yellow);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an action string to its label text and color. An unrecognised non-empty string
        /// keeps the empty text and fully transparent color set at the start.
        /// </summary>
        private void SetBetState(int seat, string strBet, Player player)
        {
            string txt = string.Empty;
            Color color = new Color(0, 0, 0, 0);
            if (strBet == "call")
            {
                txt = "Call";
                color = Color.Green;
            }
            else if (strBet == "check")
            {
                txt = "Check";
                color = new Color(150, 150, 0, 255);
            }
            else if (strBet == "bet")
            {
                txt = "Bet";
                color = Color.Blue;
            }
            else if (strBet == "raise")
            {
                txt = "Raise";
                color = new Color(85, 156, 185, 255);
            }
            else if (strBet == "fold")
            {
                txt = "Fold";
                color = Color.Red;
            }
            else if (strBet == "allin")
            {
                txt = "All-In";
                color = Color.RoyalBlue;
            }
            else if (strBet == "sb")
            {
                txt = "SB";
                color = Color.Black;
            }
            else if (strBet == "bb")
            {
                txt = "BB";
                color = Color.Black;
            }
            else if (strBet == "pb")
            {
                txt = "PB";
                color = Color.Black;
            }
            else if (string.IsNullOrEmpty(strBet))
            {
                txt = "";
                color = Color.White;
            }

            // Adds the growth in the bet-to-buyin ratio since it was last shown. For example, 0.10
            // rising to 0.25 appends " +15.00 %". Saving the new ratio means each increase is
            // shown once.
            if (player.PrevRatioBetOfBuyin < player.RatioBetOfBuyin)
            {
                txt += " +" + ((player.RatioBetOfBuyin - player.PrevRatioBetOfBuyin) * 100).ToString("0.00") + " %";
                player.PrevRatioBetOfBuyin = player.RatioBetOfBuyin;
            }

            Remote.UpdateState(seat, txt, color);
        }

        /// <summary>
        /// When doNotShowChipMove is true, the amounts are set directly with no chip movement.
        /// Otherwise the amount goes to SetMtmPlayerToFront, and the ratio is sent to Remote only
        /// when the player's stack plus bet is positive.
        /// </summary>
        public void DisplayBet(int seatNum, decimal amt, bool doNotShowChipMove)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == seatNum);
            if (p != null)
            {
                if (doNotShowChipMove)
                {
                    p.TurnBetAmt = amt;
                    p.FrontChipAmt = amt;
                }
                else
                {
                    try
                    {
                        p.SetMtmPlayerToFront(amt);
                        if (p.Buyin + p.BonusBuyin + p.TurnBetAmt > 0)
                        {
                            Remote.UpdateBetOfBuyin(seatNum, p.RatioBetOfBuyin);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure is shown in a message box with the room number instead of
                        // being thrown to the caller.
                        MsgBox("DisplaytBet- " + RoomNum + " - " + ex);
                    }
                }

                // Only named, playing players with a positive stack at the start of the turn count
                // toward the largest ratio. The Count check is needed because Max throws on an
                // empty sequence.
                var player = playerList.Where(p2 => !string.IsNullOrEmpty(p2.Id) && p2.IsPlaying && p2.TurnStartTotalBuyin > 0);
                if (player.Count() > 0)
                {
                    decimal maxRatioBet = player.Max(p2 => p2.RatioBetOfBuyin);
                    acWin.UpdateBettedMaxRatio(maxRatioBet);
                }
            }
        }

        /// <summary>
        /// Keeps one TableMoney control per entry in splitList. Missing controls are created,
        /// registered and subscribed to chip events, and existing ones get the new amount. All
        /// controls are then laid out.
        /// </summary>
        public void DisplayTableMoney(List<decimal> splitList)
        {
            bool locked = false;
            try
            {
                // Monitor.Enter with a ref flag, paired with the finally block, releases the lock
                // only if it was actually taken, even when an exception occurs.
                Monitor.Enter(tblMoneyList, ref locked);

                int splitCount = splitList.Count;
                for (int i = 0; i < splitCount; i++)
                {
                    if (tblMoneyList.Count < (i + 1))
                    {
                        var tblMoney = new TableMoney(i, splitList[i], dicImage, dicFont);
                        tblMoney.SetUserFrontChip += new EventHandler<SetUserFrontChipEventArgs>(SetUserFrontChip);
                        tblMoneyList.Add(tblMoney);
                        AddControl(tblMoney);
                    }
                    else
                    {
                        tblMoneyList[i].ChipAmount = splitList[i];
                    }
                }

                for (int i = 0; i < tblMoneyList.Count; i++)
                {
                    // Fewer than six pots form a single row at y 250. With more than three pots
                    // the row shifts left by (count mod 3) × 40. For example, 4 pots sit at x 310,
                    // 390, 470 and 550, and 5 pots start at 270.
                    if (splitCount < 6)
                    {
                        tblMoneyList[i].Location = new Vector2(350 - (splitCount > 3 ? (splitCount % 3) * 40 : 0) + i * 80, 250) + TempSetPos;
                    }
                    else
                    {

                        // Six or more pots use two rows: the first five at y 230 from x 270, and
                        // the rest at y 300 from x 350. For example, index 6 lands at x 430.
                        if (i < 5)
                        {
                            tblMoneyList[i].Location = new Vector2(270 + i * 80, 230) + TempSetPos;
                        }
                        else
                        {
                            tblMoneyList[i].Location = new Vector2(350 + (i % 5) * 80, 300) + TempSetPos;
                        }
                    }
                }
            }
            finally
            {
                if (locked)
                {
                    Monitor.Exit(tblMoneyList);
                }
            }


        }

        /// <summary>
        /// splitList is matched to playerList by position, so it must not be longer than
        /// playerList. Only slots with no player Id receive the amounts.
        /// </summary>
        public void DisplayRemovedUserBetMoney(List<decimal> splitList)
        {
            for (int i = 0; i < splitList.Count; i++)
            {
                if (string.IsNullOrEmpty(playerList[i].Id))
                {
                    playerList[i].TurnBetAmt = splitList[i];
                    playerList[i].FrontChipAmt = splitList[i];
                }
            }
        }

        /// <summary>
        /// Sends part of pot tblNum to the winner in seatNum. tblNum must be a valid index into
        /// tblMoneyList. isMove is set even when the seat is not found.
        /// </summary>
        public void SetTableMoney(int tblNum, int seatNum, decimal splitMoney)
        {
            isMove = true;

            var receiver = playerList.Find(p => p.SeatNumber == seatNum);
            if (receiver != null)
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(tblMoneyList, ref locked);
                    // With no pot controls, nothing moves and ProfitAmt is not credited, but the
                    // winner lines below are still logged.
                    if (tblMoneyList.Count > 0)
                    {
                        tblMoneyList[tblNum].SetUserSeatPosList(receiver.SeatChip, splitMoney);
                        tblMoneyList[tblNum].SetMove();
                        receiver.ProfitAmt += splitMoney;
                        PlayEffect("win_chip");
                    }
                }
                finally
                {
                    if (locked)
                    {
                        Monitor.Exit(tblMoneyList);
                    }
                }

                // prevSeat makes the "Winner is", hand and rank lines appear once per run of
                // payouts to the same seat. Every payout still gets its own amount line.
                if (prevSeat != seatNum)
                {
                    prevSeat = seatNum;

                    ltWin.SetGameLog("Winner is " + receiver.Id, true, Color.Red);

                    SetCardLog(receiver.Top5CardList);
                    if (hasLastRank)
                    {
                        ltWin.SetGameLog(receiver.Rank, true, Color.Red);
                    }
                }

                ltWin.SetGameLog(receiver.Id + " (+ {0})", splitMoney, true, Color.Red);

            }
        }

        /// <summary>
        /// Plays the chip sound only if someone bet this round, then hands each player's round bet
        /// to SetMtm.
        /// </summary>
        public void SetMtmToCenter()
        {
            if (playerList.Count(p => p.TurnBetAmt > 0) > 0)
            {
                PlayEffect("chip4");
            }

            for (int i = 0; i < playerList.Count; i++)
            {
                playerList[i].SetMtm(playerList[i].TurnBetAmt, true, false);
            }
        }

        /// <summary>
        /// Handles chip events from TableMoney controls. Amounts add up, so several pot payouts to
        /// one seat accumulate in FrontChipAmt.
        /// </summary>
        private void SetUserFrontChip(object sender, SetUserFrontChipEventArgs e)
        {
            var p = playerList.Find(p2 => p2.SeatNumber == e.SeatNum);
            if (p != null)
            {
                p.IsSetFrontChip = true;
                p.FrontChipAmt += e.Amt;
            }
        }

        /// <summary>
        /// These log wrappers do nothing while ltWin is null.
        /// </summary>
        public void SetChatLog(string msg)
        {
            if (ltWin != null)
            {
                ltWin.SetChatLog(msg, Color.Black);
            }
        }

        public void SetGameLog(string msg, bool isSave, Color color)
        {
            if (ltWin != null)
            {
                ltWin.SetGameLog(msg, isSave, color);
            }
        }

        public void SetGameLog(string msg, decimal amt, bool isSave, Color color)
        {
            if (ltWin != null)
            {
                ltWin.SetGameLog(msg, amt, isSave, color);
            }
        }

        public void SetGameLog(string msg, string addSaveMsg, Color color)
        {
            if (ltWin != null)
            {
                ltWin.SetGameLog(msg, addSaveMsg, color);
            }
        }

        public void UpdatePlayerChat(string msg, string pId)
        {
            var p = playerList.Find(p2 => p2.Id == pId);
            if (p != null)
            {
                p.ChatMsg = msg;
            }
        }

        public string ManagerChat
        {
            get { return managerChatMsg; }
            // Any new text restarts managerChatTime. Text wider than 300 pixels in arial10 is
            // wrapped by inserting line breaks.
            set
            {
                managerChatTime = 0;
                if (dicFont["arial10"].MeasureString(value).X > 300)
                {
                    string txt = string.Empty;
                    // txt rebuilds the text one character at a time. When it passes 300 pixels, a
                    // break goes in before the previous character in both txt and value, which
                    // keeps the two strings index-aligned. Adding 2 to i skips over the two
                    // inserted characters.
                    for (int i = 0; i < value.Length; i++)
                    {
                        txt += value[i];

                        if (dicFont["arial10"].MeasureString(txt).X > 300)
                        {
                            txt = txt.Insert(i - 1, "\r\n");
                            value = value.Insert(i - 1, "\r\n");
                            i += 2;
                        }
                    }
                }

                managerChatMsg = value;
            }
        }

        public void UpdateManagerChat(string msg, string pId)
        {
            ManagerChat = "Manager (" + pId + ") : " + msg;
        }

        /// <summary>
        /// The message is prefixed with the room number. For example, room 12 and "fold" are
        /// written as "12#&gt;fold". isWait also sets IsLoading and is passed on to the write.
        /// </summary>
        public void TransactionMsg(string msg, bool isWait = false)
        {
            if (isWait)
            {
                IsLoading = true;
            }
            RWConnection.Write(RoomNum + "#>" + msg, isWait);
        }

        /// <summary>
        /// Uses the same precision rule as SetButton: in USD mode, two decimals above 10 and four
        /// otherwise, and raw mode uses up to three.
        /// </summary>
        public void SetLblCredit()
        {
            if (Game1.IsUsdMode)
            {
                lBtnMyCredit.Text = (Translation.Trans("My Credit") + " : " + UserInfo.CapitalSymbol + (UserInfo.Credit * Game1.UsdCredit).ToString((UserInfo.Credit * Game1.UsdCredit) > 10 ? "0.##" : "0.####"));
                lBtnMyBonus.Text = (Translation.Trans("My Bonus") + " : " + UserInfo.CapitalSymbol + (UserInfo.Bonus * Game1.UsdCredit).ToString((UserInfo.Bonus * Game1.UsdCredit) > 10 ? "0.##" : "0.####"));
            }
            else
            {
                lBtnMyCredit.Text = Translation.Trans("My Credit") + " : " + UserInfo.Credit.ToString("0.###");
                lBtnMyBonus.Text = Translation.Trans("My Bonus") + " : " + UserInfo.Bonus.ToString("0.###");
            }
        }

        /// <summary>
        /// Stores the profit, shows its absolute value with an explicit sign and a matching color
        /// (yellow gain, red loss, white zero), and forwards the raw value to Remote.
        /// </summary>
        public void SetProfit(decimal myRoomProfit)
        {
            MyRoomProfit = myRoomProfit;
            string strProfit = string.Empty;
            strProfit = Game1.IsUsdMode ? (UserInfo.CapitalSymbol + (Math.Abs(myRoomProfit * Game1.UsdCredit)).ToString((myRoomProfit * Game1.UsdCredit) > 10 ? "0.##" : "0.####")) : (Math.Abs(myRoomProfit)).ToString("0.###");
            if (myRoomProfit > 0)
            {
                lBtnProfit.Text = Translation.Trans("My profit") + " : + " + strProfit;
                lBtnProfit.FontColor = Color.Yellow;
            }
            else if (myRoomProfit < 0)
            {
                lBtnProfit.Text = Translation.Trans("My profit") + " : - " + strProfit;
                lBtnProfit.FontColor = Color.Red;
            }
            else
            {
                lBtnProfit.Text = Translation.Trans("My profit") + " : " + strProfit;
                lBtnProfit.FontColor = Color.White;
            }

            Remote.SetProfit(myRoomProfit);
        }
    }
}
