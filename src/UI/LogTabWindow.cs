/*
 * Shows a minimizable window with two tabs: a read-only game log, and a chat log with an input box
 * and a Send button. Callers add lines through the SetGameLog overloads and SetChatLog. Game-log
 * lines pass through Translation.TransSentence before display, while chat lines are shown as
 * given. When a game-log line is to be kept, the untranslated text is raised through the
 * SetSaveLog event for a listener to store. Typed chat is cleaned of separator characters and sent
 * through the parent, which must be a Manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using Holdem.Controls;

namespace Holdem.UI
{
    internal class LogTabWindow : Window
    {
        /// <summary>
        /// Raised with the untranslated game-log text in State whenever a line is to be kept; chat
        /// lines never raise it.
        /// </summary>
        public event EventHandler<StateEventArgs> SetSaveLog;

        protected virtual void OnSetSaveLog(StateEventArgs e)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call can't cause a null invocation.
            var handler = this.SetSaveLog;
            if (handler != null) handler(this, e);
        }

        TabElement teChat, teGameLog;
        TabContainer tctMsg;
        TextBox txtChatLog, txtGameLog;
        Panel pnlChat, pnlGameLog;
        MainButton btnSend;
        TextBox txtChatInput;

        int testChat = 0;

        public LogTabWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;
            HasMinWin = true;

            // 게임로그 항목
            txtGameLog = new TextBox(dicImage, dicFont, "arial10");
            txtGameLog.Location = new Vector2(5, 5);
            txtGameLog.IsReadOnly = true;
            txtGameLog.IsNoRound = true;

            pnlGameLog = new Panel(dicImage, dicFont);
            // The hover color matches the default color, so the log background stays GhostWhite
            // under the cursor; the chat panel below is set up the same way.
            pnlGameLog.DefaultBackColor = Color.GhostWhite;
            pnlGameLog.OnCursorBackColor = Color.GhostWhite;
            pnlGameLog.Controls.Add(txtGameLog);
            pnlGameLog.Location = new Vector2(5f, 2f);

            teGameLog = new TabElement(dicImage, dicFont, 0);
            teGameLog.AddControl(pnlGameLog);

            // 채팅 항목
            txtChatLog = new TextBox(dicImage, dicFont, "arial10");
            txtChatLog.Location = new Vector2(5, 5);
            txtChatLog.IsReadOnly = true;
            txtChatLog.IsNoRound = true;

            pnlChat = new Panel(dicImage, dicFont);
            pnlChat.DefaultBackColor = Color.GhostWhite;
            pnlChat.OnCursorBackColor = Color.GhostWhite;
            pnlChat.Controls.Add(txtChatLog);
            pnlChat.Location = new Vector2(5f, 2f);

            txtChatInput = new TextBox(dicImage, dicFont, "arial10");
            txtChatInput.Location = new Vector2(5f, 175f);
            // Pressing Enter in the input box and clicking Send both go to SendChat, so the two
            // paths behave the same.
            txtChatInput.PressEnter += new EventHandler(TxtChatInput_PressEnter);
            txtChatInput.MaxChar = 100;

            btnSend = new MainButton(dicImage, dicFont);
            btnSend.Location = new Vector2(280f, 175f);
            btnSend.Text = Translation.Trans("Send");
            btnSend.MouseClick += new MouseEventHandler(BtnSend_MouseClick);

            teChat = new TabElement(dicImage, dicFont, 1);
            teChat.AddControl(pnlChat);
            teChat.AddControl(txtChatInput);
            teChat.AddControl(btnSend);

            tctMsg = new TabContainer(dicImage, dicFont);
            tctMsg.AddTab(teGameLog);
            tctMsg.AddTab(teChat);
            tctMsg.Location = new Vector2(5f, 15f);

            Controls.Add(tctMsg);
        }

        void TxtChatInput_PressEnter(object sender, EventArgs e)
        {
            SendChat();
        }

        private void BtnSend_MouseClick(object sender, MouseEventArgs e)
        {
            SendChat();
        }

        /// <summary>
        /// Strips '$', '#' and the listed sequences from the typed text, because the outgoing
        /// message joins the command and the text with '$'. For example, 'a$b#c' is sent as 'abc'.
        /// If nothing is left after cleaning, nothing is sent and the input is left as it is.
        /// </summary>
        private void SendChat()
        {
            string data = txtChatInput.Text;
            data = data.Replace("$", "");
            data = data.Replace("#>", "");
            data = data.Replace("#", "");
            data = data.Replace("_i$_", "");

            if (data != "")
            {
                // The input is cleared before the role checks, so a user who is neither a
                // participant nor a renter loses the typed text and sees the notice instead.
                txtChatInput.TextClear();

                // A participant's chat goes to the room, and otherwise a renter's chat goes to the
                // manager channel; because of this order, a user who is both chats in the room.
                if ((Parent as Manager).IsParticipated)
                {
                    (Parent as Manager).TransactionMsg("roomChat$" + data);
                    return;
                }
                else if ((Parent as Manager).IsRental)
                {
                    (Parent as Manager).TransactionMsg("managerChat$" + data);
                    return;
                }
                else
                {
                    (Parent as Manager).NoticeResult(Translation.Trans("Only players can chat"), 2000);
                }
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();
            teGameLog.Text = "Game Log";
            txtGameLog.Size = new Vector2(320f, 190f);
            pnlGameLog.Size = new Vector2(325f, 195f);
            teChat.Text = Translation.Trans("Chat");
            txtChatLog.Size = new Vector2(320f, 160f);
            pnlChat.Size = new Vector2(325f, 165f);
            txtChatInput.Size = new Vector2(270f, 20f);
            btnSend.Scale2 = new Vector2(0.7f, 0.7f);

            tctMsg.Size = new Vector2(340f, 210f);
            // The window is the tab container plus 10 pixels in width and 35 in height: 340x210
            // gives 350x245.
            Size = new Vector2(tctMsg.Size.X + 10, tctMsg.Size.Y + 35);
            tctMsg.SetTabLoc();
        }

        /// <summary>
        /// Displays the translated text; only when isSave is set is the original, untranslated msg
        /// raised through SetSaveLog.
        /// </summary>
        public void SetGameLog(string msg, bool isSave, Color color)
        {
            txtGameLog.AddMessage(Translation.TransSentence(msg) + "\r\n");

            if (isSave)
            {
                StateEventArgs stae = new StateEventArgs();
                stae.State = msg;
                OnSetSaveLog(stae);
            }
        }

        /// <summary>
        /// Fills the {0} placeholder with the amount. In USD mode, the displayed line uses amt *
        /// UsdCredit with two decimals above 10 and four otherwise (exactly 10 gets four), so
        /// 12.3456 shows as 12.35 and 0.123456 as 0.1235, after CapitalSymbol. The saved text
        /// always uses the credit form 'C ' with up to three decimals and no trailing zeros, so
        /// 1.23456 becomes 'C 1.235' and 2 becomes 'C 2', whatever the display mode.
        /// </summary>
        public void SetGameLog(string msg, decimal amt, bool isSave, Color color)
        {
            string saveMsg = string.Empty;
            string realMsg = string.Empty;
            string exchangeAmt = string.Empty;

            if (Game1.IsUsdMode)
            {
                exchangeAmt = UserInfo.CapitalSymbol + (amt * Game1.UsdCredit).ToString((amt * Game1.UsdCredit) > 10 ? "0.##" : "0.####");
            }
            else
            {
                exchangeAmt = "C " + amt.ToString("0.###");
            }

            saveMsg = msg.Replace("{0}", exchangeAmt);
            realMsg = msg.Replace("{0}", "C " + amt.ToString("0.###"));

            txtGameLog.AddMessage(Translation.TransSentence(saveMsg) + "\r\n");

            if (isSave)
            {
                StateEventArgs stae = new StateEventArgs();
                stae.State = realMsg;
                OnSetSaveLog(stae);
            }
        }

        /// <summary>
        /// Always raises SetSaveLog, with addSaveMsg appended to the untranslated text; only msg
        /// itself is displayed.
        /// </summary>
        public void SetGameLog(string msg, string addSaveMsg, Color color)
        {
            txtGameLog.AddMessage(Translation.TransSentence(msg) + "\r\n");

            StateEventArgs stae = new StateEventArgs();
            stae.State = msg + addSaveMsg;
            OnSetSaveLog(stae);
        }

        public void SetChatLog(string msg, Color color)
        {
            txtChatLog.AddMessage(msg + "\r\n");
        }

        /// <summary>
        /// Resets only the game-log box, while IniChatLog below also clears any unsent input.
        /// </summary>
        public void IniGameLog()
        {
            txtGameLog.IniText();
        }

        public void IniChatLog()
        {
            txtChatLog.IniText();
            txtChatInput.TextClear();
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);
        }


    }
}
