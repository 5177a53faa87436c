/*
 * A context menu that shows a row of task icon buttons above the control that opened it. The icon
 * list is filled through the add and remove methods. Each time the menu opens, SetContextMenu lays
 * the buttons out left to right, hands them to the base menu, and then positions the menu, pulling
 * it back inside the game's width.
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
    #region 컨텍스트 메뉴
    class RoomGroupContextMenu : ContextMenu
    {
        private List<TaskIconButton> iconList = new List<TaskIconButton>();

        public RoomGroupContextMenu(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
            : base(dicImage, dicFont)
        {
            this.BackColor = Color.GhostWhite;
        }
        #region AddRangeTaskIconBtn()
        /// <summary>
        /// 아이콘 버튼 추가
        /// </summary>
        /// <param name="iBtnList"> 아이콘 버튼 colletcion </param>
        public void AddRangeTaskIconBtn(List<TaskIconButton> iBtnList)
        {
            // Keeps the caller's list itself rather than a copy, so later adds and removes here
            // change that list too.
            this.iconList = iBtnList;
        }
        #endregion

        #region AddTaskIconBtn()
        /// <summary>
        /// 아이콘 버튼 추가
        /// </summary>
        /// <param name="iBtn"> 아이콘 버튼 </param>
        public void AddTaskIconBtn(TaskIconButton iBtn)
        {
            iconList.Add(iBtn);
        }
        #endregion

        #region RemoveTaskIconBtn()
        /// <summary>
        /// 아이콘 버튼 제거
        /// </summary>
        /// <param name="iBtn"> 아이콘 버튼 </param>
        public void RemoveTaskIconBtn(TaskIconButton iBtn)
        {
            iconList.Remove(iBtn);
        }
        #endregion

        #region SetContextMenu()
        public override void SetContextMenu(object sender, MouseEventArgs e)
        {
            base.SetContextMenu(sender, e);

            SetContextElement();
            Control activedControl = sender as Control;

            // Location and AutoResize
            this.Location2 = activedControl.Pos - activedControl.Center - new Vector2(0, this.Size.Y);

            // Keeps the menu on screen: with Game1.Width 800 and a 200-wide menu at x 700, the
            // menu moves to x 600 and Y is unchanged.
            if (this.Pos.X + OriginSize.X > Game1.Width)
            {
                this.Location2 = new Vector2(Game1.Width - OriginSize.X, this.Pos.Y);
            }

        }
        #endregion

        #region private void SetContextElement()
        /// <summary>
        /// 컨텍스트 메뉴에 생성된 TaskIconButton을 표시함
        /// </summary>
        private void SetContextElement()
        {
            List<TaskIconButton> tempList = new List<TaskIconButton>();
            int i = 0;
            foreach (TaskIconButton iBtn in iconList)
            {
                tempList.Add(iBtn);
                // Buttons are 80 apart starting at x 30, so the third sits at x 190; LoadContent
                // runs on every opening.
                iBtn.Location = new Vector2((30 + (80 * i)), 5);
                i++;
                iBtn.LoadContent();
            }
            // A new list goes to the base on each opening, separate from iconList.
            this.SetContextElement(tempList, false);
        }
        #endregion
    }
    #endregion
}
