/*
 * A form for sending a bonus to another user, with fields for recipient id, amount and message
 * text. Send strips protocol markers from the recipient and message, then parses the amount. On
 * success it writes one "#_"-separated sendBonus command through RWConnection and marks the window
 * as loading. If parsing fails, the amount box turns orange and a failure notice appears. Cancel
 * only disables the window, and outside code can prefill the recipient, clear the fields and show
 * results through NoticeResult.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System.Collections;

using Holdem.Controls;
using Holdem.Collections;


namespace Holdem.UI
{
    class SendBonusWindow : Window
    {
        private Label lblTo;
        private TextBox txtToId;
        private Label lblBonus;
        private TextBox txtBonus;
        private Label lblContent;
        private TextBox txtContent;
        private MainButton btnSend;
        private MainButton btnCancel;
        
        public SendBonusWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect = null)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            this.HasCloseWin = true;
            
            this.lblTo = new Label(dicImage, dicFont);
            this.lblTo.Location = new Vector2(5, 37);
            this.lblTo.Text = "To : ";
            this.txtToId = new TextBox(dicImage, dicFont, "arial10");
            this.txtToId.Location = new Vector2(35, 35);
            this.txtToId.MaxChar = 15;
            // Both text boxes start unfocused; the numeric amount box keeps the default focus
            // state.
            this.txtToId.IsFocus = false;

            this.lblBonus = new Label(dicImage, dicFont);
            this.lblBonus.Location = new Vector2(5, 37 + 30);
            this.lblBonus.Text = Translation.Trans("Bonus amount") + " : ";
            this.txtBonus = new TextBox(dicImage, dicFont);
            this.txtBonus.Location = new Vector2(120, 33+30);
            // The amount box accepts numbers only and is not sanitized below, because the value
            // sent is the parsed decimal, not the raw text.
            this.txtBonus.IsNumber = true;

            this.lblContent = new Label(dicImage, dicFont);
            this.lblContent.Location = new Vector2(5, 37 + 60);
            this.lblContent.Text = Translation.Trans("Content");
            
            this.txtContent = new TextBox(dicImage, dicFont, "arial10");
            this.txtContent.Location = new Vector2(5, 57 + 60);
            this.txtContent.MaxChar = 140;
            this.txtContent.IsFocus = false;
            this.txtContent.IsMultiLine = true;

            this.btnSend = new MainButton(dicImage, dicFont);
            this.btnSend.Location = new Vector2(60, 230);
            this.btnSend.Text = Translation.Trans("Send");
            this.btnSend.MouseClick += new MouseEventHandler(this.BtnSend_MouseClick);

            this.btnCancel = new MainButton(dicImage, dicFont);
            this.btnCancel.Location = new Vector2(200, 230);
            this.btnCancel.Text = Translation.Trans("Cancel");
            this.btnCancel.MouseClick += new MouseEventHandler(this.BtnCancel_MouseClick);

            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.txtToId);
            this.Controls.Add(this.lblBonus);
            this.Controls.Add(this.txtBonus);
            this.Controls.Add(this.lblContent);
            this.Controls.Add(this.txtContent);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnCancel);
        }

        private void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Cancel hides the window without clearing the fields, so reopening it shows the same
            // input.
            this.IsEnabled = false;
        }

        private void BtnSend_MouseClick(object sender, MouseEventArgs e)
        {
            // Line breaks and the "#" pairs used as markers by the outgoing protocol are removed
            // from the recipient and the message, again until none is left (removing "#_" from
            // "##__" leaves "#_"), so user text cannot add or shift fields in the "#_"-separated
            // command.
            foreach (TextBox box in new TextBox[] { this.txtToId, this.txtContent })
            {
                string text;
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


            Decimal bonus;
            // TryParse uses the current culture, so a comma-decimal culture reads "1,5" as 1.5.
            // That value is then always written with a dot, as "1.5".
            if (Decimal.TryParse(this.txtBonus.Text, out bonus))
            {
                // The fields are sent in this order: command, sender id, recipient, amount and
                // content. Content is the last field.
                RWConnection.Write("sendBonus" + "#_"
                                        + UserInfo.Id + "#_"
                                        + this.txtToId.Text + "#_"
                                        + bonus.ToString("0.###", CultureInfo.InvariantCulture) + "#_"
                                        + this.txtContent.Text
                                        );
                this.IsLoading = true;
            }
            else
            {
                // The orange highlight marks the box that failed; nothing in this method resets
                // the colour when a later send succeeds.
                this.txtBonus.BackColor = Color.Orange;
                this.NoticeResult(Translation.Trans("fail"), 1000, "fail");
            }
        }

        public void SetToId(string pTo)
        {
            // SetTypedText is used so the recipient appears as if typed by the user.
            this.txtToId.SetTypedText(pTo);
        }
        /// <summary>
        /// Only the recipient and message are cleared; the bonus amount keeps its last value.
        /// </summary>
        public void ClearText()
        {
            this.txtToId.TextClear();
            this.txtContent.TextClear();
        }

        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            // Each call creates a new message window, which is then centred horizontally over this
            // window at its top edge.
            MessageWindow msgW = new MessageWindow(this.dicImage, this.dicFont, this.htEffect, true);
            this.CreateWindow(msgW);
            msgW.NoticeMsg(msg, dueTime, effect);
            msgW.Location2 = this.Pos + new Vector2(this.Size.X / 2 - msgW.Size.X / 2, 0);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            this.txtToId.Size = new Vector2(290, 20);
            this.txtContent.Size = new Vector2(320, 100);

            // The 275 height fits the buttons placed at y 230.
            this.Size = new Vector2(330, 275);
        }
    }
}
