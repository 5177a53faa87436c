/*
 * Lets the player reorder a room's 91 starting-hand rank pairs by dragging labelled panels on a
 * ten-column grid. It then turns the saved order into a flat list of concrete two-card
 * combinations. HandList holds the saved order, and SetHand (called from LoadContent) builds one
 * DragPanel and one fixed LocationControl drop slot per entry. Pressing a panel records it as the
 * dragged one, Update highlights the panel under it, and releasing it shifts the orders between
 * the old and new slot. Save copies the panel order back into HandList and rebuilds
 * HandRankWithKindList, while Cancel animates the panels back to the HandList order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Holdem.Controls;

namespace Holdem.UI
{
	internal class HandRankWindow : Window
	{
		public HandRankWindow(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, int roomNum)
			: base(dicImage, dicFont, null)
		{
			HasComboBox = true;
			HasCloseWin = true;

			Text = Translation.Trans("Room") + " : " + roomNum;
			IsEnabled = false;

			btnSave = new MainButton(dicImage, dicFont);
			btnSave.Text = Translation.Trans("Save");
			btnSave.MouseClick += BtnSave_MouseClick;

			btnCancel = new MainButton(dicImage, dicFont);
			btnCancel.Text = Translation.Trans("Cancel");
			btnCancel.MouseClick += BtnCancel_MouseClick;

			Dispose += HandRankWindow_Dispose;

			Controls.Add(btnSave);
			Controls.Add(btnCancel);

			//setting default hand rank
			HandList.Add(new int[] { 12, 12 });//AA
			// Each entry holds two rank indexes from 0 to 12, which ConvertCardNum shows as 2
			// through A; the position of an entry in the list is that hand's rank, and there are
			// 91 entries.
			HandList.Add(new int[] { 11, 11 });//KK
			HandList.Add(new int[] { 10, 10 });//QQ
			HandList.Add(new int[] { 9, 9 });//JJ
			HandList.Add(new int[] { 8, 8 });//1010
			HandList.Add(new int[] { 7, 7 });//99
			HandList.Add(new int[] { 6, 6 });//88
			HandList.Add(new int[] { 5, 5 });//77
			HandList.Add(new int[] { 12, 11 });//AKo
			HandList.Add(new int[] { 12, 10 });//AQo
			HandList.Add(new int[] { 12, 9 });//AJo
			HandList.Add(new int[] { 12, 8 });//A10o
			HandList.Add(new int[] { 11, 10 });//KQo
			HandList.Add(new int[] { 11, 9 });//KJo
			HandList.Add(new int[] { 11, 8 });//K10o
			HandList.Add(new int[] { 10, 9 });//QJo
			HandList.Add(new int[] { 10, 8 });//Q10o
			HandList.Add(new int[] { 9, 8 });//J10o
			HandList.Add(new int[] { 9, 7 });//J9o
			HandList.Add(new int[] { 8, 7 });//109o
			HandList.Add(new int[] { 4, 4 });//66
			HandList.Add(new int[] { 3, 3 });//55
			HandList.Add(new int[] { 12, 7 });//A9o
			HandList.Add(new int[] { 12, 6 });//A8o
			HandList.Add(new int[] { 12, 5 });//A7o
			HandList.Add(new int[] { 12, 4 });//A6o
			HandList.Add(new int[] { 11, 7 });//K9o
			HandList.Add(new int[] { 10, 7 });//Q9o
			HandList.Add(new int[] { 10, 6 });//Q8o
			HandList.Add(new int[] { 9, 6 });//J8o
			HandList.Add(new int[] { 8, 6 });//108o
			HandList.Add(new int[] { 7, 6 });//98o
			HandList.Add(new int[] { 2, 2 });//44
			HandList.Add(new int[] { 1, 1 });//33
			HandList.Add(new int[] { 0, 0 });//22
			HandList.Add(new int[] { 12, 3 });//A5o
			HandList.Add(new int[] { 12, 2 });//A4o
			HandList.Add(new int[] { 12, 1 });//A3o
			HandList.Add(new int[] { 12, 0 });//A2o
			HandList.Add(new int[] { 11, 6 });//K8o
			HandList.Add(new int[] { 11, 5 });//K7o
			HandList.Add(new int[] { 11, 4 });//K6o
			HandList.Add(new int[] { 11, 3 });//K5o
			HandList.Add(new int[] { 11, 2 });//K4o
			HandList.Add(new int[] { 11, 1 });//K3o
			HandList.Add(new int[] { 11, 0 });//K2o
			HandList.Add(new int[] { 9, 5 });//J7o
			HandList.Add(new int[] { 8, 5 });//107o
			HandList.Add(new int[] { 7, 5 });//97o
			HandList.Add(new int[] { 7, 4 });//96o
			HandList.Add(new int[] { 6, 5 });//87o
			HandList.Add(new int[] { 6, 4 });//86o
			HandList.Add(new int[] { 5, 4 });//76o
			HandList.Add(new int[] { 5, 3 });//75o
			HandList.Add(new int[] { 4, 3 });//65o
			HandList.Add(new int[] { 3, 2 });//54o
			HandList.Add(new int[] { 10, 5 });//Q7o
			HandList.Add(new int[] { 10, 4 });//Q6o
			HandList.Add(new int[] { 10, 3 });//Q5o
			HandList.Add(new int[] { 10, 2 });//Q4o
			HandList.Add(new int[] { 10, 1 });//Q3o
			HandList.Add(new int[] { 10, 0 });//Q2o
			HandList.Add(new int[] { 9, 4 });//J6o
			HandList.Add(new int[] { 9, 3 });//J5o
			HandList.Add(new int[] { 9, 2 });//J4o
			HandList.Add(new int[] { 9, 1 });//J3o
			HandList.Add(new int[] { 9, 0 });//J2o
			HandList.Add(new int[] { 8, 4 });//106o
			HandList.Add(new int[] { 8, 3 });//105o
			HandList.Add(new int[] { 8, 2 });//104o
			HandList.Add(new int[] { 8, 1 });//103o
			HandList.Add(new int[] { 8, 0 });//102o
			HandList.Add(new int[] { 7, 3 });//95o
			HandList.Add(new int[] { 7, 2 });//94o
			HandList.Add(new int[] { 7, 1 });//93o
			HandList.Add(new int[] { 7, 0 });//92o
			HandList.Add(new int[] { 6, 3 });//85o
			HandList.Add(new int[] { 6, 2 });//84o
			HandList.Add(new int[] { 6, 1 });//83o
			HandList.Add(new int[] { 6, 0 });//82o
			HandList.Add(new int[] { 5, 2 });//74o
			HandList.Add(new int[] { 5, 1 });//73o
			HandList.Add(new int[] { 5, 0 });//72o
			HandList.Add(new int[] { 4, 2 });//64o
			HandList.Add(new int[] { 4, 1 });//63o
			HandList.Add(new int[] { 4, 0 });//62o
			HandList.Add(new int[] { 3, 1 });//53o
			HandList.Add(new int[] { 3, 0 });//52o
			HandList.Add(new int[] { 2, 1 });//43o
			HandList.Add(new int[] { 2, 0 });//42o
			HandList.Add(new int[] { 1, 0 });//32o
		}

		/// <summary>
		/// Read-and-clear flag: it returns true once after SetHandRankWithKindList has run (on load
		/// or on Save), then false on later reads until the next rebuild, so a caller that polls it
		/// sees each change only once.
		/// </summary>
		public bool IsHandRankingChanged
		{
			get
			{
				bool curChanged = isHandRankingChanged;
				isHandRankingChanged = false;
				return curChanged;
			}
		}

		/// <summary>
		/// Replaces the rank lists and the panel lists with empty ones when the window is disposed;
		/// the controls already in Controls are not removed here.
		/// </summary>
		void HandRankWindow_Dispose(object sender, EventArgs e)
		{
			HandList = new List<int[]>();
			HandRankWithKindList = new List<List<Card>>();

			dragPnlList = new List<DragPanel>();
			locRectList = new List<LocationControl>();
		}

		private bool isHandRankingChanged = false;
		private readonly MainButton btnSave;
		private readonly MainButton btnCancel;
		/// <summary>
		/// Expanded form of HandList: for each hand in rank order, its suit combinations as
		/// two-card lists, with same-Kind combinations first within each hand.
		/// </summary>
		public List<List<Card>> HandRankWithKindList = new List<List<Card>>();
		public List<int[]> HandList = new List<int[]>();

		private void BtnSave_MouseClick(object sender, MouseEventArgs e)
		{
			HandList = new List<int[]>();
			// Panels are sorted by Order so that HandList follows the on-screen order rather than
			// creation order; the arrays stored are the panels' own Hand arrays.
			dragPnlList = dragPnlList.OrderBy(d => d.Order).ToList();

			foreach (DragPanel d in new List<DragPanel>(dragPnlList))
			{
				HandList.Add(d.Hand);
			}

			// Rebuilds the card combinations and raises the flag read by IsHandRankingChanged.
			SetHandRankWithKindList();
			MessageWindow msgWin = new MessageWindow(dicImage, dicFont, htEffect, true);
			CreateWindow(msgWin);
			msgWin.NoticeMsg(Translation.Trans("Save complete"), 2000, "confirm");
			// Centres the two-second notice over this window.
			msgWin.Location2 = Pos + new Vector2(Size.X / 2 - msgWin.Size.X / 2, Size.Y / 2 - msgWin.Size.Y / 2);
		}

		private void BtnCancel_MouseClick(object sender, MouseEventArgs e)
		{
			//reset the location with the saved order.
			int i = 0;
			// Each saved hand is matched to its panel by both rank indexes in the same order, then
			// given back its saved position i, its label and its grid cell, which undoes any drags
			// made since the last Save.
			foreach (int[] hand in HandList)
			{
				DragPanel selectedDPnl = dragPnlList.Find(d => d.Hand[0] == hand[0] && d.Hand[1] == hand[1]);
				selectedDPnl.Order = i;
				selectedDPnl.Text = (selectedDPnl.Order + 1) + "\r\n " + ConvertCardNum(hand[0]) + ", " + ConvertCardNum(hand[1]);
				// The target is absolute: window Pos, plus the scaled (10,40) margin, plus column
				// i % 10 and row i / 10; for example, i = 23 goes to column 3, row 2.
				selectedDPnl.DestPos = Pos + new Vector2(10, 40) * Scale3 + new Vector2(i % maxCol * (selectedDPnl.Size.X + (intervalCol * Scale3.X)), i / maxCol * (selectedDPnl.Size.Y + (intervalRow * Scale3.Y)));
				selectedDPnl.SetPosAnimate(10);

				i++;
			}
		}

		public override void LoadContent()
		{
			base.LoadContent();
			SetHand();
		}

		public void SetHand()
		{
			// Existing panels and slots are removed from the window before new lists are built, so
			// calling SetHand again does not leave duplicate controls.
			RemoveRangeControl(dragPnlList);
			RemoveRangeControl(locRectList);

			dragPnlList = new List<DragPanel>();
			locRectList = new List<LocationControl>();

			SetHandRank();
			SetHandRankWithKindList();
		}

		#region SetHandRank
		/// <summary>
		/// Number of grid columns; it is also used as the row count when sizing the window.
		/// </summary>
		private readonly int maxCol = 10;
		/// <summary>
		/// Gaps between columns and between rows, multiplied by Scale3 wherever they are used.
		/// </summary>
		private readonly float intervalCol = 2;
		private readonly float intervalRow = 4;
		private List<DragPanel> dragPnlList = new List<DragPanel>();
		private List<LocationControl> locRectList = new List<LocationControl>();

		public void SetHandRank()
		{
			int i = 0;
			List<DragPanel> tempDPnlList = new List<DragPanel>();
			List<LocationControl> tempRectList = new List<LocationControl>();

			foreach (int[] hand in HandList)
			{
				DragPanel tempDPnl = new DragPanel(dicImage, dicFont);
				// LoadContent runs before Size is read on the next line, because the grid offset
				// depends on the panel size.
				tempDPnl.LoadContent();
				// Location is relative to the window: column i % 10 and row i / 10, starting at
				// the unscaled (10,40) margin.
				tempDPnl.Location = new Vector2(10, 40) + new Vector2(i % maxCol * (tempDPnl.Size.X + (intervalCol * Scale3.X)), i / maxCol * (tempDPnl.Size.Y + (intervalRow * Scale3.Y)));
				tempDPnl.Hand = hand;
				tempDPnl.Order = i;
				tempDPnl.Text = (tempDPnl.Order + 1) + "\r\n " + ConvertCardNum(hand[0]) + ", " + ConvertCardNum(hand[1]);
				tempDPnl.MouseLeftPressed += TempDPnl_MouseLeftPressed;
				tempDPnl.MouseLeftRelease += TempDPnl_ReleaseMouseButton;
				tempDPnlList.Add(tempDPnl);

				// Each slot is a fixed drop target that copies the panel's starting order,
				// location and size; slots never move, so a slot's Order is the rank a panel gets
				// when dropped onto it.
				LocationControl tempLoc = new LocationControl();
				tempLoc.Order = i;
				tempLoc.Location = tempDPnl.Location;
				tempLoc.Size = tempDPnl.Size;
				tempRectList.Add(tempLoc);

				i++;
			}

			dragPnlList = tempDPnlList;
			locRectList = tempRectList;

			AddRangeControl(dragPnlList);
			AddRangeControl(locRectList);

			btnSave.Location = new Vector2(150, 410);
			btnCancel.Location = new Vector2(250, 410);

			// Width fits ten columns and height fits ten rows (91 entries fill rows 0 to 9), plus
			// scaled margins; reading dragPnlList[0] requires HandList to be non-empty.
			Size = new Vector2(20, 75) * Scale3 + new Vector2((dragPnlList[0].Size.X + (intervalCol * Scale3.X)) * maxCol, (dragPnlList[0].Size.Y + (intervalRow * Scale3.Y)) * maxCol);
		}

		private void SetHandRankWithKindList()
		{
			HandRankWithKindList = new List<List<Card>>();
			foreach (int[] hand in HandList)
			{
				// Combinations are appended in HandList order, so higher-ranked hands'
				// combinations come first.
				HandRankWithKindList.AddRange(AddSuitSortedHand(hand[0], hand[1]));
			}
			isHandRankingChanged = true;
		}

		/// <summary>
		/// Tries all 16 suit index pairs for the two ranks. It skips pairs whose two cards are
		/// equal and pairs already listed in either order, so for a pocket pair suit indexes 0 and
		/// 1 are kept while the later 1 and 0 are dropped.
		/// </summary>
		private List<List<Card>> AddSuitSortedHand(int num1, int num2)
		{
			List<List<Card>> tempList = new List<List<Card>>();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					if (!new Card(i, num1).Equals(new Card(j, num2)))
					{
						bool isContains = false;
						foreach (List<Card> list in tempList)
						{
							if (list.Contains(new Card(i, num1)) && list.Contains(new Card(j, num2)))
							{
								isContains = true;
							}
						}

						if (!isContains)
							tempList.Add(new List<Card> { new Card(i, num1), new Card(j, num2) });
					}
				}
			}
			// Combinations whose two cards share a Kind move to the front; OrderByDescending is
			// stable, so loop order is kept within each group.
			tempList = tempList.OrderByDescending(s => s[0].Kind == s[1].Kind).ToList();
			return tempList;
		}

		#endregion

		#region SetHand method

		private string ConvertCardNum(int num)
		{
			string hand = "";
			// Rank index 0 maps to 2, so tempNum is the face value: 8 gives "10", 9 gives "J" and
			// 12 gives "A".
			int tempNum = num + 2;
			if (tempNum == 11)
			{
				hand = "J";
			}
			else if (tempNum == 12)
			{
				hand = "Q";
			}
			else if (tempNum == 13)
			{
				hand = "K";
			}
			else if (tempNum == 14)
			{
				hand = "A";
			}
			else
			{
				hand = tempNum.ToString();
			}

			return hand;
		}

		#endregion

		#region MouseLeftPressed

		/// <summary>
		/// Panel being dragged: set on press, cleared on release, and null when no drag is in
		/// progress.
		/// </summary>
		private DragPanel selectedDragPnl;

		private void TempDPnl_MouseLeftPressed(object sender, MouseEventArgs e)
		{
			DragPanel selectedP = sender as DragPanel;

			// Other panels are flagged as not selected and given their default hover colour while
			// the drag lasts.
			foreach (DragPanel oDPnl in dragPnlList)
			{
				if (oDPnl != selectedP)
				{
					oDPnl.IsSelected = false;
					oDPnl.IsOthersSelected = true;
					oDPnl.OnCursorBackColor = oDPnl.DefaultBackColor;
				}
				else
				{
					selectedDragPnl = oDPnl;
				}
			}
		}

		#endregion

		#region ReleaseMouseButton
		private void TempDPnl_ReleaseMouseButton(object sender, MouseEventArgs e)
		{
			// A slot matches when the dragged panel's centre lies within half a panel width and
			// half a panel height of the slot's centre; the first match in slot order wins.
			LocationControl locCtrl = locRectList.Find(r => Math.Abs(selectedDragPnl.CenterPoint.X - r.CenterPoint.X) < selectedDragPnl.Size.X / 2 && Math.Abs(selectedDragPnl.CenterPoint.Y - r.CenterPoint.Y) < selectedDragPnl.Size.Y / 2);

			if (locCtrl != null)
			{
				int prevSelectedOrder = selectedDragPnl.Order;
				int newSelectedOrder = locCtrl.Order;

				// Panels between the old and new order shift one step toward the old position.
				// Moving from 2 to 5 renumbers 3, 4, 5 to 2, 3, 4; moving from 5 to 2 renumbers 2,
				// 3, 4 to 3, 4, 5, with changedOrder starting at 3. Equal orders give an empty
				// range.
				List<DragPanel> changedDPnlList = dragPnlList.Where(d => (prevSelectedOrder >= newSelectedOrder ? (d.Order < prevSelectedOrder && d.Order >= newSelectedOrder) : (d.Order > prevSelectedOrder && d.Order <= newSelectedOrder))).OrderBy(d => d.Order).ToList();
				int changedOrder = prevSelectedOrder < newSelectedOrder ? prevSelectedOrder : newSelectedOrder + 1;
				foreach (DragPanel dPnl in changedDPnlList)
				{
					dPnl.Order = changedOrder;
					dPnl.Text = (dPnl.Order + 1) + "\r\n " + ConvertCardNum(dPnl.Hand[0]) + ", " + ConvertCardNum(dPnl.Hand[1]);
					changedOrder++;
					dPnl.DestPos = Pos + new Vector2(10, 40) * Scale3 + new Vector2(dPnl.Order % maxCol * (dPnl.Size.X + (intervalCol * Scale3.X)), dPnl.Order / maxCol * (dPnl.Size.Y + (intervalRow * Scale3.Y)));
					dPnl.SetPosAnimate(10);
				}

				selectedDragPnl.Order = newSelectedOrder;
				selectedDragPnl.Text = (selectedDragPnl.Order + 1) + "\r\n " + ConvertCardNum(selectedDragPnl.Hand[0]) + ", " + ConvertCardNum(selectedDragPnl.Hand[1]);
			}

			// This runs with or without a matching slot, so a panel dropped outside every slot
			// animates back to the cell of its unchanged order.
			selectedDragPnl.DestPos = Pos + new Vector2(10, 40) * Scale3 + new Vector2(selectedDragPnl.Order % maxCol * (selectedDragPnl.Size.X + (intervalCol * Scale3.X)), selectedDragPnl.Order / maxCol * (selectedDragPnl.Size.Y + (intervalRow * Scale3.Y)));
			selectedDragPnl.SetPosAnimate(5);
			selectedDragPnl = null;

			// Clears the drag state set on press and restores the GreenYellow hover colour on
			// every panel.
			foreach (DragPanel oDPnl in dragPnlList)
			{
				oDPnl.IsSelected = false;
				oDPnl.IsOthersSelected = false;
				oDPnl.OnCursorBackColor = Color.GreenYellow;
			}
		}
		#endregion

		public override void Update(Rectangle mouseRect, GameTime gameTime)
		{
			base.Update(mouseRect, gameTime);

			// While a panel is dragged, the panel holding the order of the slot under it is
			// painted GreenYellow to mark where the drop would land; over its own slot, this is
			// the dragged panel itself.
			if (selectedDragPnl != null)
			{
				LocationControl locCtrl = locRectList.Find(r => Math.Abs(selectedDragPnl.CenterPoint.X - r.CenterPoint.X) < selectedDragPnl.Size.X / 2 && Math.Abs(selectedDragPnl.CenterPoint.Y - r.CenterPoint.Y) < selectedDragPnl.Size.Y / 2);

				if (locCtrl != null)
				{
					DragPanel dPnl = dragPnlList.Find(d => d.Order == locCtrl.Order);

					if (dPnl != null)
						dPnl.BackColor = Color.GreenYellow;
				}
			}
		}
	}
}
