/*
 * Builds a pop-up form for requesting a new poker room: stake and seat-count combo boxes, an
 * auto-only check box, and a rental section with a fee percentage and a room title. LoadContent
 * sizes the window and sets IsAbleRental from UserInfo.CntAbleRental; that setter enables or
 * disables the rental controls, moves the buttons and resizes the window. On Create,
 * BtnMake_MouseClick strips delimiter tokens from the title, turns the fee percentage into a
 * fraction and joins the settings into a '$'-separated makeRoom message written through
 * RWConnection. Cancel, or a message that was actually sent, disables and deactivates the window.
 * An unparsable fee instead tints the fee box orange, shows a failure notice and leaves the window
 * open.
 */
using Holdem.Collections;
using Holdem.Controls;
using Holdem.UI.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using Label = Holdem.Controls.Label;

namespace Holdem.UI
{
    #region 생성창
    /// <summary>
    /// 방생성 창
    /// </summary>
    class RoomMakerWindow : Window
    {
        /// <summary>
        /// Backing field for IsAbleRental; the property setter also drives the state of the rental
        /// controls.
        /// </summary>
        private bool isAbleRental; //보유
        /// <summary>
        /// Sent as the fourth '$' field of the makeRoom message; BtnMake_MouseClick uses whatever
        /// value the owner assigned.
        /// </summary>
        public int RoomNum { get; set; } // 방 번호
        
        private Label lblStake; //스테이크
        private Label lblCntPlayer; //플레이어

        private ComboBox cbSteak; //스테이크 콤보
        private ComboBox cbCntPlayer; //플레이어수

        private Label lblAuto; //자동
        private CheckBox chkAuto; //자동 체크박스

        private CheckBox chkRental; //대여
        private Label lblManagerFeeRatio; //수수료
        private Label lblTitle; // 방제목
        private Label lblPercent; // 퍼센트

        private TextBox txtFeeRatio; //수수료비율
        private TextBox txtTitle; //방제목
        private Label lblTalbetecFeeRatio; //에탭수수료비율
        private Label lblRemainingRoomRental; //남은대여횟수

        private MainButton btnMake;
        private MainButton btnCancel;

        /// <summary>
        /// The setter touches child controls, so it can only run after the constructor has created
        /// them, as LoadContent does.
        /// </summary>
        public bool IsAbleRental    //대여 가능 여부에 따라 컨트롤 활성화
        {
            get { return isAbleRental; }

            set
            {
                isAbleRental = value;

                // When rental is allowed it starts checked, and the user can uncheck it. When it
                // is not allowed it is forced unchecked, so BtnMake_MouseClick takes the
                // non-rental branch.
                chkRental.IsChecked = value;
                chkRental.IsEnabled = value;


                lblRemainingRoomRental.IsEnabled = value;
                lblManagerFeeRatio.IsEnabled = value;
                txtFeeRatio.IsEnabled = value;
                lblPercent.IsEnabled = value;

                lblTitle.IsEnabled = value;
                txtTitle.IsEnabled = value;

                // With rental on, the buttons sit at y=330 below the title box (y=290) and the
                // window grows to 250x380. With rental off, both collapse to y=200 and 250x250.
                btnMake.Location = new Vector2(20, value ? 330 : 200);
                btnCancel.Location = new Vector2(160, value ? 330 : 200);

                Size = value ? new Vector2(250, 380) : new Vector2(250, 250);
            }
        }

        #region 생성자
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="dicImage">이미지</param>
        /// <param name="dicFont">폰트</param>
        public RoomMakerWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            HasComboBox = true;
            HasCloseWin = true; //윈도우 닫기 기능여부

            lblStake = new Label(dicImage, dicFont);
            lblStake.Text = "Stake";
            lblStake.Location = new Vector2(10, 50);

            lblCntPlayer = new Label(dicImage, dicFont);
            lblCntPlayer.Text = "Player count".Trans();
            lblCntPlayer.Location = new Vector2(10, 90);


            // Key and value are the same text. The Value is copied verbatim into the stake field
            // of the makeRoom message.
            List<KeyValuePair<string, string>> stakeList = new List<KeyValuePair<string, string>>();
            stakeList.Add(new KeyValuePair<string, string>("0.01/0.02", "0.01/0.02"));
            stakeList.Add(new KeyValuePair<string, string>("0.05/0.1", "0.05/0.1"));
            stakeList.Add(new KeyValuePair<string, string>("0.1/0.2", "0.1/0.2"));
            stakeList.Add(new KeyValuePair<string, string>("0.5/1", "0.5/1"));
            stakeList.Add(new KeyValuePair<string, string>("1/2", "1/2"));
            stakeList.Add(new KeyValuePair<string, string>("2/4", "2/4"));
            stakeList.Add(new KeyValuePair<string, string>("4/8", "4/8"));
            stakeList.Add(new KeyValuePair<string, string>("10/20", "10/20"));
            stakeList.Add(new KeyValuePair<string, string>("20/40", "20/40"));
            stakeList.Add(new KeyValuePair<string, string>("40/80", "40/80"));
            stakeList.Add(new KeyValuePair<string, string>("100/200", "100/200"));
            stakeList.Add(new KeyValuePair<string, string>("200/400", "200/400"));
            stakeList.Add(new KeyValuePair<string, string>("400/800", "400/800"));
            stakeList.Add(new KeyValuePair<string, string>("1000/2000", "1000/2000"));
            stakeList.Add(new KeyValuePair<string, string>("2000/4000", "2000/4000"));
            stakeList.Add(new KeyValuePair<string, string>("4000/8000", "4000/8000"));
            stakeList.Add(new KeyValuePair<string, string>("10000/20000", "10000/20000"));
            stakeList.Add(new KeyValuePair<string, string>("20000/40000", "20000/40000"));
            stakeList.Add(new KeyValuePair<string, string>("40000/80000", "40000/80000"));
            cbSteak = new ComboBox(dicImage, dicFont, stakeList, 120);
            cbSteak.Location = new Vector2(120, 47);
            // Starts on the lowest stake. The pair equals the first list entry.
            cbSteak.SelectedKeyValue = new KeyValuePair<string, string>("0.01/0.02", "0.01/0.02");


            // Seat counts offered; the chosen Value becomes the third '$' field of the message.
            List<KeyValuePair<string, string>> cntPlayerList = new List<KeyValuePair<string, string>>();
            cntPlayerList.Add(new KeyValuePair<string, string>("9", "9"));
            cntPlayerList.Add(new KeyValuePair<string, string>("6", "6"));
            cntPlayerList.Add(new KeyValuePair<string, string>("4", "4"));
            cbCntPlayer = new ComboBox(dicImage, dicFont, cntPlayerList, 120);
            cbCntPlayer.Location = new Vector2(120, 87);
            cbCntPlayer.SelectedKeyValue = new KeyValuePair<string, string>("9", "9");
            cbCntPlayer.Name = "cntPlayer";


            lblAuto = new Label(dicImage, dicFont);
            lblAuto.Text = "Only auto".Trans();
            lblAuto.Location = new Vector2(10, 140);


            chkAuto = new CheckBox(dicImage, dicFont);
            chkAuto.Text = string.Empty;
            chkAuto.Location = new Vector2(120, 137);

            //보유여부
            chkRental = new CheckBox(dicImage, dicFont);
            chkRental.Text = "Rental".Trans();
            chkRental.Location = new Vector2(5, 177);
            chkRental.IsEnabled = false;

            lblRemainingRoomRental = new Label(dicImage, dicFont);
            // Shows 2 until SetRemainingRoomRental replaces it with the real count.
            lblRemainingRoomRental.Text = "Remaining room rental".Trans() + " : " + 2;
            lblRemainingRoomRental.Location = new Vector2(5, 210);
            lblRemainingRoomRental.IsEnabled = false;


            //수수료율
            lblManagerFeeRatio = new Label(dicImage, dicFont);
            lblManagerFeeRatio.Text = "Fee".Trans() + " : ";
            lblManagerFeeRatio.Location = new Vector2(5, 240);
            lblManagerFeeRatio.IsEnabled = false;

            txtFeeRatio = new TextBox(dicImage, dicFont);
            txtFeeRatio.Location = new Vector2(70, 237);
            txtFeeRatio.IsNumber = true;
            txtFeeRatio.IsEnabled = false;

            lblTalbetecFeeRatio = new Label(dicImage, dicFont);
            // Initial text; SetTalbetecFeeRatio overwrites it with the formatted ratio.
            lblTalbetecFeeRatio.Text = "+ 2%";
            lblTalbetecFeeRatio.Location = new Vector2(160, 240);
            lblTalbetecFeeRatio.IsEnabled = false;

            lblPercent = new Label(dicImage, dicFont);
            lblPercent.Text = "%";
            lblPercent.Location = new Vector2(115, 240);
            lblPercent.IsEnabled = false;


            //방제목
            lblTitle = new Label(dicImage, dicFont);
            lblTitle.Text = "Title".Trans();
            lblTitle.Location = new Vector2(5, 270);
            lblTitle.IsEnabled = false;
            txtTitle = new TextBox(dicImage, dicFont);
            txtTitle.Location = new Vector2(5, 290);
            txtTitle.IsEnabled = false;


            btnMake = new MainButton(dicImage, dicFont);
            btnMake.Text = "Create".Trans();
            // The initial y=200 matches the collapsed layout; the IsAbleRental assignment in
            // LoadContent repositions the button.
            btnMake.Location = new Vector2(20, 200);
            btnMake.MouseClick += new MouseEventHandler(BtnMake_MouseClick);

            btnCancel = new MainButton(dicImage, dicFont);
            btnCancel.Text = "Cancel".Trans();
            btnCancel.Location = new Vector2(160, 200);
            btnCancel.MouseClick += new MouseEventHandler(BtnCancel_MouseClick);
            btnCancel.Name = "btnCancel";


            Controls.Add(lblStake);
            Controls.Add(lblCntPlayer);
            Controls.Add(cbSteak);
            Controls.Add(cbCntPlayer);

            Controls.Add(lblAuto);
            Controls.Add(chkAuto);

            Controls.Add(lblRemainingRoomRental);
            Controls.Add(chkRental);
            Controls.Add(lblManagerFeeRatio);
            Controls.Add(lblPercent);
            Controls.Add(txtFeeRatio);

            Controls.Add(lblTalbetecFeeRatio);

            Controls.Add(lblTitle);
            Controls.Add(txtTitle);

            Controls.Add(btnMake);
            Controls.Add(btnCancel);

            IsPopUp = true;
        }



        //창을 종료한다.
        void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Only hides this window; nothing is sent.
            IsEnabled = false;
            IsActive = false;
        }




        /// <summary>
        /// 방 생성하기
        /// </summary>
        public void BtnMake_MouseClick(object sender, MouseEventArgs e)
        {
            // Normalizes the locale's number separator to '.' before decimal.TryParse.
            string txtFeeRatioText = txtFeeRatio.Text.Replace(Game1.NumberSeperator, ".");
            decimal txtFeeRatioDecimal;
            // Removes tokens that act as delimiters in the outgoing message: "_i$_" before the
            // title and "$" between fields. "#>" is removed before "#", so "a#>b" becomes "ab"; in
            // the reverse order it would become "a>b".
            string txtTitleText = txtTitle.Text.Replace("_i$_", "");
            txtTitleText = txtTitleText.Replace("/", "");
            txtTitleText = txtTitleText.Replace("$", "");
            txtTitleText = txtTitleText.Replace("@", "");
            txtTitleText = txtTitleText.Replace("#>", "");
            txtTitleText = txtTitleText.Replace("#", "");

            // Stays empty on the failure path, and the send below is skipped when it is empty.
            string makeRoomMsg = string.Empty;
            
            if (chkRental.IsChecked)
            {
                if (decimal.TryParse(txtFeeRatioText, out txtFeeRatioDecimal))
                {
                    // Converts percent to a fraction with no range check. "5" gives 0.05, and
                    // "2,5" with ',' as separator becomes "2.5" and then 0.025.
                    txtFeeRatioDecimal = txtFeeRatioDecimal / 100M;
                    // Layout is makeRoom$stake$players$roomNum$auto$rental$fee_i$_title, with
                    // booleans rendered by bool.ToString. Example:
                    // makeRoom$0.01/0.02$9$3$False$True$0.05_i$_Good Game.
                    makeRoomMsg = "makeRoom$" + cbSteak.SelectedKeyValue.Value + "$" + cbCntPlayer.SelectedKeyValue.Value + "$" + RoomNum + "$" + chkAuto.IsChecked + "$" + chkRental.IsChecked + "$" + txtFeeRatioDecimal + "_i$_" + txtTitleText;
                }
                else
                {
                    // The orange tint is not reset here. The notice is centred over this window:
                    // Pos plus half the size difference, so a 200x100 notice over a 250x380 window
                    // is offset by (25,140).
                    txtFeeRatio.BackColor = Color.Orange;
                    MessageWindow messageWindow = new MessageWindow(dicImage, dicFont, htEffect, true);
                    CreateWindow(messageWindow);
                    messageWindow.NoticeMsg("Fail".Trans(), 1000, "fail");
                    messageWindow.Location2 = Pos
                        + new Vector2((Size.X / 2) - (messageWindow.Size.X / 2), (Size.Y / 2) - (messageWindow.Size.Y / 2));
                }
            }
            else
            {
                // The non-rental form sends fee 0 and an empty title after "_i$_", whatever
                // txtFeeRatio and txtTitle contain.
                makeRoomMsg = "makeRoom$" + cbSteak.SelectedKeyValue.Value + "$" + cbCntPlayer.SelectedKeyValue.Value + "$" + RoomNum + "$" + chkAuto.IsChecked + "$" + chkRental.IsChecked + "$" + 0 + "_i$_" + string.Empty;
            }
            

            //방을 만들어 달라고 서버에 요청한다
            if (!string.IsNullOrEmpty(makeRoomMsg))
            {
                // Closes the window only after a message was built and written; parentWin is
                // passed along with it.
                RWConnection.Write(makeRoomMsg, false, parentWin);
                IsEnabled = false;
                IsActive = false;
            }
            
        }
        


        /// <summary>
        /// 알탭 수수료율 설정
        /// </summary>
        /// <param name="pTalbetecFee">수수료율</param>
        public void SetTalbetecFeeRatio(decimal pTalbetecFee)
        {
            // Expects a fraction. 0.02 shows "+ 2 %" and 0.0125 shows "+ 1.25 %"; "0.###" keeps up
            // to three decimals and drops trailing zeros.
            lblTalbetecFeeRatio.Text = "+ " + (pTalbetecFee * 100).ToString("0.###") + " %";
        }

        /// <summary>
        /// 대여횟수 설정
        /// </summary>
        /// <param name="pRoomCnt">남은 대여횟수</param>
        public void SetRemainingRoomRental(int pRoomCnt)
        {
            // Replaces the initial count of 2 set in the constructor.
            lblRemainingRoomRental.Text = "Remaining room rental".Trans() + " : " + pRoomCnt;
        }
        #endregion

        public override void LoadContent()
        {
            base.LoadContent();
            //rental
            chkRental.Scale2 = new Vector2(0.8f, 0.8f);
            chkAuto.Scale2 = new Vector2(0.8f, 0.8f);
            // Starts from the collapsed size. The IsAbleRental setter below then enlarges it when
            // rental is allowed, so this line must come first.
            Size = new Vector2(250, 250);


            // Rental is allowed only when the user has at least one rental left; zero or a
            // negative count keeps the section disabled.
            IsAbleRental = UserInfo.CntAbleRental > 0;
            txtFeeRatio.Size = new Vector2(39, txtFeeRatio.Size.Y);
            // Four characters allow values like "12.5" or "100".
            txtFeeRatio.MaxChar = 4;
            //방제목

            txtFeeRatio.SetTypedText("5");
            txtTitle.Size = new Vector2(238, txtTitle.Size.Y);
            // Caps typed input at 28 characters; delimiter stripping in BtnMake_MouseClick can
            // only shorten it further.
            txtTitle.MaxChar = 28;
            txtTitle.SetTypedText("Good Game");
        }
    }

    #endregion
}
