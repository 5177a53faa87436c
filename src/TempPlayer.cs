/*
 * Holds a player's Rank, IsMe flag and card data. Dispose only nulls the array and the list, so
 * using them afterwards throws.
 */
using System.Collections.Generic;

namespace Holdem
{
    class TempPlayer
    {
        public int[] RankOfRankArr = new int[12];
        public List<Card> TopCard = new List<Card>();
        public int Rank
        {
            get;
            set;
        }

        public bool IsMe
        {
            get;
            set;
        }

        public void Dispose()
        {
            RankOfRankArr = null;
            TopCard = null;
        }
    }
}
