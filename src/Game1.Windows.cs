/*
 * Builds and wires the Android client's window set, reacts to server message-box data, and manages
 * the server connection, keep-alive timer and shutdown. Initialize creates every window disabled
 * and adds it to masterWin. Closing the server-select window calls Connect, which opens the TCP
 * client, starts the Listening thread and then either sends a reconnect request or starts timer1
 * running CheckSignal. Room windows (Manager) and their AutoControlWindows live in managerList and
 * acWinList. Those lists are replaced by new copies rather than changed in place, so a ForEach
 * already running on another thread keeps its own list. CloseGame and QuitGame lead to the final
 * Exit.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;

using Android.App;
using Android.Content;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Holdem.UI;
using Holdem.Controls;

namespace Holdem
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Adds one incoming message entry to mevWin. fields holds, in order, sender id, receiver
        /// id, nick, photo id and a date string. Indexes 0 to 4 must exist, or the indexing throws.
        /// </summary>
        private void AddNewMsgBox(string[] fields)
        {
            string fromid = fields[0];
            string toid = fields[1];
            string nick = fields[2];
            string photoid = fields[3];
            string datetime = fields[4];

            // Converts the received time to local time: subtract UtcDiff, then add the local UTC
            // offset (DateTime.Now minus DateTime.UtcNow). Example: UtcDiff of 9 h, received
            // 12:00, local offset +2 h gives 03:00, then 05:00.
            DateTime tmpDate = Convert.ToDateTime(datetime);
            DateTime tmpDate2 = tmpDate.Subtract(UtcDiff);
            DateTime expDate = tmpDate2.Add(DateTime.Now.Subtract(DateTime.UtcNow));

            // The entry is inserted as unread. The last argument is true only when the message is
            // addressed to the current user and the sender id does not contain "R_".
            mevWin.InsertMsgBox(fromid, toid, nick, photoid, expDate, false,
                (toid == UserInfo.Id && !fromid.Contains("R_")));

            // IsActive ends up true either way; setting it false first means the setter always
            // sees a change to true, even if the window was already active.
            mevWin.IsActive = false;
            mevWin.IsActive = true;
        }

        /// <summary>
        /// Fills mevWin with the whole message list. str[1] holds records separated by "#%", and
        /// each record holds six fields separated by "#@": the five fields AddNewMsgBox reads plus
        /// an is-read flag.
        /// </summary>
        private void SetMsgEntryWin(string[] str)
        {
            string msg = str[1];
            // RemoveEmptyEntries drops empty records, for example one made by a trailing "#%".
            string[] records = msg.Split(new string[] { "#%" },
                        StringSplitOptions.RemoveEmptyEntries);

            foreach (string s in records)
            {
                // A record with fewer than six fields, or with an unparsable flag or date, throws
                // inside this try and is skipped; the other records are still added.
                try
                {
                    string[] fields
                        = s.Split(new string[] { "#@" },
                        StringSplitOptions.None);

                    string fromId = fields[0];
                    string toId = fields[1];
                    string nick = fields[2];
                    string photoId = fields[3];
                    string date = fields[4];
                    bool isRead = Convert.ToBoolean(fields[5]);

                    // Same local-time conversion as in AddNewMsgBox.
                    DateTime tmpDate = Convert.ToDateTime(date);
                    DateTime tmpDate2 = tmpDate.Subtract(UtcDiff);
                    DateTime expDate = tmpDate2.Add(DateTime.Now.Subtract(DateTime.UtcNow));

                    // Unlike AddNewMsgBox, this uses AddMsgBox and passes the read flag taken from
                    // the record.
                    mevWin.AddMsgBox(fromId, toId, nick, photoId, expDate, isRead,
                        (toId == UserInfo.Id && !fromId.Contains("R_")));
                }
                catch (Exception)
                {
                }
            }

            mevWin.IsActive = false;
            mevWin.IsActive = true;
        }

        /// <summary>
        /// Closing the alert with either OK or dismiss sets isCheckedConFail. The alert is made
        /// on the UI thread, also for callers on the reader, timer and prediction threads.
        /// </summary>
        public static void MsgBox(string msg, int delayTime = 0)
        {
            Game.Activity.RunOnUiThread(() =>
            {
                AlertDialog alert = new AlertDialog.Builder(Game.Activity).Create();
                alert.SetMessage(msg);
                alert.DismissEvent += (s, e) => { isCheckedConFail = true; };
                alert.SetButton("OK", (s, e) => { isCheckedConFail = true; });
                alert.Show();
            });
        }

        /// <summary>
        /// Shows the update prompt. updateAddr must have the form "version$url"; only the part
        /// before '$' is shown in the message.
        /// </summary>
        private void UpdateMsgBox()
        {
            AlertDialog alert = new AlertDialog.Builder(Game.Activity).Create();
            alert.SetMessage("Update " + updateAddr.Split('$')[0]);
            alert.SetTitle("Update Dialog");
            // Dismissing the dialog records isDismissUpdate before CloseGame, so CloseGame's
            // non-server branch will close the main window.
            alert.DismissEvent += (s, e) => { isDismissUpdate = true; CloseGame(); };
            alert.SetButton("OK", (s, e) =>
            {
                // strArr[1] must exist, so updateAddr needs at least one '$'. NewVersion needs at
                // least five characters for the index below.
                string[] strArr = updateAddr.Split('$');
                NewVersion = strArr[0];
                UpdateUrl = strArr[1];

                // UpdateVersion is invoked only when the fifth character of the version is not
                // 'g'. Either way, the game closes afterwards.
                if (NewVersion[4] != 'g')
                {
                    if (UpdateVersion != null)
                    {
                        UpdateVersion.Invoke();
                    }
                }

                // CloseGame returns at once if isExiting is already set, so the dismiss and OK
                // paths together still run it only once.
                CloseGame();
            });
            alert.Show();
        }

        void handllerNotingButton(System.Object sender, DialogClickEventArgs e)
        {
        }

        /// <summary>
        /// Set when the connection has failed. When true, Game1_Exiting and CloseGame do not send
        /// "exit$" to the server.
        /// </summary>
        public static bool IsForcedExit
        {
            get;
            set;
        }

        /// <summary>
        /// Handles the game's Exiting event: stops the keep-alive timer, closes every room, then
        /// tells the server the client is leaving if a client exists and the exit is not forced.
        /// </summary>
        private void Game1_Exiting(object sender, EventArgs e)
        {
            if (timer1 != null)
            {
                timer1.Dispose();
            }

            managerList.ForEach((m) =>
            {
                m.CloseGame();
            });

            if (!IsForcedExit && UserInfo.Client != null)
            {
                Manager.WriteLine("끝냄");
                RWConnection.Write("exit$", false);
            }
        }

        /// <summary>
        /// Shuts the game down once. isExiting is set first, so later calls, including ones made
        /// from the handlers below, return without doing anything.
        /// </summary>
        public void CloseGame()
        {
            if (!isExiting)
            {
                isExiting = true;

                // Clears the connection's waiting flag before shutting down.
                if (RWConnection.IsWaiting)
                {
                    RWConnection.IsWaiting = false;
                }

                // Stops CheckSignal so no further keep-alive or reconnect runs during shutdown.
                if (timer1 != null)
                {
                    timer1.Dispose();
                }

                managerList.ForEach((m) =>
                {
                    m.CloseGame();
                });

                // isEnteredServer is set once the server-select window has closed and Connect has
                // been called.
                if (isEnteredServer)
                {
                    // After entering the server, sends "exit$" when a client exists and the exit
                    // is not forced; otherwise it closes the process's main window.
                    if (!IsForcedExit && UserInfo.Client != null)
                    {
                        Manager.WriteLine("끝냄");
                        RWConnection.Write("exit$", false);
                    }
                    else
                    {
                        System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                    }
                }
                else
                {
                    if (isExiting)
                    {
                        // Before entering the server, the main window is closed unless an update
                        // is pending. An update counts as pending when isUpdate is set, the dialog
                        // was not dismissed, and the fifth version character is not 'g'.
                        // NewVersion must then be set, because it is read whenever isUpdate is
                        // true.
                        if (!isUpdate || isDismissUpdate || (isUpdate && NewVersion[4] == 'g'))
                        {
                            System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                        }
                    }
                }

                if (this != null)
                {
                    // Exit is called in every path, after the server message or window close
                    // above.
                    this.Exit();
                }
            }
        }

        /// <summary>
        /// Refreshes the credit label of each open room and the profile shown in rsWin.
        /// </summary>
        private void UpdateProfile()
        {
            managerList.ForEach((m) =>
            {
                m.SetLblCredit();
            });

            rsWin.UpdateProfile();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Creates the windows and hooks up their events. All windows start disabled except
            // ssWin, which is opened below. base.Initialize runs last, after every window exists.
            isSuccessConnect = true;

            if (isSuccessConnect)
            {
                // Default voice prefix for the user.
                UserInfo.Voice = "f_1_";

                masterWin = new Window(dicImage, dicFont);
                masterWin.IsFixed = true;
                masterWin.IsSystemWindow = true;

                cgWin = new CreateGuestWindow(dicImage, dicFont);
                cgWin.IsEnabled = false;

                lgWin = new LoginWindow(dicImage, dicFont);
                lgWin.IsEnabled = false;
                lgWin.OpenGuestWindow += (s, e) =>
                {
                    cgWin.IsEnabled = true;
                };
                lgWin.Quit += (s, e) =>
                {
                    CloseGame();
                };

                tb = new TaskBar(dicImage, dicFont, htEffect);
                tb.IsFixed = true;
                tb.IsEnabled = false;
                tb.BackColor = new Color(200, 202, 200, 0);
                tb.SetDicEvent("OpenCashierWin", SmPnl_OpenCashierWin);
                tb.SetDicEvent("OpenPhotoUploadWin", SmPnl_OpenPhotoUploadWin);
                tb.SetDicEvent("OpenLogViewer", SmPnl_OpenLogViewer);
                tb.SetDicEvent("OpenOptionWin", SmPnl_OpenOptionWin);
                tb.SetDicEvent("RefreshCredit", RefreshCredit);
                tb.SetDicEvent("OpenMsgEntryViewerWin", SmPnl_OpenMsgEntryViewerWin);
                tb.SetDicEvent("OpenMsgSendWin", SmPnl_OpenMsgSendWin);
                tb.SetDicEvent("OpenWallet", SmPnl_OpenWallet);
                // Rereads the environment file each time so esWin shows the saved values, then
                // toggles the window open or closed.
                tb.SetDicEvent("OpenEnvWin", (s, e) =>
                {
                    ReadEnvironmentFile();
                    esWin.SelectedMode = envMode;
                    esWin.SelectedLang = EnvLanguage;
                    esWin.SelectedResolution = envResolution;
                    esWin.SelectedTableImg = tableImg;
                    esWin.SelectedBgTable = bgTableImg;
                    esWin.IsEnabled = !esWin.IsEnabled;
                });
                tb.SetDicEvent("Quit", (s, e) =>
                {
                    QuitGame();
                });

                rmtEWin = new RemoteEntryWindow(dicImage, dicFont);
                // The "Room Control" task icon is added on the first remote window only, at order
                // 1.
                rmtEWin.FirstAddRemoteWin += (sender, e) =>
                {
                    AddTaskIconBtn(rmtEWin, "Room\r\nControl", 1);
                };
                rmtEWin.IsEnabled = false;
                rmtEWin.HasMinWin = true;
                rmtEWin.HasTopWin = true;

                walWin = new WalletWindow(dicImage, dicFont);
                walWin.IsEnabled = false;

                opWin = new OptionWindow(dicImage, dicFont, htEffect);
                opWin.IsEnabled = false;
                opWin.IsPopUp = true;
                opWin.OpenDeniedMsgIdListWin += OpWin_OpenDeniedMsgIdListWin;
                opWin.OpenDeniedPhotoListWin += OpWin_OpenDeniedPhotoListWin;

                cpnWin = new CouponWindow(dicImage, dicFont, htEffect);
                cpnWin.IsEnabled = false;
                cpnWin.IsPopUp = true;

                cshWin = new CashierWindow(dicImage, dicFont);
                cshWin.IsEnabled = false;
                cshWin.OpenCouponWin += CshWin_OpenCouponWin;
                cshWin.IsPopUp = true;

                msWin = new MessageSendWindow(dicImage, dicFont, htEffect);
                msWin.IsEnabled = false;

                mevWin = new MessageEntryViewerWindow(dicImage, dicFont, htEffect);
                mevWin.Name = "mevWin";
                mevWin.IsEnabled = false;
                mevWin.OpenMsgSendWin += OpenMsgSendWin;
                mevWin.CloseWindow += MevWin_CloseWindow;

                dueMsgWin = new DeniedMsgUserEntryWindow(dicImage, dicFont, htEffect);
                dueMsgWin.IsEnabled = false;

                duePhotoWin = new DeniedPhotoUserEntryWindow(dicImage, dicFont, htEffect);
                duePhotoWin.IsEnabled = false;

                gsWin = new GameSelectWindow(dicImage, dicFont, htEffect);
                gsWin.IsEnabled = false;

                smWin = new SelectModeWindow(dicImage, dicFont, htEffect);
                // Both the mode window and the environment window persist their choices through
                // SaveEnvironmentFile.
                smWin.Save += (s, e) =>
                {
                    SaveEnvironmentFile();
                };
                smWin.IsEnabled = false;
                // Closing the mode-select window opens server selection, so the mode must be
                // chosen before a server.
                smWin.CloseWindow += (s, e) =>
                {
                    ssWin.IsEnabled = true;
                };

                esWin = new EnvironmentSettingWindow(dicImage, dicFont, htEffect);
                esWin.Save += (s, e) =>
                {
                    SaveEnvironmentFile();
                };
                esWin.IsEnabled = false;

                sbWin = new SendBonusWindow(dicImage, dicFont);
                sbWin.IsEnabled = false;

                ssWin = new ServerSelectWindow(dicImage, dicFont);
                ssWin.Name = "ssWin";
                // Closing server selection starts the connection and opens the login window. Focus
                // goes to the login text box only while the mode window is not open.
                ssWin.CloseWindow += (s, e) =>
                {
                    Connect();
                    isEnteredServer = true;
                    lgWin.IsEnabled = true;

                    if (!smWin.IsEnabled)
                    {
                        lgWin.SetTextBoxFocus();
                    }
                };

                masterWin.Controls.Add(lgWin);
                masterWin.Controls.Add(cgWin);
                masterWin.Controls.Add(tb);
                masterWin.Controls.Add(rmtEWin);
                masterWin.Controls.Add(walWin);
                masterWin.Controls.Add(opWin);
                masterWin.Controls.Add(cpnWin);
                masterWin.Controls.Add(cshWin);
                masterWin.Controls.Add(msWin);
                masterWin.Controls.Add(mevWin);
                masterWin.Controls.Add(dueMsgWin);
                masterWin.Controls.Add(duePhotoWin);
                masterWin.Controls.Add(gsWin);
                masterWin.Controls.Add(smWin);
                masterWin.Controls.Add(esWin);
                masterWin.Controls.Add(sbWin);
                masterWin.Controls.Add(ssWin);

                // Clears old log files and the log directory at every start.
                DeleteLogFile();
                DeleteLogDir();

                smWin.SelectedLang = EnvLanguage;
                esWin.SelectedLang = EnvLanguage;

                // With no saved mode, the mode window defaults to "Mobile" or "PC / Tablet" from
                // MainActivity.IsMobile. With a saved mode, the saved mode and resolution are
                // copied into both windows.
                if (String.IsNullOrEmpty(envMode))
                {
                    smWin.SeletedMode = MainActivity.IsMobile ? "Mobile" : "PC / Tablet";
                    smWin.IsEnabled = true;
                }
                else
                {
                    smWin.SeletedMode = envMode;
                    esWin.SelectedMode = envMode;
                    smWin.SelectedResolution = envResolution;
                    esWin.SelectedResolution = envResolution;
                }

                // Whatever was set above, the mode window ends disabled and server selection ends
                // enabled.
                smWin.IsEnabled = false;
                ssWin.IsEnabled = !smWin.IsEnabled;

                if (!String.IsNullOrEmpty(tableImg))
                {
                    esWin.SelectedTableImg = tableImg;
                }

                if (!String.IsNullOrEmpty(bgTableImg))
                {
                    esWin.SelectedBgTable = bgTableImg;
                }

                // A saved mode overrides MainActivity.IsMobile: only "Mobile" sets it true; any
                // other saved value sets it false.
                if (!String.IsNullOrEmpty(envMode))
                {
                    if (envMode == "Mobile")
                    {
                        MainActivity.IsMobile = true;
                    }
                    else
                    {
                        MainActivity.IsMobile = false;
                    }
                }
            }

			base.Initialize();
        }

        /// <summary>
        /// With at least one room open, asks for confirmation before closing; with none, closes at
        /// once.
        /// </summary>
        public void QuitGame()
        {
            if (managerList.Count > 0)
            {
                // The button lambdas capture the dWin variable, which is assigned below before any
                // click can happen, so they hide the dialog that is actually shown.
                DialogWindow dWin = null;

                MainButton btn1 = new MainButton(dicImage, dicFont);
                btn1.Text = Translation.Trans("OK");
                btn1.MouseClick += (sender2, e2) =>
                {
                    CloseGame();
                    dWin.IsEnabled = false;
                };
                MainButton btn2 = new MainButton(dicImage, dicFont);
                btn2.Text = Translation.Trans("Cancel");
                btn2.MouseClick += (sender2, e2) =>
                {
                    dWin.IsEnabled = false;
                };

                dWin = new DialogWindow(dicImage, dicFont, htEffect,
                    new MainButton[] { btn1, btn2 });

                masterWin.CreateWindow(dWin);

                if (MainActivity.IsMobile)
                {
                    // On mobile, scales the dialog uniformly to the activity width. Example:
                    // ActivityWidth 1080 and OriginSize.X 540 give a scale of 2 on both axes.
                    dWin.Scale3 = new Vector2(ActivityWidth / dWin.OriginSize.X,
                        ActivityWidth / dWin.OriginSize.X);
                    dWin.SetPrincipalWindowScale3();
                    dWin.SetScale3();
                }

                // Centers the dialog in masterWin. If it would run past the right or bottom edge
                // of the activity, it is moved to the top-left corner instead.
                dWin.Location2 = masterWin.Pos
                    + new Vector2(masterWin.Size.X / 2 - dWin.Size.X / 2,
                    masterWin.Size.Y / 2 - dWin.Size.Y / 2);

                if (dWin.Pos.X + dWin.Size.X > ActivityWidth
                    || dWin.Pos.Y + dWin.Size.Y > ActivityHeight)
                {
                    dWin.Location2 = Vector2.Zero;
                }

                dWin.NoticeMsg(Translation.Trans("Do you want to exit the game?"), "dialog");
            }
            else
            {
                CloseGame();
            }
        }

        /// <summary>
        /// Opens a room window for roomNum with cntSeat seats. Each room gets a Manager, a loading
        /// notice, a remote-control entry, an AutoControlWindow and a task-bar icon.
        /// </summary>
        private void CreateGameWindow(int roomNum, int cntSeat)
        {
            Manager manager = new Manager(dicImage, dicFont, htEffect, cntSeat);
            manager.RoomNum = roomNum;
            manager.SelectRoom += DisposeLinkedWindows;
            manager.LoadPhoto += LoadUserPhoto;
            manager.OpenMsgSendWin += OpenMsgSendWin;
            manager.OpenSendBonusWin += OpenSendBonusWin;
            manager.CloseWindow += Manager_CloseWindow;

            // Copies, adds, then swaps the list. A List ForEach running on the timer thread keeps
            // the old list instead of failing because the list was changed during the loop.
            List<Manager> tmpList = new List<Manager>(managerList);
            tmpList.Add(manager);
            managerList = tmpList;

            masterWin.CreateWindow(manager);

            manager.Location2 = masterWin.Pos
                    + new Vector2(masterWin.Size.X / 2 - manager.Size.X / 2,
                    masterWin.Size.Y / 2 - manager.Size.Y / 2);

            // Makes the scale uniform, using the X factor for both axes.
            manager.Scale3 = new Vector2(manager.Scale3.X, manager.Scale3.X);
            manager.SetPrincipalWindowScale3();
            manager.SetScale3();

            MessageWindow msgWin = null;

            // The loading notice is created and disposed under the manager's LoadingLock, so
            // Loading and LoadComplete never overlap. LoadComplete does nothing if Loading has not
            // created msgWin yet.
            manager.Loading += (s, e) =>
            {
                lock ((s as Manager).LoadingLock)
                {
                    msgWin = new MessageWindow(dicImage, dicFont, null, true);
                    manager.CreateWindow(msgWin);
                    msgWin.NoticeMsg(Translation.Trans("Please wait"),
                        999999, "confirm");
                    // The notice is centered horizontally at the top edge of the room window.
                    msgWin.Location2 = manager.Pos
                        + new Vector2(manager.Size.X / 2 - msgWin.Size.X / 2, 0);
                }
            };

            manager.LoadComplete += (s, e) =>
            {
                lock ((s as Manager).LoadingLock)
                {
                    if (msgWin != null)
                    {
                        msgWin.IsEnabled = false;
                        msgWin.DisposeWindow(false);
                    }
                }
            };

            // Setting IsLoading is done after both handlers are attached.
            manager.IsLoading = true;

            rmtEWin.AddRemoteWin(manager);

            AutoControlWindow acWin = new AutoControlWindow(dicImage, dicFont, htEffect, manager);
            acWin.Location = new Vector2(0, 0);
            acWin.IsEnabled = false;
            acWin.HasTopWin = true;

            // Same copy-and-swap as managerList.
            List<AutoControlWindow> tmpAcList = new List<AutoControlWindow>(acWinList);
            tmpAcList.Add(acWin);
            acWinList = tmpAcList;

            masterWin.CreateWindow(acWin);
            acWin.Scale3 = new Vector2(acWin.Scale3.X, acWin.Scale3.X);
            acWin.SetPrincipalWindowScale3();
            acWin.SetScale3();
            // The auto-control window is marked not disposable; DisposeLinkedWindows disposes it
            // through manager.AcWin instead.
            acWin.IsAbleDispose = false;

            if (MainActivity.IsMobile)
            {
                // On mobile, the room is stretched to fill the activity, so width and height scale
                // separately. The auto-control window scales uniformly by height. Each is moved to
                // the top-left corner if it would overflow the screen.
                manager.Scale3 = new Vector2(ActivityWidth / manager.OriginSize.X,
                    ActivityHeight / manager.OriginSize.Y);
                manager.SetPrincipalWindowScale3();
                manager.SetScale3();

                if (manager.Pos.X + manager.Size.X > ActivityWidth
                    || manager.Pos.Y + manager.Size.Y > ActivityHeight)
                {
                    manager.Location2 = Vector2.Zero;
                }

                acWin.Scale3 = new Vector2(ActivityHeight / acWin.OriginSize.Y,
                    ActivityHeight / acWin.OriginSize.Y);
                acWin.SetPrincipalWindowScale3();
                acWin.SetScale3();

                if (acWin.Pos.X + acWin.Size.X > ActivityWidth
                    || acWin.Pos.Y + acWin.Size.Y > ActivityHeight)
                {
                    acWin.Location2 = Vector2.Zero;
                }
            }

            // Records the final scale only after the mobile adjustment, so FirstScale3 matches
            // what is shown.
            manager.FirstScale3 = manager.Scale3;

            AddRoomTaskIcon(manager, roomNum.ToString());

            // Applies the table and background images currently chosen in the environment window.
            manager.SetTableImg(esWin.SelectedTableImg, esWin.SelectedBgTable);
        }

        /// <summary>
        /// e.State carries the receiver id. The send-bonus window is cleared, given that id, opened
        /// and sorted.
        /// </summary>
        private void OpenSendBonusWin(object sender, StateEventArgs e)
        {
            sbWin.ClearText();
            sbWin.SetToId(e.State.ToString());
            sbWin.IsEnabled = true;
            sbWin.SortWindow(sbWin);
        }

        /// <summary>
        /// Shows a received bonus from pFrom with its message and amount. The window disposes
        /// itself through RemoveGetBonusWin when closed.
        /// </summary>
        private void CreateGetBonusWin(string pFrom, string pMsg, decimal addBonus)
        {
            GetBonusContentWindow gbcWin =new GetBonusContentWindow(dicImage, dicFont, htEffect);
            gbcWin.OpenMsgSendWin += OpenMsgSendWin;
            gbcWin.CloseWindow += (s, e) =>
            {
                RemoveGetBonusWin(s as GetBonusContentWindow);
            };

            masterWin.CreateWindow(gbcWin);

            if (MainActivity.IsMobile)
            {
                // On mobile, reuses the send-bonus window's scale rather than computing one.
                gbcWin.Scale3 = sbWin.Scale3;
                gbcWin.SetPrincipalWindowScale3();
                gbcWin.SetScale3();
            }

            gbcWin.Location2 = masterWin.Pos
                + new Vector2(masterWin.Size.X / 2 - gbcWin.Size.X / 2,
                masterWin.Size.Y / 2 - gbcWin.Size.Y / 2);

            gbcWin.SetContent(pFrom, pMsg, addBonus);
        }

        private void RemoveGetBonusWin(GetBonusContentWindow pGbcWin)
        {
            pGbcWin.DisposeWindow(true);
        }

        /// <summary>
        /// Marks the closed room's button in rsWin as exiting, using the sender's RoomNum.
        /// </summary>
        private void Manager_CloseWindow(object sender, MouseEventArgs e)
        {
            rsWin.SetBtnRoomExiting((sender as Manager).RoomNum, true);
        }

        /// <summary>
        /// Room icons and general icons share the same 50 x 40 "winIcon2" button. They differ only
        /// in the task-bar method that takes them: AddRoomTaskIcon, or AddTaskIcon with an order.
        /// </summary>
        private void AddRoomTaskIcon(Window pWin, string iconTitle)
        {
            TaskIconButton tiRBtn = new TaskIconButton(
                dicImage, dicFont, "winIcon2",
                new Rectangle(0, 0, 50, 40), pWin);

            tiRBtn.LoadContent();
            tiRBtn.SetTitle(iconTitle);

            tb.AddRoomTaskIcon(tiRBtn);
        }

        private void AddTaskIconBtn(Window pWin, string iconTitle, int order = 0)
        {
            TaskIconButton tiRBtn = new TaskIconButton(
                dicImage, dicFont, "winIcon2",
                new Rectangle(0, 0, 50, 40), pWin);

            tiRBtn.LoadContent();
            tiRBtn.SetTitle(iconTitle);

            tb.AddTaskIcon(tiRBtn, order);
        }

        /// <summary>
        /// Disposes the room and removes it from managerList with a copy and swap. The "To Lobby"
        /// log line is written after removal.
        /// </summary>
        private void RemoveManager(Manager pManager)
        {
            pManager.DisposeManager();
            List<Manager> tmpList = new List<Manager>(managerList);
            tmpList.Remove(pManager);
            managerList = tmpList;
            pManager.SetSaveLog(this, new StateEventArgs("To Lobby _ " + GetDateTime()));
        }

        /// <summary>
        /// Runs on a room's SelectRoom event. It removes the room's remote-control entry and
        /// disposes its auto-control window. sender must be a Manager.
        /// </summary>
        public void DisposeLinkedWindows(object sender, EventArgs e)
        {
            Manager manager = sender as Manager;
            rmtEWin.RemoveRemoteWin(manager);

            manager.AcWin.DisposeWindow(true);

            List<AutoControlWindow> tmpAcList = new List<AutoControlWindow>(acWinList);
            tmpAcList.Remove(manager.AcWin);
            acWinList = tmpAcList;
        }

        /// <summary>
        /// Decides which other game to recommend in gsWin. At most one index is checked per call:
        /// index 0 unless the process already has that game's name, otherwise index 1. Each check
        /// looks for the game's executable in its folder under the common program files directory.
        /// The break stops after the first match.
        /// </summary>
        private void SetGameSelectWin()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            path += "\\Elrotix\\";

            string subPath = String.Empty, filePath = String.Empty;

            string thisProcessName = Process.GetCurrentProcess().ProcessName;

            for (int i = 0; i < isInstalledArr.Length; i++)
            {
                if (i == 0 && thisProcessName != "Bingo")
                {
                    isInstalledArr[i] = false;

                    subPath = path + "Bingo\\";
                    filePath = subPath + "Bingo.exe";

                    // The game counts as installed only when both the folder and the executable
                    // exist.
                    if (!Directory.Exists(subPath) || !File.Exists(filePath))
                    {
                        isInstalledArr[i] = false;
                    }
                    else
                    {
                        isInstalledArr[i] = true;
                    }

                    gsWin.SetRecommend(i, isInstalledArr[i]);
                    break;
                }
                else if (i == 1 && thisProcessName != "TalbetecHoldem")
                {
                    isInstalledArr[i] = false;

                    subPath = path + "Holdem\\";
                    filePath = subPath + "TalbetecHoldem.exe";

                    if (!Directory.Exists(subPath) || !File.Exists(filePath))
                    {
                        isInstalledArr[i] = false;
                    }
                    else
                    {
                        isInstalledArr[i] = true;
                    }

                    gsWin.SetRecommend(i, isInstalledArr[i]);
                    break;
                }
            }

            gsWin.StartLocation = Controls.Window.WindowLocation.Bottom;
        }

        /// <summary>
        /// Toggles the denied-photo list: opens it if closed, closes it if open.
        /// </summary>
        private void OpWin_OpenDeniedPhotoListWin(object sender, EventArgs e)
        {
            if (!duePhotoWin.IsEnabled)
            {
                duePhotoWin.OpenWin();
            }
            else
            {
                duePhotoWin.CloseWin();
            }
        }

        /// <summary>
        /// Toggles the denied-message-id list the same way.
        /// </summary>
        private void OpWin_OpenDeniedMsgIdListWin(object sender, EventArgs e)
        {
            if (!dueMsgWin.IsEnabled)
            {
                dueMsgWin.OpenWin();
            }
            else
            {
                dueMsgWin.CloseWin();
            }
        }

        /// <summary>
        /// When the wallet is closed, refreshes credit and sends "getMainCredit$" with walWin
        /// passed along; the window is not enabled here. When it is open, it is closed directly.
        /// </summary>
        private void SmPnl_OpenWallet(object sender, EventArgs e)
        {
            if (!walWin.IsEnabled)
            {
                RefreshCredit(this, null);
                RWConnection.Write("getMainCredit$", true, walWin);
            }
            else
            {
                walWin.IsEnabled = false;
            }
        }

        /// <summary>
        /// Tells the server the message list was closed.
        /// </summary>
        private void MevWin_CloseWindow(object sender, MouseEventArgs e)
        {
            RWConnection.Write("closeMsgBoxList$", false);
        }

        /// <summary>
        /// Opens the send window addressed to the id in e.State, unlike the task-bar variant below,
        /// which toggles with no receiver.
        /// </summary>
        private void OpenMsgSendWin(object sender, StateEventArgs e)
        {
            msWin.ClearText();
            msWin.SetToId(e.State.ToString());
            msWin.IsEnabled = true;
            msWin.SortWindow(msWin);
        }

        private void SmPnl_OpenMsgSendWin(object sender, EventArgs e)
        {
            msWin.ClearText();
            msWin.IsEnabled = !msWin.IsEnabled;

            if (msWin.IsEnabled)
            {
                msWin.SortWindow(msWin);
            }
        }

        private void SmPnl_OpenMsgEntryViewerWin(object sender, EventArgs e)
        {
            if (!mevWin.IsEnabled)
            {
                mevWin.OpenWin();
                mevWin.SortWindow(mevWin);
            }
            else
            {
                mevWin.CloseWin();
            }
        }

        /// <summary>
        /// Opens the server connection. Returns true only after a failure, once the message is
        /// shown and IsForcedExit is set. Returns false on success or when a connection attempt is
        /// already running. isConnecting is cleared in finally on every path.
        /// </summary>
        public bool Connect()
        {
            if (!isConnecting)
            {
                try
                {
                    isConnecting = true;

                    string ServerHost = UserInfo.ServerHost;
                    int Port = UserInfo.Port;

                    // A stored LoginCode means this is a reconnect: windows are reset and the old
                    // stream and client are closed first.
                    if (!String.IsNullOrEmpty(UserInfo.LoginCode))
                    {
                        ResetWindow();

                        if (RWConnection.Ns != null)
                        { RWConnection.Ns.Close(); RWConnection.Ns = null; UserInfo.Client.Close(); UserInfo.Client = null; }

                        // Tries up to 60 times, sleeping 1 s after each failed attempt. With
                        // isTestDiscon set, the first five passes only sleep 2 s each, and the
                        // connection is made on pass 5, about 10 s later. If every attempt fails,
                        // Client stays null and the failure branch below runs.
                        for (int i = 0; i < 60; i++)
                        {
                            try
                            {
                                if (isTestDiscon)
                                {
                                    if (i >= 5)
                                    {
                                        isTestDiscon = false;
                                        UserInfo.Client = new TcpClient(ServerHost, Port);
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(2000);
                                }
                                else
                                {
                                    UserInfo.Client = new TcpClient(ServerHost, Port); break;
                                }
                            }
                            catch (System.Exception ex) { System.Threading.Thread.Sleep(1000); }
                        }
                    }
                    else
                    {
                        //	Create TCPClient_object and connecting
                        UserInfo.Client = new TcpClient(ServerHost, Port);
                    }

                    // Connection setup goes ahead only if shutdown has not begun and the socket is
                    // connected.
                    if (!isExiting && UserInfo.Client != null && UserInfo.Client.Connected == true)
                    {
                        // Disables Nagle buffering so short commands are sent at once.
                        UserInfo.Client.NoDelay = true;
                        RWConnection.Ns = UserInfo.Client.GetStream();
                        // The reader thread starts before any command is written, so the reply to
                        // the reconnect request is not missed.
                        getThread = new Thread(Listening);
                        getThread.Start();
                        Manager.WriteLine("쓰레드 시작");

                        if (!String.IsNullOrEmpty(UserInfo.LoginCode))
                        {
                            // isReconnecting pauses CheckSignal while the reconnect request is in
                            // flight.
                            isReconnecting = true;
                            RWConnection.Write("reconnect$" + UserInfo.Id + "$" + UserInfo.LoginCode, false);
                        }
                        else
                        {
                            // A first connection starts the keep-alive timer: CheckSignal first
                            // runs after 1000 ms, then every period ms.
                            timer1 = new System.Threading.Timer(CheckSignal, null, 1000, period);
                        }
                    }
                    else
                    {
                        // A client that connected while shutdown began is closed, not left open.
                        UserInfo.Client?.Close();
                        Game1.MsgBox("Connection fail\r\nPlease check http://gameportal.example");
                        Game1.IsForcedExit = true;

                        return true;
                    }
                }
                catch (System.Exception ex)
                {
                    UserInfo.Client?.Close();
                    Game1.MsgBox("Connection fail\r\nPlease check http://gameportal.example");
                    Game1.IsForcedExit = true;

                    return true;
                }
                finally
                {
                    isConnecting = false;
                }
            }

            return false;
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread. isSendingCS stops two calls from
        /// overlapping, and nothing runs while a reconnect is in flight or before the user has an
        /// id.
        /// </summary>
        private void CheckSignal(object state)
        {
            if (!isSendingCS && !isReconnecting)
            {
                isSendingCS = true;

                if (!String.IsNullOrEmpty(UserInfo.Id))
                {
                    // On disconnect, each room logs the time. A reconnect then starts only if none
                    // is running: room timers are reset, this timer is disposed so it stops
                    // firing, and Connect is called.
                    if (RWConnection.IsDiscon)
                    {
                        managerList.ForEach((m) =>
                        {
                            m.SetSaveLog(this, new StateEventArgs("Disconnect _ " + GetDateTime()));
                        });

                        if (!isConnecting)
                        {
                            managerList.ForEach((m) =>
                            {
                                m.IniTimer();
                            });

                            timer1.Dispose();
                            Connect();
                        }
                    }
                    else
                    {
                        // While connected, sends the "cs$" keep-alive only when isSendCheckSignal
                        // is set.
                        if (isSendCheckSignal)
                        {
                            RWConnection.Write("cs$", false);
                        }
                    }
                }

                // Cleared at the end, so the next tick can run.
                isSendingCS = false;
            }
        }
    }
}
