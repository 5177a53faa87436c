/*
 * Checks pure helpers: ChipCount splitting amounts into per-digit pile counts from the hundredths
 * up and rounding large amounts, and ConvertCard mapping suit letters to rows.
 */
using System.Collections.Generic;
using Holdem;
using Xunit;

namespace Holdem.Tests
{
    public class ChipRuleTests
    {
        [Fact]
        public void CountSplitsAnAmountIntoDigitPilesFromTheHundredthsUp()
        {
            // 12.5 credits: hundredths 0, tenths 5, ones 2, tens 1.
            Assert.Equal(new List<int> { 0, 5, 2, 1 }, ChipCount.Count(12.5m));
            // Zero still gives two piles, for hundredths and tenths.
            Assert.Equal(new List<int> { 0, 0 }, ChipCount.Count(0m));
            // A negative amount gives no piles at all.
            Assert.Empty(ChipCount.Count(-1m));
        }

        [Fact]
        public void LargeAmountsKeepThreeSignificantDigitsRoundedUp()
        {
            Assert.Equal(12350m, ChipCount.Convert4Numbers(12345.67m));
            Assert.Equal(100m, ChipCount.Convert4Numbers(100m));
            // 12345.67 rounds up to 12350, so the piles from the hundredths up are 0, 0, 0 (ones),
            // 5, 3, 2, 1.
            Assert.Equal(new List<int> { 0, 0, 0, 5, 3, 2, 1 }, ChipCount.Count(12345.67m));
        }

        [Fact]
        public void SuitLettersMapToTheCardSheetRows()
        {
            Assert.Equal(0, ConvertCard.ConvertKind("c"));
            Assert.Equal(1, ConvertCard.ConvertKind("d"));
            Assert.Equal(2, ConvertCard.ConvertKind("h"));
            Assert.Equal(3, ConvertCard.ConvertKind("s"));
            // Matching is case-sensitive: "S" gives -1, as null does.
            Assert.Equal(-1, ConvertCard.ConvertKind("S"));
            Assert.Equal(-1, ConvertCard.ConvertKind(null));
        }
    }
}
