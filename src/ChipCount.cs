using System;
using System.Collections.Generic;

namespace Holdem
{
    /// <summary>
    /// Splits an amount into decimal digits for the chip piles.
    /// </summary>
    class ChipCount
    {
        public static List<int> Count(decimal k)
        {

            List<int> temp = new List<int>();
            try
            {
                if (k >= 0)
                {
                    // The returned list starts with the last digit (the hundredths) and runs
                    // upward. A negative amount gives an empty list. For 0, "#.#0" gives ".00", so
                    // the list is [0, 0].
                    string strChip = Convert4Numbers(k).ToString("#.#0");
                    strChip = strChip.Replace(".", "");
                    for (int i = strChip.Length - 1; i >= 0; i--)
                    {
                        temp.Add(Convert.ToInt32(strChip[i].ToString()));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return temp;
        }
        public static decimal Convert4Numbers(decimal k)
        {
            // Works in hundredths and keeps three significant digits, rounding up: 12345.67
            // becomes 1234567, powerOfTen becomes 1000000, num is 1000, and the result is 1235000, which
            // is 12350.
            decimal hundredths = k * 100;
            decimal powerOfTen = 1;
            while (powerOfTen < hundredths)
            {
                powerOfTen *= 10;
            }
            // If hundredths is an exact power of ten, powerOfTen is already right; otherwise it
            // steps down to the power of ten just below hundredths.
            if (powerOfTen != hundredths)
            {
                powerOfTen /= 10;
            }
            if (powerOfTen > 1000)
            {
                decimal num = powerOfTen / 1000;
               
                hundredths /= num;

                hundredths = Math.Ceiling(hundredths);
                hundredths *= num;
                
            }
            hundredths /= 100;
            return hundredths;
        }
    }
}
