using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using System.Collections;

namespace Holdem.UI
{
    /// <summary>
    /// 로비 게임 방 옵션 창
    /// </summary>
    class RoomOptionWindow : Window
    {
        public event EventHandler SetAutoChargeRatio;
        /// <summary>
        /// Raised only from the OK handler, after AutoReChargeBuyinRatio has been set to the
        /// floored slider value, so handlers can read the committed ratio.
        /// </summary>
        protected virtual void OnSetAutoChargeRatio(EventArgs e)
        {
            if (this.SetAutoChargeRatio != null)
                this.SetAutoChargeRatio(this, e);
        }

        public event EventHandler StopSound;
        /// <summary>
        /// Raised on OK after IsMute has been committed; the window itself does not touch audio, so
        /// listeners must read IsMute.
        /// </summary>
        protected virtual void OnStopSound(EventArgs e)
        {
            if (this.StopSound != null)
                this.StopSound(this, e);
        }
        
        /// <summary>
        /// 자동 충전 비율 값 (0 ~ 100)
        /// </summary>
        private decimal autoReChargeBuyinRatio;
        /// <summary>
        /// Assigning this always moves the slider thumb and refreshes the "%" label, and also
        /// overwrites the cancel-restore copies, so a later Cancel returns to this value.
        /// </summary>
        public decimal AutoReChargeBuyinRatio
        {
            get
            {
                return autoReChargeBuyinRatio;
            }
            set
            {
                autoReChargeBuyinRatio = value;
                SetSliderAutoChargeRatio(autoReChargeBuyinRatio);      //슬라이더 썸 포지션 설정
            }
        }


        //--사운드 뮤트 여부--------
        private readonly CheckBox chkMute;

        //--자동 충전 비율 설정 레이블--------
        private readonly Label lblReChargeBuyin;

        //--자동 충전 비율 레이블--------
        private readonly Label lblReChargeBuyinRatio;

        //--자동 충전 비율 슬라이더--------
        private readonly Slider slAutoRecharge;

        //--테이블 종류 레이블--------
        private readonly Label lblTable;

        //--테이블 종류 콤보 박스--------
        private readonly ComboBox cbTable;

        //--배경 그림 종류 레이블--------
        private readonly Label lblBgTable;

        //--배경 그림 종류 콤보 박스--------
        private readonly ComboBox cbBgTable;
        //---------------------------

        //--설정 버튼--------
        private readonly MainButton btnOk;

        //--취소 버튼--------
        private readonly MainButton btnCancel;
        //---------------------------

        private decimal tempArbr = 0;          //if cancle, restore this value
        /// <summary>
        /// Thumb position saved at the last commit; Cancel moves the slider back here so an
        /// uncommitted drag is discarded.
        /// </summary>
        private decimal tempThumbLoc = 0;      //if cancle, restore this value

        /// <summary>
        /// 선택한 테이블 명
        /// 예) table01
        /// </summary>
        public string SelectedTable
        {
            // Returns the value part of the pair, such as "table06", not the translated display
            // key.
            get { return cbTable.SelectedKeyValue.Value; }
            set { cbTable.SetKeyByValue(value); }
        }

        /// <summary>
        /// 선택한 배경 명
        /// 예) bgTable01
        /// </summary>
        public string SelectedBgImage
        {
            get { return cbBgTable.SelectedKeyValue.Value; }
            set { cbBgTable.SetKeyByValue(value); }
        }

        /// <summary>
        /// Committed mute state; only OK changes it, while the checkbox state waits in isTempMute
        /// until then.
        /// </summary>
        public bool IsMute { get; set; }
        
        /// <summary>
        /// Mute state picked in the checkbox but not yet committed; OK copies it into IsMute,
        /// Cancel discards it.
        /// </summary>
        private bool isTempMute;    //if cancle, restore this value

        /// <summary>
        /// 로비 게임 방 옵션 창 컨트롤 초기화
        /// </summary>
        /// <param name="dicImage"></param>
        /// <param name="dicFont"></param>
        /// <param name="htEffect"></param>
        public RoomOptionWindow(Dictionary<string, Texture2D> dicImage,
                                Dictionary<string, SpriteFont> dicFont,
                                Hashtable htEffect)
            : base(dicImage, dicFont, htEffect)
        {
            this.HasComboBox = true;
            this.HasCloseWin = true;

            chkMute = new CheckBox(dicImage, dicFont);
            chkMute.Location = new Vector2(20, 50);
            chkMute.Text = Translation.Trans("Mute");
            chkMute.MouseClick += ChkMute_MouseClick;


            lblReChargeBuyin = new Label(dicImage, dicFont);
            lblReChargeBuyin.Location = new Vector2(20, 120);
            lblReChargeBuyin.Text = Translation.Trans("Auto recharge") + " : ";

            lblReChargeBuyinRatio = new Label(dicImage, dicFont);
            lblReChargeBuyinRatio.Location = new Vector2(130, 121);
            lblReChargeBuyinRatio.Text = " %";

            slAutoRecharge = new Slider(dicImage);
            slAutoRecharge.Location = new Vector2(20, 170);
            slAutoRecharge.Size = new Vector2(300, 10);
            // The slider works on a 0 to 100 range, matching the ratio kept in
            // AutoReChargeBuyinRatio.
            slAutoRecharge.SetMinValue(0, 100);
            slAutoRecharge.ThumbMoved += SlAutoRecharge_ThumbMoved;
            // Calling the handler once by hand fills the "%" label before the user ever drags the
            // thumb.
            SlAutoRecharge_ThumbMoved(slAutoRecharge, null);


            //--combo box, key : 테이블 한글 명, value : 테이블 명

            lblTable = new Label(dicImage, dicFont);
            lblTable.Location = new Vector2(20, 220);
            lblTable.Text = Translation.Trans("Table type") + " : ";

            List<KeyValuePair<string, string>> lstKV = new List<KeyValuePair<string, string>>();
            // Builds six entries, "table01" to "table06"; the key is the translated name and the
            // value is the table name.
            for (int i = 1; i < 7; i++)
            {
                lstKV.Add(new KeyValuePair<string, string>(Translation.Trans("Type") + i.ToString("00"), "table" + i.ToString("00")));
            }

            cbTable = new ComboBox(dicImage, dicFont, lstKV, 120);
            cbTable.Location = new Vector2(160, 220);
            // Default selection is the last table entry; its key must match the one built in the
            // loop for the combo to find it.
            cbTable.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("Type") + "06", "table06");


            //--combo box, key : 배경 한글 명, value : 배경 명

            lblBgTable = new Label(dicImage, dicFont);
            lblBgTable.Location = new Vector2(20, 250);
            lblBgTable.Text = Translation.Trans("Background image") + " : ";

            lstKV = new List<KeyValuePair<string, string>>();
            // Builds fourteen entries, "bgTable01" to "bgTable14".
            for (int i = 1; i < 15; i++)
            {
                lstKV.Add(new KeyValuePair<string, string>(Translation.Trans("Type") + i.ToString("00"), "bgTable" + i.ToString("00")));
            }

            cbBgTable = new ComboBox(dicImage, dicFont, lstKV, 120);
            cbBgTable.Location = new Vector2(160, 250);
            cbBgTable.SelectedKeyValue = new KeyValuePair<string, string>(Translation.Trans("Type") + "05", "bgTable05");



            btnOk = new MainButton(dicImage, dicFont);
            btnOk.Text = "OK";
            btnOk.Location = new Vector2(70, 300);
            btnOk.MouseClick += BtnOk_MouseClick;



            btnCancel = new MainButton(dicImage, dicFont);
            btnCancel.Text = Translation.Trans("Cancel");
            btnCancel.Location = new Vector2(210, 300);
            btnCancel.MouseClick += BtnCancel_MouseClick;



            //추가
            this.Controls.Add(chkMute);
            this.Controls.Add(lblReChargeBuyin);
            this.Controls.Add(lblReChargeBuyinRatio);
            this.Controls.Add(slAutoRecharge);
            this.Controls.Add(lblTable);
            this.Controls.Add(cbTable);
            this.Controls.Add(lblBgTable);
            this.Controls.Add(cbBgTable);
            this.Controls.Add(btnOk);
            this.Controls.Add(btnCancel);


            // Closing through the window's close button goes through the same path as Cancel, so
            // pending changes are reverted there as well.
            this.CloseWindow += BtnCancel_MouseClick;
        }

        /// <summary>
        /// 슬라이더 값 변경 이벤트 핸들러
        /// </summary>
        private void SlAutoRecharge_ThumbMoved(object sender, EventArgs e)
        {
            // The ratio is floored to a whole percent, so a thumb at 42.7 gives 42 and the label
            // shows "42 %".
            tempArbr = Math.Floor(((Slider)sender).ThumbLocOnTrack);
            lblReChargeBuyinRatio.Text = tempArbr.ToString("0.") + " %";
        }

        /// <summary>
        /// 취소(x) 버튼 클릭 이벤트 핸들러
        /// </summary>
        private void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Returns the checkbox and the pending mute state to the committed state.
            chkMute.IsChecked = IsMute; //cancle restore value
            isTempMute = IsMute;
            SetSliderAutoChargeRatio(tempThumbLoc); //cancle restore value

            IsEnabled = false;
        }

        /// <summary>
        /// 자동 충전 비율을 반영하여 슬라이더 썸 포지션 값 설정 (0.0 ~ 100.0)
        /// </summary>
        /// <param name="ratio"></param>
        private void SetSliderAutoChargeRatio(decimal ratio)
        {
            slAutoRecharge.SetThumbLoc(ratio);
            SlAutoRecharge_ThumbMoved(slAutoRecharge, null);
            // Keeps the exact thumb position reached, not the floored one, as the Cancel restore
            // point.
            tempThumbLoc = slAutoRecharge.ThumbLocOnTrack;
            tempArbr = Math.Floor(slAutoRecharge.ThumbLocOnTrack);
            lblReChargeBuyinRatio.Text = tempArbr.ToString("0.") + " %";
        }

        
        /// <summary>
        /// 설정 버튼 클릭 이벤트 핸들러
        /// </summary>
        private void BtnOk_MouseClick(object sender, MouseEventArgs e)
        {            
            IsMute = isTempMute;
            OnStopSound(null);
            
            // Here the restore point is floored, so after OK a thumb at 42.7 is saved as 42.
            tempThumbLoc = Math.Floor(slAutoRecharge.ThumbLocOnTrack);
            // Goes through the property setter, so the thumb snaps to the floored value before
            // listeners are told.
            AutoReChargeBuyinRatio = tempArbr;  //서버에 전송하기 전 값 설정
            OnSetAutoChargeRatio(null);     //자동 충전 비율 값 설정                         

            IsEnabled = false;            
        }

        /// <summary>
        /// mute 체크박스 마우스 클릭 이벤트 핸들러
        /// </summary>
        private void ChkMute_MouseClick(object sender, MouseEventArgs e)
        {
            isTempMute = chkMute.IsChecked;
        }

        /// <summary>
        /// 창 크기 및 자동 충전 비율 초기화
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            
            Size = new Vector2(350, 360);

            // Each load resets the ratio to 30 percent, whatever was committed before.
            AutoReChargeBuyinRatio = 30;

            chkMute.IsChecked = IsMute;
            // Keeps the pending mute state in step with the checkbox so an OK without a click
            // doesn't flip IsMute.
            isTempMute = IsMute;
        }

        /// <summary>
        /// 창 결과 메세지 (메세지 제한 시간 이후 창 닫힘 처리)
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="dueTime"></param>
        public void NoticeResult(string msg, int dueTime)
        {
            var winMsg = new MessageWindow(dicImage, dicFont, htEffect, true);
            CreateWindow(winMsg);
            winMsg.NoticeMsg(msg, dueTime,"confirm");

            // Centres the message horizontally over this window and aligns it with the window's
            // top edge.
            winMsg.Location2 = Pos + new Vector2(Size.X / 2 - winMsg.Size.X / 2, 0);
        }
            


    }
}
