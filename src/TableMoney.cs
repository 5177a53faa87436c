/*
 * Shows a numbered pot of chips on the poker table and animates paying it out: each share is a
 * MovingTableMoney child that slides from a start point to a target point, and a finished share's
 * amount goes to a seat through the SetUserFrontChip event. Callers add shares with
 * SetUserSeatPosList and start them with SetMove. Each frame, Update advances one shared
 * interpolation ratio and Contain tests whether a share has reached a player's chip spot. Every
 * member that touches mtmList locks it, and the pot itself is drawn only while it is not moving.
 */
#region using

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Holdem.Controls;

#endregion

namespace Holdem
{
    class TableMoney : Chip
    {
        public event EventHandler<SetUserFrontChipEventArgs> SetUserFrontChip;
        /// <summary>
        /// Raises SetUserFrontChip; the null check skips the call when nothing has subscribed.
        /// </summary>
        protected virtual void OnSetUserFrontChip(SetUserFrontChipEventArgs e)
        {
            if (SetUserFrontChip != null)
            {
                SetUserFrontChip(this, e);
            }
        }

        public int Num { get; set; }
        /// <summary>
        /// Label drawn under the chip: 0 gives "main", 1 to 3 give "1st", "2nd" and "3rd", and any
        /// other number gets "th" appended, e.g. 5 gives "5th".
        /// </summary>
        string numStr;
        /// <summary>
        /// Shares of this pot; each access locks it because it is read and changed from Update,
        /// Contain, Draw and the add path.
        /// </summary>
        private List<MovingTableMoney> mtmList = new List<MovingTableMoney>();

        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;        

        public TableMoney(int num, decimal amt, Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;

            Num = num;
            ChipAmount = amt;
            if (num == 0)
            {
                numStr = "main";
            }
            else if (num == 1)
            {
                numStr = "1st";
            }
            else if (num == 2)
            {
                numStr = "2nd";
            }
            else if (num == 3)
            {
                numStr = "3rd";
            }
            else
            {
                numStr = num + "th";
            }

            // Draw adds Priorty to Level / 1000 to get the layer depth.
            Priorty = 0.3f;
        }

        /// <summary>
        /// Queues one share of amt that will travel toward toLocCtrl and registers it as a child
        /// control through AddControl; adding does not start the motion, SetMove does.
        /// </summary>
        public void SetUserSeatPosList(Control toLocCtrl, decimal amt)
        {
            MovingTableMoney mtm = new MovingTableMoney(toLocCtrl, this, amt, dicImage, dicFont);
            lock (mtmList)
            {
                mtmList.Add(mtm);
            }
            AddControl(mtm);
        }

        public void SetMove()
        {
            // Marks the pot and every share already added as moving; a share added later stays
            // still until SetMove is called again.
            IsMove = true;
            lock (mtmList)
            {
                foreach (MovingTableMoney mtm in mtmList)
                {
                    mtm.IsMove = true;
                }
            }
        }

        /// <summary>
        /// One progress value shared by all shares, running from 0 toward 1, so every share moves
        /// in step.
        /// </summary>
        float ratio = 0;
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            //move
            if (IsMove == true)
            {
                lock (mtmList)
                {
                    for (int i = 0; i < mtmList.Count; i++)
                    {
                        // The clamp comes before use so the last frame lands exactly on ToLoc;
                        // because it sits inside the loop, ratio keeps growing past 1 when there
                        // are no shares.
                        if (ratio >= 1)
                        {
                            ratio = 1;
                        }
                        // Linear interpolation: with FromLoc (0,0), ToLoc (100,40) and ratio 0.5,
                        // the share sits at (50,20).
                        mtmList[i].Location2 = (mtmList[i].ToLoc - mtmList[i].FromLoc) * ratio + mtmList[i].FromLoc;                              
                    }
                }
                // Steps 0.03 per Update, so it takes about 34 frames to arrive (0.03 × 34 = 1.02,
                // clamped to 1 on that frame).
                ratio += 0.03f;
            }
        }

        /// <summary>
        /// Credits a share only after the animation has finished (ratio ≥ 1), using a 5×5 box at
        /// the top-left corner of player.RectChip as the hit test against the share's rectangle.
        /// </summary>
        public void Contain(Player player)
        {         
            lock (mtmList)
            {
                foreach (MovingTableMoney mtm in mtmList)
                {
                    if (mtm.IsMove == true)
                    {
                        if (mtm.ChipAmount > 0 && ratio >= 1)
                        {
                            if (new Rectangle(player.RectChip.X, player.RectChip.Y, 5, 5).Intersects(mtm.Rect))
                            {
                                SetUserFrontChipEventArgs e = new SetUserFrontChipEventArgs();
                                e.SeatNum = player.SeatNumber;
                                e.Amt = mtm.ChipAmount;
                                OnSetUserFrontChip(e);
                                Manager.WriteLine(player.Id + " / " + mtm.ChipAmount);
                                // Stopping the share and zeroing its amount makes each share raise
                                // the event once, however often Contain is called afterwards.
                                mtm.IsMove = false;
                                mtm.ChipAmount = 0;
                            }
                        }
                    }


                }
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            // Shares are drawn every frame, whether or not they are moving.
            lock (mtmList)
            {
                for (int i = 0; i < mtmList.Count; i++)
                {
                    mtmList[i].Draw(sp);
                }
            }

            // While the pot is moving it is hidden, so only the travelling shares show; the label
            // also needs a positive amount.
            if (IsMove == false)
            {
                base.Draw(sp);
                if (ChipAmount > 0)
                {
                    // The origin's X is half the text width, so the label is centred on Pos; the
                    // second call draws a black copy offset by (2,2) times Scale3, at a layer
                    // depth 0.001 lower.
                    sp.DrawString(font, numStr, Pos + new Vector2(0, 15) * Scale3, Color.White, 0, new Vector2(font.MeasureString(numStr).X / 2, -15), Scale3, SpriteEffects.None, Level / 1000f + Priorty);
                    sp.DrawString(font, numStr, Pos + new Vector2(2, 17) * Scale3, Color.Black, 0, new Vector2(font.MeasureString(numStr).X / 2, -15), Scale3, SpriteEffects.None, Level / 1000f + Priorty - 0.001f);
                }
            }
        }

    }
}
