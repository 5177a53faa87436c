/*
 * Event data holding a seat number and a decimal chip amount for that seat.
 */
using System;

namespace Holdem
{
    class SetUserFrontChipEventArgs : EventArgs
    {
        public int SeatNum { get; set; }
        public decimal Amt { get; set; }
    }
}
