/*
 * Sets up the display, culture and server event hooks when the game is built, switches between
 * credit and USD display, and runs the loop that handles server messages. The constructor sizes
 * the back buffer from the device screen or a saved resolution, then forces en-US culture so later
 * number parsing of server fields uses '.' as the decimal point. SetBtcUsd fills UsdCredit on a
 * background thread, using GetBtcUsdExchangeRate and file_get_contents for the BTC case. Listening
 * reads messages until RWConnection.Read returns an empty string. It splits off an optional room
 * prefix, updates UserInfo, WebSite, the login and room windows and the room's Manager for the
 * commands it knows, and passes any other command to ListeningProc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Holdem.Controls;
using Holdem.UI;

namespace Holdem {
	/// <summary>
	/// This is the main type for your game.
	/// </summary>
	public partial class Game1 : Game {
		readonly GraphicsDeviceManager graphics;
		SpriteBatch sp;
		Thread getThread;

		readonly Dictionary<string, Texture2D> dicImage = new Dictionary<string, Texture2D>();
		readonly Dictionary<string, SpriteFont> dicFont = new Dictionary<string, SpriteFont>();
		readonly Dictionary<string, SoundEffectInstance> dicEffect = new Dictionary<string, SoundEffectInstance>();
		readonly Hashtable htEffect = new Hashtable();

		public static string NumberSeperator;
		public static int ScreenWidth;
		public static int ScreenHeight;
		private bool isFullResolution;
		public static decimal UsdCredit;
		public static bool IsUsdMode;
		private static bool isChangedUsdMode;
		string photoUploadUrl;
		bool isUpdate;
		string updateAddr;
		public static bool IsExit;
		private int procDepth;
		/// <summary>
		/// Number of rooms; 50 until a correct$ message supplies field 7.
		/// </summary>
		int cntRoom = 50;
		object lockObj = new object();
		private string clockStr = string.Empty;
		private object listenLock = new object();

		public event Action UpdateVersion;
		/// <summary>
		/// Server-to-UTC offset taken from field 4 of lgOk$; it stays zero until then, and correct$
		/// and managerOk$ use it to convert the manager end date.
		/// </summary>
		TimeSpan UtcDiff = TimeSpan.Zero;
		public static string LogFolderName;
		List<AutoControlWindow> acWinList = new List<AutoControlWindow>();
		List<Manager> managerList = new List<Manager>();
		bool[] isInstalledArr = new bool[2];
		private static bool isCheckedConFail;
		private bool isDismissUpdate;
		public static string NewVersion;
		public static string UpdateUrl;
		private static bool isExiting;
		bool isEnteredServer;
		bool isSetReconnect;

		Window masterWin;
		TaskBar tb;
		RemoteEntryWindow rmtEWin;
		LoginWindow lgWin;
		CreateGuestWindow cgWin;
		WalletWindow walWin;
		OptionWindow opWin;
		CouponWindow cpnWin;
		CashierWindow cshWin;
		RoomSelectWindow rsWin;
		MessageSendWindow msWin;
		MessageEntryViewerWindow mevWin;
		DeniedMsgUserEntryWindow dueMsgWin;
		DeniedPhotoUserEntryWindow duePhotoWin;
		GameSelectWindow gsWin;
		SelectModeWindow smWin;
		EnvironmentSettingWindow esWin;
		SendBonusWindow sbWin;
		ServerSelectWindow ssWin;
		/// <summary>
		/// Starts as a 1x1 rectangle at the mouse position read when the game is constructed.
		/// </summary>
		Rectangle mouseRect = new Rectangle(Mouse.GetState().X, Mouse.GetState().Y, 1, 1);
		Timer timer1;
		/// <summary>
		/// Interval in milliseconds for the signal timer; setCsPeriod$ changes it, but it only
		/// takes effect when okReconnect$ next creates the timer.
		/// </summary>
		int period = 1000;
		int autoRoomNum = -1;
		bool isSuccessConnect;
		bool isReconnecting;
		bool isConnecting;
		bool isSendingCS = false;
		bool isSendCheckSignal = true;
		string envId;
		string envMode;
		string envResolution;
		string envScreenMode;
		string tableImg;
		string bgTableImg;
		public static bool IsLoaded;
		private Action loadContentComplete;
		private bool isTempExit;
		private bool isTempExiting;
		private bool isTouched;
		private int touchDelay;
		public static bool IsActiveGame;
		private bool isTestDiscon;
		private int autoRoomTime;
		private int delayTime;
		private KeyboardState prevKeyboardState;
		public static int TextCursor;
		public static int ResizeCursor;
		public static System.Action<string> OpenWebPage;
		public static System.Action<string, int> OpenMsgBox;
		public static System.Action<string, string> OpenMsgBox2;

		public Game1() {
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";

			ScreenWidth = MainActivity.ScreenWidth;
			ScreenHeight = MainActivity.ScreenHeight;
			// Stretches the logical Height when the screen is taller than the Width:Height ratio.
			// Example: Width 1280, Height 720, screen 1000x800 gives 1000*720/1280 = 562 (integer
			// division), and 800 > 562, so Height becomes (int)(720*800f/562) = 1024.
			if (ScreenHeight > ScreenWidth * Height / Width) {
				Height = (int)(Height * (float)ScreenHeight / (ScreenWidth * Height / Width));
			}
			ReadEnvironmentFile();
			// Captured before the culture is replaced, so it keeps the device's own decimal
			// separator rather than en-US's '.'.
			NumberSeperator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

			ActivityWidth = ScreenWidth;
			ActivityHeight = ScreenHeight;
			// A saved resolution such as "1280 X 720" splits on " X " into 1280 and 720 and
			// overrides the screen size.
			if (!string.IsNullOrEmpty(envResolution)) {
				string[] arrResolution = envResolution.Split(new string[] { " X " }, StringSplitOptions.RemoveEmptyEntries);
				ActivityWidth = Convert.ToInt32(arrResolution[0]);
				ActivityHeight = Convert.ToInt32(arrResolution[1]);
			}

			graphics.PreferredBackBufferWidth = ActivityWidth;
			graphics.PreferredBackBufferHeight = ActivityHeight;
			// Only the width is compared, so a saved resolution with the screen's width counts as
			// full resolution even if the height differs.
			if (ActivityWidth == ScreenWidth) {
				isFullResolution = true;
			}
			// A zero sleep time keeps the game loop running at full rate while the window is
			// inactive.
			InactiveSleepTime = new TimeSpan(0);
			IsMouseVisible = false;
			SetFullScreen(true);
			// A close request from the connection layer and the framework's Exiting event both
			// lead into the game's shutdown handlers.
			RWConnection.CloseGame += new Action(CloseGame);
			Exiting += new EventHandler<EventArgs>(Game1_Exiting);
		}

		private void SetFullScreen(bool isFull) {
			if (graphics != null) {
				graphics.IsFullScreen = isFull;
				graphics.ApplyChanges();
			}
		}

		/// <summary>
		/// Acts as a toggle. When USD mode is off, it turns it on in the background. When it is on,
		/// it turns it off at once. isChangedUsdMode is raised in both cases so a change can be
		/// noticed later.
		/// </summary>
		public static void SetBtcUsd() {
			if (!IsUsdMode) {
				// The rate lookup is a blocking web request, so it runs on its own thread. Any
				// exception is swallowed, so a failure just leaves USD mode off.
				new Thread(() => {
					try {
						if (UserInfo.Capital == "USD@BTC") {
							decimal exchangeRate = GetBtcUsdExchangeRate();
							if (exchangeRate > 0) {
								// Example: if the rate parses to 0.00002, UsdCredit = 0.0001 /
								// 0.00002 = 5. The "> 0" check above prevents division by zero
								// when the lookup failed and returned 0.
								UsdCredit = 0.0001m / exchangeRate;
								IsUsdMode = true;
								isChangedUsdMode = true;
							}
						} else if (UserInfo.Capital == "GTQ") {
							UsdCredit = 0.1m;
							IsUsdMode = true;
							isChangedUsdMode = true;
						}
					} catch (Exception) {
					}
				}).Start();
			} else {
				// Turning the mode off does not reset UsdCredit; only the flag changes.
				IsUsdMode = false;
				isChangedUsdMode = true;
			}
		}

		/// <summary>
		/// Returns 0 on any failure. For example, an empty body makes Convert.ToDecimal throw, and
		/// the catch keeps the 0.
		/// </summary>
		private static decimal GetBtcUsdExchangeRate() {
			decimal exchangeRate = 0;
			try {
				string url = "http://blockchain.info/tobtc";
				string paras = "currency=" + "USD" + "&value=" + 1;
				// The query asks the remote service for the value of 1 USD; the response body is
				// parsed as a plain decimal under the en-US culture set in the constructor.
				string result = file_get_contents(url + "?" + paras);
				exchangeRate = Convert.ToDecimal(result);
			} catch (Exception) {
			}

			return exchangeRate;
		}

		/// <summary>
		/// Only http: or https: addresses are fetched (case-insensitive); anything else returns an
		/// empty string without throwing.
		/// </summary>
		private static string file_get_contents(string fileName) {
			string body = string.Empty;
			if (fileName.ToLower().StartsWith("http:") || fileName.ToLower().StartsWith("https:")) {
				using (WebClient webClient = new WebClient()) {
					byte[] data = webClient.DownloadData(fileName);
					// The body is decoded as ASCII, which is enough for a numeric response.
					body = Encoding.ASCII.GetString(data);
				}
			}
			return body;
		}

		/// <summary>
		/// Runs on its own thread until the connection returns an empty string, or until exit$,
		/// failRecon$ or error$ ends the loop. Any exception from parsing or handling ends the
		/// thread through the catch at the bottom.
		/// </summary>
		private void Listening(object obj) {
			string data = "";
			string usefulData = "";
			Manager managerControl;
			int msgRoom = -1;
			try {
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				// The culture is thread-specific, so it is set again here for the Convert calls on
				// this thread.
				while ((data = RWConnection.Read()) != "") {
					// Each message is processed in full while listenLock is held, so handling one
					// message never overlaps with another part of the code that takes the same
					// lock.
					lock (listenLock) {
						msgRoom = -1;
						// "3#>okSelectRoom$..." gives room 3 and the payload. A message with no
						// "#>" stays one piece and keeps room -1. RemoveEmptyEntries also turns
						// "#>payload" into a single piece.
						string[] roomAndPayload = data.Split(new string[] { "#>" }, StringSplitOptions.RemoveEmptyEntries);
						if (roomAndPayload.Length == 1) {
							usefulData = roomAndPayload[0];
						} else {
							msgRoom = Convert.ToInt32(roomAndPayload[0]);
							usefulData = roomAndPayload[1];
						}

						// managerControl is null when no Manager has this room number, including
						// for room -1 lobby messages; handlers that touch it depend on the prefix
						// matching a room.
						managerControl = managerList.Find(m => m.RoomNum == msgRoom);
						// High-frequency chat and lobbyCheck$ messages are left out of the log.
						if (!usefulData.StartsWith("roomChat$") && !usefulData.StartsWith("lobbyAllChat$") && !usefulData.StartsWith("lobbyCheck$")) {
							Manager.WriteLine("받음 : " + data);
						}

						// These replies end a pending request: they clear RWConnection.IsWaiting
						// and, while connected, the room's loading state. The specific handling
						// below still runs afterwards.
						if (usefulData.StartsWith("successRoom$") || usefulData.StartsWith("seatFull$")
							|| usefulData.StartsWith("ok$") || usefulData.StartsWith("notEnoughCredit$")
							|| usefulData.StartsWith("okParticipate$") || usefulData.StartsWith("failParticipate$")
							|| usefulData.StartsWith("failSelectRoom$") || usefulData.StartsWith("okSelectRoom$")
							|| usefulData.StartsWith("okEnterRoom$") || usefulData.StartsWith("failEnterRoom$")
							|| usefulData.StartsWith("refresh$") || usefulData.StartsWith("failRoom$")
							|| usefulData.StartsWith("failSitOut$") || usefulData.StartsWith("failRoomRental$")
							|| usefulData.StartsWith("okFailCnt$") || usefulData.StartsWith("failCntOver$")
							|| usefulData.StartsWith("failCoupon$") || usefulData.StartsWith("okCoupon$")
							|| usefulData.StartsWith("okGetMainCredit$")
							|| usefulData.StartsWith("okSetMainCredit$") || usefulData.StartsWith("lgOk$")
							|| usefulData.StartsWith("okAbleGame$") || usefulData.StartsWith("duplication$")
							|| usefulData.StartsWith("isMachine$") || usefulData.StartsWith("correct$")
							|| usefulData.StartsWith("isProcessing$") || usefulData.StartsWith("incorrect_pwd$")
							|| usefulData.StartsWith("incorrect_id$") || usefulData.StartsWith("deniedIP$")
							|| usefulData.StartsWith("okCancelBook$") || usefulData.StartsWith("okAddBookList$")
							|| usefulData.StartsWith("failBookAdd$") || usefulData.StartsWith("okReconnect$")
							|| usefulData.StartsWith("failRecon$") 
							|| usefulData.StartsWith("okAllowDeniedPhoto$") || usefulData.StartsWith("failAllowDeniedPhoto$")
							|| usefulData.StartsWith("okReportPhoto$") || usefulData.StartsWith("failReportPhoto$") 
							|| usefulData.StartsWith("okDenyUserPhoto$") || usefulData.StartsWith("failDenyUserPhoto$")
							|| usefulData.StartsWith("okClearPhotoDenyListRoom$") 
							|| usefulData.StartsWith("okClearPhotoDenyListLobby$") || usefulData.StartsWith("failClearPhotoDenyList$")
							|| usefulData.StartsWith("okPause$") || usefulData.StartsWith("failPause$")
							|| usefulData.StartsWith("okCancelPause$") || usefulData.StartsWith("okGetDailyBonus") || usefulData.StartsWith("failGetDailyBonus")
							|| usefulData.StartsWith("okCreateGuest$")
							) {
							RWConnection.IsWaiting = false;
							if (!RWConnection.IsDiscon && managerControl != null) {
								managerControl.IsLoading = false;
							}
						}

						// exit$ saves a log entry in every room manager and then leaves the loop,
						// which leads to the shutdown check after it.
						if (usefulData == "exit$") {
							managerList.ForEach(m => m.SetSaveLog(this, new StateEventArgs("Game Exit _ " + GetDateTime())));
							break;
						} else if (usefulData == "requestExit$") {
							// requestExit$ closes the game but keeps the loop reading.
							CloseGame();
						} else if (usefulData.StartsWith("okReconnect$")) {
							isSetReconnect = true;
							managerList.ForEach(m => m.SetSaveLog(this, new StateEventArgs("Reconnect _ " + GetDateTime()))); 
							// Each okReconnect$ replaces the signal timer with a fresh one, using
							// the period most recently set by setCsPeriod$.
							timer1?.Dispose();
							timer1 = new Timer(CheckSignal, null, 1000, period);
						} else if (usefulData.StartsWith("failRecon$")) {
							// A failed reconnect is final: this is flagged as a forced exit, the
							// game closes and the loop ends.
							IsForcedExit = true;
							CloseGame();
							break;
						} else if (usefulData.StartsWith("setRecon$")) {
							// setRecon$ and reconnecting$ carry a seat or user number after '$'. A
							// value of -1 is ignored; otherwise the room's manager marks that
							// number as no longer reconnecting (setRecon$) or as reconnecting
							// (reconnecting$).
							string[] acceptedRoom = usefulData.Split('$');
							int num = Convert.ToInt32(acceptedRoom[1]);
							if (num != -1) {
								managerControl.SetReconnectingUser(num, false);
							}
						} else if (usefulData.StartsWith("reconnecting$")) {
							string[] acceptedRoom = usefulData.Split('$');
							int num = Convert.ToInt32(acceptedRoom[1]);
							if (num != -1) {
								managerControl.SetReconnectingUser(num, true);
							}
						} else if (usefulData.StartsWith("isOkCs?$")) {
						} else if (usefulData.StartsWith("setCsPeriod$")) {
							// Format "setCsPeriod$<ms>$<bool>"; for example
							// "setCsPeriod$5000$true" sets period to 5000 and turns signal sending
							// on.
							string[] checkSignal = usefulData.Split('$');
							period = Convert.ToInt32(checkSignal[1]);
							isSendCheckSignal = Convert.ToBoolean(checkSignal[2]);
						} else if (usefulData.StartsWith("lgOk$")) {
							// lgOk$ fields are '#'-separated and positional: 1 notice, 2 server-on
							// flag, 3 server-off notice, 4 "hours:minutes" UTC offset, 5 daily
							// bonus flag, 6 guest flag. The loop applies only the fields present,
							// so a shorter message leaves the later settings untouched.
							string[] lgOkArr = usefulData.Split(new char[] { '#' });
							bool isServerOn = false;
							string noticeServerOff = string.Empty;
							for (int i = 1; i < lgOkArr.Length; i++) {
								if (i == 1) {
									lgWin.SetNotice(lgOkArr[1]);
								} else if (i == 2) {
									isServerOn = Convert.ToBoolean(lgOkArr[2]);
								} else if (i == 3) {
									noticeServerOff = lgOkArr[3];
								} else if (i == 4) {
									string[] plus = lgOkArr[i].Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
									// Example: "9:30" gives a UtcDiff of 9 hours 30 minutes.
									UtcDiff = new TimeSpan(Convert.ToInt32(plus[0]), Convert.ToInt32(plus[1]), 0);
								} else if (i == 5) {
									UserInfo.AbleDailyBonus = Convert.ToBoolean(lgOkArr[i]);
								} else if (i == 6) {
									UserInfo.AbleGuest = Convert.ToBoolean(lgOkArr[i]);
									lgWin.SetBtnGuest(UserInfo.AbleGuest);
								}
							}

							// If the message ends before field 2, isServerOn stays false, so the
							// server-off notice (possibly empty) is shown and both login buttons
							// are disabled.
							if (!isServerOn) {
								NoticeMsg(noticeServerOff, 3000, "confirm");
								lgWin.SetEnableLoginBtn(false);
								lgWin.SetBtnGuest(false);
							}

							lgWin.IsLoading = false;
							// The full-screen option mirrors the isFullResolution value worked out
							// in the constructor.
							if (!isFullResolution) {
								opWin.IsFullScreen = false;		//테두리 검정
								MainActivity.IsFullScreen = false;
							} else {
								opWin.IsFullScreen = true;
								MainActivity.IsFullScreen = true;
							}

						} else if (usefulData.StartsWith("lgNoMatchVersion$")) {
							// Version mismatch: '#' fields are the update address, a forced flag
							// and a notice. IsExit and isUpdate are set either way; the notice and
							// disabled buttons appear only when the update is not forced.
							string[] arr = usefulData.Split(new char[] { '#' });
							IsExit = true;
							isUpdate = true;
							updateAddr = arr[1];
							bool isForced = Convert.ToBoolean(arr[2]);
							string noticeMatch = arr[3];
							if (!isForced) {
								NoticeMsg(noticeMatch, 3000, "confirm");
								lgWin.SetEnableLoginBtn(false);
								lgWin.SetBtnGuest(false);
							}
						} else if (usefulData.StartsWith("okAbleGame$")) {
							// okAbleGame$ format is "okAbleGame$<bool>$<message>"; a false flag
							// shows the message and blocks both login paths.
							string[] arr = usefulData.Split(new char[] { '$' });
							bool isOkAbleGame = Convert.ToBoolean(arr[1]);
							string msg = arr[2];
							if (!isOkAbleGame) {
								NoticeMsg(msg, 3000, "confirm");
								lgWin.SetEnableLoginBtn(false);
								lgWin.SetBtnGuest(false);
							}
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("error$")) {
							// A server error is treated as a forced exit. The room's loading state
							// is cleared, or, for a message with no matching manager, the first
							// loading window is reset. The loop then ends.
							IsForcedExit = true;
							IsExit = true;
							if (managerControl != null) {
								managerControl.IsLoading = false;
							} else {
								ResetWindow();
							}
							break;
						} else if (usefulData.StartsWith("duplication$")) {
							lgWin.SetEnableLoginBtn(true);
							NoticeMsg(Translation.Trans("You are already connected."), 3000, "fail");
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("isProcessing$")) {
							lgWin.SetEnableLoginBtn(true);
							NoticeMsg(Translation.Trans("Being processed"), 3000, "fail");
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("incorrect_pwd$")) {
							lgWin.SetEnableLoginBtn(true);
							NoticeMsg(Translation.Trans("Incorrect password"), 3000, "fail");
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("incorrect_id$")) {
							lgWin.SetEnableLoginBtn(true);
							NoticeMsg(Translation.Trans("Incorrect id"), 3000, "fail");
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("lobbyCheck$")) {
							// The text after '$' is kept as the clock string.
							string[] arr = usefulData.Split(new char[] { '$' });
							clockStr = arr[1];
						} else if (usefulData.StartsWith("notice$")) {
							try {
								string[] arr = usefulData.Split(new char[] { '$' });
								NoticeMsg(arr[1], Convert.ToInt32(arr[2]), "confirm");
							} catch (Exception) {
							}
						} else if (usefulData.StartsWith("isMachine$")) {
							lgWin.IsLoading = false;
							CreateLogFolder();
						}
						#region correct
						else if (usefulData.StartsWith("correct$")) {
							// correct$ fields are '$'-separated and positional: 1 login code, 2
							// photo upload URL, 3 photo site, 4 charge, 5 withdrawal, 6
							// auto-login, 7 room count, 8 user id, 9 coupon URL, 10 manager flag.
							// Manager data is in 11-15, and currency data is in 16-17 when
							// present.
							string[] arrCorrect = usefulData.Split(new char[] { '$' });

							UserInfo.LoginCode = arrCorrect[1];
							photoUploadUrl = arrCorrect[2];
							WebSite.PhotoSite = arrCorrect[3];
							WebSite.ChargeUrl = arrCorrect[4];
							WebSite.WithdrawalUrl = arrCorrect[5];
							WebSite.AutoLoginUrl = arrCorrect[6];
							cntRoom = Convert.ToInt32(arrCorrect[7]);
							UserInfo.Id = arrCorrect[8];
							WebSite.CouponUrl = arrCorrect[9];

							//new balance system
							if (arrCorrect.Length > 16) {
								UserInfo.Capital = arrCorrect[16];
								UserInfo.CapitalSymbol = arrCorrect[17];
								if (UserInfo.CapitalSymbol == "USD") {
									UserInfo.CapitalSymbol = "$";
								}
								UserInfo.CapitalSymbol += " ";
							}

							UserInfo.IsManager = Convert.ToBoolean(arrCorrect[10]);
							if (UserInfo.IsManager) {
								UserInfo.CntAbleRental = Convert.ToInt32(arrCorrect[11]);
								UserInfo.SatisfiedManager = Convert.ToBoolean(arrCorrect[12]);
								UserInfo.SatisfiedPercent = Convert.ToDecimal(arrCorrect[13]);
								// The end date arrives as "year+month+day+hour+minute". Field 15
								// is read before the date is built, so a bad date still leaves the
								// fee ratio set.
								string[] arrDate = arrCorrect[14].Split(new char[] { '+' });
								UserInfo.AltabFeeRatio = Convert.ToDecimal(arrCorrect[15]);
								DateTime endDate = new DateTime(Convert.ToInt32(arrDate[0]), Convert.ToInt32(arrDate[1]), Convert.ToInt32(arrDate[2]), Convert.ToInt32(arrDate[3]), Convert.ToInt32(arrDate[4]), 0);
								// The end date is in server time. Subtracting UtcDiff gives UTC,
								// and adding the local offset gives local time. Example: 18:00
								// with UtcDiff 9h becomes 09:00 UTC, then 11:00 on a UTC+2 device.
								DateTime UtcDt = endDate.Subtract(UtcDiff);
								UserInfo.ManagerEndDate = UtcDt.Add(DateTime.Now.Subtract(DateTime.UtcNow));
							}
							lgWin.IsLogin = true;
							lgWin.IsLoading = false;
							CreateLogFolder();
							SaveEnvironmentFile();
						} else if (usefulData.StartsWith("managerCancel$")) {
							UserInfo.IsManager = false;
							managerList.ForEach(m => m.IsRental = false);
							rsWin.IsAbleRental = false;
						} else if (usefulData.StartsWith("managerOk$")) {
							// Same manager data as correct$ fields 11-15, shifted to positions
							// 1-5, and the room select window is updated as the fields are read.
							string[] arrAbleRental = usefulData.Split(new char[] { '$' });
							UserInfo.IsManager = true;
							UserInfo.CntAbleRental = Convert.ToInt32(arrAbleRental[1]);
							rsWin.SetRemainingRoomRental(UserInfo.CntAbleRental);
							UserInfo.SatisfiedManager = Convert.ToBoolean(arrAbleRental[2]);
							UserInfo.SatisfiedPercent = Convert.ToDecimal(arrAbleRental[3]);
							string[] arrDate = arrAbleRental[4].Split(new char[] { '+' });
							UserInfo.AltabFeeRatio = Convert.ToDecimal(arrAbleRental[5]);
							rsWin.SetAltabFeeRatio(UserInfo.AltabFeeRatio);
							DateTime endDate = new DateTime(Convert.ToInt32(arrDate[0]), Convert.ToInt32(arrDate[1]), Convert.ToInt32(arrDate[2]), Convert.ToInt32(arrDate[3]), Convert.ToInt32(arrDate[4]), 0);
							DateTime UtcDt = endDate.Subtract(UtcDiff);
							UserInfo.ManagerEndDate = UtcDt.Add(DateTime.Now.Subtract(DateTime.UtcNow));
							// IsAbleRental is only set to true here; a zero rental count leaves it
							// at its previous value.
							if (UserInfo.CntAbleRental > 0 && UserInfo.IsManager) {
								rsWin.IsAbleRental = true;
							}
						} else if (usefulData.StartsWith("deniedIP$")) {
							string[] arr = usefulData.Split(new char[] { '$' });
							// deniedIP$ fields are IP, attempt limit and an optional hour count,
							// which defaults to "24" when absent. The notice stays for 20000 ms
							// and both login paths are disabled.
							NoticeMsg(Translation.Trans("Your ip ({0}) is denied.", arr[1]) + "\r\n" +
								Translation.Trans("You can access after {0} hours.", (arr.Length > 3 ? arr[3] : "24")) + "\r\n" +
								Translation.Trans("(You have tried to access more than {0} times with an invalid password)", arr[2]) + "\r\n"
								, 20000, "confirm");
							lgWin.SetEnableLoginBtn(false);
							lgWin.SetBtnGuest(false);
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("deniedUser$")) {
							string[] arr = usefulData.Split(new char[] { '$' });
							NoticeMsg(arr[1], 20000, "confirm");
							lgWin.SetEnableLoginBtn(false);
							lgWin.SetBtnGuest(false);
							lgWin.IsLoading = false;
						} else if (usefulData.StartsWith("okGetMyPhoto$")) {
							string[] arrMyPhotoName = usefulData.Split(new char[] { '$' });
							UserInfo.PhotoName = arrMyPhotoName[1];
							rsWin.UpdateProfilePhoto();
						} else if (usefulData.StartsWith("okCreateGuest$")) {
							// okCreateGuest$ fields are success flag, id, password, result and
							// notice; a success or a "fail" result shows the result in the guest
							// window and disables the guest button.
							string[] msg = usefulData.Split(new char[] { '$' });
							bool isOk = Convert.ToBoolean(msg[1]);
							string id = msg[2];
							string pwd = msg[3];
							string result = msg[4];
							string noticeMsg = msg[5];
							if (isOk) {
								cgWin.GuestId = id;
								cgWin.GuestPwd = pwd;
								lgWin.SetBtnGuest(false);
								cgWin.SetResultMsg(result, noticeMsg);
							} else if (result == "retry") {
								NoticeMsg(Translation.Trans("Please try again."), 2000, "fail");
							} else if (result == "fail") {
								lgWin.SetBtnGuest(false);
								cgWin.SetResultMsg(result, noticeMsg);
							}
							lgWin.IsLoading = false;
						} else ListeningProc(msgRoom, usefulData, managerControl);
						#endregion
					}
				}

				// Reached after exit$, after the read returns an empty string, or after failRecon$
				// or error$ breaks the loop.
				Manager.WriteLine("Close game thread");
				// The main window closes only during a framework exit. With no pending update, or
				// when the update was dismissed, it closes at once; with an update pending, it
				// closes only when the fifth character of NewVersion is 'g'.
				if (isExiting) {
					if (!isUpdate || isDismissUpdate) {
						Process.GetCurrentProcess().CloseMainWindow();
					} else {
						if (isUpdate) {
							if (NewVersion[4] == 'g') {
								Process.GetCurrentProcess().CloseMainWindow();
							}
						}
					}
				}
			} catch (Exception e) {
				// Any unhandled exception is reported to the server with the failing payload, user
				// id and room number, and shown in a message box; the listening thread then ends.
				RWConnection.Write("err$" + e.ToString() + "\r\n" + usefulData + "[" + UserInfo.Id + "] Room - " + msgRoom, false);
				Manager.MsgBox(e.ToString());
			}
		}

		/// <summary>
		/// Clears the loading state of the first loading window in the master window's sorted list;
		/// any other loading windows are left as they are.
		/// </summary>
		private void ResetWindow() {
			Window win = masterWin.SortedWindowList.Find(m => m.IsLoading);
			if (win != null) {
				win.IsLoading = false;
			}
		}
	}
}
