/*
 * Shows a notice window that recommends one of two games and, through its button, either launches
 * the installed game's executable or starts a downloader with a '$'-separated argument string.
 * SetRecommend stores the game index and install flag that the click handler later reads, sets the
 * message through NoticeMsg, and scales the button text. Update adds elapsed milliseconds while
 * the window is enabled and DueTime is positive, then hides it once the total passes DueTime; the
 * -1 that SetRecommend passes keeps the notice up until closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
	class GameSelectWindow : Window
	{
		string msg = null;

		Controls.Label lblMsg = null, lblClick = null;
		MainButton btnExecute = null;
		Dictionary<string, Texture2D> dicImage = null;
		Dictionary<string, SpriteFont> dicFont = null;
		int time = 0;
		bool isInstalled = false;

		public bool IsEnabled {
			get{ return base.IsEnabled; }
			// Enabling restarts the timer, so a new notice gets its full DueTime.
			set{ base.IsEnabled = value; time = 0; }
		}

		public int DueTime { get; set; }
		public string Msg {
			get { return msg; }
			set{ 
				msg = value; 

				if (lblMsg != null && btnExecute != null) {
					lblMsg.Text = msg; 
					lblMsg.Size = new Vector2((int)lblMsg.Font.MeasureString (lblMsg.Text).X, (int)lblMsg.Font.MeasureString (lblMsg.Text).Y);

					// The window grows beyond 300x100 by however much the label exceeds 290x50;
					// for example, a 350x40 label gives a 360x100 window.
					Size = new Vector2 (300 + (lblMsg.Size.X > 290 ? lblMsg.Size.X - 290 : 0), 100 + (lblMsg.Size.Y > 50 ? lblMsg.Size.Y - 50 : 0));
				}
			}
		}

		/// <summary>
		/// Holds -1 until SetRecommend runs, and any value other than 0 or 1 makes the click do
		/// nothing.
		/// </summary>
		int index = -1;
		public GameSelectWindow (Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
			: base (dicImage, dicFont, htEffect)
		{
			this.dicImage = dicImage;
			this.dicFont = dicFont;

			HasComboBox = false;
			HasCloseWin = true;

			lblMsg = new Label (dicImage, dicFont);
			lblMsg.Location = new Vector2 (5, 15);

			lblClick = new Label (dicImage, dicFont);
			lblClick.Location = new Vector2 (5, 55);
			lblClick.Text = "Click => ";

			btnExecute = new MainButton (dicImage, dicFont);
			btnExecute.Location = new Vector2 (90, 50);
			btnExecute.Text = "Download";
			btnExecute.MouseClick += new MouseEventHandler (BtnExecute_MouseClick);

			Controls.Add (lblMsg);
			Controls.Add (lblClick);
			Controls.Add (btnExecute);
		}

		private void BtnExecute_MouseClick (object sender, MouseEventArgs e)
		{
			string dir = Environment.GetFolderPath (Environment.SpecialFolder.ProgramFiles) + "\\Elrotix\\";
			string strDir = String.Empty;
			string exefile = String.Empty;

			if (index == 0) {
				if (isInstalled) {
					strDir = dir + "Bingo\\";
					exefile = strDir + "Bingo.exe";

					Process.Start (exefile);
				} else {
					strDir = dir + "Holdem\\";
					exefile = strDir + "GameDownloader.exe";

					// The downloader receives its fields joined by '$' in one argument.
					Process.Start (exefile, "Bingo$Bingo$Bingo_setup.zip$Bingo_setup.msi$http://downloads.example/Full/");
				}
			} else if (index == 1) {
				if (isInstalled) {
					strDir = dir + "Holdem\\";
					exefile = strDir + "Holdem.exe";

					Process.Start (exefile);
				} else {
					strDir = dir + "Bingo\\";
					exefile = strDir + "GameDownloader.exe";

					Process.Start (exefile, "Holdem$Holdem$Holdem_Setup.zip$Holdem_Setup.msi$http://downloads.example/Full/");
				}
			}
		}


		public override void LoadContent ()
		{
			base.LoadContent ();

			lblMsg.Font = dicFont ["arial20"];
			// Sizes are measured here because the fonts are only assigned in LoadContent.
			lblMsg.Size = new Vector2 ((int)lblMsg.Font.MeasureString (lblMsg.Text).X, (int)lblMsg.Font.MeasureString (lblMsg.Text).Y);

			lblClick.Font = dicFont ["arial16"];
			lblClick.Size = new Vector2 ((int)lblClick.Font.MeasureString (lblClick.Text).X, (int)lblClick.Font.MeasureString (lblClick.Text).Y);


			BackColor = Color.Yellow;
		}

		public override void Update (Rectangle mouseRect, GameTime gameTime)
		{
			base.Update (mouseRect, gameTime);

			if (IsEnabled && DueTime > 0) {
				time = time + gameTime.ElapsedGameTime.Milliseconds;

				if (time > DueTime) {
					time = 0;
					// Writing the msg field clears the text without going through the Msg setter,
					// so the label keeps its old text and size.
					DueTime = 3000;
					IsEnabled = false;
					IsActive = false;
					msg =  "";
				}
			}
		}

		public void NoticeMsg(string msg, int dueTime) {
			IsEnabled = true;
			Msg = msg;
			DueTime = dueTime;
		}

		public void SetRecommend(int pIndex, bool pIsInstalled) {
			index = pIndex;
			isInstalled = pIsInstalled;


			if (pIndex == 0) {
				if (pIsInstalled == true) {
					NoticeMsg ("Play Bingo", -1);
					btnExecute.Text = "Play Bingo";	
				} else {
					NoticeMsg ("Download Bingo", -1);
					btnExecute.Text = "Download Bingo";					
				}
			} else if (pIndex == 1) {
				if (pIsInstalled == true) {
					NoticeMsg ("Play Texas Holdem", -1);
					btnExecute.Text = "Play Texas Holdem";
				} else {
					NoticeMsg ("Download Texas Holdem", -1);
					btnExecute.Text = "Download Texas Holdem";
				}
			}

			// The horizontal scale is the text width in the window font divided by the button
			// width, times 0.7; for example, text 200 wide on a 100-wide button gives 1.4.
			btnExecute.Scale2 = new Vector2 (Font.MeasureString (btnExecute.Text).X / btnExecute.Size.X * 0.7f, 1);

		}

	}
}
