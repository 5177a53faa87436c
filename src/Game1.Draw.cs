/*
 * Renders the overlay drawn on top of masterWin each frame. Until isSuccessConnect is set, the
 * frame is only cleared to black. After that, one sprite batch adds a custom mouse cursor, the
 * version or loading text, a reconnect notice, an auto-play tag and a manager status line. Which
 * texts appear depends on the connection's IsDiscon flag, the login window and IsLoaded, all read
 * fresh each frame. Any exception is reported to the user and the server, then rethrown.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Net.Sockets;

namespace Holdem
{
    public partial class Game1 : Game
    {
        public static string Version = "1.37";
        public static int Width = 1600;
        public static int Height = 960;

        public static int ActivityWidth = 1600;
        public static int ActivityHeight = 960;

        public static string EnvLanguage = "en";

        protected override void Draw(GameTime gameTime)
        {
            try
            {
                GraphicsDevice.Clear(Color.Black);
                if (isSuccessConnect)
                {
                    // masterWin draws before this batch opens, outside this method's Begin/End
                    // pair.
                    masterWin.Draw(sp);
                    // FrontToBack draws depth 0 first and depth 1 last, so text at depth 1 lands
                    // over its 0.99 shadow, which lands over the 0.9 dimming overlay.
                    sp.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);


                    if (!MainActivity.IsAndroid)
                    {
                        // The cursor sheet holds 21-pixel cells, and the resize cursor uses the
                        // third cell and takes precedence over the text cursor. The -10 offsets
                        // centre the cell on the pointer, and the system pointer is hidden only
                        // while a custom one is drawn.
                        if (ResizeCursor != 0)
                        {
                            IsMouseVisible = false;
                            sp.Draw(dicImage["mouseCursor"], new Vector2(mouseRect.Location.X - 10, mouseRect.Location.Y - 10), new Rectangle(21 * 2, 0, 21, 21), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                        }
                        else if (TextCursor != 0)
                        {
                            IsMouseVisible = false;
                            sp.Draw(dicImage["mouseCursor"], new Vector2(mouseRect.Location.X, mouseRect.Location.Y - 10), new Rectangle(21, 0, 21, 21), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

                        }
                        else
                        {
                            IsMouseVisible = true;
                        }
                    }

                    if (!RWConnection.IsDiscon)
                    {
                        if (!IsLoaded)
                        {
                            if (!lgWin.IsLogin)
                            {
                                // The origin is the full measured size, so placing it at
                                // (ActivityWidth, ActivityHeight) pins the string's bottom-right
                                // corner to the screen corner; the scale is 3 on mobile.
                                sp.DrawString(dicFont["arial10"], Version, new Vector2(ActivityWidth, ActivityHeight), Color.White, 0, new Vector2(dicFont["arial10"].MeasureString(Version).X, dicFont["arial10"].MeasureString(Version).Y), (MainActivity.IsMobile ? 3f : 1), SpriteEffects.None, 1);
                            }
                            else
                            {
                                var msg = Translation.Trans("Now Loading");
                                // Dims the whole area with 40% black by stretching the unit image
                                // by masterWin.Size.
                                sp.Draw(dicImage["unit"], Vector2.Zero, null, new Color(0, 0, 0, 0.4f), 0, Vector2.Zero, masterWin.Size, SpriteEffects.None, 0.9f);
                                // An origin at half the measured size centres the text, and the
                                // copy at depth 0.99, offset by 3 scaled pixels, acts as its
                                // shadow.
                                sp.DrawString(dicFont["impact24"], msg, masterWin.Size / 2, Color.Red, 0, new Vector2(dicFont["impact24"].MeasureString(msg).X, dicFont["impact24"].MeasureString(msg).Y) / 2, (masterWin.Scale2 * masterWin.Scale3), SpriteEffects.None, 1);
                                sp.DrawString(dicFont["impact24"], msg, masterWin.Size / 2 + new Vector2(3, 3) * masterWin.Scale2 * masterWin.Scale3, new Color(0, 0, 0), 0, new Vector2(dicFont["impact24"].MeasureString(msg).X, dicFont["impact24"].MeasureString(msg).Y) / 2, (masterWin.Scale2 * masterWin.Scale3), SpriteEffects.None, 0.99f);
                            }
                        }
                        if (MainActivity.IsAutoPlay)
                        {
                            // An origin of (width, 0) anchors the text's top-right corner at the
                            // screen's right edge.
                            sp.DrawString(dicFont["arial10"], "Auto Machine", new Vector2(ActivityWidth, 0), Color.NavajoWhite, 0, new Vector2(dicFont["arial10"].MeasureString("Auto Machine").X, Vector2.Zero.Y), 1, SpriteEffects.None, 1);
                        }
                    }
                    else
                    {
                        var msg = Translation.Trans("Please wait for Reconnecting");
                        msg += "..";
                        sp.Draw(dicImage["unit"], Vector2.Zero, null, new Color(0, 0, 0, 0.4f), 0, Vector2.Zero, masterWin.Size, SpriteEffects.None, 0.9f);
                        // Unlike the loading text, origin Y is 0, so this text is centred
                        // horizontally but its top edge sits on the vertical midline.
                        sp.DrawString(dicFont["impact24"], msg, masterWin.Size / 2, Color.Red, 0, new Vector2(dicFont["impact24"].MeasureString(msg).X / 2, 0), (masterWin.Scale2 * masterWin.Scale3), SpriteEffects.None, 1);
                        sp.DrawString(dicFont["impact24"], msg, masterWin.Size / 2 + new Vector2(3, 3) * masterWin.Scale2 * masterWin.Scale3, new Color(0, 0, 0), 0, new Vector2(dicFont["impact24"].MeasureString(msg).X / 2, 0), (masterWin.Scale2 * masterWin.Scale3), SpriteEffects.None, 0.99f);
                    }


                    if (UserInfo.IsManager)
                    {

                        string msg = "";
                        Color col = Color.Black;
                        if (UserInfo.SatisfiedManager)
                        {
                            msg = "(Manager) Satisfied (~ " + UserInfo.ManagerEndDate + ") ";
                            col = Color.Green;
                        }
                        else
                        {
                            // SatisfiedPercent is a fraction: 0.45678 becomes 45.678 and prints as
                            // "45.678 %", since "0.###" keeps at most three decimals.
                            msg = "(Manager) Unsatisfied (~ " + UserInfo.ManagerEndDate + ") =>" + (UserInfo.SatisfiedPercent * 100).ToString("0.###") + " %";
                            col = Color.OrangeRed;
                        }

                        // Subtracting the measured size with a zero origin gives the same
                        // bottom-right anchoring as the version text.
                        sp.DrawString(dicFont["arial11"], msg, new Vector2(ActivityWidth, ActivityHeight) - new Vector2(dicFont["arial11"].MeasureString(msg).X, dicFont["arial11"].MeasureString(msg).Y), col, 0, Vector2.Zero, 1, SpriteEffects.None, 1);


                    }

                    sp.End();
                }

                base.Draw(gameTime);
            }
            catch (Exception ex)
            {
                // The error is reported before rethrowing, so it reaches the user and the server
                // log, tagged with the user Id, and the frame still stops.
                Manager.MsgBox("game1 draw => " + ex);
                RWConnection.Write("err$game1 draw => " + ex + "[" + UserInfo.Id + "]", false);
                throw;
            }
        }
    }
}
