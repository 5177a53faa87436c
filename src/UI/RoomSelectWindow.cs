/*
 * Builds the lobby window: a profile area, a fixed set of room rows, a hidden room maker window
 * and a three-tab container for lobby chat, all players and one room's players. The constructor
 * creates every control and the room rows, and LoadContent sets their sizes afterwards. Other code
 * then refreshes the window through its public methods: room numbers are 1-based and index
 * roomPnlList at number - 1. Player rows are numbered by how many rows already exist, and Ordering
 * renumbers them after a removal. Sent chat only goes to the connection, and the chat log grows
 * only through SetAllChatLog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;
using Holdem.UI;

namespace Holdem
{
    /// <summary>
    /// The lobby: profile (photo, id, credit, bonus), the room list with one RoomPnl per slot, and
    /// tabs for the lobby chat, all players and the players of one room.
    /// </summary>
    class RoomSelectWindow : Window
    {
        /// <summary>
        /// Raised by UpdateProfilePhoto with the photo button as its argument. Nothing happens when
        /// no handler is attached.
        /// </summary>
        public event LoadUserPhotoHandler LoadPhoto;

        readonly ImageButton iBtnPhoto;
        readonly ProfilePhotoContextMenu ppcm;
        readonly Label lblId;
        readonly LabelButton lBtnCredit;
        readonly LabelButton lBtnBonus;
        readonly MainButton btnMakeRoom;
        readonly MainButton btnDailyBonus;

        /// <summary>
        /// Rows sit directly in this panel, so a row's Parent.Parent is this window.
        /// </summary>
        readonly Panel pnlRoom;
        /// <summary>
        /// Filled once in the constructor with cntRoom rows and never resized, so entry n is the
        /// row for slot n. A room number below 1 or above cntRoom makes the indexing methods below
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        readonly List<RoomPnl> roomPnlList = new List<RoomPnl>();
        /// <summary>
        /// A child control shared by btnMakeRoom and every row. It is shown by setting IsEnabled
        /// and IsActive, and its own buttons clear both again.
        /// </summary>
        readonly RoomMakerWindow rmWin;

        readonly TabContainer tctLobby;
        readonly TabElement teChat, teAllPlayers, teRoomPlayers;
        readonly Panel pnlChat, pnlAllPlayers, pnlRoomPlayers;
        readonly TextBox txtAllChatLog, txtAllChatInput;
        readonly MainButton btnSend;

        /// <summary>
        /// Forwarded to the room maker, which shows its rental controls only while this is true.
        /// </summary>
        public bool IsAbleRental
        {
            get { return rmWin.IsAbleRental; }
            // The room maker's setter also ticks its rental box, moves its buttons and resizes it
            // to 250x380 or 250x250. Its LoadContent resets this flag from UserInfo.CntAbleRental
            // > 0.
            set { rmWin.IsAbleRental = value; }
        }

        /// <summary>
        /// cntRoom fixes how many room slots the window can ever show.
        /// </summary>
        public RoomSelectWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect, int cntRoom)
            : base(dicImage, dicFont, htEffect)
        {
            // 프로필
            iBtnPhoto = new ImageButton(dicImage, "unit", new Vector2(60, 58));
            iBtnPhoto.Location = new Vector2(15, 40);

            ppcm = new ProfilePhotoContextMenu(dicImage, dicFont);
            ppcm.Priorty = 0.9f;
            ppcm.IsEnabled = false;
            // The menu's SetContextMenu is the click handler itself, so it receives the photo
            // button as sender and positions itself from that button.
            iBtnPhoto.MouseClick += ppcm.SetContextMenu;

            lblId = new Label(dicImage, dicFont);
            lblId.Location = new Vector2(85, 40);

            lBtnCredit = new LabelButton(dicImage, dicFont);
            lBtnCredit.Location = new Vector2(85, 60);
            lBtnCredit.MouseClick += (s, e) => Game1.SetBtcUsd();

            lBtnBonus = new LabelButton(dicImage, dicFont);
            lBtnBonus.Location = new Vector2(85, 80);
            lBtnBonus.MouseClick += (s, e) => Game1.SetBtcUsd();

            btnMakeRoom = new MainButton(dicImage, dicFont);
            btnMakeRoom.Location = new Vector2(480, 50);
            btnMakeRoom.Text = Translation.Trans("Create\r\nRoom");
            btnMakeRoom.MouseClick += BtnMakeRoom_MouseClick;

            // The daily bonus, offered when lgOk$ said so; Game1 handles its replies.
            btnDailyBonus = new MainButton(dicImage, dicFont);
            btnDailyBonus.Location = new Vector2(400, 50);
            btnDailyBonus.Text = Translation.Trans("Daily") + "\r\n" + Translation.Trans("Bonus");
            // Read once, at construction. Nothing in this window updates it afterwards.
            btnDailyBonus.IsEnabled = UserInfo.AbleDailyBonus;
            btnDailyBonus.MouseClick += (s, e) => RWConnection.Write("getDailyBonus$", true);

            // 방 목록 (머리글은 RoomPnl 칸 위치에 맞춤)
            string[] headers = { "Room NO.", "Stake", "Players", "Viewers", "State" };
            // Each header sits at 10 + headerX[i], which matches pnlRoom's x of 10. "Stake", for
            // example, lands at x 170.
            float[] headerX = { 15, 160, 315, 425, 485 };
            for (int i = 0; i < headers.Length; i++)
            {
                Controls.Add(new Label(dicImage, dicFont) { Location = new Vector2(10 + headerX[i], 110), Text = Translation.Trans(headers[i]) });
            }

            pnlRoom = new Panel(dicImage, dicFont);
            pnlRoom.Location = new Vector2(10, 130);
            pnlRoom.DefaultBackColor = Color.White;
            pnlRoom.OnCursorBackColor = Color.White;
            // Every slot is created now; rows are only cleared or refilled later.
            for (int i = 0; i < cntRoom; i++)
            {
                // Each row receives its slot index i. Its colour is set before it joins the panel.
                RoomPnl rp = new RoomPnl(dicImage, dicFont, i);
                rp.SetBackColor();
                roomPnlList.Add(rp);
                // Rows go into roomPnlList and pnlRoom in the same order, so list index and panel
                // order agree.
                pnlRoom.Controls.Add(rp);
            }

            rmWin = new RoomMakerWindow(dicImage, dicFont);
            // Starts hidden. Only BtnMakeRoom_MouseClick shows it.
            rmWin.IsEnabled = false;
            rmWin.Priorty = 0.48f;

            // 채팅 탭
            txtAllChatLog = new TextBox(dicImage, dicFont, "arial10");
            txtAllChatLog.Location = new Vector2(5, 5);
            txtAllChatLog.IsReadOnly = true;
            txtAllChatLog.IsNoRound = true;

            pnlChat = new Panel(dicImage, dicFont);
            pnlChat.DefaultBackColor = Color.GhostWhite;
            pnlChat.OnCursorBackColor = Color.GhostWhite;
            pnlChat.Controls.Add(txtAllChatLog);
            pnlChat.Location = new Vector2(5f, 2f);

            txtAllChatInput = new TextBox(dicImage, dicFont, "arial10");
            txtAllChatInput.Location = new Vector2(5f, 375f);
            // Enter in the input and the send button both go through SendAllChat.
            txtAllChatInput.PressEnter += (s, e) => SendAllChat();
            // This limits the typed text. Stripping the separators in SendAllChat can make the
            // sent text shorter.
            txtAllChatInput.MaxChar = 100;

            btnSend = new MainButton(dicImage, dicFont);
            btnSend.Location = new Vector2(215f, 375f);
            btnSend.Text = Translation.Trans("Send");
            btnSend.MouseClick += (s, e) => SendAllChat();

            // The third argument is 0, 1 and 2 in the same order the tabs are added below.
            teChat = new TabElement(dicImage, dicFont, 0);
            teChat.AddControl(pnlChat);
            teChat.AddControl(txtAllChatInput);
            teChat.AddControl(btnSend);

            // 전체 플레이어 탭
            pnlAllPlayers = new Panel(dicImage, dicFont);
            pnlAllPlayers.DefaultBackColor = Color.White;
            pnlAllPlayers.OnCursorBackColor = Color.White;
            pnlAllPlayers.Location = new Vector2(5f, 2f);

            teAllPlayers = new TabElement(dicImage, dicFont, 1);
            teAllPlayers.AddControl(pnlAllPlayers);

            // 방 플레이어 탭: its header text changes with the room, so it is the last tab and
            // cannot push the other headers.
            pnlRoomPlayers = new Panel(dicImage, dicFont);
            pnlRoomPlayers.DefaultBackColor = Color.White;
            pnlRoomPlayers.OnCursorBackColor = Color.White;
            pnlRoomPlayers.Location = new Vector2(5f, 2f);

            teRoomPlayers = new TabElement(dicImage, dicFont, 2);
            teRoomPlayers.AddControl(pnlRoomPlayers);

            tctLobby = new TabContainer(dicImage, dicFont);
            tctLobby.AddTab(teChat);
            tctLobby.AddTab(teAllPlayers);
            tctLobby.AddTab(teRoomPlayers);
            tctLobby.Location = new Vector2(585f, 40f);

            Controls.Add(iBtnPhoto);
            Controls.Add(lblId);
            Controls.Add(lBtnCredit);
            Controls.Add(lBtnBonus);
            Controls.Add(btnMakeRoom);
            Controls.Add(btnDailyBonus);
            Controls.Add(pnlRoom);
            Controls.Add(tctLobby);
            Controls.Add(rmWin);
            Controls.Add(ppcm);

            // Fills id, credit and bonus from UserInfo as they are at construction.
            UpdateProfile();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            pnlRoom.Size = new Vector2(565f, 360f);
            pnlRoom.HasScrollBar = true;
            btnSend.Scale2 = new Vector2(0.7f, 0.7f);

            teChat.Text = Translation.Trans("Chat");
            txtAllChatLog.Size = new Vector2(265f, 355f);
            pnlChat.Size = new Vector2(270f, 360f);
            txtAllChatInput.Size = new Vector2(205f, 20f);

            teAllPlayers.Text = Translation.Trans("Lobby");
            pnlAllPlayers.Size = new Vector2(270f, 400f);
            pnlAllPlayers.HasScrollBar = true;

            teRoomPlayers.Text = Translation.Trans("Room");
            pnlRoomPlayers.Size = new Vector2(270f, 400f);
            pnlRoomPlayers.HasScrollBar = true;

            tctLobby.Size = new Vector2(285f, 440f);
            // Called once, after all three tab texts are set. SetRoomTabText changes the last
            // header later without calling it again.
            tctLobby.SetTabLoc();

            // The size covers the children: the tab container ends at x 585 + 285 = 870, and the
            // room panel ends at y 130 + 360 = 490.
            Size = new Vector2(880f, 500f);
            // Lays the room rows out from the first slot.
            pnlRoom.ScrollMoveThumb(this, null);
        }

        #region 프로필
        /// <summary>
        /// Redraws id, credit and bonus, in credits or USD like the table's labels.
        /// </summary>
        public void UpdateProfile()
        {
            lblId.Text = UserInfo.Id;
            if (Game1.IsUsdMode)
            {
                // The USD amount is Credit * UsdCredit. Above 10 it shows at most two decimals, so
                // 12.5 shows as "12.5". At 10 or less it shows up to four, so 0.01234 shows as
                // "0.0123". A value of exactly 10 takes the four-decimal format.
                lBtnCredit.Text = Translation.Trans("My Credit") + " : " + UserInfo.CapitalSymbol + (UserInfo.Credit * Game1.UsdCredit).ToString((UserInfo.Credit * Game1.UsdCredit) > 10 ? "0.##" : "0.####");
                lBtnBonus.Text = Translation.Trans("My Bonus") + " : " + UserInfo.CapitalSymbol + (UserInfo.Bonus * Game1.UsdCredit).ToString((UserInfo.Bonus * Game1.UsdCredit) > 10 ? "0.##" : "0.####");
            }
            else
            {
                // In credit mode the amount shows at most three decimals, with trailing zeros
                // dropped.
                lBtnCredit.Text = Translation.Trans("My Credit") + " : " + UserInfo.Credit.ToString("0.###");
                lBtnBonus.Text = Translation.Trans("My Bonus") + " : " + UserInfo.Bonus.ToString("0.###");
            }
        }

        /// <summary>
        /// Asks Game1 to load UserInfo.PhotoName into the photo button.
        /// </summary>
        public void UpdateProfilePhoto()
        {
            // The photo button is passed so the handler has the control whose image it loads.
            if (LoadPhoto != null) LoadPhoto(iBtnPhoto);
        }
        #endregion

        #region 방 목록
        public void IniRoomInfo()
        {
            // Every row is cleared, but the rows themselves stay in the panel.
            roomPnlList.ForEach(rp => rp.RemoveRoom());
        }

        /// <summary>
        /// Room numbers start at 1, slots at 0.
        /// </summary>
        public void UpdateRoomInfo(int no, string steak, string userCnt, int queue, bool isAuto, decimal fee, string title, string managerId)
        {
            // Room 1 maps to roomPnlList[0]. The stake and player-count strings are passed through
            // unchanged.
            roomPnlList[no - 1].UpdateRoomInfo(steak, userCnt, queue, isAuto, fee, title, managerId);
        }

        public void RemoveRoom(int roomNum)
        {
            roomPnlList[roomNum - 1].RemoveRoom();
        }

        /// <summary>
        /// Empty slots keep their "empty" text.
        /// </summary>
        public void ConvertSteak()
        {
            roomPnlList.ForEach(rp => { if (rp.IsExistRoom) rp.ConvertSteak(); });
        }

        public void SetBtnEnter(int roomNum, bool isEntered)
        {
            // Uses the same 1-based mapping as UpdateRoomInfo.
            roomPnlList[roomNum - 1].IsEnteredRoom = isEntered;
        }

        public void SetBtnRoomExiting(int roomNum, bool isExiting)
        {
            roomPnlList[roomNum - 1].IsRoomExiting = isExiting;
        }

        /// <summary>
        /// Auto machine: enters an existing room, or creates the room in that slot with the room
        /// maker's current settings.
        /// </summary>
        public void EnterRoomAutoMachine(int roomNum)
        {
            // If the slot has a room, the auto machine presses that row's enter button. Otherwise
            // it opens the maker for this slot and then presses the maker's create button. The
            // order matters, because the first call sets rmWin.RoomNum. The request then uses
            // whatever stake, player count and rental settings the maker currently holds. If
            // rental is ticked and the fee does not parse, no request is sent and the maker stays
            // open.
            RoomPnl rp = roomPnlList[roomNum - 1];
            if (rp.IsExistRoom)
                rp.BtnEnter_MouseClick(null, null);
            else
            {
                BtnMakeRoom_MouseClick(rp, null);
                rmWin.BtnMake_MouseClick(null, null);
            }
        }

        /// <summary>
        /// Opens the room maker for the row's slot; from btnMakeRoom, for the first empty slot.
        /// </summary>
        public void BtnMakeRoom_MouseClick(object sender, MouseEventArgs e)
        {
            // From btnMakeRoom the sender is a MainButton, so the cast gives null and the first
            // row without a room, in slot order, is used. When every slot holds a room, nothing
            // opens.
            RoomPnl rp = (sender as RoomPnl) ?? roomPnlList.Find(r => !r.IsExistRoom);
            if (rp == null)
                return;

            rmWin.RoomNum = rp.Num;
            // The maker is centred using its current size. With this window at 880x500 and the
            // maker at 250x250, the offset from Pos is (315, 125).
            rmWin.Location2 = Pos + new Vector2(Size.X / 2 - rmWin.Size.X / 2, Size.Y / 2 - rmWin.Size.Y / 2);
            rmWin.IsEnabled = true;
            rmWin.IsActive = true;
        }

        public void SetAltabFeeRatio(decimal feeRatio)
        {
            // The ratio is a fraction. The maker shows 0.02 as "+ 2 %".
            rmWin.SetTalbetecFeeRatio(feeRatio);
        }

        public void SetRemainingRoomRental(int cnt)
        {
            rmWin.SetRemainingRoomRental(cnt);
        }
        #endregion

        #region 탭
        public void SetTabActive(int index)
        {
            tctLobby.SetTabActive(index);
        }

        /// <summary>
        /// A room without a title keeps a readable header.
        /// </summary>
        public void SetRoomTabText(string roomTitle)
        {
            teRoomPlayers.Text = string.IsNullOrEmpty(roomTitle) ? Translation.Trans("Room") : roomTitle;
        }

        /// <summary>
        /// Renumbers rows after a removal; seat labels of room players follow the row order.
        /// </summary>
        private void Ordering(Panel pnl)
        {
            int cnt = 0;
            // Rows are renumbered in the panel's Controls order. If three rows remain after the
            // second of four is removed, they get Order 0, 1, 2, and room player rows get seats 1,
            // 2, 3. ScrollMoveThumb then refreshes the panel.
            foreach (ElementPanel ep in pnl.Controls.Where(c => c is ElementPanel))
            {
                ep.Order = cnt;
                if (ep is RoomPlayerInfoPnl)
                    (ep as RoomPlayerInfoPnl).SeatNum = cnt + 1;
                cnt++;
            }
            pnl.ScrollMoveThumb(this, null);
        }
        #endregion

        #region 방 플레이어
        public void IniRoomPlayerInfo()
        {
            // Only room player rows are removed, and any other controls in the panel stay. ToList
            // takes a copy first, so the panel's collection is not enumerated while it changes.
            pnlRoomPlayers.RemoveRangeControl(pnlRoomPlayers.Controls.Where(c => c is RoomPlayerInfoPnl).ToList());
        }

        /// <summary>
        /// photoNum is not shown; the row shows its order as the seat number.
        /// </summary>
        public void AddRoomPlayer(int photoNum, string id, decimal profit)
        {
            // The new row's index is the count of existing rows, so the third player gets 2. The
            // profit is stored as ChipAmt.
            var rpi = new RoomPlayerInfoPnl(dicImage, dicFont, pnlRoomPlayers.Controls.Count(c => c is RoomPlayerInfoPnl));
            rpi.Id = id;
            rpi.ChipAmt = profit;
            // Each row takes the panel's Priorty.
            rpi.Priorty = pnlRoomPlayers.Priorty;
            pnlRoomPlayers.AddControl(rpi);
            pnlRoomPlayers.ScrollMoveThumb(this, null);
        }

        public void RemoveRoomPlayer(string id)
        {
            // The first row with this id is removed, and Ordering then closes the gap in the
            // numbering.
            pnlRoomPlayers.RemoveControl(pnlRoomPlayers.Controls.Find(c => c is RoomPlayerInfoPnl && (c as RoomPlayerInfoPnl).Id == id));
            Ordering(pnlRoomPlayers);
        }

        public void UpdateRoomPlayersInfo(string id, decimal profit)
        {
            (pnlRoomPlayers.Controls.Find(c => c is RoomPlayerInfoPnl && (c as RoomPlayerInfoPnl).Id == id) as RoomPlayerInfoPnl)?.UpdateRoomPlayerInfo(profit);
        }
        #endregion

        #region 전체 플레이어
        public void IniAllPlayerInfo()
        {
            pnlAllPlayers.RemoveRangeControl(pnlAllPlayers.Controls.Where(c => c is AllPlayerInfoPnl).ToList());
        }

        /// <summary>
        /// A known id gets its room list replaced instead of a second row.
        /// </summary>
        public void AddAllPlayer(string id, string[] roomNums)
        {
            // Rows are looked up by id, so repeated calls for one player update its single row.
            var api = pnlAllPlayers.Controls.Find(c => c is AllPlayerInfoPnl && (c as AllPlayerInfoPnl).Id == id) as AllPlayerInfoPnl;
            if (api == null)
            {
                // As with room players, the new row's index is the current row count.
                api = new AllPlayerInfoPnl(dicImage, dicFont, pnlAllPlayers.Controls.Count(c => c is AllPlayerInfoPnl));
                api.Id = id;
                api.Priorty = pnlAllPlayers.Priorty;
                pnlAllPlayers.AddControl(api);
                pnlAllPlayers.ScrollMoveThumb(this, null);
            }
            // Runs for new and existing rows alike, so the room list is always taken from
            // roomNums.
            api.AddAllPlayerInfo(roomNums);
        }

        public void RemoveAllPlayer(string id)
        {
            // Removal is followed by renumbering, the same as for room players.
            pnlAllPlayers.RemoveControl(pnlAllPlayers.Controls.Find(c => c is AllPlayerInfoPnl && (c as AllPlayerInfoPnl).Id == id));
            Ordering(pnlAllPlayers);
        }

        public void UpdateAllPlayersInfo(string id, string roomNum, bool isEnter)
        {
            (pnlAllPlayers.Controls.Find(c => c is AllPlayerInfoPnl && (c as AllPlayerInfoPnl).Id == id) as AllPlayerInfoPnl)?.UpdateAllPlayerInfo(roomNum, isEnter);
        }
        #endregion

        #region 채팅
        public void SetAllChatLog(string msg)
        {
            // Each call appends one line, ending in CRLF.
            txtAllChatLog.AddMessage(msg + "\r\n");
        }

        /// <summary>
        /// Strips the message separators as the table chat does. The line is not added here; it
        /// shows when the server's lobbyAllChat$ comes back.
        /// </summary>
        private void SendAllChat()
        {
            string data = txtAllChatInput.Text;
            // "$" is removed, and "#>" is removed before the lone "#", so no stray ">" is left
            // behind.
            data = data.Replace("$", "");
            data = data.Replace("#>", "");
            data = data.Replace("#", "");

            // If nothing remains after stripping, nothing is sent and the input keeps its text.
            if (data != "")
            {
                txtAllChatInput.TextClear();
                // The input is cleared before the request is written.
                RWConnection.Write("lobbyAllChat$" + data);
            }
        }
        #endregion
    }
}
