/*
 * Lists hand ranks from None up to RoyalStraightFlush; underlying values rise 0 to 11 in declared
 * order, so BackStraight ranks below Straight and Mountain below Flush.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Holdem.Controls;
using Microsoft.Xna.Framework.Input.Touch;

namespace Holdem
{
    enum RankOrder
    {
        None,
        OnePair,
        TwoPair,
        Triple,
        BackStraight,
        Straight,
        Mountain,
        Flush,
        FullHouse,
        FourCard,
        StraightFlush,
        RoyalStraightFlush
    }
}
