/*
 * Shows a chip amount as side-by-side piles of chip images, one pile per decimal digit, with the
 * amount written beside them. Setting ChipAmount rebuilds chipSplit through ChipCount.Count, which
 * rounds the amount up to three significant digits and lists its digits in hundredths from the
 * lowest place up; Draw reads that list under the same lock, stacking as many chips as each digit
 * says and leaving zero digits out.
 */
using System;
using System.Collections.Generic;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem
{
    class Chip : GamePanel
    {
        /// <summary>
        /// Moves the piles by -20 units per unit of magnification and adds a sixth of it to the 0.5
        /// chip scale.
        /// </summary>
        public Vector2 Magnification { get; set; }
        decimal chipAmount = 0;
        public decimal ChipAmount
        {
            get { return chipAmount; }
            set
            {

                chipAmount = value;
                // Refills the one list under its lock, so a Draw running at the same time reads
                // the old piles to their end first.
                lock (chipSplit)
                {
                    chipSplit.Clear();
                    // Example: 12345.67 rounds to 12350 and gives the digits 0,0,0,5,3,2,1, lowest
                    // place first.
                    chipSplit.AddRange(ChipCount.Count(chipAmount));
                }
            }
        }
        protected Microsoft.Xna.Framework.Graphics.Texture2D chipImg;
        protected List<int> chipSplit = new List<int>();
        protected Microsoft.Xna.Framework.Graphics.SpriteFont font;
        readonly Dictionary<string, Texture2D> dicImage;
        readonly Dictionary<string, SpriteFont> dicFont;
        public Chip(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            Priorty = 0.3f;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            this.chipImg = this.dicImage["chip"];
            this.font = dicFont["arial10"];
            this.Size = new Vector2(20, 20);
        }

        public bool IsMove { get; set; }

        int k, c;
        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);
            if (ChipAmount > 0)
            {
                lock (chipSplit)
                {
                    try
                    {

                        k = 0;
                        // k counts zero digits seen so far, so c - k is the pile's slot and piles
                        // sit 20 units apart leftward from Pos with no gap for zeros; for
                        // 0,0,0,5,3,2,1 the five-chip pile takes slot 0 and the one-chip pile slot
                        // 3.
                        for (c = 0; c < chipSplit.Count; c++)
                        {
                            if (chipSplit[c] == 0)
                            {
                                k++;
                            }
                            else
                            {
                                for (int a = 0; a < chipSplit[c]; a++)
                                {
                                    // Each place picks its own 39 by 33 cell: x = 78 + 39 * c for
                                    // places 0 to 10 and 39 * (c - 11) for places 11 to 21. Each
                                    // chip sits 3 units above the one below, with depth a/200
                                    // higher.
                                    sp.Draw(chipImg, Pos + (new Vector2(-((c-k) * 20), -a * 3) - Magnification * 20) * Scale3, new Rectangle((78 + (c % 11) * 39) - (c > 10 ? 78 : 0), 0, 39, 33), Color.White, 0, Vector2.Zero, (new Vector2(0.5f, 0.5f) + Magnification / 6) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + a / 200f);
                                    // Shadow at 30 percent black, offset (a + 1) * 2 down and
                                    // right, 0.201 below the chip depth; a / 10 is integer
                                    // division, so the first ten chips keep the 0.5 by 0.4 scale.
                                    sp.Draw(chipImg, Pos + new Vector2((float)(-((c - k) * 20) + (a + 1) * 2), ((a + 1) * 2)) * Scale3, new Rectangle((78 + (c % 11) * 39) - (c > 10 ? 78 : 0), 0, 39, 33), new Color(0, 0, 0, .3f), 0, Vector2.Zero, new Vector2(.5f * (1 + a / 10), .4f * (1 + a / 10)) * Scale3, SpriteEffects.None, Level / 1000f + Priorty - 0.201f);
                                }
                            }


                        }
                    }
                    catch (Exception e)
                    {
                        // Reports the amount, k, c and every digit, then shows and logs the error.
                        string ch = ChipAmount + "$";
                        ch += k + "&" + c + "$";

                        lock (chipSplit)
                        {
                            foreach (var item in chipSplit)
                            {
                                ch += item + "#";
                            }
                        }
                        Manager.MsgBox(ch + "\r\n" + e);
                        RWConnection.Write("err$chip draw => " + e + "[" + UserInfo.Id + "]", false);                        
                    }
                    string str = ChipAmount.ToString("0.###");
                    if (Game1.IsUsdMode)
                    {
                        // In USD mode the amount is multiplied by Game1.UsdCredit and prefixed
                        // with the user's currency symbol, with two decimals above 10 and four
                        // otherwise.
                        str = UserInfo.CapitalSymbol + (ChipAmount * Game1.UsdCredit).ToString(ChipAmount * Game1.UsdCredit > 10 ? "0.##" : "0.####");
                    }
                    // The origin puts the text's right end 18 units right of Pos and its top 15
                    // units below; the black copy at +2,+2 and 0.01 lower depth is its shadow.
                    sp.DrawString(font, str, new Vector2(Pos.X, Pos.Y), Color.White, 0, new Vector2(font.MeasureString(str).X - 18, -15), Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                    sp.DrawString(font, str, Pos + new Vector2(2, 2) * Scale3, Color.Black, 0, new Vector2(font.MeasureString(str).X - 18, -15), Scale3, SpriteEffects.None, Level / 1000f + Priorty - 0.01f);
                }
            }
        }
    }
}
