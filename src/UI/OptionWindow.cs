/*
 * Builds the settings dialog with mute and full-screen checkboxes, a voice picker, and buttons
 * that open the blocked message-ID list and the blocked photo list. The mute choice is staged in
 * isTempMute and is copied to MainActivity.IsMute only when OK is pressed. Cancel and the close
 * box reset the controls from MainActivity.IsMute and UserInfo.Voice. A voice change is written
 * through RWConnection only on OK, and only when it differs from UserInfo.Voice. The two list
 * buttons only raise events for the owner to handle, and full-screen state is exposed through
 * IsFullScreen and the IsChangedFullScreen flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using Holdem.Controls;

namespace Holdem.UI
{
    class OptionWindow : Window
    {
        /// <summary>
        /// OpenDeniedPhotoListWin 이벤트.
        /// </summary>
        public event EventHandler OpenDeniedPhotoListWin;
        protected virtual void OnOpenDeniedPhotoListWin(EventArgs e)
        {
            // Copying the delegate to a local before the null check stops a subscriber that
            // unsubscribes on another thread from causing a null call between the check and the
            // invocation; the other raise methods follow the same pattern.
            EventHandler handler = OpenDeniedPhotoListWin;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// OpenDeniedMsgIdListWin 이벤트.
        /// </summary>
        public event EventHandler OpenDeniedMsgIdListWin;
        protected virtual void OnOpenDeniedMsgIdListWin(EventArgs e)
        {
            EventHandler handler = OpenDeniedMsgIdListWin;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Hides the base IsEnabled so that enabling the dialog resyncs the voice combo box with
        /// UserInfo.Voice, discarding a selection left from an earlier visit; disabling only passes
        /// the value to the base.
        /// </summary>
        public new bool IsEnabled
        {
            get { return base.IsEnabled; }
            set
            {
                base.IsEnabled = value;
                if (value)
                {
                    // Voice codes have the form "f_2_" or "m_5_". Splitting on '_' gives ["f",
                    // "2", ""], so voice[1] is the number and the key becomes "Female 2", which
                    // matches the combo entry built in the constructor. The parse relies on the
                    // code containing an underscore.
                    string[] voice = UserInfo.Voice.Split('_');
                    cbVoice.SelectedKeyValue = new KeyValuePair<string, string>(
                        (UserInfo.Voice.StartsWith("f_") ? Translation.Trans("Female") + " " + voice[1] : Translation.Trans("Male") + " " + voice[1]),
                        UserInfo.Voice);
                }
            }
        }

        /// <summary>
        /// IsChangedFullScreen 프로퍼티.
        /// </summary>
        public bool IsChangedFullScreen { get; set; }

        /// <summary>
        /// Assigning the value the checkbox already has does nothing; only a real change marks
        /// IsChangedFullScreen, and this class only ever sets that flag to true.
        /// </summary>
        public bool IsFullScreen
        {
            get { return chkFullScreen.IsChecked; }
            set
            {
                if (chkFullScreen.IsChecked != value)
                {
                    IsChangedFullScreen = true;
                    chkFullScreen.IsChecked = value;
                }
            }
        }

        /// <summary>
        /// StopSound 이벤트.
        /// </summary>
        public event EventHandler StopSound;
        protected virtual void OnStopSound(EventArgs e)
        {
            EventHandler handler = StopSound;
            if (handler != null)
                handler(this, e);
        }

        readonly MainButton btnDeniedMsgIdList;
        readonly MainButton btnDeniedPhotoList;
        readonly CheckBox chkMute;
        readonly CheckBox chkFullScreen;
        readonly Label lblVoice;
        readonly ComboBox cbVoice;
        readonly MainButton btnOk;
        readonly MainButton btnCancel;

        /// <summary>
        /// Controls get fixed layout coordinates here and are all added to Controls at the end. The
        /// dialog Size and the control scales are applied later, in LoadContent.
        /// </summary>
        public OptionWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            HasComboBox = true;
            HasCloseWin = true;
            {//chkMute
                chkMute = new CheckBox(dicImage, dicFont);
                chkMute.Location = new Vector2(20, 50);
                chkMute.Text = Translation.Trans("Mute");
                chkMute.FontSize = 1;
                chkMute.MouseClick += new MouseEventHandler(ChkMute_MouseClick);
            }
            {//chkFullScreen
                chkFullScreen = new CheckBox(dicImage, dicFont);
                chkFullScreen.Location = new Vector2(120, 50);
                chkFullScreen.Text = Translation.Trans("Full screen");
                chkFullScreen.FontSize = 1;
                // Any click marks full screen as changed, even one that toggles it back to where
                // it started; unlike the IsFullScreen setter, no comparison is made.
                chkFullScreen.MouseClick += (s, e) =>
                {
                    IsChangedFullScreen = true;
                };
            }
            {//lblVoice
                lblVoice = new Label(dicImage, dicFont);
                lblVoice.Location = new Vector2(20, 100);
                lblVoice.Text = Translation.Trans("Voice") + " : ";
            }
            {//cbVoice
                // Display keys are translated labels, while the values are the voice codes held in
                // UserInfo.Voice and written out on OK.
                List<KeyValuePair<string, string>> lstData = new List<KeyValuePair<string, string>>();
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Female") + " 1", "f_1_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Female") + " 2", "f_2_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Female") + " 3", "f_3_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Female") + " 4", "f_4_"));

                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Male") + " 1", "m_1_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Male") + " 2", "m_2_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Male") + " 3", "m_3_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Male") + " 4", "m_4_"));
                lstData.Add(new KeyValuePair<string, string>(Translation.Trans("Male") + " 5", "m_5_"));

                cbVoice = new ComboBox(dicImage, dicFont, lstData, 120);
                cbVoice.Location = new Vector2(65, 100);
                string[] voice = UserInfo.Voice.Split('_');
                cbVoice.SelectedKeyValue = new KeyValuePair<string, string>(
                    (UserInfo.Voice.StartsWith("f_") ? Translation.Trans("Female") + " " + voice[1] : Translation.Trans("Male") + " " + voice[1]),
                    UserInfo.Voice);
            }
            {//btnDeniedMsgIdList
                btnDeniedMsgIdList = new MainButton(dicImage, dicFont);
                btnDeniedMsgIdList.Text = Translation.Trans("Message block ID list");
                btnDeniedMsgIdList.Location = new Vector2(20, 150);
                btnDeniedMsgIdList.BackColor = Color.DarkOliveGreen;
                btnDeniedMsgIdList.MouseClick += BtnDeniedMsgIdList_MouseClick;
            }
            {//btnDeniedPhotoList
                btnDeniedPhotoList = new MainButton(dicImage, dicFont);
                btnDeniedPhotoList.Text = Translation.Trans("Photo block list");
                btnDeniedPhotoList.Location = new Vector2(20, 200);
                btnDeniedPhotoList.BackColor = Color.DarkOliveGreen;
                btnDeniedPhotoList.MouseClick += new MouseEventHandler(BtnDeniedPhotoList_MouseClick);
            }
            {//btnOk
                btnOk = new MainButton(dicImage, dicFont);
                btnOk.Text = "OK";
                btnOk.Location = new Vector2(70, 260);
                btnOk.MouseClick += new MouseEventHandler(BtnOk_MouseClick);//Save
            }
            {//btnCancel
                btnCancel = new MainButton(dicImage, dicFont);
                btnCancel.Text = Translation.Trans("Cancel");
                btnCancel.Location = new Vector2(210, 260);
                btnCancel.MouseClick += new MouseEventHandler(BtnCancel_MouseClick);
            }

            //Add
            Controls.Add(chkMute);
            Controls.Add(chkFullScreen);
            Controls.Add(lblVoice);
            Controls.Add(cbVoice);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Controls.Add(btnDeniedMsgIdList);
            Controls.Add(btnDeniedPhotoList);

            // The close box is routed through the Cancel handler, so closing discards staged
            // changes exactly as Cancel does.
            CloseWindow += new MouseEventHandler(BtnCancel_MouseClick);//X
        }

        void BtnDeniedPhotoList_MouseClick(object sender, MouseEventArgs e)
        {
            OnOpenDeniedPhotoListWin(null);
        }

        void BtnDeniedMsgIdList_MouseClick(object sender, MouseEventArgs e)
        {
            OnOpenDeniedMsgIdListWin(null);
        }

        void BtnClearDenyPhotoList_MouseClick(object sender, MouseEventArgs e)
        {
            RWConnection.Write("clearPhotoDenyList$", true, this);
        }

        /// <summary>
        /// Resets the checkbox and the combo box to the committed settings before hiding the
        /// window, so the next opening starts from saved values.
        /// </summary>
        void BtnCancel_MouseClick(object sender, EventArgs e)
        {
            chkMute.IsChecked = MainActivity.IsMute;
            string[] voice = UserInfo.Voice.Split('_');
            cbVoice.SelectedKeyValue = new KeyValuePair<string, string>(
                (UserInfo.Voice.StartsWith("f_") ? Translation.Trans("Female") + " " + voice[1] : Translation.Trans("Male") + " " + voice[1]),
                UserInfo.Voice);

            IsEnabled = false;
        }

        /// <summary>
        /// Commits the staged mute flag, raises StopSound and hides the window. The voice request
        /// is written only when the selected code differs from UserInfo.Voice; UserInfo.Voice
        /// itself is not updated here.
        /// </summary>
        void BtnOk_MouseClick(object sender, EventArgs e)
        {
            MainActivity.IsMute = isTempMute;
            OnStopSound(null);
            IsEnabled = false;
            if (UserInfo.Voice != cbVoice.SelectedKeyValue.Value)
            {
                RWConnection.Write("voice$" + cbVoice.SelectedKeyValue.Value);
            }
        }

        /// <summary>
        /// Pending mute choice. It is seeded from MainActivity.IsMute in LoadContent and updated on
        /// each checkbox click, so pressing OK without touching the checkbox writes back the
        /// current value unchanged.
        /// </summary>
        bool isTempMute;

        /// <summary>
        /// Sets the dialog to 350x310, applies the control scales, and seeds both the mute checkbox
        /// and isTempMute from MainActivity.IsMute.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            Size = new Vector2(350, 310);
            btnDeniedMsgIdList.Scale2 = new Vector2(3.2f, 1);
            btnDeniedPhotoList.Scale2 = new Vector2(3.2f, 1);
            chkMute.Scale2 = new Vector2(0.7f, 0.7f);
            chkMute.IsChecked = MainActivity.IsMute;
            isTempMute = MainActivity.IsMute;

            chkFullScreen.Scale2 = new Vector2(0.7f, 0.7f);
        }

        private void ChkMute_MouseClick(object sender, MouseEventArgs e)
        {
            // Copies the checkbox state into the pending value; nothing takes effect until
            // BtnOk_MouseClick.
            isTempMute = chkMute.IsChecked;
        }

        /// <summary>
        /// Shows a MessageWindow child along the dialog's top edge, centred horizontally. For a
        /// 350-wide dialog and a 200-wide message, the offset is 350/2 - 200/2 = 75. Location2 is
        /// set after NoticeMsg has run, and it reads msgWin.Size at that point.
        /// </summary>
        public void NoticeResult(string msg, int dueTime, string effect = "confirm")
        {
            MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(msgWin);
            msgWin.NoticeMsg(msg, dueTime, effect);
            msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, 0);
        }
    }
}
