/*
 * Draws one playing card as a GamePanel, taking its face or its back from a sprite sheet of 14
 * columns by 6 rows, and can play a four-frame flip before the face shows. SetCard stores suit and
 * rank and arms the flip unless the card is a top-five card; Update steps the flip while the card
 * is at its destination with IsShowAni on; Draw chooses back, flip frame or face from those flags.
 * Reset puts every flag and counter back to the hidden, face-down start so the object can be
 * reused.
 */
using System;
using System.Collections.Generic;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem
{
    class Card : GamePanel, IEquatable<Card>
    {

        public bool IsTop5Card { get; set; }
        public bool IsBehind { get; set; }
        public int Kind { get; set; }
        public int Num { get; set; }
        public int Order { get; set; }
        Control destCtrl;
        public Control DestCtrl { get { return destCtrl; } set { this.destCtrl = value; } }
        /// <summary>
        /// Reads the position of DestCtrl, so DestCtrl has to be assigned before this is read.
        /// </summary>
        public Vector2 Destination { get { return destCtrl.Pos; } }

        public bool IsDestination { get; set; }
        public float RatioToDestination { get; set; }

        protected Microsoft.Xna.Framework.Graphics.Texture2D cardImg;
        Microsoft.Xna.Framework.Graphics.Texture2D turnCardAni;
        public bool IsShowAni { get; set; }
        public bool IsShowBack { get; set; }
        public float Rotation { get; set; }
        readonly Dictionary<string, Texture2D> dicImage;
        /// <summary>
        /// time adds up milliseconds since the last flip step; a is the flip frame, 0 to 3 while
        /// flipping and 4 once the face is drawn.
        /// </summary>
        int time, a;
        bool isTurn;
        Color cardBackColor;
        public Card(Dictionary<string, Texture2D> dicImage)
            : this()
        {
            this.dicImage = dicImage;
        }
        public Card(int kind, int num)
            : this()
        {
            SetCard(kind, num);
        }
        public Card(string kind, int num)
            : this(ConvertCard.ConvertKind(kind), num)
        {

        }
        public Card()
        {
            // Cards start face down, and Priorty 0.1 is the base of the layer depth computed in
            // Draw.
            this.IsShowBack = true;

            this.Priorty = 0.1f;
        }
        public bool Equals(Card other)
        {
            return this.Num == other.Num && this.Kind == other.Kind;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            this.cardImg = this.dicImage["cards"];

            this.turnCardAni = this.dicImage["turnCard"];

            // One cell is a fourteenth of the sheet's width and a sixth of its height; Center is
            // half a cell, so the card rotates and scales about its middle.
            this.Center = new Vector2(this.cardImg.Width / 14, this.cardImg.Height / 6) / 2f;
            this.Size = new Vector2(this.cardImg.Width / 14, this.cardImg.Height / 6);

        }
        public void SetCard(int kind, int num)
        {
            this.Kind = kind;
            this.Num = num;
            // Kind -1, as Reset passes, means no card and arms no flip; top-five cards never flip.
            if (kind != -1 && !IsTop5Card)
            {
                isTurn = true;
            }
        }
        public void Reset()
        {
            this.IsShowAni = false;
            this.IsTop5Card = false;
            this.RatioToDestination = 0;
            this.IsDestination = false;
            this.IsBehind = false;
            this.SetCard(-1, -1);
            this.IsEnabled = false;
            IsShowBack = true;

            isTurn = false;
            time = 0;
            a = 0;
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);
            if (isTurn && IsDestination && this.IsShowAni)
            {
                time += gameTime.ElapsedGameTime.Milliseconds;

                // Steps one frame after more than 50 ms; once a passes 3 the flip stops and Draw
                // switches to the face.
                if (time > 50)
                {
                    time = 0;
                    a += 1;
                    if (a > 3)
                    {
                        isTurn = false;
                    }
                }
            }
        }
        public override void Draw(SpriteBatch sp)
        {
            base.Draw(sp);
            if (this.IsEnabled)
            {
                if (IsDestination)
                {
                    if (Num != -1 && !IsShowBack)
                    {
                        Vector2 sc = new Vector2();
                        if (IsTop5Card && !IsBehind)
                        {
                            sc = new Vector2(0, -10);
                        }
                        if (IsBehind)
                        {
                            cardBackColor = new Color(120, 120, 120);
                        }
                        else
                        {
                            cardBackColor = Color.White;
                        }
                        if (a > 3 || !IsShowAni)
                        {
                            // Rank and suit count backwards across the sheet: column is 12 - Num
                            // and row is 3 - Kind, so Num 12 with Kind 3 takes the top-left cell
                            // and Num 0 with Kind 0 takes column 12, row 3. Depth adds Level/1000,
                            // Priorty and Order/1000, so cards with different Order get separate
                            // depths.
                            sp.Draw(this.cardImg, Pos + sc * Scale3, new Rectangle((Num - 12) * -1 * (int)OriginSize2.X, (Kind - 3) * -1 * (int)OriginSize2.Y, (int)OriginSize2.X, (int)OriginSize2.Y), cardBackColor, this.Rotation, this.Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + Order / 1000f);
                        }
                        else
                        {
                            // Flip frames are 84 by 200 pixel cells in one row, frame a at x = a *
                            // 84; the origin sits 41 units below Center and rotation is not
                            // applied.
                            sp.Draw(this.turnCardAni, Pos, new Rectangle(a * 84, 0, 84, 200), Color.White, 0, Center + new Vector2(0, 41), Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + Order / 1000f);
                        }
                    }
                    else
                    {
                        // Column 13, row 3 holds the card back, drawn when no rank is set or
                        // IsShowBack is on.
                        sp.Draw(this.cardImg, Pos, new Rectangle(13 * (int)OriginSize2.X, 3 * (int)OriginSize2.Y, (int)OriginSize2.X, (int)OriginSize2.Y), Color.White, this.Rotation, this.Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + Order / 1000f);
                    }
                }
                else
                {
                    // A card still travelling to its destination shows the back.
                    sp.Draw(cardImg, Pos, new Rectangle(13 * (int)OriginSize2.X, 3 * (int)OriginSize2.Y, (int)OriginSize2.X, (int)OriginSize2.Y), Color.White, Rotation, Center, Scale * Scale2 * Scale3, SpriteEffects.None, Level / 1000f + Priorty + Order / 1000f);
                }
            }
        }
    }
}
