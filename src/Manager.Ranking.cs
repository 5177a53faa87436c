/*
 * Estimates hand-rank odds by brute force over unseen cards. SetDeckList collects every card not
 * on the table or in the hand. Each probability method enumerates one- or two-card completions
 * from that list and scores each resulting hand with SetRank. It then sends the share that reaches
 * the wanted rank, as a percentage, to acWin.SetCenterProbability under that rank's code.
 * SetRanking returns 0 for nothing, 1 pair, 2 two pair, 3 triple, 4 any straight, 7 flush, 8 full
 * house, 9 four of a kind, 10 straight flush and 11 a straight flush topped by Num 12. The
 * probability methods only read deckList, so it has to hold the unseen cards before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;
using Holdem.UI;

namespace Holdem
{
    partial class Manager : Window
    {
        // 풀하우스 계산
        private void FullHouseProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // Two-card completions are built only when no entry of pairList holds four or more
            // cards; otherwise listData stays empty, newList ends with zero hands and the value
            // sent is 0.
            int pairCount = this.pairList.Count(p => p.Count >= 4);
            List<List<Card>> listData = new List<List<Card>>();

            if (pairCount == 0)
            {
                // Each unordered pair with i < j is taken once, so with 47 unseen cards the loops
                // build 47 * 46 / 2 = 1081 completions.
                for (int i = 0; i < deckList.Count; i++)
                {
                    for (int j = i + 1; j < deckList.Count; j++)
                    {
                        listData.Add(new List<Card>() { deckList[i], deckList[j] });
                    }
                }
            }

            List<List<Card>> cardList = new List<List<Card>>();

            foreach (List<Card> ld in listData)
            {
                // Only the center cards and the two drawn cards form the scored hand; the player's
                // own cards are not part of it here.
                List<Card> tempList = new List<Card>();
                tempList.AddRange(pCenterCardList);
                tempList.AddRange(ld);
                cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            // newList starts as a full copy and loses every hand not ranked 8, so its final Count
            // is the number of full-house completions. List<Card> has no value equality, so Remove
            // drops that exact list.
            List<List<Card>> newList = new List<List<Card>>(cardList);

            foreach (List<Card> t in cardList)
            {
                int rank = SetRank(t);

                if (rank != 8)
                {
                    newList.Remove(t);
                }
            }

            // Slot 8 receives that count divided by Combination(52 minus the center count minus 2,
            // 2), times 100. With three center cards the first argument is 47, the same size
            // SetDeckList leaves when two cards are held.
            this.acWin.SetCenterProbability(8,
                (decimal)newList.Count / this.Combination((ulong)(52 - pCenterCardList.Count - 2), 2) * 100);
        }

        // 스트레이트 계산
        private void StraightProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // Uses the same pairList gate as the full-house estimate: any entry with four or more
            // cards skips the enumeration, and 0 is reported.
            int pairCount = this.pairList.Count(p => p.Count >= 4);
            List<List<Card>> listData = new List<List<Card>>();

            if (pairCount == 0)
            {
                for (int i = 0; i < deckList.Count; i++)
                {
                    for (int j = i + 1; j < deckList.Count; j++)
                    {
                        listData.Add(new List<Card>() { deckList[i], deckList[j] });
                    }
                }
            }

            List<List<Card>> cardList = new List<List<Card>>();

            foreach (List<Card> ld in listData)
            {
                List<Card> tempList = new List<Card>();
                tempList.AddRange(pCenterCardList);
                tempList.AddRange(ld);
                cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> newList = new List<List<Card>>(cardList);

            foreach (List<Card> t in cardList)
            {
                int rank = SetRank(t);

                // SetRanking folds ordinary, Num-12-topped and A-2-3-4-5 straights into 4, so this
                // one test counts all of them. A straight that is also a flush scores 7 or higher
                // and is not counted.
                if (rank != 4)
                {
                    newList.Remove(t);
                }
            }

            this.acWin.SetCenterProbability(4,
                (decimal)newList.Count / this.Combination((ulong)(52 - pCenterCardList.Count - 2), 2) * 100);
        }

        // 플러쉬 계산
        private void FlushProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // Same pairList gate as the two methods above.
            int pairCount = this.pairList.Count(p => p.Count >= 4);
            List<List<Card>> listData = new List<List<Card>>();

            if (pairCount == 0)
            {
                for (int i = 0; i < deckList.Count; i++)
                {
                    for (int j = i + 1; j < deckList.Count; j++)
                    {
                        listData.Add(new List<Card>() { deckList[i], deckList[j] });
                    }
                }
            }

            List<List<Card>> cardList = new List<List<Card>>();

            foreach (List<Card> ld in listData)
            {
                List<Card> tempList = new List<Card>();
                tempList.AddRange(pCenterCardList);
                tempList.AddRange(ld);
                cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> newList = new List<List<Card>>(cardList);

            foreach (List<Card> t in cardList)
            {
                int rank = SetRank(t);

                // Flushes that are also straight flushes come back as 10 or 11 and are excluded.
                // So are hands with a full house or four of a kind, because SetRanking only looks
                // for a flush while the rank is below 7.
                if (rank != 7)
                {
                    newList.Remove(t);
                }
            }

            this.acWin.SetCenterProbability(7,
                (decimal)newList.Count / this.Combination((ulong)(52 - pCenterCardList.Count - 2), 2) * 100);
        }

        // 포카드 계산
        private void FourCardProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            // This method and the two after it enumerate every pair without consulting pairList.
            List<List<Card>> listData = new List<List<Card>>();
            for (int i = 0; i < deckList.Count; i++)
            {
                for (int j = i + 1; j < deckList.Count; j++)
                {
                    listData.Add(new List<Card>() { deckList[i], deckList[j] });
                }
            }

            List<List<Card>> cardList = new List<List<Card>>();

            foreach (List<Card> ld in listData)
            {
                List<Card> tempList = new List<Card>();
                tempList.AddRange(pCenterCardList);
                tempList.AddRange(ld);
                cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> newList = new List<List<Card>>(cardList);

            foreach (List<Card> t in cardList)
            {
                int rank = SetRank(t);

                // Rank 9 is set whenever any same-number group holds four or more cards; after
                // that SetRanking skips the straight and flush searches.
                if (rank != 9)
                {
                    newList.Remove(t);
                }
            }

            this.acWin.SetCenterProbability(9,
                (decimal)newList.Count / this.Combination((ulong)(52 - pCenterCardList.Count - 2), 2) * 100);
        }

        // 스트레이트 플러쉬 계산
        private void StraightFlushProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            List<List<Card>> listData = new List<List<Card>>();
            for (int i = 0; i < deckList.Count; i++)
            {
                for (int j = i + 1; j < deckList.Count; j++)
                {
                    listData.Add(new List<Card>() { deckList[i], deckList[j] });
                }
            }

            List<List<Card>> cardList = new List<List<Card>>();

            foreach (List<Card> ld in listData)
            {
                List<Card> tempList = new List<Card>();
                tempList.AddRange(pCenterCardList);
                tempList.AddRange(ld);
                cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> newList = new List<List<Card>>(cardList);

            foreach (List<Card> t in cardList)
            {
                int rank = SetRank(t);

                // Rank 10 covers suited runs topped below Num 12, including the suited A-2-3-4-5
                // run.
                if (rank != 10)
                {
                    newList.Remove(t);
                }
            }

            this.acWin.SetCenterProbability(10,
                (decimal)newList.Count / this.Combination((ulong)(52 - pCenterCardList.Count - 2), 2) * 100);
        }

        // 로얄 스트레이트 플러쉬 계산
        private void RoyalStraightFlushProbability(List<Card> deckList, List<Card> pCenterCardList)
        {
            List<List<Card>> listData = new List<List<Card>>();
            for (int i = 0; i < deckList.Count; i++)
            {
                for (int j = i + 1; j < deckList.Count; j++)
                {
                    listData.Add(new List<Card>() { deckList[i], deckList[j] });
                }
            }

            List<List<Card>> cardList = new List<List<Card>>();

            foreach (List<Card> ld in listData)
            {
                List<Card> tempList = new List<Card>();
                tempList.AddRange(pCenterCardList);
                tempList.AddRange(ld);
                cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
            }

            List<List<Card>> newList = new List<List<Card>>(cardList);

            foreach (List<Card> t in cardList)
            {
                int rank = SetRank(t);

                // Only a suited run whose top card has Num 12 reaches 11.
                if (rank != 11)
                {
                    newList.Remove(t);
                }
            }

            this.acWin.SetCenterProbability(11,
                (decimal)newList.Count / this.Combination((ulong)(52 - pCenterCardList.Count - 2), 2) * 100);
        }

        // 덱 만들기
        private void SetDeckList(List<Card> deckList, List<Card> pCenterCardList, List<Card> pMyHandList)
        {
            // Walks all 4 kinds by 13 nums, 52 cards, and appends those found in neither list;
            // cards are added to whatever deckList already holds.
            for (int kind = 0; kind < 4; kind++)
            {
                for (int num = 0; num < 13; num++)
                {
                    // Both Kind and Num must match, so a null from both Find calls means the card
                    // is unseen.
                    if (pCenterCardList.Find(t => { return t.Kind == kind && t.Num == num; }) == null)
                    {
                        if (pMyHandList.Find(t => { return t.Kind == kind && t.Num == num; }) == null)
                        {
                            deckList.Add(new Card(kind, num));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Score-only wrapper: the top cards SetRanking builds are discarded.
        /// </summary>
        private int SetRank(List<Card> cardList)
        {
            List<Card> pTopCard = new List<Card>();
            return SetRanking(cardList, ref pTopCard);
        }

        private int SetRanking(List<Card> cardList, ref List<Card> pTopCard)
        {
            // Ordering by Num, high first, then Kind means grouping, straight search and the
            // top-card fill all meet higher numbers first.
            List<Card> tempCardList = cardList.OrderByDescending(c => c.Num).ThenByDescending(c => c.Kind).ToList();
            List<Card> sortedCards = new List<Card>();
            sortedCards.AddRange(tempCardList);
            // Holds same-number groups of two or more cards. Seven cards fit at most three such
            // groups (2+2+2+1), which is why three slots are enough.
            List<Card>[] cardsNumList = new List<Card>[3];

            for (int i = 0; i < cardsNumList.Length; i++)
            {
                cardsNumList[i] = new List<Card>();
            }

            List<Card> sameNumCards = new List<Card>();
            int cardsIndex = 0;

            for (int i = 0; i < sortedCards.Count; i++)
            {
                // Grouped cards are removed from tempCardList, so later cards with the same Num
                // find nothing and each number is grouped once. Groups therefore come out in
                // descending Num order.
                sameNumCards = tempCardList.FindAll(c => c.Num == sortedCards[i].Num);

                if (sameNumCards.Count >= 2)
                {
                    cardsNumList[cardsIndex].AddRange(sameNumCards);
                    cardsIndex++;

                    foreach (Card c in sameNumCards)
                    {
                        tempCardList.Remove(c);
                    }
                }
            }

            // rank stays 0 when none of the patterns below is found.
            int rank = 0;
            List<Card> retTempCardList = new List<Card>();
            List<Card>[] tempOnePairList = new List<Card>[3];

            for (int i = 0; i < tempOnePairList.Length; i++)
            {
                tempOnePairList[i] = new List<Card>();
            }

            /* 원페어 */
            int tempOnePairCount = 0;

            foreach (List<Card> t in cardsNumList)
            {
                // Groups of exactly two are pairs, taken in descending order. The first sets 1 and
                // any later one sets 2, so three pairs still score 2, and only the two highest are
                // used below.
                if (t.Count == 2 && !tempOnePairList[tempOnePairCount].Contains(t[0], new CardNumComaprer()))
                {
                    if (tempOnePairCount == 0)
                    {
                        rank = 1;
                    }
                    else
                    {
                        rank = 2;
                    }

                    tempOnePairList[tempOnePairCount].AddRange(t);
                    tempOnePairCount++;
                }
            }

            /* 트리플 */
            List<Card>[] tempTripleList = new List<Card>[2];

            for (int i = 0; i < tempTripleList.Length; i++)
            {
                tempTripleList[i] = new List<Card>();
            }

            tempOnePairCount = 0;

            foreach (List<Card> t in cardsNumList)
            {
                // A group of three becomes a full house (8) when a pair was already recorded or
                // when it is the second triple; a lone triple is 3. Example: 9-9-9-5-5-2-K gives 8
                // with the 5s as the pair, and 9-9-9-5-5-5-K gives 8 using two of the 5s.
                if (t.Count == 3 && !tempTripleList[tempOnePairCount].Contains(t[0], new CardNumComaprer()))
                {
                    if (tempOnePairList.Count(opc => opc.Count > 0) > 0)
                    {
                        rank = 8;
                    }
                    else
                    {
                        if (tempOnePairCount == 0)
                        {
                            rank = 3;
                        }
                        else
                        {
                            rank = 8;
                        }
                    }

                    tempTripleList[tempOnePairCount].AddRange(t);
                    tempOnePairCount++;
                }
            }

            /* 포카드 */
            List<Card> fourCardList = new List<Card>();

            foreach (List<Card> t in cardsNumList)
            {
                // Four or more of one Num overrides every earlier rank with 9; the cards are kept
                // for the four-card branch near the end.
                if (t.Count >= 4)
                {
                    rank = 9;
                    fourCardList.AddRange(t);
                }
            }

            /* 원페어 */
            if (rank == 1)
            {
                foreach (Card t in tempOnePairList[0])
                {
                    retTempCardList.Add(t);
                }
            }

            /* 투페어 */
            if (rank == 2)
            {
                // The two highest pairs come first, so the fill at the end adds one kicker.
                for (int c = 0; c < 2; c++)
                {
                    foreach (Card t in tempOnePairList[c])
                    {
                        retTempCardList.Add(t);
                    }
                }
            }

            /* 트리플 */
            if (rank == 3)
            {
                foreach (Card t in tempTripleList[0])
                {
                    retTempCardList.Add(t);
                }
            }

            /* 풀하우스 */
            if (rank == 8)
            {
                foreach (Card t in tempTripleList[0])
                {
                    retTempCardList.Add(t);
                }

                // With two triples, the higher one is kept whole and two cards of the lower one
                // complete five; otherwise the highest pair completes the full house.
                if (tempTripleList[1].Count > 0)
                {
                    for (int s = 0; s < 2; s++)
                    {
                        retTempCardList.Add(tempTripleList[1][s]);
                    }
                }
                else
                {
                    foreach (Card t in tempOnePairList[0])
                    {
                        retTempCardList.Add(t);
                    }
                }
            }

            /* 스트레이트 , 백스트레이트 , 마운틴 */
            if (rank < 4)
            {
                // Only reached below rank 4, so a pair, two pair or lone triple can give way to
                // the A-2-3-4-5 run, while full houses and four of a kind keep their rank.
                List<Card> distinctNumCards = new List<Card>();

                foreach (Card c in sortedCards)
                {
                    if (!distinctNumCards.Contains(c, new CardNumComaprer()))
                    {
                        distinctNumCards.Add(c);
                    }
                }

                // Num 12 with 0, 1, 2 and 3 forms the A-2-3-4-5 run. The probe cards carry kind
                // -1, so the test rests on how CardNumComaprer matches cards.
                if (distinctNumCards.Contains(new Card(-1, 12), new CardNumComaprer())
                    && distinctNumCards.Contains(new Card(-1, 0), new CardNumComaprer())
                    && distinctNumCards.Contains(new Card(-1, 1), new CardNumComaprer())
                    && distinctNumCards.Contains(new Card(-1, 2), new CardNumComaprer())
                    && distinctNumCards.Contains(new Card(-1, 3), new CardNumComaprer()))
                {
                    rank = 4;
                    // Only the four low cards are kept here. Rank 4 is still below 5, so a higher
                    // straight found next replaces this one.
                    retTempCardList = distinctNumCards.Where(c => c.Num < 4).ToList();
                }
            }

            /* 스트레이트 , 백스트레이트 , 마운틴 */
            if (rank < 5)
            {
                List<Card> tempStraightList = new List<Card>();

                foreach (Card c in sortedCards)
                {
                    if (!tempStraightList.Contains(c, new CardNumComaprer()))
                    {
                        tempStraightList.Add(c);
                    }
                }

                // Number of five-wide windows over the distinct numbers. With fewer than five
                // distinct numbers it is zero or negative, and the loop does not run.
                int checkCount = tempStraightList.Count - 5 + 1;

                for (int i = 0; i < checkCount; i++)
                {
                    // Numbers are distinct and descending, so a span of exactly 4 across five
                    // entries means five consecutive numbers, and the first match is the highest
                    // run. Example: 10,9,8,7,6,3 matches at i = 0 because 10 - 6 = 4.
                    if (tempStraightList[i].Num - tempStraightList[i + 4].Num == 4)
                    {
                        // A run topped by Num 12 is recorded as 6 and any other run as 5; both
                        // leave the method as 4.
                        if (tempStraightList[i].Num == 12)
                        {
                            rank = 6;
                        }
                        else
                        {
                            rank = 5;
                        }

                        // Keeps the distinct cards inside the matched span, so the straight has
                        // exactly five cards.
                        retTempCardList = tempStraightList.Where(c => c.Num >= tempStraightList[i + 4].Num && c.Num <= tempStraightList[i].Num).ToList();
                        break;
                    }
                }
            }

            /* 플러쉬 , 러쉬(러쉬 없어짐...)*/
            if (rank < 7)
            {
                // Suits are counted over the caller's unsorted cardList. Kind indexes the array
                // directly, so it must lie in 0..3.
                int[] kindCheck = new int[4];

                foreach (Card c in cardList)
                {
                    kindCheck[c.Kind]++;
                }

                for (int i = 0; i < kindCheck.Length; i++)
                {
                    // Seven cards allow only one suit to reach five. That suit's cards are kept
                    // highest Num first, all of them and not just five.
                    if (kindCheck[i] >= 5)
                    {
                        rank = 7;
                        retTempCardList = cardList.Where(c => c.Kind == i).OrderByDescending(c => c.Num).ToList();
                    }
                }

                if (rank == 7)
                {
                    // Each run of five cards of the flush suit is tested for a straight flush,
                    // highest first, and then the A-2-3-4-5 suited run. A top card of Num 12
                    // turns the straight flush into rank 11.
                    for (int i = 0; rank == 7 && i + 4 < retTempCardList.Count; i++)
                    {
                        // Five descending cards of one suit whose Num differs by exactly 4 are
                        // consecutive.
                        if (retTempCardList[i].Num - retTempCardList[i + 4].Num == 4)
                        {
                            if (retTempCardList[i].Num == 12)
                            {
                                rank = 11;
                            }
                            else
                            {
                                rank = 10;
                            }

                            // Keeping just those five cards also ends the loop, since rank is no
                            // longer 7.
                            retTempCardList = retTempCardList.GetRange(i, 5);
                        }
                    }

                    // As for the plain wheel, the ace is added back by the top-card fill.
                    if (rank == 7 && retTempCardList[0].Num == 12 && retTempCardList.Count(c => c.Num < 4) == 4)
                    {
                        rank = 10;
                        retTempCardList = retTempCardList.Where(c => c.Num < 4).ToList();
                    }
                }
            }

            /* 포카드 */
            if (rank == 9)
            {
                // At rank 9 every earlier branch that fills retTempCardList was skipped, so the
                // four cards lead and the fill below adds one kicker.
                foreach (Card t in fourCardList)
                {
                    retTempCardList.Add(t);
                }
            }

            /* 탑 뽑기 */
            if (retTempCardList.Count < 5)
            {
                // Adds the highest cards whose Num is not yet present until there are five. With
                // fewer than five distinct numbers, the list stays shorter than five.
                foreach (Card t in sortedCards)
                {
                    if (!retTempCardList.Contains(t, new CardNumComaprer()))
                    {
                        retTempCardList.Add(t);

                        if (retTempCardList.Count == 5)
                        {
                            break;
                        }
                    }
                }
            }

            // The caller receives the chosen cards through the ref parameter.
            pTopCard = retTempCardList;

            // Codes 5 and 6 exist only inside this method; every kind of straight is returned as
            // 4.
            if (rank == 4 || rank == 5 || rank == 6)
            {
                rank = 4;
            }

            return rank;
        }

        #region 2012.12.24 수정

        /// <summary>
        /// 패를 받기 전 풀하우스
        /// </summary>
        /// <param name="deckList"></param>
        /// <param name="pCenterCardList"></param>
        /// <param name="pMyHandList"></param>
        private void PrevFullHouseProbability(List<Card> deckList, List<Card> pCenterCardList, List<Card> pMyHandList)
        {
            // Enumerates only while at most four center cards are out; with five, slot 20 is set
            // to 0.
            if (pCenterCardList.Count <= 4)
            {
                List<List<Card>> cardList = new List<List<Card>>(); // 카드 리스트
                // Counts every built hand, whatever it ranks, and becomes the Combination argument
                // below.
                ulong numerator = 0; // 분자

                // Three center cards plus two drawn cards plus the held cards make each hand. With
                // two held cards, 47 unseen cards give 1081 hands.
                if (pCenterCardList.Count == 3)
                {
                    List<List<Card>> listData = new List<List<Card>>();

                    for (int i = 0; i < deckList.Count; i++)
                    {
                        for (int j = i + 1; j < deckList.Count; j++)
                        {
                            listData.Add(new List<Card>() { deckList[i], deckList[j] });
                        }
                    }

                    foreach (List<Card> ld in listData)
                    {
                        List<Card> tempList = new List<Card>();
                        tempList.AddRange(pCenterCardList);
                        // Unlike FullHouseProbability, the held cards are part of each scored hand
                        // here.
                        tempList.AddRange(pMyHandList);
                        tempList.AddRange(ld);
                        numerator++;
                        cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
                    }
                }
                else
                {

                    // Any other count up to four, including four, adds a single unseen card. With
                    // four center cards and two held cards, that is 46 seven-card hands.
                    foreach (Card c in deckList)
                    {
                        List<Card> tempList = new List<Card>();
                        tempList.AddRange(pCenterCardList);
                        tempList.AddRange(pMyHandList);
                        tempList.Add(c);
                        numerator++;
                        cardList.Add(tempList.OrderByDescending(t => t.Num).ThenByDescending(t => t.Kind).ToList());
                    }
                }

                List<List<Card>> newList = new List<List<Card>>(cardList);

                foreach (List<Card> t in cardList)
                {
                    int rank = SetRank(t);

                    // The filter works as in FullHouseProbability: only hands scoring 8 stay in
                    // newList.
                    if (rank != 8)
                    {
                        newList.Remove(t);
                    }
                }

                // Slot 20 receives the full-house count divided by Combination(numerator, 1),
                // times 100.
                this.acWin.SetCenterProbability(20,
                    (decimal)newList.Count / this.Combination(numerator, 1) * 100);
            }
            else
            {
                this.acWin.SetCenterProbability(20, 0);
            }
        }

        #endregion
    }
}
