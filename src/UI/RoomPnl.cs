using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Holdem.UI
{
    /// <summary>
    /// One row of the lobby room list. Rows are created ahead of time for every slot and are only
    /// cleared or refilled, never removed.
    /// </summary>
    class RoomPnl : ElementPanel
    {
        /// <summary>
        /// 방이 나가고 있는 중 여부
        /// </summary>
        bool isRoomExiting = false;
        /// <summary>
        /// Setting this redraws the enter button. "Exiting" takes priority over the other states,
        /// but this setter never shows "Playing".
        /// </summary>
        public bool IsRoomExiting
        {
            get { return isRoomExiting; }
            set
            {
                isRoomExiting = value;

                if (isRoomExiting)
                {
                    btnEnter.Text = Translation.Trans("Exiting");
                    btnEnter.BackColor = Color.White;
                }

                else if (IsExistRoom)
                {
                    if (!IsFull)
                    {
                        btnEnter.Text = Translation.Trans("Play");
                        btnEnter.BackColor = Color.Green;
                    }
                    else
                    {
                        btnEnter.Text = Translation.Trans("Full");
                        btnEnter.BackColor = Color.DarkRed;
                    }
                }

                else
                {
                    btnEnter.Text = Translation.Trans("Create");
                    btnEnter.BackColor = Color.Goldenrod;
                }
            }
        }


        /// <summary>
        /// 자신이 들어온 방인지 여부
        /// </summary>
        bool isEnteredRoom = false;
        /// <summary>
        /// Setting this redraws the enter button, with "Playing" taking priority; IsExistRoom and
        /// IsFull must already be current for the other cases.
        /// </summary>
        public bool IsEnteredRoom
        {
            get { return isEnteredRoom; }
            set
            {
                isEnteredRoom = value;

                if (isEnteredRoom)
                {
                    btnEnter.Text = Translation.Trans("Playing");
                    btnEnter.BackColor = Color.Red;
                }

                else if (IsExistRoom)
                {
                    if (!IsFull)
                    {
                        btnEnter.Text = Translation.Trans("Play");
                        btnEnter.BackColor = Color.Green;
                    }
                    else
                    {
                        btnEnter.Text = Translation.Trans("Full");
                        btnEnter.BackColor = Color.DarkRed;
                    }
                }

                else
                {
                    btnEnter.Text = Translation.Trans("Create");
                    btnEnter.BackColor = Color.Goldenrod;
                }
            }
        }


        /// <summary>
        /// 방이 존재하는지 여부
        /// </summary>
        public bool IsExistRoom { get; set; }

        /// <summary>
        /// 방 정원이 가득참 여부
        /// </summary>
        public bool IsFull { get; set; }

        /// <summary>
        /// 자동생성 방인지 여부
        /// </summary>
        public bool IsAuto { get; set; }

        /// <summary>
        /// 방 레이즈/콜 금액 정보
        /// </summary>
        public decimal SbAmt { get; set; }
        public decimal BbAmt { get; set; }

        /// <summary>
        /// 인원 정보
        /// </summary>
        public int CntPlayers { get; set; }
        public int CntLimitPlayers { get; set; }

        /// <summary>
        /// 대기명수
        /// </summary>
        public int CntQueue { get; set; }

        /// <summary>
        /// 수수료
        /// </summary>
        public decimal Fee;

        /// <summary>
        /// 방 제목
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 방장 ID
        /// </summary>
        public string ManagerId { get; set; }


        //--방 번호--
        private int num;
        /// <summary>
        /// Read-only from outside; the setter discards its value and num is fixed in the
        /// constructor as order + 1.
        /// </summary>
        public int Num
        {
            get { return num; }
            private set { }
        }


        private readonly Label lblNum;       //방 번호 레이블
        private readonly Label lblAuto;      //자동 방 레이블
        private readonly Label lblSteak;     //레이즈/콜 금액 레이블
        private readonly Label lblCntPlayer; //인원 정보 레이블
        private readonly Label lblCntQueue;  //대기명수 레이블
        private readonly MainButton btnEnter;     //방 버튼

        private readonly Label lblFee;       //수수료 레이블
        private readonly Label lblTitle;     //방 제목 레이블


        //--font--
        private readonly Dictionary<string, SpriteFont> dicFont;


        /// <summary>
        /// 로비 방 정보 (방 번호/자동 방 여부|레이즈/콜 금액|참여 인원/인원 제한수|대기명수|입장버튼) 패널 컨트롤 초기화
        /// </summary>
        /// <param name="dicImage"></param>
        /// <param name="dicFont"></param>
        /// <param name="order"></param>
        public RoomPnl(Dictionary<string, Texture2D> dicImage,
                Dictionary<string, SpriteFont> dicFont, int order)
            : base(dicImage, dicFont)
        {
            this.dicFont = dicFont;

            // Room numbers start at 1 while order starts at 0; this number is what gets sent to
            // the server.
            num = order + 1;
            Order = order;


            lblNum = new Label(dicImage, dicFont);

            lblNum.Location = new Vector2(15, 5);
            lblNum.Text = num.ToString();
            
            lblAuto = new Label(dicImage, dicFont);
            lblAuto.Location = new Vector2(100, 5);
            lblAuto.Text = string.Empty;


            lblSteak = new Label(dicImage, dicFont);
            lblSteak.Location = new Vector2(160, 5);
            lblSteak.Text = Translation.Trans("empty");


            lblCntPlayer = new Label(dicImage, dicFont);
            lblCntPlayer.Location = new Vector2(315, 5);
            lblCntPlayer.Text = Translation.Trans("empty");


            lblCntQueue = new Label(dicImage, dicFont);
            lblCntQueue.Location = new Vector2(425, 5);
            lblCntQueue.Text = Translation.Trans("empty");
            


            btnEnter = new MainButton(dicImage, dicFont);
            btnEnter.Location = new Vector2(485, 5);
            btnEnter.Text = Translation.Trans("Create");
            btnEnter.BackColor = Color.Goldenrod;
            btnEnter.MouseClick += BtnEnter_MouseClick;
            btnEnter.IsSoleEnabled = true;


            lblFee = new Label(dicImage, dicFont);
            lblFee.Location = new Vector2(50, 5);
            // Fee holds a fraction, so 0.05 shows as "5 %"; at this point it is still zero.
            lblFee.Text = (Fee * 100).ToString("0.##") + " %";


            lblTitle = new Label(dicImage, dicFont);
            lblTitle.Location = new Vector2(480, 15);
            lblTitle.Text = "Good Game aaaaaaaaaaaaaaaaaaa"; //초기값
            lblTitle.BackColor = Color.LightYellow;
            lblTitle.FontColor = Color.Blue;
            // Drawing priority for the title, which is laid over the row at the right.
            lblTitle.Priorty = 0.2f;

            lblTitle.IsEnabled = false;

            this.MouseClick += RoomPnl_MouseClick;
            // The title is hidden while the cursor is over the row, and shown again when the
            // cursor leaves.
            this.OnCursor += (s, e) => lblTitle.IsEnabled = false;
            this.OffCursor += (s, e) => lblTitle.IsEnabled = true;



            this.Controls.Add(lblNum);  //번호
            this.Controls.Add(lblAuto); //자동
            this.Controls.Add(lblSteak); //레이즈/콜
            this.Controls.Add(lblCntPlayer); 
            this.Controls.Add(lblCntQueue);
            this.Controls.Add(btnEnter);

            this.Controls.Add(lblFee);
            this.Controls.Add(lblTitle);
        }

        /// <summary>
        /// 훕 마우스 클릭 이벤트 핸들러
        /// 훕 안 정보 요청
        /// </summary>
        private void RoomPnl_MouseClick(object sender, MouseEventArgs e)
        {
            // Asks the server for the seat list of this room; a click on the row, not only on the
            // button, sends the request.
            RWConnection.Write("callRoomPlayerInfo$" + num, false);
        }


        /// <summary>
        /// 로비 게임방 페널 진입 버튼 클릭 이벤트 핸들러
        /// </summary>
        public void BtnEnter_MouseClick(object sender, MouseEventArgs e)
        {            
            // An empty slot opens room creation on the grandparent window, which this code assumes
            // is a RoomSelectWindow.
            if (!IsExistRoom)           
                ((RoomSelectWindow)Parent.Parent).BtnMakeRoom_MouseClick(this, null);   //makeRoom    
                            
            else if (!IsEnteredRoom && !this.IsRoomExiting)                        
            {
                // Stored before the request is sent, so the room number is already in place when
                // the reply comes back.
                UserInfo.RoomNum = lblNum.Text;
                RWConnection.Write("enterRoom$" + lblNum.Text, true, parentWin); //enterRoom
            }
        }


        /// <summary>
        /// 게임방 페널 모양 및 컨트롤 관련 크기 초기화
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            Size = new Vector2(545, 30);
            btnEnter.Scale2 = new Vector2(0.7f, 0.6f);
            btnEnter.FontScale = new Vector2(0.7f, 0.6f);            

            // Right-aligns the title so that it ends at x = 480.
            lblTitle.Location = new Vector2(480 - lblTitle.Size.X, 15);
        }

        /// <summary>
        /// 게임 방 제거 (방 슬롯은 남겨 두고, 방 정보만 지움) 
        /// </summary>
        public void RemoveRoom()
        {
            // IsFull and IsEnteredRoom are left as they were; only the existence flag and the text
            // are reset.
            IsExistRoom = false;

            lblAuto.Text = Translation.Trans("empty");
            lblAuto.FontColor = Color.Black;

            lblCntPlayer.Text = Translation.Trans("empty");
            lblCntQueue.Text = Translation.Trans("empty");
            lblSteak.Text = Translation.Trans("empty");
            lblFee.Text = "-";

            lblTitle.Text = "";

            btnEnter.Text = Translation.Trans("Create");

            btnEnter.BackColor = Color.Goldenrod;

            // Called after IsExistRoom is cleared so the row goes back to the plain alternating
            // colour.
            SetBackColor();
        }

        /// <summary>
        /// 레이즈/콜 금액 설정 (팟 리미트 상황에 따라 /80[팟 사이즈] 하여 곱해 줌. 참고로 8 게임이므로 1 사이클 돌때까지 팟 사이즈 남아 있는 안 되므로.)
        /// * 참고 : 슬롯 패널은 미리 생성해 두고 필요 없으면 글자만 지움 및 슬롯 패널 색상 변경 처리
        /// </summary>
        public void ConvertSteak()
        {
            // In USD mode the amounts are scaled by UsdCredit, with extra decimals for small
            // values; for example, 0.05 at credit 1 shows "0.05".
            if (Game1.IsUsdMode)
                lblSteak.Text = UserInfo.CapitalSymbol.Replace(" ", "") 
                    + (SbAmt * Game1.UsdCredit).ToString((SbAmt * Game1.UsdCredit) > 10 ? "0.##" : "0.####")
                    + " / " + (BbAmt * Game1.UsdCredit).ToString((BbAmt * Game1.UsdCredit) > 10 ? "0.##" : "0.####")
                    + " (" + (SbAmt * 80 * Game1.UsdCredit).ToString((SbAmt * 80 * Game1.UsdCredit) > 10 ? "0.##" : "0.###") + ")";
            else
                lblSteak.Text = this.SbAmt + " / " + this.BbAmt + " (" + (this.SbAmt * 80).ToString("0.###") + ")";
        }


        /// <summary>
        /// 게임 방 정보 업데이트
        /// </summary>
        public void UpdateRoomInfo(string steak, string userCnt, int queue, bool isAuto, decimal fee, string title, string managerId)
        {
            // 자동 생성 방 상태 변경 및 색상 변경
            this.IsAuto = isAuto;
            lblAuto.FontColor = isAuto ? Color.OrangeRed : Color.Black;
            lblAuto.Text = isAuto ? Translation.Trans("Auto") : string.Empty;
            
            // Steak is expected as "sb/bb", for example "1/2"; a missing part or one that isn't a
            // number throws.
            var arrSteak = steak.Split('/');
            SbAmt = Convert.ToDecimal(arrSteak[0]);
            BbAmt = Convert.ToDecimal(arrSteak[1]);

            // Expected as "players/limit"; a limit of -1 marks a slot whose room has been removed.
            var arrUserCnt = userCnt.Split('/');
            CntPlayers = Convert.ToInt32(arrUserCnt[0]);
            CntLimitPlayers = Convert.ToInt32(arrUserCnt[1]);

            CntQueue = queue;

            this.Fee = fee;
            lblFee.Text = (fee * 100).ToString("0.##") + " %";



            //--
            this.ManagerId = managerId;
            this.Title = title;

            lblTitle.Text = (!String.IsNullOrEmpty(managerId)) ? "[" + managerId + "] " : "";
            lblTitle.Text += title;
            // OriginSize is used to right-align the title to x = 480 after its text has changed.
            lblTitle.Location = new Vector2(480 - lblTitle.OriginSize.X, 15);

            // Must run after SbAmt and BbAmt have been parsed above.
            ConvertSteak();
            

            lblCntPlayer.Text = CntPlayers + " / " + CntLimitPlayers;
            lblCntQueue.Text = queue.ToString();

            // 방이 제거된 상황
            if (CntLimitPlayers == -1)
            {
                this.IsExistRoom = false;
                SetBackColor();
                btnEnter.Text = Translation.Trans("Create");
                btnEnter.BackColor = Color.Goldenrod;
                return;
            }
            else
            {
                if (!this.IsExistRoom) // 신규 방이 추가된 상황
                {
                    this.IsExistRoom = true;
                    // The colour is refreshed only when a slot turns from empty to existing, so
                    // rows that already exist don't repaint.
                    SetBackColor();
                }
            }


            // Checked with ">=" so that a count above the limit also shows "Full".
            if (CntPlayers >= CntLimitPlayers)
            {
                this.IsFull = true;
                btnEnter.Text = Translation.Trans("Full");
                btnEnter.BackColor = Microsoft.Xna.Framework.Color.DarkRed;
            }            
            else
            {
                this.IsFull = false;
                if (!IsEnteredRoom)
                {
                    btnEnter.Text = Translation.Trans("Play");
                    btnEnter.BackColor = Color.Green;
                }                    
                else
                {
                    btnEnter.Text = Translation.Trans("Playing");
                    btnEnter.BackColor = Color.Red;
                }
            }            
            
        }

        /// <summary>
        /// 짝수 홀수 구분하여 배경색 설정
        /// </summary>
        public void SetBackColor()
        {
            // Even orders are light gray and odd ones ghost white; rows holding a room get G
            // reduced by 30 and B by 70.
            this.DefaultBackColor = (Order % 2 == 0) ? Microsoft.Xna.Framework.Color.LightGray : Microsoft.Xna.Framework.Color.GhostWhite;
           
            if (IsExistRoom)
                this.DefaultBackColor = new Color(DefaultBackColor.R, DefaultBackColor.G - 30, DefaultBackColor.B - 70);
        }


        /// <summary>
        /// 상위 창에서 해당 게임방 입장 상태를 판단함에 있어, 중복 입장을 허용하지 않기 위한 버튼 비활성화 목적으로 사용됨.
        /// * 참고 : 슬롯 패널은 미리 생성해 두고 필요 없으면 글자만 지움 및 슬롯 패널 색상 변경 처리
        /// </summary>
        public void SetBtnEnter(bool isEnabled)
        {
            // Disables the button only; the row's own click still sends the seat-info request.
            this.btnEnter.IsEnabled = isEnabled;
        }

        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            base.Update(mouseRect, gameTime);
        }
    }
}
