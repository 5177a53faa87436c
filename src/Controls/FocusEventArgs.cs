/*
 * Event data holding a single focus flag.
 */
using System;

namespace Holdem.Controls
{
    class FocusEventArgs : EventArgs
    {
        public bool IsFocus { get; set; }
    }
}
