using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Holdem.Tests.Harness;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Holdem.Tests
{
    /// <summary>The built content as Game1's own LoadContent and LoadContentAfterLogin loaded it at start.</summary>
    [Collection("Program")]
    public class ContentTests
    {
        readonly Dictionary<string, SpriteFont> fonts;
        readonly Dictionary<string, Texture2D> images;
        readonly Hashtable sounds;

        public ContentTests(ProgramFixture p)
        {
            fonts = ProgramFixture.Get<Dictionary<string, SpriteFont>>(p.Game, "dicFont");
            images = ProgramFixture.Get<Dictionary<string, Texture2D>>(p.Game, "dicImage");
            sounds = ProgramFixture.Get<Hashtable>(p.Game, "htEffect");
        }

        static IEnumerable<string> Numbered(string prefix, int count) => Enumerable.Range(1, count).Select(i => prefix + i.ToString("00"));

        [Fact]
        public void EveryFontImageAndSoundIsLoaded()
        {
            Assert.Equal("gameFont arial8 arial10 arial11 arial16 arial20 impact22 impact24 comicSansMs18".Split(' ').OrderBy(k => k), fonts.Keys.OrderBy(k => k));
            IEnumerable<string> imageKeys = ("sliderTrack sliderThumb btnOrange btnCover chkMark scBtnMark maxMinIcon btnClose winIcon winIcon2 minimizeIcon pinIcon mouseCursor unit unitLine "
                + "turnCard winner betPanel dealer cards chip chargeAni bankrupt").Split(' ').Concat(Numbered("table", 6)).Concat(Numbered("bgTable", 14));
            Assert.Equal(imageKeys.OrderBy(k => k), images.Keys.OrderBy(k => k));
            IEnumerable<string> voices = from v in new[] { "f_1", "f_2", "f_3", "f_4", "m_1", "m_2", "m_3", "m_4", "m_5" }
                                         from a in new[] { "All_in", "Bet", "Call", "Check", "Fold", "Raise" }
                                         select v + "_" + a;
            IEnumerable<string> soundKeys = "md dialog fail fail01 message confirm notification chip1 chip2 chip3 chip4 card_fold card_turn cardappear dealcard charge win_chip bankrupt turn"
                .Split(' ').Concat(voices);
            Assert.Equal(soundKeys.OrderBy(k => k), sounds.Keys.Cast<string>().OrderBy(k => k));
            Assert.DoesNotContain(null, fonts.Values.Concat<object>(images.Values).Concat(sounds.Values.Cast<object>()));
        }

        [Fact]
        public void FontsDrawTheTextTheProgramShows()
        {
            // Printable ASCII, the Spanish letters of the translations, and Korean log text
            // (drawn with the fonts' default character).
            string text = new string(Enumerable.Range(32, 95).Select(c => (char)c).ToArray()) + "ÁÉÍÑÓÚÜ¿áéíñóúü¡ 끝냄";
            foreach (KeyValuePair<string, SpriteFont> font in fonts)
                Assert.True(font.Value.MeasureString(text).X > 0, font.Key);
            // Labels and text boxes draw the hand ranks' suits and the times, which .NET's en-US
            // format writes with a narrow no-break space before AM/PM; the manager's end date in
            // the corner is drawn with arial11.
            string time = new System.DateTime(2026, 1, 1, 13, 5, 0).ToString(new CultureInfo("en-US"));
            Assert.Subset(new HashSet<char>(fonts["arial10"].Characters), new HashSet<char>("♧◆❤♤" + time));
            Assert.Subset(new HashSet<char>(fonts["arial11"].Characters), new HashSet<char>(time));
        }

        [Theory]
        [InlineData("winIcon2", 50, 40)]     // TaskBar's icon cell
        [InlineData("chip", 507, 33)]        // eleven 39-wide chips from x 78
        [InlineData("betPanel", 240, 58)]    // four 60-wide panels
        [InlineData("winner", 400, 25)]      // four 100-wide frames
        [InlineData("chargeAni", 500, 80)]   // five by two 100x40 frames
        [InlineData("turnCard", 336, 200)]   // four 84-wide frames
        [InlineData("table", 1280, 720)]     // Manager's table rectangle
        [InlineData("bgTable", 1280, 720)]
        public void ImagesHoldEveryRectangleTheDrawingCodeCuts(string key, int width, int height)
        {
            // "table" and "bgTable" stand for each of their numbered images.
            List<KeyValuePair<string, Texture2D>> cut = images.Where(i => Regex.IsMatch(i.Key, "^" + key + @"(\d\d)?$")).ToList();
            Assert.NotEmpty(cut);
            foreach (KeyValuePair<string, Texture2D> image in cut)
                Assert.True(image.Value.Width >= width && image.Value.Height >= height, image.Key + " is " + image.Value.Width + "x" + image.Value.Height);
        }
    }
}
