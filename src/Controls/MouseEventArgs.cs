/*
 * Event data for pointer events: a button name, a scroll amount and the pointer rectangle.
 */
using Microsoft.Xna.Framework;
using System;

namespace Holdem.Controls
{
    class MouseEventArgs : EventArgs
    {
        public string Button { get; set; }
        public float Scroll { get; set; }
        public Rectangle MouseRect { get; set; }
    }
}
