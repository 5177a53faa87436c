/*
 * Part of the game class covering the lobby load after login, player photo caching and the
 * per-frame update. Update runs every frame and, once a login is seen, calls LoadContentAfterLogin
 * a single time to load sounds and textures and build the room-select window. LoadUserPhoto,
 * raised by that window, hands work to a background thread that downloads a player's photo if the
 * local cache lacks that version, turns it into a texture and removes older cached files. Update
 * also handles the currency-mode refresh, touch and keyboard input, the auto-room timer and
 * recovery after a lost connection. It reports any exception to the server before rethrowing it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using Holdem.UI;
using System.Globalization;
using Holdem.Controls;
using System.Net;

namespace Holdem
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>

    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Loads the assets needed only after login, builds the room-select window, sizes it for
        /// desktop or mobile, then marks the game as loaded and asks the server about new messages.
        /// Update guards the call with IsLoaded because the keys are added, not overwritten.
        /// </summary>
        void LoadContentAfterLogin()
        {
            htEffect.Add("chip1", Content.Load<SoundEffect>("Sound/effect/chip1").CreateInstance());
            htEffect.Add("chip2", Content.Load<SoundEffect>("Sound/effect/chip2").CreateInstance());
            htEffect.Add("chip3", Content.Load<SoundEffect>("Sound/effect/chip3").CreateInstance());
            htEffect.Add("chip4", Content.Load<SoundEffect>("Sound/effect/chip4").CreateInstance());
            htEffect.Add("card_fold", Content.Load<SoundEffect>("Sound/effect/card_fold").CreateInstance());
            htEffect.Add("card_turn", Content.Load<SoundEffect>("Sound/effect/card_turn").CreateInstance());
            htEffect.Add("cardappear", Content.Load<SoundEffect>("Sound/effect/cardappear").CreateInstance());
            htEffect.Add("dealcard", Content.Load<SoundEffect>("Sound/effect/dealcard").CreateInstance());
            // Voice sets f_1 to f_4 each get six action clips, stored under keys such as
            // "f_2_Call", built from the set prefix, its number and the action.
            for (int i = 1; i < 5; i++)
            {
                htEffect.Add("f_" + i + "_All_in", Content.Load<SoundEffect>("Sound/voice/f_" + i + "/all_in").CreateInstance());
                htEffect.Add("f_" + i + "_Bet", Content.Load<SoundEffect>("Sound/voice/f_" + i + "/bet").CreateInstance());
                htEffect.Add("f_" + i + "_Call", Content.Load<SoundEffect>("Sound/voice/f_" + i + "/call").CreateInstance());
                htEffect.Add("f_" + i + "_Check", Content.Load<SoundEffect>("Sound/voice/f_" + i + "/check").CreateInstance());
                htEffect.Add("f_" + i + "_Fold", Content.Load<SoundEffect>("Sound/voice/f_" + i + "/fold").CreateInstance());
                htEffect.Add("f_" + i + "_Raise", Content.Load<SoundEffect>("Sound/voice/f_" + i + "/raise").CreateInstance());
            }
            // The m_ sets run from 1 to 5, one more set than the f_ loop, using the same
            // six-action key pattern.
            for (int i = 1; i < 6; i++)
            {
                htEffect.Add("m_" + i + "_All_in", Content.Load<SoundEffect>("Sound/voice/m_" + i + "/all_in").CreateInstance());
                htEffect.Add("m_" + i + "_Bet", Content.Load<SoundEffect>("Sound/voice/m_" + i + "/bet").CreateInstance());
                htEffect.Add("m_" + i + "_Call", Content.Load<SoundEffect>("Sound/voice/m_" + i + "/call").CreateInstance());
                htEffect.Add("m_" + i + "_Check", Content.Load<SoundEffect>("Sound/voice/m_" + i + "/check").CreateInstance());
                htEffect.Add("m_" + i + "_Fold", Content.Load<SoundEffect>("Sound/voice/m_" + i + "/fold").CreateInstance());
                htEffect.Add("m_" + i + "_Raise", Content.Load<SoundEffect>("Sound/voice/m_" + i + "/raise").CreateInstance());
            }
            htEffect.Add("charge", Content.Load<SoundEffect>("Sound/effect/charge").CreateInstance());
            htEffect.Add("win_chip", Content.Load<SoundEffect>("Sound/effect/win_chip").CreateInstance());
            htEffect.Add("bankrupt", Content.Load<SoundEffect>("Sound/effect/bankrupt").CreateInstance());
            htEffect.Add("turn", Content.Load<SoundEffect>("Sound/effect/turn").CreateInstance());
            dicImage.Add("turnCard", Content.Load<Texture2D>("Image/turnCard"));
            dicImage.Add("winner", Content.Load<Texture2D>("Image/winner"));
            dicImage.Add("betPanel", Content.Load<Texture2D>("Image/betPanel"));
            dicImage.Add("dealer", Content.Load<Texture2D>("Image/dealer"));
            dicImage.Add("cards", Content.Load<Texture2D>("Image/cards"));
            dicImage.Add("chip", Content.Load<Texture2D>("Image/chip"));
            dicImage.Add("chargeAni", Content.Load<Texture2D>("Image/chargeAni"));
            dicImage.Add("bankrupt", Content.Load<Texture2D>("Image/bankrupt"));
            // Table images use two-digit keys, table01 to table06, and each key matches its file
            // name through the "00" format.
            for (int i = 1; i < 7; i++)
            {
                dicImage.Add("table" + i.ToString("00"), Content.Load<Texture2D>("Image/table/tableImg" + i.ToString("00")));
            }
            // Background tables run from bgTable01 to bgTable14; the loop bound 15 is exclusive.
            for (int i = 1; i < 15; i++)
            {
                dicImage.Add("bgTable" + i.ToString("00"), Content.Load<Texture2D>("Image/table/bgTableImg" + i.ToString("00")));
            }
            // The room-select window shares the image, font and sound collections filled above, so
            // these must be loaded before it is built.
            rsWin = new RoomSelectWindow(dicImage, dicFont, htEffect, cntRoom);
            rsWin.Name = "rsWin";
            // Photo requests from the lobby go through LoadUserPhoto, which does the download and
            // decoding off the game thread.
            rsWin.LoadPhoto += LoadUserPhoto;
            // The window stays disabled while it is positioned and scaled, and is enabled again
            // only at the end of this method.
            rsWin.IsEnabled = false;
            rsWin.HasMinWin = true;
            rsWin.HasTopWin = true;
            masterWin.CreateWindow(rsWin);
            rsWin.SetAltabFeeRatio(UserInfo.AltabFeeRatio);
            rsWin.SetRemainingRoomRental(UserInfo.CntAbleRental);

            // On desktop, every window hosted by masterWin gets Y scale set equal to its X scale,
            // so the windows scale uniformly with no stretch.
            if (!MainActivity.IsMobile)
            {
                foreach (var winWin in masterWin.Controls.Where(c => c is Window))
                {
                    winWin.Scale3 = new Vector2(winWin.Scale3.X, winWin.Scale3.X);
                    (winWin as Window).SetPrincipalWindowScale3();
                    winWin.SetScale3();
                }
                // The task bar is pinned to the bottom edge of the master window.
                tb.Location2 = new Vector2(0, masterWin.Size.Y - tb.Size.Y);
            }

            // Centres the lobby inside the master window, then moves it 18 pixels to the left.
            rsWin.Location2 = masterWin.Pos + (masterWin.Size / 2) - (rsWin.Size / 2);
            rsWin.Location += new Vector2(-18, 0);
            if (MainActivity.IsMobile)
            {
                // On mobile the lobby is stretched to fill the activity width and the height left
                // above the task bar. For example, a 1000-wide window on a 2000-wide screen has
                // its X scale doubled.
                rsWin.Scale3 = rsWin.Scale3 * new Vector2(ActivityWidth / rsWin.Size.X, (ActivityHeight - tb.Size.Y) / rsWin.Size.Y);
                rsWin.SetPrincipalWindowScale3();
                rsWin.SetScale3();
                if ((rsWin.Pos.X + rsWin.Size.X) > ActivityWidth || (rsWin.Pos.Y + rsWin.Size.Y) > ActivityHeight)
                {
                    rsWin.Location2 = Vector2.Zero;
                }

                // After scaling, the final mobile position is horizontally centred at the top
                // edge, whatever the overflow check above decided.
                rsWin.Location2 = new Vector2(masterWin.Size.X / 2 - rsWin.Size.X / 2, 0);
            }

            rsWin.IsEnabled = true;
            rsWin.IsLoading = true;
            AddTaskIconBtn(rsWin, Translation.Trans("Lobby"));
            IsLoaded = true;
            tb.IsEnabled = true;
            // Lets any subscriber know the post-login content is ready, if one is attached.
            if (loadContentComplete != null)
            {
                loadContentComplete();
            }
            RWConnection.Write("checkNewMsg$");
        }

        /// <summary>
        /// Each photo request gets its own thread with its culture set to en-US, so number and text
        /// handling on that thread does not follow the device locale.
        /// </summary>
        void LoadUserPhoto(object sender)
        {
            new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                ThreadLoadUserPhoto(sender);
            }).Start();
        }

        /// <summary>
        /// Fetches a photo, caches it on disk and applies it as a texture. The sender decides both
        /// the photo name and where the texture goes: a Player's BetPnl or an ImageButton's
        /// BtnImage. lockObj makes concurrent requests run one at a time, so two threads never
        /// share the cache folder. Any exception, such as a badly formed name, is swallowed and
        /// leaves the image unchanged.
        /// </summary>
        void ThreadLoadUserPhoto(object sender)
        {
            lock (lockObj)
            {
                try
                {
                    string photoName = string.Empty;
                    // A Player uses its own photo name, while an ImageButton stands for the local
                    // user and uses UserInfo.PhotoName. A sender of any other type keeps the empty
                    // name.
                    if (sender is Player)
                    {
                        photoName = (sender as Player).Photo;
                    }
                    if (sender is ImageButton)
                    {
                        photoName = UserInfo.PhotoName;
                    }

                    // Names whose base part is "noPhoto_-" or "denied_-" mark a player with no
                    // photo to show, and are skipped with no download.
                    if (photoName.Split('.')[0] != "noPhoto_-" && photoName.Split('.')[0] != "denied_-")
                    {
                        DownloadDataCompletedEventHandler dcHandler = null;
                        // Names are expected as id, "_-", tick, dot, extension. For example
                        // "abc_-123.png" gives ext ".png", playerId "abc" and namePhotoTick 123. A
                        // name without a dot or without "_-" throws here and ends in the outer
                        // catch.
                        string[] nameAndExt = photoName.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                        string ext = "." + nameAndExt[1];
                        string nameAndTick = nameAndExt[0];
                        string[] nameSplit = nameAndTick.Split(new string[] { "_-" }, StringSplitOptions.RemoveEmptyEntries);
                        string playerId = nameSplit[0];
                        int namePhotoTick = Convert.ToInt32(nameSplit[1]);

                        //등록된 사진명이 존재하는지 확인
                        string path = Content.RootDirectory;
                        // On Android the cache sits under the documents folder rather than the
                        // content root used elsewhere.
                        if (MainActivity.IsAndroid)
                        {
                            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Content.RootDirectory);
                        }
                        string photoRootPath = Path.Combine(path, "UserPhoto");
                        string contentRootPath = Path.Combine(photoRootPath, playerId);
                        // Path.Combine with a player id holding ".." or a rooted path could point
                        // outside UserPhoto, so the request is dropped unless the folder resolves
                        // inside it.
                        if (!IsInsideFolder(photoRootPath, contentRootPath))
                        {
                            return;
                        }
                        if (!(Directory.Exists(contentRootPath)))
                        {
                            Directory.CreateDirectory(contentRootPath);
                        }
                        // Only .jpg and .png files already in the player's folder count as cached
                        // copies. The list is taken before any download, so a newly written file
                        // is not in it.
                        string[] fileNameExts = Directory.GetFiles(contentRootPath, "*.*", SearchOption.TopDirectoryOnly).Where(s => s.EndsWith(".jpg") || s.EndsWith(".png")).ToArray();
                        int fileNamePhotoTick = 0;
                        if (fileNameExts.Length > 0)
                        {
                            // When several cached files have a tick, the last one in the list
                            // decides fileNamePhotoTick. It stays 0 when the folder has no
                            // tick-bearing file.
                            foreach (var fileName in fileNameExts)
                            {
                                if (fileName.Contains("_-"))
                                {
                                    string[] fileNameSplit = Path.GetFileNameWithoutExtension(fileName).Split(new string[] { "_-" }, StringSplitOptions.RemoveEmptyEntries);
                                    fileNamePhotoTick = Convert.ToInt32(fileNameSplit[1]);
                                }
                            }
                        }
                        bool isComplete = false;
                        bool isError = false;
                        bool isWait = false;
                        string localPath = Path.Combine(contentRootPath, photoName);
                        // The same containment check as for the folder, applied to the full file
                        // path built from the photo name.
                        if (!IsInsideFolder(contentRootPath, localPath))
                        {
                            return;
                        }
                        // A matching tick with at least one cached file means the cached version
                        // is current, so no download starts.
                        if (namePhotoTick == fileNamePhotoTick && fileNameExts.Length > 0)
                        {
                        }
                        else
                        {
                            string url = WebSite.PhotoSite + playerId + "/" + photoName;
                            if (MainActivity.IsAndroid)
                            {
                                url = url.Replace("localhost", "10.0.2.2");
                            }
                            WebClient imgClient = new WebClient();
                            // The completion handler runs on another thread and talks to this one
                            // only through the three flags. It writes the file on success, marks
                            // an error on failure or cancellation, and always unhooks itself and
                            // disposes the client.
                            imgClient.DownloadDataCompleted += dcHandler = (s, e) =>
                            {
                                try
                                {
                                    if (e.Error != null)
                                    {
                                        isError = true;
                                    }
                                    else if (!e.Cancelled)
                                    {
                                        byte[] bytes = e.Result;
                                        File.WriteAllBytes(localPath, bytes);
                                        isComplete = true;
                                    }
                                    else
                                    {
                                        isError = true;
                                    }
                                    Manager.WriteLine("체크2");
                                }
                                catch (Exception)
                                {
                                    isError = true;
                                }
                                finally
                                {
                                    imgClient.DownloadDataCompleted -= dcHandler;
                                    imgClient.Dispose();
                                }
                            };
                            imgClient.DownloadDataAsync(new Uri(url));
                            // isWait is set only when a download actually started, so the wait
                            // loop below is skipped for a cached hit.
                            isWait = true;
                        }
                        // Spins until the handler sets isComplete or isError. An error returns at
                        // once, so nothing is loaded or cleaned up, but the lock is still released
                        // by the lock block.
                        while (!isComplete && isWait)
                        {
                            if (isError)
                            {
                                return;
                            }
                        }

                        //로딩
                        localPath = Path.Combine(contentRootPath, photoName);
                        // Runs for a fresh download and for a current cached copy alike, because
                        // localPath points at the file named by the current photo name either way.
                        if (File.Exists(localPath))
                        {
                            Manager.WriteLine("체크1");
                            int cntTryOver = 3;
                            int cntTryStack = 0;
                            // Opening or decoding can fail for a moment, for example while the
                            // file is still locked. Up to three tries are made with 100 ms between
                            // them, and the first success leaves through the break.
                            while (cntTryStack < cntTryOver)
                            {
                                try
                                {
                                    using (var file = File.OpenRead(localPath))
                                    {
                                        if (sender is Player)
                                        {
                                            (sender as Player).BetPnl = Texture2D.FromStream(GraphicsDevice, file);
                                        }
                                        else if (sender is ImageButton)
                                        {
                                            (sender as ImageButton).BtnImage = Texture2D.FromStream(GraphicsDevice, file);
                                        }
                                    }
                                    break;
                                }
                                catch (Exception)
                                {
                                    cntTryStack++;
                                    Thread.Sleep(100);
                                }
                            }
                            // After three failed tries localPath is cleared, so the cleanup below
                            // keeps no file and every previously cached file is deleted.
                            if (cntTryStack >= cntTryOver)
                            {
                                localPath = string.Empty;
                            }
                        }

                        //캐시정리
                        int cntTryOver2 = 3;
                        int cntTryStack2 = 0;
                        while (cntTryStack2 < cntTryOver2)
                        {
                            try
                            {
                                foreach (string fileName in fileNameExts)
                                {
                                    if (fileName != localPath)
                                    {
                                        File.Delete(fileName);
                                    }
                                }
                                break;
                            }
                            catch (Exception)
                            {
                                cntTryStack2++;
                                // The wait before the next pass grows with the number of running
                                // processes that share this assembly's name. With 3 such processes
                                // the thread sleeps 100 + 3 × 10 = 130 ms.
                                Process[] procs = Process.GetProcessesByName(Assembly.GetExecutingAssembly().GetName().Name);
                                int procsCount = procs.Length;
                                Thread.Sleep(100 + procsCount * 10);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns true only when candidate resolves to a path below baseFolder. A separator is
        /// added to the base first, so a sibling such as "UserPhotoX" does not pass as inside
        /// "UserPhoto". The comparison is ordinal and so case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(candidate);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        public void SetTitle(string title)
        {
            // Android has no window title to set, so the call does nothing there.
            if (!MainActivity.IsAndroid)
            {
                Window.Title = "Holdem (" + title + ")";
            }
        }

        /// <summary>
        /// Builds the local time as "yyyy/MM/dd/ HH:mm:ss" with zero-padded fields. The date parts
        /// are joined with '/', the time parts with ':', and the two halves with "/ ".
        /// </summary>
        public static string GetDateTime()
        {
            DateTime dt = DateTime.Now;
            return
                new[] 
                { 
                  new[]
                  {
                    dt.Year.ToString("0000"),
                    dt.Month.ToString("00"),
                    dt.Day.ToString("00")
                  }.Aggregate((a, b) => a + '/' + b)
                ,
                  new[]
                  {
                    dt.Hour.ToString("00"),
                    dt.Minute.ToString("00"),
                    dt.Second.ToString("00")
                  }.Aggregate((a, b) => a + ':' + b)
                }.Aggregate((a, b) => a + "/ " + b);
        }

        /// <summary>
        /// Per-frame driver. While not connected it only waits or closes. Once connected, it
        /// handles pending mode and screen changes, input, the window tree, the one-time lobby load
        /// and auto room entry. While disconnected it resets windows until a reconnect is flagged.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            try
            {
                // Until a connection succeeds, no game logic runs. A recorded connection failure
                // closes the game instead.
                if (!isSuccessConnect)
                {
                    if (isCheckedConFail)
                    { CloseGame(); }
                    base.Update(gameTime);
                    return;
                }

                // The flag is cleared before the refresh, so a failure part way through is not
                // retried on later frames. Each table manager is refreshed in its own try, so one
                // failing manager does not stop the others.
                if (isChangedUsdMode)
                {
                    isChangedUsdMode = false;
                    try
                    {
                        if (rsWin != null)
                        {
                            rsWin.ConvertSteak();
                        }
                        if (walWin != null)
                        {
                            walWin.ConvertWallet();
                        }

                        UpdateProfile();

                        managerList.ForEach(m =>
                        {
                            try
                            {
                                if (m != null)
                                {
                                    m.SetButton();
                                    m.UpdateSteak();
                                    // Assigning Pot and ManagerRoomProfit to themselves runs their
                                    // setters again, which presumably re-formats the shown values
                                    // for the new mode.
                                    m.Pot = m.Pot;
                                    m.SetProfit(m.MyRoomProfit);
                                    m.ManagerRoomProfit = m.ManagerRoomProfit;
                                    m.ConvertPlayerBuyin();
                                }
                            }
                            catch (Exception) { }
                        });
                    }
                    catch (Exception)
                    { }
                }

                // The options window only raises a flag, and the full-screen switch is applied
                // here on the game thread.
                if (opWin.IsChangedFullScreen)
                {
                    opWin.IsChangedFullScreen = false;
                    SetFullScreen(opWin.IsFullScreen);
                }

                if (!RWConnection.IsDiscon)
                {
                    // isTempExit and isTempExiting latch, so each exit step runs on the first
                    // frame its flag is seen and not again.
                    if (IsExit && !isTempExit)
                    {
                        isTempExit = true;
                        // When an update is pending, the update message box is shown instead of
                        // closing the game.
                        if (isUpdate)
                        { UpdateMsgBox(); }
                        else
                        { CloseGame(); }
                    }
                    if (isExiting && !isTempExiting)
                    {
                        isTempExiting = true;
                        ResetWindow();
                    }

                    IsActiveGame = IsActive;
                    if (IsActiveGame)
                    {
                        // Touch is turned into pressed and released flags using touchDelay as a
                        // frame toggle, so a change lands only on every second frame. For example,
                        // a held touch starting with touchDelay 0 increments it to 1, and on the
                        // next frame IsPressed is set and touchDelay reset to 0.
                        TouchCollection touches = TouchPanel.GetState();
                        if (touches.Count > 0)
                        {
                            // On the first touching frame, if the release side left touchDelay at
                            // 1, it is reset to 0 and isTouched is set. The press toggle then
                            // starts from 0.
                            if (!isTouched)
                            {
                                if (touchDelay > 0)
                                {
                                    isTouched = true;
                                    touchDelay = 0;
                                }
                            }
                            TouchLocation touch = touches[0];
                            if ((touch.State == TouchLocationState.Pressed) || (touch.State == TouchLocationState.Moved))
                            {
                                if (touchDelay > 0)
                                {
                                    touchDelay = 0;
                                    InputTouch.IsPressed = true;
                                    InputTouch.IsReleased = false;
                                }
                                else
                                {
                                    touchDelay++;
                                }
                                // Only a pressed or moved touch moves the one-pixel hit rectangle
                                // that masterWin uses as the pointer position.
                                mouseRect = new Rectangle((int)touch.Position.X, (int)touch.Position.Y, 1, 1);
                            }
                        }
                        else
                        {
                            // The mirror of the press logic: with no touch, IsReleased is set on
                            // alternate frames as touchDelay cycles between 0 and 1.
                            if (isTouched)
                            {
                                if (touchDelay > 0)
                                {
                                    isTouched = false;
                                    touchDelay = 0;
                                }
                            }
                            if (touchDelay > 0)
                            {
                                touchDelay = 0;
                                InputTouch.IsPressed = false;
                                InputTouch.IsReleased = true;
                            }
                            else
                            {
                                touchDelay++;
                            }
                        }

                        KeyboardState currentKeyboardState = Keyboard.GetState();
                        // Shortcuts are checked only when the keyboard state differs from the last
                        // frame and a user is logged in, so holding a key does not fire them every
                        // frame.
                        if (currentKeyboardState != prevKeyboardState && !string.IsNullOrEmpty(UserInfo.LoginCode))
                        {
                            if (MainActivity.IsAutoMachine)
                            {
                                // Ctrl+NumPad1 switches auto play and reports the new value to the
                                // server. This works only after the lobby is loaded and while no
                                // connection attempt is in progress.
                                if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
                                {
                                    if (Keyboard.GetState().IsKeyDown(Keys.NumPad1) && IsLoaded && !isConnecting)
                                    {
                                        MainActivity.IsAutoPlay = !MainActivity.IsAutoPlay;
                                        RWConnection.Write("autoMachine$" + MainActivity.IsAutoPlay);
                                    }
                                }
                            }

                            // Test builds map Ctrl+S, Ctrl+A and Ctrl+Q to the start, auto and
                            // sit-out buttons on every table. Ctrl+R and Ctrl+T close the client
                            // socket, and Ctrl+T also sets isTestDiscon.
                            if (MainActivity.IsTest && !string.IsNullOrEmpty(UserInfo.LoginCode))
                            {
                                if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
                                {
                                    if (Keyboard.GetState().IsKeyDown(Keys.S))
                                    {
                                        managerList.ForEach(m =>
                                        {
                                            m.BtnStart_MouseClick(null, null);
                                        });
                                    }
                                }

                                if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
                                {
                                    if (Keyboard.GetState().IsKeyDown(Keys.A))
                                    {
                                        managerList.ForEach(m =>
                                        {
                                            m.BtnAuto_MouseClick(null, null);
                                        });
                                    }
                                }

                                if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
                                {
                                    if (Keyboard.GetState().IsKeyDown(Keys.Q))
                                    {
                                        managerList.ForEach(m =>
                                        {
                                            m.BtnSitOut_MouseClick(null, null);
                                        });
                                    }
                                }

                                if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
                                {
                                    if (Keyboard.GetState().IsKeyDown(Keys.R))
                                    {
                                        UserInfo.Client.Close();
                                    }
                                }

                                if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
                                {
                                    if (Keyboard.GetState().IsKeyDown(Keys.T))
                                    {
                                        UserInfo.Client.Close();
                                        isTestDiscon = true;
                                    }
                                }
                            }
                        }
                        // The previous state is stored even when no shortcut fired, so the change
                        // check above compares consecutive frames.
                        prevKeyboardState = currentKeyboardState;
                    }

                    // Window input and logic run after the touch step, so this frame's mouseRect
                    // and touch flags are already current.
                    masterWin.Update(mouseRect, gameTime);

                    // After login the login window is hidden, and the lobby loads once more than
                    // 500 ms have built up. The IsLoaded check stops LoadContentAfterLogin from running
                    // twice.
                    if (lgWin != null && lgWin.IsEnabled && lgWin.IsLogin)
                    {
                        lgWin.IsVisible = false;
                        // Only the Milliseconds part of the elapsed time is added, so a frame of
                        // 16 ms adds 16 and the lobby loads about 32 frames after login at 60
                        // frames per second.
                        delayTime += gameTime.ElapsedGameTime.Milliseconds;
                        if (delayTime > 500)
                        {
                            if (IsLoaded == false)
                            {
                                // The login, sm and gs windows are disabled before loading, so
                                // they take no more input once the lobby takes over.
                                lgWin.IsEnabled = false;
                                smWin.IsEnabled = false;
                                gsWin.IsEnabled = false;
                                LoadContentAfterLogin();
                                RWConnection.Write("isOnSelect$");
                            }
                        }
                    }

                    if (IsLoaded && rsWin.IsEnabled)
                    {
                        // autoRoomNum is -1 when no auto entry is queued. A queued room is entered
                        // once more than 1000 ms have built up, and the queue is cleared.
                        if (autoRoomNum != -1)
                        {
                            autoRoomTime += gameTime.ElapsedGameTime.Milliseconds;
                            if (autoRoomTime > 1000)
                            {
                                autoRoomTime = 0;
                                rsWin.EnterRoomAutoMachine(autoRoomNum);
                                autoRoomNum = -1;
                            }
                        }
                    }
                }
                else
                {
                    // While disconnected, windows are reset every frame until a reconnect is
                    // flagged.
                    ResetWindow();
                    if (isSetReconnect)
                    {
                        // The three disconnect flags are cleared before the held message is
                        // resent, which suggests Write skips sending while they are set.
                        RWConnection.IsDiscon = false;
                        RWConnection.IsDisWrtie = false;
                        RWConnection.IsDisRead = false;
                        isSetReconnect = false;
                        // A message held back by the disconnect is sent again with its original
                        // wait setting, then cleared so it is sent only once.
                        if (!string.IsNullOrEmpty(RWConnection.DisConMsg))
                        {
                            RWConnection.Write(RWConnection.DisConMsg, RWConnection.DisConWait);
                        }
                        RWConnection.DisConMsg = string.Empty;
                        RWConnection.DisConWait = false;
                        // The signal timer restarts with its first CheckSignal call after 1000 ms,
                        // then repeats every period milliseconds.
                        timer1 = new System.Threading.Timer(new TimerCallback(CheckSignal), null, 1000, period);
                        isReconnecting = false;
                    }
                }
                base.Update(gameTime);
            }
            catch (Exception e)
            {
                // The error is shown locally and sent to the server with the user id, then
                // rethrown so the failure is not hidden.
                Manager.MsgBox("Game1 =>" + e);
                RWConnection.Write("err$game1 update => " + e + "[" + UserInfo.Id + "]");
                throw;
            }
        }
    }
}
