/*
 * Names the two game types, Bingo and Holdem, as an enum.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Holdem
{
    enum GameKind
    {
        Bingo,
        Holdem
    }
}
