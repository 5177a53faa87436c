/*
 * Displays one message in a closable window: the sender or recipient, the date, and a read-only
 * multi-line body, with Reply and Close buttons. SetContent fills the labels and stores the
 * message's key, ids and text in public properties. Reply passes FromId to the parent, which must
 * be a MessageEntryViewerWindow, so it can open the send window. Close only disables the window,
 * so the same instance is reused for the next message.
 */
using System.Collections.Generic;
using Holdem.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.UI
{
    class MessageContentViewerWindow : Window
    {
        Label lblFromTo;
        Label lblDate;
        TextBox txtContent;

        MainButton btnReply;
        MainButton btnClose;

        Dictionary<string, Texture2D> dicImage;

        Dictionary<string, SpriteFont> dicFont;

        public string MsgKey { get; set; }

        public string FromId { get; set; }

        public string ToId { get; set; }

        public string Content { get; set; }

        public MessageContentViewerWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            
            HasComboBox = true;
            HasCloseWin = true;

            this.lblFromTo = new Label(dicImage, dicFont);
            this.lblFromTo.Location = new Vector2(5, 30);

            this.lblDate = new Label(dicImage, dicFont);
            this.lblDate.Location = new Vector2(5, 50);

            this.txtContent = new TextBox(dicImage, dicFont, "arial10");
            this.txtContent.Location = new Vector2(5, 80);
            this.txtContent.IsFocus = false;
            this.txtContent.IsMultiLine = true;
            this.txtContent.IsReadOnly = true;

            this.btnReply = new MainButton(dicImage, dicFont);
            this.btnReply.Location = new Vector2(60, 195);
            this.btnReply.Text = Translation.Trans("Reply");
            this.btnReply.MouseClick += new MouseEventHandler(this.BtnReply_MouseClick);

            this.btnClose = new MainButton(dicImage, dicFont);
            this.btnClose.Location = new Vector2(200, 195);
            this.btnClose.Text = Translation.Trans("Close");
            this.btnClose.MouseClick += new MouseEventHandler(this.BtnClose_MouseClick);

            Controls.Add(this.lblFromTo);
            Controls.Add(this.lblDate);
            Controls.Add(this.txtContent);
            Controls.Add(this.btnReply);
            Controls.Add(this.btnClose);
        }

        void BtnClose_MouseClick(object sender, MouseEventArgs e)
        {
            IsEnabled = false;
        }

        /// <summary>
        /// The reply is addressed to FromId, the sender of the message being shown, and the parent
        /// turns it into its OpenMsgSendWin event.
        /// </summary>
        void BtnReply_MouseClick(object sender, MouseEventArgs e)
        {
            (Parent as MessageEntryViewerWindow).McvWin_OpenMsgSendWin(this, new StateEventArgs(FromId));
        }

        public void SetContent(string pMsgKey, string pFrom, string pTo, string pDate, string pContent, bool pIsSend)
        {
            this.MsgKey = pMsgKey;
            this.FromId = pFrom;
            this.ToId = pTo;
            this.Content = pContent;

            // Sent messages show the recipient and received messages show the sender.
            this.lblFromTo.Text = pIsSend ? "To : " + pTo : "From : " + pFrom;
            this.lblDate.Text = Translation.Trans("Date") + " : " + pDate;
            // The body is cleared before the new content is added, so text from the previous
            // message doesn't stay behind.
            this.txtContent.TextClear();
            this.txtContent.AddMessage(pContent);
            // Reply is disabled for sent messages, and Close then moves from x 200 to x 125,
            // taking the place between the two button positions.
            this.btnReply.IsEnabled = pIsSend ? false : true;
            this.btnClose.Location = new Vector2(this.btnReply.IsEnabled ? 200 : 125, 195);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Sizes are set after base.LoadContent: a 320x100 body inside a fixed 330x240 window,
            // with Reply stretched 1.2 times horizontally.
            txtContent.Size = new Vector2(320f, 100f);
            btnReply.Scale2 = new Vector2(1.2f, 1f);
            Size = new Vector2(330f, 240f);
        }
    }
}
