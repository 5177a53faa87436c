/*
 * Treats two cards as equal when their Num values match, and hashes on Num to agree.
 */
using System.Collections.Generic;

namespace Holdem
{
    class CardNumComaprer : IEqualityComparer<Card>
    {
        public bool Equals(Card x, Card y)
        {
            return x.Num == y.Num;
        }
        public int GetHashCode(Card obj)
        {
            return obj.Num.GetHashCode();
        }
    }
}
