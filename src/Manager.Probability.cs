/*
 * Computes hand-rank odds for the table and a tie-aware order among players who share a hand rank.
 * PredicateRanking is the entry point: under predicateLock it checks that the center-card count
 * matches the expected stage, then either scores the two hole cards against acWin's hand ranking
 * list or builds a deck list and calls the per-category methods, which pair deck cards two at a
 * time, rank each result with SetRank and send a percentage to acWin. Combination and the
 * Factorial overloads give the denominator. AnalysisRank sorts players of one rank and
 * SetRankOfRank writes their standing, giving tied players equal values. nowCntCenter, pairList
 * and handList are fields shared across calls.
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
    internal partial class Manager: Window
    {
        #region .method

        /// <summary>
        /// Sorts the players in winnerList whose Rank equals rank and writes each one's standing
        /// within that rank to RankOfRankArr[rank]; players of other ranks are untouched. With
        /// isHand, only hole cards are compared. Otherwise each rank has its own TopCard sort keys
        /// and compare count. Ranks 5 and 6, and any value not listed, reach the "Error" print and
        /// leave entries unset.
        /// </summary>
        void AnalysisRank(List<TempPlayer> winnerList, int rank, bool isHand)
        {
            List<TempPlayer> localList = new List<TempPlayer>();
            if (isHand)
            {
                // Rank 0 sorts on two cards and any other rank on TopCard[0] alone, but both pass
                // a compare count of 2, so a tie needs both card numbers equal.
                if (rank == 0)
                {
                    localList = winnerList.Where(p => rank == p.Rank)
                                          .OrderByDescending(p => p.TopCard[0].Num)
                                          .ThenByDescending(p => p.TopCard[1].Num)
                                          .ToList();
                    SetRankOfRank(localList, 2, rank);
                }
                else
                {
                    localList = winnerList.Where(p => rank == p.Rank)
                                          .OrderByDescending(p => p.TopCard[0].Num)
                                          .ToList();
                    SetRankOfRank(localList, 2, rank);
                }
                return;
            }

            // Rank 0 sorts and compares all five TopCard numbers.
            if (rank == 0)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[1].Num)
                                      .ThenByDescending(p => p.TopCard[2].Num)
                                      .ThenByDescending(p => p.TopCard[3].Num)
                                      .ThenByDescending(p => p.TopCard[4].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }

            // The sort keys skip TopCard[1], while SetRankOfRank still compares all five entries.
            if (rank == 1)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[2].Num)
                                      .ThenByDescending(p => p.TopCard[3].Num)
                                      .ThenByDescending(p => p.TopCard[4].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }

            if (rank == 2)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[2].Num)
                                      .ThenByDescending(p => p.TopCard[4].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }

            if (rank == 3)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[3].Num)
                                      .ThenByDescending(p => p.TopCard[4].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }

            // Ranks 4 and 10 are decided by TopCard[0] alone, so they pass a compare count of 1.
            if (rank == 4)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ToList();
                SetRankOfRank(localList, 1, rank);
                return;
            }

            if (rank == 7)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[1].Num)
                                      .ThenByDescending(p => p.TopCard[2].Num)
                                      .ThenByDescending(p => p.TopCard[3].Num)
                                      .ThenByDescending(p => p.TopCard[4].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }

            // Rank 8 sorts on TopCard[0] then TopCard[3], and rank 9 sorts on TopCard[0] then
            // TopCard[4]; both compare five entries when finding ties.
            if (rank == 8)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[3].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }
            
            if (rank == 9)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ThenByDescending(p => p.TopCard[4].Num)
                                      .ToList();
                SetRankOfRank(localList, 5, rank);
                return;
            }
            
            if (rank == 10)
            {
                localList = winnerList.Where(p => rank == p.Rank)
                                      .OrderByDescending(p => p.TopCard[0].Num)
                                      .ToList();
                SetRankOfRank(localList, 1, rank);
                return;
            }

            // Every rank-11 player gets 0, so they all tie at the top.
            if (rank == 11)
            {
                localList = winnerList.Where(p => rank == p.Rank).ToList();
                
                foreach (var a in localList) a.RankOfRankArr[rank] = 0;
            }
            else
            {
                Console.WriteLine("Error");
            }
        }

        /// <summary>
        /// Expects winnerList already sorted best first. It writes each player's position, then
        /// gives any later player whose first cntOfComparedCard numbers all equal an earlier
        /// player's the earlier value. Example with first numbers 13, 13, 12 and a count of 1:
        /// positions 0, 1, 2 become 0, 0, 2, so the next distinct hand keeps its index instead of
        /// 1.
        /// </summary>
        void SetRankOfRank(List<TempPlayer> winnerList, int cntOfComparedCard, int rank)
        {
            // Any exception, such as an index past the end of TopCard, is caught and dropped,
            // leaving whatever values were written so far.
            try
            {
                for (int i = 0; i < winnerList.Count; i++)
                {
                    winnerList[i].RankOfRankArr[rank] = i;
                }

                // Because i rises, a tie group of three ends with every member holding the first
                // member's value: j=1 and j=2 take 0 at i=0, then i=1 copies that 0 to j=2 again.
                for (int i = 0; i < winnerList.Count - 1; i++)
                {
                    for (int j = i + 1; j < winnerList.Count; j++)
                    {
                        int count = 0;
                        for (int k = 0; k < cntOfComparedCard; k++)
                        {
                            if (winnerList[i].TopCard[k].Num == winnerList[j].TopCard[k].Num)
                            {
                                count++;
                            }
                        }
                        if (count == cntOfComparedCard)
                        {
                            winnerList[j].RankOfRankArr[rank] = winnerList[i].RankOfRankArr[rank];
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sets the center-card count the next prediction waits for: 0 cards gives 3, 3 gives 4 and
        /// 4 gives 5.
        /// </summary>
        public void SetNowCntCenter()
        {
            nowCntCenter = centerCardList.Count == 0 ? 3 : centerCardList.Count + 1;
        }

        /// <summary>
        /// Computes and publishes odds for the stage whose center-card count is pNowCntCenter,
        /// using snapshot lists passed in by the caller. Calls queue on predicateLock, so only one
        /// runs at a time. Nothing is computed unless acWin exists, is on and the list count
        /// matches the expected stage.
        /// </summary>
        void PredicateRanking(List<Card> pCenterCardList, List<Card> pMyHandList, int pMyRank, int pNowCntCenter)
        {
            // The count rises before the lock is taken, so it includes calls still waiting for the
            // lock as well as the one running.
            System.Threading.Interlocked.Increment(ref predicateCnt);
            lock (predicateLock)
            {
                if (acWin != null && acWin.IsOn)
                {
                    isProcPredicate = true;
                    // Ranks 5 and 6 reach every later call in this run as 4.
                    pMyRank = pMyRank == 5 || pMyRank == 6 ? 4 : pMyRank;     //후쓰, 플래쉬
                    int centerCnt = pCenterCardList.Count;

                    // A mismatched count skips all work: no flags change, nowCntCenter is not
                    // advanced, and only the closing decrement runs.
                    if (pNowCntCenter == centerCnt)
                    {
                        try
                        {
                            // No center cards means the pre-flop path, which ranks the hole cards
                            // alone.
                            if (centerCnt > 0)
                            {
                                List<Card> deckList = new List<Card>();
                                SetDeckList(deckList, pCenterCardList, pMyHandList);
                                pairList = GetCenterCardPairList(pCenterCardList);
                            
                                NoneProbability(deckList, pCenterCardList);
                                OnePairProbability(deckList, pCenterCardList);
                                TwoPairProbability(deckList, pCenterCardList);
                                TripleProbability(deckList, pCenterCardList);
                                StraightProbability(deckList, pCenterCardList);
                                FlushProbability(deckList, pCenterCardList);
                                FullHouseProbability(deckList, pCenterCardList);
                                FourCardProbability(deckList, pCenterCardList);
                                StraightFlushProbability(deckList, pCenterCardList);
                                RoyalStraightFlushProbability(deckList, pCenterCardList); 
                                // Slots 23 and 24 are reset to 0 on every post-flop run.
                                acWin.SetCenterProbability(23, 0);
                                acWin.SetCenterProbability(24, 0); 
                        
                                PrevFullHouseProbability(deckList, pCenterCardList, pMyHandList);
                                PrevStraightProbability(deckList, pCenterCardList, pMyHandList, pMyRank);
                                PrevFlushProbability(deckList, pCenterCardList, pMyHandList, pMyRank);

                                // The ratio is stored on acWin first, and the same value is then
                                // passed to both setters below.
                                acWin.MyRankOfRankRatio = GetMyRankOfRankRatio(pMyRank, deckList, pCenterCardList, pMyHandList);

                                acWin.SetRankingRatio(pMyRank, acWin.MyRankOfRankRatio, cntStartTurnPlayers);

                                acWin.SetMyRankOfRankRatio(pMyRank, acWin.MyRankOfRankRatio);
                            }
                            else
                            {
                                HandProbability(pMyHandList);
                                acWin.SetHandRankingRatio(cntStartTurnPlayers);
                            }
                        }
                        catch (Exception e)
                        {
                            if (acWin != null)
                            {
                                // The message includes the call arguments, the current fields and
                                // the room number, and is shown only while acWin is set.
                                MsgBox("error = PredicateRanking --" +  nowCntCenter + "/" + centerCnt + "@" + pMyRank + "/" + myRank + "@" + pCenterCardList.Count + "/" + centerCardList.Count + "#" + RoomNum + " -- " + e);
                            }
                            // Catch runs before finally, so the finally block still updates flags
                            // and the round before the exception leaves.
                            System.Threading.Interlocked.Decrement(ref predicateCnt);
                            throw;
                        }
                        finally
                        {
                            isSetPredicatedResult = true;
                            setPredicatedResult = centerCnt;
                            // Advances from the field, not from pNowCntCenter: 0 becomes 3, and
                            // any other value grows by one, so 3 becomes 4 and then 5.
                            nowCntCenter = nowCntCenter == 0 ? 3 : nowCntCenter + 1;

                            // The round passed is 0 before the flop, then centerCnt - 2: 3 cards
                            // give 1, 4 give 2 and 5 give 3.
                            if (centerCnt == 0)
                            {
                                acWin.UpdateRound(0);
                            }
                            else
                            {
                                acWin.UpdateRound(centerCnt - 2);
                            }
                            
                            isProcPredicate = false;
                        }
                    }
                }
                // This line, or the one before the rethrow, balances the increment made above.
                System.Threading.Interlocked.Decrement(ref predicateCnt);
            }
        }

        //decimal 값의 Combination result
        decimal Combination(ulong n, ulong r)
        {
            // Uses n!/(n-r)! divided by r!, where the first part is only r terms long. Example
            // C(47,2): 47·46 = 2162, divided by 2 gives 1081. r = 0 returns 1.
            if (r != 0)
            {
                return (decimal)Factorial(n, r) / Factorial(r);
            }
            else
            {
                return 1;
            }
        }

        //ulong 값의 Factorial's result
        ulong Factorial(ulong n)
        {
            ulong localN = n;
            // Multiplies n by every smaller positive integer; 4 gives 4·3·2·1 = 24, and 1 returns
            // 1 because the loop never runs.
            for (ulong i = n - 1; i > 0; i--)
            {
                localN *= i;
            }
            return localN;
        }

        //ulong 값의 Factorial's result
        ulong Factorial(ulong n, ulong cnt)
        {
            ulong localN = n;
            ulong localCnt = 1;
            // Multiplies cnt descending terms starting at n. Example n = 5, cnt = 3: 5, then 20,
            // then 60, after which localCnt equals 3 and the loop stops. It also stops once i
            // reaches 0.
            for (ulong i = n - 1; i > 0; i--)
            {
                if (localCnt == cnt) break;
                localN *= i;
                localCnt++;
            }
            return localN;
        }

        void HandProbability(List<Card> pMyHandList)
        {
            // handList is reloaded from acWin only when the ranking changed or was never loaded,
            // and only if acWin's list is non-empty; otherwise the previous list is kept.
            if (acWin.IsHandRankingChanged || handList == null)
            {
                if (acWin.HandRankList.Count > 0)
                {
                    handList = acWin.HandRankList;
                }
            }

            int i = 0;
            // i ends at the first list holding both hole cards, or at handList.Count when none
            // does, which yields 100.
            foreach (var list in handList)
            {
                if (list.Contains(pMyHandList[0]) && list.Contains(pMyHandList[1]))
                {
                    break;
                }
                i++;
            }

            // Slot -1 gets the hand's position as a percentage; index 10 in a list of 100 gives
            // 10.
            acWin.SetCenterProbability(-1, (decimal)i/handList.Count * 100);
        }

        //0. None
        void NoneProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // No-pair completions are counted only when no pairList entry has a count of 1 or
            // more; otherwise no combinations are built and the result is 0.
            int cnt = pairList.Count(p => p.Count >= 1);
            List<List<Card>> localList = new List<List<Card>>();
            List<Card> allSameCenterCard = new List<Card>();

            if (cnt == 0)
            {
                // Only deck cards whose number is absent from the center are kept, so neither
                // added card can pair the board.
                foreach (var card in deckList)
                {
                    Card localCard = card;
                    int cntCardInCenter = pCenterCardList.Count(c => c.Num == localCard.Num);
                    if (cntCardInCenter == 0)
                    {
                        allSameCenterCard.Add(localCard);
                    }
                }
            }

            // Each unordered pair is built once (j starts after i). Two kept cards can still share
            // a number, and SetRank then rejects that pair.
            for (int i = 0; i < allSameCenterCard.Count; i++)
            {
                for (int j = i + 1; j < allSameCenterCard.Count; j++)
                {
                    localList.Add(new List<Card> { allSameCenterCard[i], allSameCenterCard[j] });
                }
            }

            List<List<Card>> allTmpCenterCardList = new List<List<Card>>();

            foreach (var list in localList)
            {
                var tmpCenterCardList = new List<Card>(pCenterCardList);
                tmpCenterCardList.AddRange(list);
                // Each candidate is sorted by number and then suit, highest first, before SetRank
                // sees it.
                allTmpCenterCardList.Add(tmpCenterCardList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> matchList = new List<List<Card>>(allTmpCenterCardList);

            // Remove matches by reference, so it drops exactly the list tested, and matchList ends
            // holding only the rank-0 candidates.
            foreach (var list in allTmpCenterCardList)
            {
                if (SetRank(list) != 0)
                {
                    matchList.Remove(list);
                }
            }
            // The denominator counts pairs from the cards outside the center and the player's two:
            // with 3 center cards, C(47, 2) = 1081, so 270 matches give about 24.98.
            acWin.SetCenterProbability(0, (decimal)matchList.Count / Combination(52 - (ulong)pCenterCardList.Count - 2, 2) * 100);
        }

        //1. OnePair
        void OnePairProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // If any pairList entry has a count of 3 or more, no combinations are built and slot 1
            // gets 0; otherwise every two-card pair from deckList is tested for rank 1.
            int cnt = pairList.Count(p => p.Count >= 3);
            List<List<Card>> localList = new List<List<Card>>();
            
            if (cnt == 0)
            {
                for (int i = 0; i < deckList.Count; i++)
                {
                    for (int j = i + 1; j < deckList.Count; j++)
                    {
                        localList.Add(new List<Card> { deckList[i], deckList[j] });
                    }
                }
            }

            List<List<Card>> allTmpCenterCardList = new List<List<Card>>();

            foreach (var list in localList)
            {
                var tmpCenterCardList = new List<Card>(pCenterCardList);
                tmpCenterCardList.AddRange(list);
                allTmpCenterCardList.Add(tmpCenterCardList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> matchList = new List<List<Card>>(allTmpCenterCardList);

            foreach (var list in allTmpCenterCardList)
            {
                if (SetRank(list) != 1)
                {
                    matchList.Remove(list);
                }
            }
            acWin.SetCenterProbability(1, (decimal)matchList.Count / Combination(52 - (ulong)pCenterCardList.Count - 2, 2) * 100);
        }

        //2. TwoPair
        void TwoPairProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // Uses the same count-of-3 cutoff as the one-pair case, keeping only candidates
            // SetRank scores as 2.
            int cnt = pairList.Count(p => p.Count >= 3);
            List<List<Card>> localList = new List<List<Card>>();
            
            if (cnt == 0)
            {
                for (int i = 0; i < deckList.Count; i++)
                {
                    for (int j = i + 1; j < deckList.Count; j++)
                    {
                        localList.Add(new List<Card> { deckList[i], deckList[j] });
                    }
                }
            }

            List<List<Card>> allTmpCenterCardList = new List<List<Card>>();

            foreach (var list in localList)
            {
                var tmpCenterCardList = new List<Card>(pCenterCardList);
                tmpCenterCardList.AddRange(list);
                allTmpCenterCardList.Add(tmpCenterCardList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> matchList = new List<List<Card>>(allTmpCenterCardList);

            foreach (var list in allTmpCenterCardList)
            {
                if (SetRank(list) != 2)
                {
                    matchList.Remove(list);
                }
            }
            acWin.SetCenterProbability(2, (decimal)matchList.Count / Combination(52 - (ulong)pCenterCardList.Count - 2, 2) * 100);
        }

        //3. Triple
        void TripleProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // The cutoff rises to a count of 4; when no entry meets it, every deck pair is tested
            // for rank 3.
            int cnt = pairList.Count(p => p.Count >= 4);
            List<List<Card>> localList = new List<List<Card>>();
            
            if (cnt == 0)
            {
                for (int i = 0; i < deckList.Count; i++)
                {
                    for (int j = i + 1; j < deckList.Count; j++)
                    {
                        localList.Add(new List<Card> { deckList[i], deckList[j] });
                    }
                }
            }

            List<List<Card>> allTmpCenterCardList = new List<List<Card>>();

            foreach (var list in localList)
            {
                var tmpCenterCardList = new List<Card>(pCenterCardList);
                tmpCenterCardList.AddRange(list);
                allTmpCenterCardList.Add(tmpCenterCardList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> matchList = new List<List<Card>>(allTmpCenterCardList);

            foreach (var list in allTmpCenterCardList)
            {
                if (SetRank(list) != 3)
                {
                    matchList.Remove(list);
                }
            }
            // Uses the same denominator as the other categories, so slots 0 to 3 share one base
            // for a given center count.
            acWin.SetCenterProbability(3, (decimal)matchList.Count / Combination(52 - (ulong)pCenterCardList.Count - 2, 2) * 100);
        }
        #endregion
    }
}
