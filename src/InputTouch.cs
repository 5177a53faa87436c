/*
 * Holds static press and release flags that other code assigns; the getters just return whatever
 * state was last set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Holdem
{
    class InputTouch
    {
        public static bool IsPressed = false;
        public static bool IsReleased = false;

        static TouchCollection touchCollection;

        public static bool GetTouchPressed()
        {
            return IsPressed;
        }

        public static bool GetTouchReleased()
        {
            return IsReleased;
        }
    }
}
