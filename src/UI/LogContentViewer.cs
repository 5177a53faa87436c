/*
 * Shows log lines in a read-only text box inside a panel, with a button that copies the whole text
 * to the Android clipboard and shows a brief confirmation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Android.Content;
using Holdem.Controls;

namespace Holdem.UI
{
	internal class LogContentViewer : Window
	{
		public LogContentViewer(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
			: base(dicImage, dicFont, null)
		{
			HasComboBox = true;
			HasCloseWin = true;

			txtContent = new TextBox(dicImage, dicFont);
			txtContent.Location = new Vector2(5, 5);
			txtContent.IsReadOnly = true;
			txtContent.IsNoRound = true;

			containerPnl = new Panel(dicImage, dicFont);
			containerPnl.DefaultBackColor = Color.GhostWhite;
			containerPnl.OnCursorBackColor = Color.GhostWhite;
			containerPnl.Controls.Add(txtContent);
			containerPnl.Location = new Vector2(5, 35);

			btnCopy = new MainButton(dicImage, dicFont);
			btnCopy.Location = new Vector2(280, 40);
			btnCopy.Text = Translation.Trans("Copy");
			btnCopy.MouseClick += (s, e) =>
			{
				// Any exception from the clipboard call or the notice is caught and ignored, so a
				// failed copy ends the click silently.
				try
				{
					ClipData clip = ClipData.NewPlainText("LogContent", txtContent.Text);
					MainActivity.myClipboard.PrimaryClip = clip;
					MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
					CreateWindow(msgWin);
					msgWin.NoticeMsg(Translation.Trans("Copied to clipboard."), 1000, "confirm");
					// The one-second notice is centred horizontally at the top edge of this
					// window.
					msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, 0);
				}
				catch (Exception)
				{
				}
			};

			this.Controls.Add(containerPnl);
			this.Controls.Add(btnCopy);
		}

		private readonly Panel containerPnl;
		private readonly TextBox txtContent;
		private readonly MainButton btnCopy;

		public override void LoadContent()
		{
			base.LoadContent();
			btnCopy.Scale2 = new Vector2(0.7f, 0.7f);

			// The panel is 5 units larger than the text box in each dimension, and the window
			// height leaves room for the panel's 35-unit top offset.
			txtContent.Size = new Vector2(350, 450);
			containerPnl.Size = new Vector2(355, 455);
			Size = new Vector2(365, 500);
		}

		public void SetContent(string[] content)
		{
			// Each line is appended with a CRLF after whatever the box already holds; nothing is
			// cleared, so repeated calls accumulate.
			foreach (string line in content)
			{
				txtContent.AddMessage(line + "\r\n");
			}
		}
	}
}
