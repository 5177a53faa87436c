/*
 * A window for composing a message, with a recipient box limited to 15 characters, a multi-line
 * content box limited to 140, and Send and Cancel buttons. Send strips reserved sequences from
 * both boxes, writes a sendMsg packet through RWConnection and sets IsLoading. Cancel only
 * disables the window, so the typed text stays until ClearText is called. NoticeResult shows a
 * result notice in a new MessageWindow placed at the top center of this window.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;
using System.Collections;

namespace Holdem.UI
{
    class MessageSendWindow : Window
    {
        Label lblTo;
        TextBox txtToId;

        Label lblContent;
        TextBox txtContent;

        MainButton btnSend, btnCancel;

        Dictionary<string, Texture2D> dicImage;
        Dictionary<string, SpriteFont> dicFont;

        public MessageSendWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
            : base(dicImage, dicFont, null)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            HasComboBox = true;
            HasCloseWin = true;

            this.lblTo = new Label(dicImage, dicFont);
            this.lblTo.Location = new Vector2(5, 37);
            this.lblTo.Text = "To : ";

            this.txtToId = new TextBox(dicImage, dicFont, "arial10");
            this.txtToId.Location = new Vector2(35, 35);
            this.txtToId.MaxChar = 15;
            this.txtToId.IsFocus = false;

            this.lblContent = new Label(dicImage, dicFont);
            this.lblContent.Location = new Vector2(5, 65);
            this.lblContent.Text = Translation.Trans("Content");

            this.txtContent = new TextBox(dicImage, dicFont, "arial10");
            this.txtContent.Location = new Vector2(5, 85);
            this.txtContent.MaxChar = 140;
            this.txtContent.IsFocus = false;
            this.txtContent.IsMultiLine = true;

            this.btnSend = new MainButton(this.dicImage, this.dicFont);
            this.btnSend.Location = new Vector2(60, 200);
            this.btnSend.Text = Translation.Trans("Send");
            this.btnSend.MouseClick += new MouseEventHandler(BtnSend_MouseClick);

            this.btnCancel = new MainButton(this.dicImage, this.dicFont);
            this.btnCancel.Location = new Vector2(200, 200);
            this.btnCancel.Text = Translation.Trans("Cancel");
            this.btnCancel.MouseClick += new MouseEventHandler(BtnCancel_MouseClick);                                    

            this.Controls.Add(lblTo);
            this.Controls.Add(txtToId);

            this.Controls.Add(lblContent);
            this.Controls.Add(txtContent);

            this.Controls.Add(btnSend);
            this.Controls.Add(btnCancel);
        }

        void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            this.IsEnabled = false;
        }

        void BtnSend_MouseClick(object sender, MouseEventArgs e)
        {
            // The send packet uses "#_" as its field separator, so line breaks and the "#_", "#@",
            // "#%", "#$" and "#>" sequences are removed first from the recipient and the content,
            // again until none is left; otherwise they could split or corrupt the fields. The
            // stripped text is also written back into the box.
            foreach (TextBox box in new TextBox[] { txtToId, txtContent })
            {
                string text;
                // One pass is not enough: '##__' loses the '#_' in its middle and becomes '#_',
                // which the next pass removes, leaving an empty string.
                do
                {
                    text = box.Text;
                    box.Text = box.Text.Replace("\r\n", string.Empty);
                    box.Text = box.Text.Replace("#_", string.Empty);
                    box.Text = box.Text.Replace("#@", string.Empty);
                    box.Text = box.Text.Replace("#%", string.Empty);
                    box.Text = box.Text.Replace("#$", string.Empty);
                    box.Text = box.Text.Replace("#>", string.Empty);
                } while (box.Text != text);
            }

            // Packet layout: sendMsg, sender id, recipient id, content, separated by "#_".
            RWConnection.Write("sendMsg#_" + UserInfo.Id + "#_" + txtToId.Text + "#_" + txtContent.Text, false);

            IsLoading = true;
        }

        /// <summary>
        /// Fills the recipient box through SetTypedText rather than by assigning Text directly.
        /// </summary>
        public void SetToId(string pTo)
        {
            this.txtToId.SetTypedText(pTo, null);            
        }        

        public void ClearText()
        {
            txtToId.TextClear();
            txtContent.TextClear();
        }

        /// <summary>
        /// Each call creates a new MessageWindow. It is positioned only after NoticeMsg, because
        /// setting the message resizes it. The x offset centers it, so a 300-wide notice over this
        /// 330-wide window sits 15 pixels in from Pos.
        /// </summary>
        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            MessageWindow mw = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(mw);
            mw.NoticeMsg(msg, dueTime, effect);
            mw.Location2 = this.Pos + new Vector2(Size.X / 2 - mw.Size.X / 2, 0);            
        }

        /// <summary>
        /// Both boxes end at x 325 (35 + 290 and 5 + 320), inside the 330-pixel window width set
        /// last.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            this.txtToId.Size = new Vector2(290, 20);

            this.txtContent.Size = new Vector2(320, 100);

            Size = new Vector2(330, 245);
        }
    }
}
