/*
 * Shows a newly created guest account's ID and password and lets the user log in with them. The
 * caller sets GuestId and GuestPwd, whose setters also update the on-screen labels. The caller
 * then passes the server reply to SetResultMsg, which shows either a retention notice or a per-IP
 * limit message. The login button sends the stored ID and password as a single login# message
 * through RWConnection.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;
using Holdem.Controls;

namespace Holdem.UI
{
    class CreateGuestWindow : Window
    {
        private string guestId;
        /// <summary>
        /// Setting the property writes both the field and the label, so the display shows what the
        /// login button will send.
        /// </summary>
        public string GuestId 
        {
            get { return this.guestId; }
            set
            {
                this.guestId = value;
                lblGuestId.Text = value;
            }
        }
        private string guestPwd;
        public string GuestPwd
        {
            get { return this.guestPwd; }
            set
            {
                this.guestPwd = value;
                lblGuestPwd.Text = value;
            }
        }

        readonly Label lblGuestId2;
        readonly Label lblGuestPwd2;
        readonly Label lblGuestId;
        readonly Label lblGuestPwd;
        readonly Label lblResult;
        readonly Label lblInfo;
        readonly MainButton btnLogin;

        public CreateGuestWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont,
                            Hashtable htEffect = null)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            this.HasCloseWin = true;
            // Each control is placed relative to an earlier one, so moving lblGuestId2 shifts the
            // whole layout. The password label sits 30 below it, the value labels 120 to the
            // right, the result 30 under the password, the notice 90 lower, and the button 100
            // right of and 40 below the notice.
            lblGuestId2 = new Label(dicImage, dicFont);
            lblGuestId2.Location = new Vector2(10,Window.BarHeight + 5);
            lblGuestId2.Text = Translation.Trans("Guest ID") + " : ";

            lblGuestPwd2 = new Label(dicImage, dicFont);
            lblGuestPwd2.Location = lblGuestId2.Location + new Vector2(0, 30);
            lblGuestPwd2.Text = Translation.Trans("Guest password") + " : ";

            lblGuestId = new Label(dicImage, dicFont);
            lblGuestId.Location = lblGuestId2.Location + new Vector2(120, 0);

            lblGuestPwd = new Label(dicImage, dicFont);
            lblGuestPwd.Location = lblGuestPwd2.Location + new Vector2(120, 0);
            

            lblResult = new Label(dicImage, dicFont);
            lblResult.Location = lblGuestPwd2.Location + new Vector2(0, 30);

            lblInfo = new Label(dicImage, dicFont);
            lblInfo.Location = lblResult.Location + new Vector2(0, 90);
            lblInfo.Text = "* " + Translation.Trans("Please make note of the ID and password.");
            lblInfo.FontColor = Color.Red;

            btnLogin = new MainButton(dicImage, dicFont);
            btnLogin.Location = lblInfo.Location + new Vector2(100, 40);
            btnLogin.Text = Translation.Trans("Log in");
            btnLogin.MouseClick += (s, e) =>
            {
                // The button and the window are disabled before the write so a second click cannot
                // send another login. The message is login#ID#password, for example login#g123#pw.
                btnLogin.IsEnabled = false;
                string msg = "login#" + GuestId + "#" + GuestPwd;
                IsEnabled = false;
                RWConnection.Write(msg, true, this);
            };

            this.Controls.Add(lblGuestId2);
            this.Controls.Add(lblGuestPwd2);
            this.Controls.Add(lblGuestId);
            this.Controls.Add(lblGuestPwd);
            this.Controls.Add(lblResult);
            this.Controls.Add(lblInfo);
            this.Controls.Add(btnLogin);
        }

        /// <summary>
        /// Only retVal values of success and fail change anything. Any exception while parsing,
        /// such as a retMsg with fewer '#' fields than are read, is caught, and the label keeps its
        /// earlier text.
        /// </summary>
        public void SetResultMsg(string retVal, string retMsg)
        {
            try
            {
                if (retVal == "success")
                {
                    // The first '#' field is the day count inserted into the message, so a retMsg
                    // of 30# gives 30.
                    string d = retMsg.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    lblResult.Text = Translation.Trans("Success") + "\r\n" + Translation.Trans("Not used for {0} days Guest ID will be deleted.", d);
                }
                else if (retVal == "fail")
                {
                    // Field 1 is the limit and field 2 is the '@'-separated IP list. Empty fields
                    // are dropped before indexing, so an empty field earlier in retMsg shifts
                    // these positions.
                    string[] ss = retMsg.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    string cnt = ss[1];
                    string[] ips = ss[2].Split(new[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                    string ipTxt = string.Empty;
                    for (int i = 0; i < ips.Length; i++)
                    {
                        // A line break goes before IPs 0, 5, 10 and so on, and every IP except the
                        // last gets a trailing comma. Seven IPs a to g therefore give a line of a,
                        // b, c, d, e, and a second line of f, g.
                        if (i % 5 == 0)
                            ipTxt += "\r\n";
                        ipTxt += ips[i] + (i < ips.Length - 1 ? ", " : string.Empty);
                    }
                    lblResult.Text = Translation.Trans("Each ip can generate to guest ID to max") + " " + cnt + ".\r\n" + Translation.Trans("Please create the account or be the member.") + "\r\n\r\n" + Translation.Trans("The guest ID list in your ip") + " : \r\n" + ipTxt;
                    // After a refusal, the login button and the notice label are disabled.
                    btnLogin.IsEnabled = false;
                    lblInfo.IsEnabled = false;
                }
            }
            catch (Exception)
            {
            }
        }

        #region override func
        public override void LoadContent()
        {
            base.LoadContent();
                        Size = new Vector2(400, 280);
        }

        #endregion

    }
}
