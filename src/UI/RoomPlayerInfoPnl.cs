using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;



namespace Holdem.UI
{
    /// <summary>
    /// 로비 방 안 자리번호/ID/칩 정보 패널
    /// </summary>
    class RoomPlayerInfoPnl : ElementPanel
    {                
        /// <summary>
        /// 방 안 자리번호
        /// </summary>
        int seatNum;
        /// <summary>
        /// Setting this also refreshes the seat label; the constructor instead sets the field
        /// directly from order + 1.
        /// </summary>
        public int SeatNum
        {
            get { return seatNum; }
            set
            {
                seatNum = value;
                lblSeatNum.Text = value.ToString();
            }
        }

        
        /// <summary>
        /// ID
        /// </summary>
        string id;
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                lblId.Text = value;
            }
        }


        /// <summary>
        /// 칩 금액
        /// </summary>
        decimal chipAmt;
        /// <summary>
        /// Shown with up to three decimals and trailing zeros dropped, for example 12.500 becomes
        /// "12.5".
        /// </summary>
        public decimal ChipAmt
        {
            get { return chipAmt; }
            set
            {
                chipAmt = value;
                lblChipAmt.Text = value.ToString("0.###");
            }
        }
        

        //--방 안 자리번호--
        private readonly Label lblSeatNum;

        //--방 ID--
        private readonly Label lblId;

        //--방 칩 금액--
        private readonly Label lblChipAmt;

        //--font--
        private readonly Dictionary<string, SpriteFont> dicFont;


        /// <summary>
        /// 로비 방 안 자리번호/ID/칩 정보 패널 컨트롤 초기화
        /// </summary>
        /// <param name="dicImage"></param>
        /// <param name="dicFont"></param>
        /// <param name="order"></param>
        public RoomPlayerInfoPnl(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int order)
            : base(dicImage, dicFont)
        {
            this.dicFont = dicFont;

            // Seats are numbered from 1, while the order passed in starts at 0.
            seatNum = order + 1;

            Order = order;


            lblSeatNum = new Label(dicImage, dicFont);            
            lblSeatNum.Location = new Vector2(5, 5);
            lblSeatNum.Text = SeatNum.ToString();
            
            
            lblId = new Label(dicImage, dicFont);            
            lblId.Location = new Vector2(40, 5);
            // "empty" is shown until Id and ChipAmt are assigned; unlike RoomPnl, this text is not
            // translated.
            lblId.Text = "empty";


            lblChipAmt = new Label(dicImage, dicFont);            
            lblChipAmt.Location = new Vector2(140, 5);
            lblChipAmt.Text = "empty";
            

            this.Controls.Add(lblSeatNum);
            this.Controls.Add(lblId);
            this.Controls.Add(lblChipAmt);
        }

        /// <summary>
        /// 자리번호/ID/칩 정보 패널 크기 초기화
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            Size = new Vector2(200, 20);
        }

        /// <summary>
        /// 업데이트
        /// </summary>
        public void UpdateRoomPlayerInfo(decimal chipAmt)
        {
            // Only the chip amount changes here; seat and ID stay as they were.
            this.ChipAmt = chipAmt;
        }

    }
}
