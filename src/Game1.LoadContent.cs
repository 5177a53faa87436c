/*
 * Sets up per-session logging, saved settings and game assets, then runs a startup version check
 * against the lobby server. CreateLogFolder makes a folder for this session under a shared Log
 * root. DeleteLogDir and DeleteLogFile remove week-old folders and .alf files from that same root.
 * ReadEnvironmentFile and SaveEnvironmentFile store one '$'-separated settings line through
 * Encrypt and Decrypt, which only agree when given the same hashing flag. LoadContent fills the
 * shared font, image and sound dictionaries, scales the windows to the screen, and uses a
 * short-lived connection to fetch the version verdict and server list.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Holdem.Controls;
using Holdem.UI;

namespace Holdem
{
	public partial class Game1 : Game
	{
		/// <summary>
		/// Names the folder from the year, then the month, day, hour, minute and second each padded
		/// to two digits, then the millisecond padded to three, all joined by dashes and ending
		/// with the user id; for example month 3 becomes 03 and millisecond 7 becomes 007.
		/// </summary>
		void CreateLogFolder()
		{
			// Any failure is ignored, so LogFolderName can end up naming a folder that was never
			// created.
			try
			{
				//generate log folder
				string path = MainActivity.IsAndroid ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Log") : "Log";
				LogFolderName = Path.Combine(path, ("HoldemLog" + DateTime.Now.Year + "-" + DateTime.Now.Month.ToString("00") + "-" + DateTime.Now.Day.ToString("00") + "-" + DateTime.Now.Hour.ToString("00") + "-" + DateTime.Now.Minute.ToString("00") + "-" + DateTime.Now.Second.ToString("00") + "-" + DateTime.Now.Millisecond.ToString("000") + "-" + UserInfo.Id));
				if (!Directory.Exists(LogFolderName))
				{
					Directory.CreateDirectory(LogFolderName);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Removes whole subfolders of the Log root, with their contents, once they are more than
		/// seven days old; the root is created first so that GetDirectories does not throw on a
		/// fresh install.
		/// </summary>
		void DeleteLogDir()
		{
			try
			{
				string path = MainActivity.IsAndroid ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Log") : "Log";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				string[] dirs = Directory.GetDirectories(path);
				// An exception on one folder ends the whole loop, so later folders wait for the
				// next run.
				foreach (string dir in dirs)
				{
					// A folder created eight days ago gives a time one day in the past, which is
					// earlier than now, so it is deleted; one created six days ago is kept.
					if (Directory.GetCreationTime(dir).AddDays(7) < DateTime.Now)
					{
						Directory.Delete(dir, true);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Handles only .alf files lying directly in the Log root, because GetFiles with a pattern
		/// does not search subfolders; the seven-day rule is the same as in DeleteLogDir.
		/// </summary>
		void DeleteLogFile()
		{
			try
			{
				string path = MainActivity.IsAndroid ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Log") : "Log";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				string[] fileList = Directory.GetFiles(path, "*.alf");
				foreach (string file in fileList)
				{
					if (File.GetCreationTime(file).AddDays(7) < DateTime.Now)
					{
						File.Delete(file);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		void RefreshCredit(object sender, EventArgs e)
		{
			// Only sends the request; no reply is read here.
			RWConnection.Write("refresh$", false);
		}

		void SmPnl_OpenOptionWin(object sender, EventArgs e)
		{
			// SortWindow is called only when the toggle has just made the window visible.
			opWin.IsEnabled = !opWin.IsEnabled;
			if (opWin.IsEnabled)
			{
				opWin.SortWindow(opWin);
			}
		}

		void SmPnl_OpenPhotoUploadWin(object sender, EventArgs e)
		{
			try
			{
				// Target carries photoUploadUrl followed by Code and Id pairs joined with "~" and
				// "$" instead of "?" and "&", so the outer query sees them as part of the Target
				// value rather than as its own parameters.
				string url = WebSite.AutoLoginUrl + "?Id=" + UserInfo.Id + "&Kind=Holdem&LCode=" + UserInfo.LoginCode + "&ServName=" + UserInfo.ServerName + "&Target=" + this.photoUploadUrl + "~Code=" + UserInfo.LoginCode + "$Id=" + UserInfo.Id;
				OpenWebPage(url);
			}
			catch (Exception)
			{
			}
		}

		void SmPnl_OpenLogViewer(object sender, EventArgs e)
		{
			try
			{
				// Only one log viewer is kept: an existing one is closed and its position
				// remembered so that the new one opens in the same place.
				Controls.Window winLogDir = masterWin.SortedWindowList.FirstOrDefault(s => s is LogDirViewerWindow);
				Vector2 location = Vector2.Zero;

				if (winLogDir != null)
				{
					location = winLogDir.Pos;
					winLogDir.DisposeWindow(false);
				}

				winLogDir = new UI.LogDirViewerWindow(this.dicImage, this.dicFont);
				masterWin.CreateWindow(winLogDir);
				// Vector2.Zero also means "no earlier viewer", which is harmless because both
				// branches then give the origin.
				if (location != Vector2.Zero)
				{
					winLogDir.Location2 = location;
				}
				else
				{
					winLogDir.Location2 = Vector2.Zero;
				}

				if (MainActivity.IsMobile)
				{
					// On mobile, both axes get the same factor so that the height fills the screen
					// and the shape is kept; a 550-high window on a 1100-high screen is scaled by
					// 2.
					winLogDir.Scale3 = winLogDir.Scale3 * new Vector2(Game1.ActivityHeight / winLogDir.Size.Y, Game1.ActivityHeight / winLogDir.Size.Y);
					winLogDir.SetPrincipalWindowScale3();
					winLogDir.SetScale3();
				}

				// A window that runs past the right or bottom edge of the screen is moved back to
				// the origin.
				if (winLogDir.Pos.X + winLogDir.Size.X > ActivityWidth || winLogDir.Pos.Y + winLogDir.Size.Y > ActivityHeight)
				{
					winLogDir.Location2 = Vector2.Zero;
				}

				(winLogDir as LogDirViewerWindow).ReadDirEntry();
			}
			catch (Exception)
			{
			}
		}

		void SmPnl_OpenCashierWin(object sender, EventArgs e)
		{
			cshWin.IsEnabled = !cshWin.IsEnabled;
			if (cshWin.IsEnabled)
			{
				cshWin.SortWindow(cshWin);
			}
		}

		void CshWin_OpenCouponWin(object sender, EventArgs e)
		{
			// The cashier window is hidden before the coupon page opens.
			cshWin.IsEnabled = false;
			Game1.OpenWebPage(WebSite.AutoLoginUrl + "?Id=" + UserInfo.Id + "&Kind=Holdem&LCode=" + UserInfo.LoginCode + "&ServName=" + UserInfo.ServerName + "&Target=" + WebSite.CouponUrl);
		}

		/// <summary>
		/// The effect argument names a sound, and the default matches the "confirm" key that
		/// LoadContent adds to htEffect; the window belongs to masterWin, and on mobile it is
		/// scaled to the screen width.
		/// </summary>
		public void NoticeMsg(string msg, int dueTime, string effect = "confirm")
		{
			MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
			masterWin.CreateWindow(msgWin);
			msgWin.NoticeMsg(msg, dueTime, effect);
			if (MainActivity.IsMobile)
			{
				msgWin.Scale3 = msgWin.Scale3 * new Vector2(Game1.ActivityWidth / msgWin.Size.X, Game1.ActivityWidth / msgWin.Size.X);
				msgWin.SetPrincipalWindowScale3();
				msgWin.SetScale3();
			}
			// The message is centred horizontally at the top of the master window: its x is the
			// master's left edge plus half the difference between the two widths.
			msgWin.Location2 = masterWin.Pos + new Vector2(masterWin.Size.X / 2f - msgWin.Size.X / 2f, 0f);
			if (msgWin.Pos.X + msgWin.Size.X > Game1.ActivityWidth || msgWin.Pos.Y + msgWin.Size.Y > Game1.ActivityHeight)
			{
				msgWin.Location2 = Vector2.Zero;
			}
		}

		/// <summary>
		/// Only Spanish changes EnvLanguage from the system culture; any other language leaves it
		/// as it was, and a seventh saved field overrides either.
		/// </summary>
		void ReadEnvironmentFile()
		{
			try
			{
				//get current language code
				try
				{
					string countryCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();

					if (countryCode == "es")
					{
						Game1.EnvLanguage = "es";
					}
				}
				catch (Exception)
				{
				}

				string env = "HoldemEnvironment";

				if (MainActivity.IsAndroid)
				{
					env = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "HoldemEnvironment");
				}

				// If the folder or the file is missing, every setting stays untouched; an empty
				// file or a line that fails base64 or decryption throws and skips the rest of the
				// read, but keeps the language chosen above.
				if (Directory.Exists(env))
				{
					string envPath = Path.Combine(env, "holdemEnv.aen");
					if (File.Exists(envPath))
					{
						string[] lines = System.IO.File.ReadAllLines(envPath);
						string[] decLines = new string[lines.Length];
						for (int i = 0; i < lines.Length; i++)
						{
							string decStr = Decrypt(lines[i], true);
							decLines[i] = decStr;
						}
						// Only the first decrypted line is used; its fields are id, mode,
						// resolution, table image, background table image, screen mode and
						// language, in the order SaveEnvironmentFile writes them; a line with
						// three fields sets only the first three, and extra fields are ignored.
						string[] arrStr = decLines[0].Split(new char[] { '$' });
						for (int i = 0; i < arrStr.Length; i++)
						{
							if (i == 0)
							{
								envId = arrStr[i];
							}
							else if (i == 1)
							{
								envMode = arrStr[i];
							}
							else if (i == 2)
							{
								envResolution = arrStr[i];
							}
							else if (i == 3)
							{
								tableImg = arrStr[i];
							}
							else if (i == 4)
							{
								bgTableImg = arrStr[i];
							}
							else if (i == 5)
							{
								envScreenMode = arrStr[i];
							}
							else if (i == 6)
							{
								EnvLanguage = arrStr[i];
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Deletes any existing file first, so the append-mode writer always starts on an empty
		/// file and the result is a single line with no line ending.
		/// </summary>
		void SaveEnvironmentFile()
		{
			try
			{
				string env = "HoldemEnvironment";

				if (MainActivity.IsAndroid)
				{
					env = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "HoldemEnvironment");
				}

				if (!Directory.Exists(env))
				{
					Directory.CreateDirectory(env);
				}
				string envPath = Path.Combine(env, "holdemEnv.aen");
				if (File.Exists(envPath))
				{
					File.Delete(envPath);
				}
				using (StreamWriter sw = new StreamWriter(envPath, true))
				{
					// Before IsLoaded the values come from smWin, and afterwards from esWin;
					// stored table images win before load when they are non-empty; the id is
					// written only when the save-id box is ticked; the sixth field is always
					// empty, so envScreenMode reads back empty.
					sw.Write(Encrypt((lgWin.IsSaveIdChecked ? lgWin.Id : string.Empty) + "$" + (!IsLoaded ? smWin.SeletedMode : esWin.SelectedMode) + "$" + (!IsLoaded ? smWin.SelectedResolution : esWin.SelectedResolution) + "$" + (!IsLoaded && !string.IsNullOrEmpty(tableImg) ? tableImg : esWin.SelectedTableImg) + "$" + (!IsLoaded && !string.IsNullOrEmpty(bgTableImg) ? bgTableImg : esWin.SelectedBgTable) + "$" + string.Empty + "$" + (!IsLoaded ? smWin.SelectedLang : esWin.SelectedLang), true));
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Encodes the text as UTF-8, encrypts it with TripleDES in ECB mode with PKCS7 padding and
		/// returns base64; a 10-byte input pads to 16 bytes, which gives 24 base64 characters. With
		/// hashing on, the key is the 16-byte MD5 of the key string; with it off, the raw string
		/// bytes must be a length TripleDES accepts (16 or 24) or setting Key throws.
		/// </summary>
		public static string Encrypt(string toEncrypt, bool useHashing)
		{
			byte[] keyArray;
			byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

			string key = "ENCRYPTION_KEY_PLACEHOLDER";

			if (useHashing)
			{
				MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
				keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
				hashmd5.Clear();
			}
			else
			{
				keyArray = System.Text.Encoding.UTF8.GetBytes(key);
			}

			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
			tdes.Key = keyArray;
			tdes.Mode = CipherMode.ECB;
			tdes.Padding = PaddingMode.PKCS7;

			ICryptoTransform cTransform = tdes.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			tdes.Clear();
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}

		/// <summary>
		/// The inverse of Encrypt, and it must get the same useHashing value. Text that is not
		/// valid base64 throws FormatException, which callers leave to their catch blocks.
		/// </summary>
		public string Decrypt(string cipherString, bool useHashing)
		{
			byte[] keyArray;
			byte[] toDecryptArray = Convert.FromBase64String(cipherString);

			string key = "ENCRYPTION_KEY_PLACEHOLDER";

			if (useHashing)
			{
				MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
				keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
				hashmd5.Clear();
			}
			else
			{
				keyArray = System.Text.Encoding.UTF8.GetBytes(key);
			}

			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
			tdes.Key = keyArray;
			tdes.Mode = CipherMode.ECB;
			tdes.Padding = PaddingMode.PKCS7;

			ICryptoTransform cTransform = tdes.CreateDecryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
			tdes.Clear();
			return System.Text.Encoding.UTF8.GetString(resultArray);
		}

		/// <summary>
		/// Everything after creating the SpriteBatch runs only when isSuccessConnect is set.
		/// Dictionary.Add throws on a duplicate key, so this body must run only once per set of
		/// dictionaries.
		/// </summary>
		protected override void LoadContent()
		{
			// Create a new SpriteBatch, which can be used to draw textures.
			base.LoadContent();
			sp = new SpriteBatch(GraphicsDevice);

			if (isSuccessConnect)
			{
				dicFont.Add("gameFont", Content.Load<SpriteFont>("Font/gameFont"));
				dicFont.Add("arial10", Content.Load<SpriteFont>("Font/Arial10"));
				dicFont.Add("arial11", Content.Load<SpriteFont>("Font/Arial11"));
				dicFont.Add("arial16", Content.Load<SpriteFont>("Font/Arial16"));
				dicFont.Add("arial20", Content.Load<SpriteFont>("Font/Arial20"));
				dicFont.Add("arial8", Content.Load<SpriteFont>("Font/Arial8"));
				dicFont.Add("impact22", Content.Load<SpriteFont>("Font/Impact22"));
				dicFont.Add("impact24", Content.Load<SpriteFont>("Font/Impact24"));
				dicFont.Add("comicSansMs18", Content.Load<SpriteFont>("Font/ComicSansMs18"));

				dicImage.Add("sliderTrack", Content.Load<Texture2D>("Image/sliderTrack"));
				dicImage.Add("sliderThumb", Content.Load<Texture2D>("Image/sliderThumb"));
				dicImage.Add("btnOrange", Content.Load<Texture2D>("Image/btnOrange"));
				dicImage.Add("btnCover", Content.Load<Texture2D>("Image/btnCover"));
				dicImage.Add("chkMark", Content.Load<Texture2D>("Image/chkMark"));
				dicImage.Add("scBtnMark", Content.Load<Texture2D>("Image/scBtnMark"));
				dicImage.Add("maxMinIcon", Content.Load<Texture2D>("Image/maxMinIcon"));
				dicImage.Add("btnClose", Content.Load<Texture2D>("Image/btnClose"));
				dicImage.Add("winIcon", Content.Load<Texture2D>("Image/winIcon"));
				dicImage.Add("winIcon2", Content.Load<Texture2D>("Image/winIcon2"));
				dicImage.Add("minimizeIcon", Content.Load<Texture2D>("Image/minimizeIcon"));
				dicImage.Add("pinIcon", Content.Load<Texture2D>("Image/pinIcon"));
				dicImage.Add("mouseCursor", Content.Load<Texture2D>("Image/mouseCursor"));

				htEffect.Add("md", Content.Load<SoundEffect>("Sound/effect/md").CreateInstance());
				htEffect.Add("dialog", Content.Load<SoundEffect>("Sound/effect/dialog").CreateInstance());
				htEffect.Add("fail", Content.Load<SoundEffect>("Sound/effect/fail").CreateInstance());
				htEffect.Add("fail01", Content.Load<SoundEffect>("Sound/effect/fail01").CreateInstance());
				htEffect.Add("message", Content.Load<SoundEffect>("Sound/effect/message").CreateInstance());
				htEffect.Add("confirm", Content.Load<SoundEffect>("Sound/effect/confirm").CreateInstance());
				htEffect.Add("notification", Content.Load<SoundEffect>("Sound/effect/notification").CreateInstance());

				// Registers a single white pixel as the "unit" image.
				Texture2D unitImage = new Texture2D(GraphicsDevice, 1, 1, true, SurfaceFormat.Color);
				Color[] unitImageArr = new Color[1];
				unitImageArr[0] = Color.White;
				unitImage.SetData<Color>(unitImageArr);
				dicImage.Add("unit", unitImage);

				// Builds a 20-pixel gradient in which ratio runs from 0 to 0.95; i = 0 gives (0.8,
				// 0.1, 0), and i = 10 gives red 1.3, clamped to full, with green 0.6 and blue 0.5.
				Texture2D unitLineImage = new Texture2D(GraphicsDevice, 20, 1, false, SurfaceFormat.Color);
				Color[] unitLineImageArr = new Color[20];
				for (int i = 0; i < 20; i++)
				{
					float ratio = i / 20f;
					unitLineImageArr[i] = new Color(0.8f + ratio, 0.1f + ratio, ratio);
				}
				unitLineImage.SetData<Color>(unitLineImageArr);
				dicImage.Add("unitLine", unitLineImage);

				masterWin.Size = new Vector2(Width, Height);
				masterWin.BackColor = Color.Black;
				masterWin.LoadContent();

				// A saved id fills in the login box and ticks save-id; with no id the box is
				// unticked, so SaveEnvironmentFile keeps writing an empty id.
				if (!string.IsNullOrEmpty(envId))
				{
					lgWin.Id = envId;
					lgWin.IsSaveIdChecked = true;
				}
				else
				{
					lgWin.IsSaveIdChecked = false;
				}

				tb.Size = new Vector2(Width, tb.Size.Y);
				tb.StartLocation = Controls.Window.WindowLocation.Bottom;

				lgWin.StartLocation = Controls.Window.WindowLocation.Center;
				cgWin.StartLocation = Controls.Window.WindowLocation.Center;
				mevWin.StartLocation = Controls.Window.WindowLocation.Center;
				dueMsgWin.StartLocation = Controls.Window.WindowLocation.Center;
				duePhotoWin.StartLocation = Controls.Window.WindowLocation.Center;
				ssWin.StartLocation = Controls.Window.WindowLocation.Top;
				cshWin.StartLocation = Controls.Window.WindowLocation.Center;
				cpnWin.StartLocation = Controls.Window.WindowLocation.Center;
				opWin.StartLocation = Controls.Window.WindowLocation.Center;
				walWin.StartLocation = Controls.Window.WindowLocation.Center;
				smWin.StartLocation = Controls.Window.WindowLocation.Center;
				esWin.StartLocation = Controls.Window.WindowLocation.Center;

				// The master window is scaled on each axis separately from OriginSize to the
				// screen, which may stretch it; lgWin is then made uniform by copying its X scale
				// to Y.
				masterWin.Scale3 = new Vector2(ActivityWidth / masterWin.OriginSize.X, ActivityHeight / masterWin.OriginSize.Y);
				masterWin.SetPrincipalWindowScale3();
				masterWin.SetScale3();

				lgWin.Scale3 = new Vector2(lgWin.Scale3.X, lgWin.Scale3.X);
				lgWin.SetPrincipalWindowScale3();
				lgWin.SetScale3();

				// Used below to decide whether each window is fitted to the screen width or to the
				// height left above the taskbar.
				float screenRatio = (float)ActivityWidth / ActivityHeight;

				if (MainActivity.IsMobile)
				{
					// The taskbar is stretched to the screen width, and its height gets 1.3 times
					// that factor; an 800-wide bar on a 1600-wide screen gets 2 on X and 2.6 on Y.
					// The reset to the origin is then overridden by placing it at the bottom.
					tb.Scale3 = tb.Scale3 * new Vector2(Game1.ActivityWidth / tb.Size.X, Game1.ActivityWidth / tb.Size.X * 1.3f);
					tb.SetPrincipalWindowScale3();
					tb.SetScale3();
					if (tb.Pos.X + tb.Size.X > ActivityWidth || tb.Pos.Y + tb.Size.Y > ActivityHeight)
					{
						tb.Location2 = Vector2.Zero;
					}
					tb.Location2 = new Vector2(0, masterWin.Size.Y - tb.Size.Y);

					// Every child window except RemoteEntryWindow and the taskbar is rescaled:
					// RoomSelectWindow fills the space above the taskbar, stretched if needed, and
					// others fit uniformly. A 500x550 window (ratio 0.91) on a 1600x900 screen
					// (ratio 1.78) is not wider than the screen, so it is scaled to the height
					// left above the taskbar divided by 550.
					masterWin.SortedWindowList.ForEach(s =>
					{
						if (!(s is RemoteEntryWindow) && !(s is TaskBar))
						{
							if (s is RoomSelectWindow)
							{
								s.Scale3 = s.Scale3 * new Vector2(Game1.ActivityWidth / s.Size.X, (Game1.ActivityHeight - tb.Size.Y) / s.Size.Y);
							}
							else
							{
								if (s.Size.X / s.Size.Y > screenRatio)
								{
									s.Scale3 = s.Scale3 * new Vector2(Game1.ActivityWidth / s.Size.X, Game1.ActivityWidth / s.Size.X);
								}
								else
								{
									s.Scale3 = s.Scale3 * new Vector2((Game1.ActivityHeight - tb.Size.Y) / s.Size.Y, (Game1.ActivityHeight - tb.Size.Y) / s.Size.Y);
								}
							}
							s.SetPrincipalWindowScale3();
							s.SetScale3();
							if (s.Pos.X + s.Size.X > ActivityWidth || s.Pos.Y + s.Size.Y > ActivityHeight)
							{
								s.Location2 = Vector2.Zero;
							}
							// After any reset, the window is finally centred horizontally at the
							// top.
							s.Location2 = new Vector2(masterWin.Size.X / 2f - s.Size.X / 2f, 0f);
						}
					});

					gsWin.IsEnabled = false;
				}

				/* update check */
				try
				{
					// The connection stream is shared through RWConnection.Ns for the length of
					// this check and is closed and cleared once the reply handling ends.
					TcpClient client = new TcpClient(MainActivity.IsTestAddress ? "192.168.0.2" : "cardlobby.example", 31211);
					client.NoDelay = true;
					RWConnection.Ns = client.GetStream();

					// Sends the game version with a fixed platform tag and reads a single reply.
					RWConnection.Write("gameVer$" + Version + "$android", false);

					string read = RWConnection.Read();
					// Three outcomes: a matching version goes on to the server list, a version
					// mismatch marks the game for update and exit, and any other reply does
					// nothing before the connection is closed.
					if (read.StartsWith("okMatchVer$"))
					{
						string[] strArr = read.Split(new string[] { "$" }, StringSplitOptions.RemoveEmptyEntries);
						bool align = false;
						if (strArr.Length > 1)
						{
							// The second field must parse with Convert.ToBoolean, which accepts
							// "True" or "False" in any case; anything else throws into the exit
							// path below. A missing field leaves align false.
							align = Convert.ToBoolean(strArr[1]);
						}

						/* serverList */
						RWConnection.Write("serverList$", false);
						read = RWConnection.Read();
						if (read.StartsWith("okServerList$"))
						{
							// The list follows the first '$'. Entries are separated by "@#" and
							// hold address, name, province and state separated by "@^", so
							// "x@^Main@^P@^1" adds one server with state 1. An entry with fewer
							// than four parts throws and ends the whole check.
							string[] rtnstr = read.Split(new char[] { '$' });
							string[] arr = rtnstr[1].Split(new string[] { "@#" }, StringSplitOptions.RemoveEmptyEntries);

							foreach (string str in arr)
							{
								string[] serverInfo = str.Split(new string[] { "@^" }, StringSplitOptions.RemoveEmptyEntries);
								string sIp = serverInfo[0];
								string sName = serverInfo[1];
								string sProv = serverInfo[2];
								int sState = Convert.ToInt32(serverInfo[3]);

								ssWin.AddServerList(sIp, sName, sProv, sState);
							}

							// If the server-select window reaches below the screen, it is scaled
							// uniformly from OriginSize to the screen height and centred at the
							// top.
							if (ssWin.Pos.Y + ssWin.Size.Y > ActivityHeight)
							{
								ssWin.Scale3 = new Vector2(ActivityHeight / ssWin.OriginSize.Y, ActivityHeight / ssWin.OriginSize.Y);
								ssWin.SetPrincipalWindowScale3();
								ssWin.SetScale3();
								ssWin.Location2 = new Vector2(ActivityWidth / 2 - ssWin.Size.X / 2f, 0f);
							}

							if (!align)
							{
								ssWin.IsNoSelect = true;
							}
						}
					}
					else if (read.StartsWith("noMatchVersion$"))
					{
						// The update address is the text after the first '#', so a reply without
						// '#' throws into the exit path.
						string[] rtnstrArr = read.Split(new char[] { '#' });

						IsExit = true;
						isUpdate = true;
						updateAddr = rtnstrArr[1];
					}

					RWConnection.Ns.Close();
					RWConnection.Ns = null;

					client.Close();
					client = null;
				}
				catch (Exception)
				{
					// Any failure in the check, including a failed connection or a malformed
					// reply, shows a message, marks a forced exit and closes the game.
					MsgBox("Connection fail\r\nPlease check http://cardlobby.example", 0);
					IsForcedExit = true;
					this.CloseGame();
				}
			}
		}
	}
}
