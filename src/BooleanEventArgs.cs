/*
 * Event arguments that carry a single true/false value to handlers.
 */
using System;

namespace Holdem
{
    class BooleanEventArgs : EventArgs
    {
        public Boolean Flag { get; set; }
    }
}
