/*
 * Event data holding one untyped state object, which the constructor can also set.
 */
using System;

namespace Holdem.Controls
{
    class StateEventArgs : EventArgs
    {
        public object State { get; set; }

        public StateEventArgs() { }
        public StateEventArgs(object state)
        {
            this.State = state;
        }
    }
}
