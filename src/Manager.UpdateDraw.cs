/*
 * Runs the per-frame update and draw for the poker table manager window. Update carries out
 * deferred actions that other code requests by setting flags: opening a seat's buy-in window,
 * returning to the lobby, sitting out, cancelling the buy-in window and auto-starting; it also
 * clears the manager chat message once it expires. Draw renders the frame, the optional manager
 * chat bubble and the selected table and background images in one sprite batch, ends it, then
 * draws the child windows in SortedWindowList order. Both methods show any exception in a message
 * box, send it over RWConnection with the user id, then rethrow it.
 */
using System;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Holdem
{
    partial class Manager : Window
    {
        public static Vector2 TempSetPos = new Vector2(230f, 40f);

        public bool IsForcedSitOut { get; set; }


        public bool IsForcedToLobby { get; set; }

        /// <summary>
        /// Setting it stores the remaining pause, shows it on the label as minutes and seconds and
        /// passes it on to Remote; 95 seconds shows "01 : 35", and zero or negative leaves the time
        /// part empty.
        /// </summary>
        public TimeSpan PauseTime
        {
            get { return this.pauseTime; }
            set
            {
                this.pauseTime = value;
                this.lblPauseTime.Text = (MainActivity.IsMobile ? string.Empty : Translation.Trans("Pause Time") + "\r\n")
                   + (PauseTime.TotalSeconds > 0 ? this.pauseTime.Minutes.ToString("00") + " : " + this.pauseTime.Seconds.ToString("00") : string.Empty);
                this.Remote.PauseTime = value;
            }
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            try
            {
                base.Update(mouseRect, gameTime);
                // Wall-clock time since the previous Update; the chat expiry below counts with
                // this, not with game time.
                intv = DateTime.Now.Subtract(this.prevDT);
                prevDT = DateTime.Now;

                // -1 means no request; any other value is the seat whose buy-in window opens once,
                // after which the flag is reset.
                if (IsOpenSeatBuyinWin != -1)
                {
                    PlayEffect("notification");
                    OpenBuyinWin(IsOpenSeatBuyinWin);
                    IsOpenSeatBuyinWin = -1;
                }

                if (IsParticipated && !isCreateLogFile)
                {
                    isCreateLogFile = true;
                }
                if (this.isMove)
                {
                    // While money moves, every player is checked against every table money item,
                    // with tblMoneyList locked for the pass.
                    foreach (var p in this.playerList)
                    {
                        lock (this.tblMoneyList)
                        {
                            foreach (var t in this.tblMoneyList) t.Contain(p);
                        }
                    }
                }
                if (this.IsPause)
                {
                    // Remaining pause is the check time plus pauseWaitTime seconds minus now;
                    // checked 10 s ago with 30 s to wait gives 20 s.
                    PauseTime = this.pauseCheckedTime.AddSeconds(this.pauseWaitTime) - DateTime.Now;
                }

                // Each forced action waits out its delay, clears its own flag, then runs its
                // handler once; because of the else, the sit-out timer only advances while no
                // lobby return is pending.
                if (IsForcedToLobby)
                {
                    IsForcedToLobbyTime += gameTime.ElapsedGameTime.Milliseconds;
                    if (IsForcedToLobbyTime > 1000)
                    {
                        IsForcedToLobbyTime = 0;
                        this.IsForcedToLobby = !this.IsForcedToLobby;
                        IBtnClose_MouseClick(null, null);
                    }
                }
                else if (IsForcedSitOut)
                {
                    IsForcedSitOutTime += gameTime.ElapsedGameTime.Milliseconds;
                    if (IsForcedSitOutTime > 1000)
                    {
                        IsForcedSitOutTime = 0;
                        this.IsForcedSitOut = !this.IsForcedSitOut;
                        BtnSitOut_MouseClick(this, null);
                    }
                }
                // Same pattern, with a 500 ms delay.
                if (this.IsForcedCancelBuyinWin)
                {
                    CancelBuyinWinTime += gameTime.ElapsedGameTime.Milliseconds;
                    if (CancelBuyinWinTime > 500)
                    {
                        CancelBuyinWinTime = 0;
                        IsForcedCancelBuyinWin = !IsForcedCancelBuyinWin;
                        CancelBuyinWin();
                    }
                }
                if (!this.IsLoading && MainActivity.IsAutoPlay && startPnl.IsEnabled)
                {
                    startPnl.AutoStart();
                    IsAuto = true;
                }

                // The chat message is cleared once it has shown for over ten seconds.
                if (!string.IsNullOrEmpty(managerChatMsg))
                {
                    managerChatTime += (int)intv.TotalMilliseconds;
                    if (managerChatTime > 10 * 1000)
                    {
                        managerChatTime = 0;
                        managerChatMsg = string.Empty;
                    }

                }
            }
            catch (Exception e)
            {
                MsgBox("manager update => " + e);
                RWConnection.Write("err$manager update => " + e + "[" + UserInfo.Id + "]", false);
                throw;
            }
        }

        public override void Draw(SpriteBatch sp)
        {
            try
            {
                if (!IsVisible)
                    return;
                sp.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

                DrawWindowFrame(sp);

                if (MainActivity.IsAutoPlayString)
                    sp.DrawString(this.dicFont["arial11"], tempErr,
                        Pos + new Vector2(950f, 550f) * Scale3, Color.Red, 0f, Vector2.Zero,
                        Scale3, SpriteEffects.None, 0.1f);
                // 매니저의 채팅
                if (!string.IsNullOrEmpty(ManagerChat))
                {
                    // The half-transparent black box is the text size plus two pixels of width,
                    // shifted left by half its width so it centres on CenterCtrl, and sits just
                    // below the text's layer depth.
                    sp.Draw(this.dicImage["unit"], CenterCtrl.Pos - new Vector2(dicFont["arial10"].MeasureString(ManagerChat).X + 2f, 0) / 2f * Scale3
                       , null, new Color(0f, 0f, 0f, 0.5f), 0f, Vector2.Zero, new Vector2(dicFont["arial10"].MeasureString(ManagerChat).X + 2f, dicFont["arial10"].MeasureString(ManagerChat).Y) * Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.23f);
                    sp.DrawString(dicFont["arial10"], ManagerChat, (CenterCtrl.Pos),
                        Color.White, 0f, new Vector2(dicFont["arial10"].MeasureString(ManagerChat).X / 2f, 0f),
                        Scale3, SpriteEffects.None, Level / 1000f + Priorty + 0.24f);

                }

                // With FrontToBack sorting, the background at depth 0.02 goes under the table at
                // 0.021; on mobile only the 1000 by 580 region from (232, 10) of each image is
                // used.
                sp.Draw(this.dicImage[roWin.SelectedTable], this.Pos,
               MainActivity.IsMobile ? new Rectangle(232, 10, 1000, 580) : new Rectangle(0, 0, 1280, 720), Color.White, 0f, this.Center, Scale3,
               SpriteEffects.None, 0.021f);
                sp.Draw(this.dicImage[roWin.SelectedBgImage], this.Pos,
                 MainActivity.IsMobile  ? new Rectangle(232, 10, 1000, 580) : new Rectangle(0, 0, 1280, 720), Color.White, 0f, this.Center, Scale3,
                 SpriteEffects.None, 0.02f);


                sp.End();
                foreach (var c in SortedWindowList)
                {
                    c.Draw(sp);
                }
            }
            catch (Exception e)
            {
                MsgBox("manager draw => " + e);
                RWConnection.Write("err$manager draw => " + e + "[" + UserInfo.Id + "]", false);
                throw;
            }
        }
    }
}
