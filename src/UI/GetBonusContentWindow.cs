/*
 * Displays a received bonus message. SetContent stores the sender, text and amount, fills the
 * labels and the read-only multiline text box, and plays the "message" effect. Reply raises
 * OpenMsgSendWin with the sender so another window can compose an answer, and Close reuses the
 * base window's close handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
	class GetBonusContentWindow : Window
	{
		public event EventHandler<StateEventArgs> OpenMsgSendWin;

		Label lblFromTo = null, lblBonusAmt = null;
		TextBox txtContent = null;
		MainButton btnReply = null, btnClose = null;

		public string From { get; set; }
		public string Content { get; set; }
		public decimal Bonus { get; set; }

		public GetBonusContentWindow (Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
			: base (dicImage, dicFont, htEffect)
		{
			HasComboBox = true;
			HasCloseWin = true;

			lblFromTo = new Label (dicImage, dicFont);
			lblFromTo.Location = new Vector2 (5, 30);

			lblBonusAmt = new Label (dicImage, dicFont);
			lblBonusAmt.Location = new Vector2 (5, 50);

			txtContent = new TextBox (dicImage, dicFont, "arial10");
			txtContent.Location = new Vector2 (5, 80);
			txtContent.IsFocus = false;
			txtContent.IsMultiLine = true;
			txtContent.IsReadOnly = true;

			btnReply = new MainButton (dicImage, dicFont);
			btnReply.Location = new Vector2 (60, 195);
			btnReply.Text = Translation.Trans("Reply");
			btnReply.MouseClick += (object s, MouseEventArgs e) => 
			{
				// The sender comes from From, so SetContent must have run for the reply to have an
				// addressee.
				OpenMsgSendWin (this, new StateEventArgs (From));
			};

			btnClose = new MainButton (dicImage, dicFont);
			btnClose.Location = new Vector2 (200, 195);
			btnClose.Text = Translation.Trans("Close");
			btnClose.MouseClick += (object s, MouseEventArgs e) => 
			{
				this.IBtnClose_MouseClick (null, null);
			};

			Controls.Add (lblFromTo);
			Controls.Add (lblBonusAmt);
			Controls.Add (txtContent);
			Controls.Add (btnReply);
			Controls.Add (btnClose);
		}

		public void SetContent (string pFrom, string pContent, decimal pBonus)
		{
			From = pFrom;
			Content = pContent;
			Bonus = pBonus;

			lblFromTo.Text = "From : " + pFrom;
			// The "0.###" format shows up to three decimals without trailing zeros, so 12.5000
			// becomes "+12.5" and 3 becomes "+3".
			lblBonusAmt.Text = "Bonus : +" + pBonus.ToString ("0.###");

			// The box is cleared first so an earlier message does not remain above the new one.
			txtContent.TextClear ();
			txtContent.AddMessage (pContent);

			PlayEffect ("message");
		}

		public override void LoadContent ()
		{
			base.LoadContent ();

			txtContent.Size = new Vector2 (320, 100);
			// A height of 240 leaves room for the buttons placed at y 195 under the 100-high text
			// box that starts at y 80.
			Size = new Vector2 (330, 240);
		}
	}
}
