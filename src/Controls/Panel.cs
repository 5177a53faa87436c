/*
 * Implements a container control that draws a tinted, black-outlined box, forwards Update and Draw
 * to its child controls, and turns mouse and touch state into panel events. While a button is
 * held, press flags are latched, and events fire on the first frame after release. A left release
 * becomes MouseClick or, when MouseRightClick has subscribers, waits up to 300 ms for a second
 * left press that turns it into MouseRightClick. Presses outside the panel, or while it is not in
 * front, raise MouseOutClick once per press. A scroll bar, switched on through HasScrollBar,
 * repositions ElementPanel children by Order and disables those outside the panel's height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Holdem.Controls
{
    /// <summary>
    /// Scrolling expects ElementPanel children with Order values 0..n-1 and a shared height,
    /// because each position is computed as an Order offset times that panel's own height.
    /// </summary>
    internal class Panel : Control
    {
        /// <summary>
        /// When false, a left release fires MouseClick on its first released frame even if
        /// MouseRightClick has subscribers, so a left double press can never become
        /// MouseRightClick.
        /// </summary>
        public bool IsAbleDoublePress = true;

        /// <summary>
        /// 클릭 이벤트
        /// </summary>
        public event MouseEventHandler MouseClick;
        /// <summary>
        /// 마우스 눌림 이벤트
        /// </summary>
        public event MouseEventHandler MouseLeftPressed;
        /// <summary>
        /// 마우스 오른쪽 클릭 이벤트
        /// </summary>
        public event MouseEventHandler MouseRightClick;
        /// <summary>
        /// 영역밖 클릭 이벤트
        /// </summary>
        public event MouseEventHandler MouseOutClick;
        /// <summary>
        /// 영역안 마우스 커서 위치 이벤트
        /// </summary>
        public event MouseEventHandler OnCursor;

        /// <summary>
        /// 영역밖 마우스 커서 위치 이벤트
        /// </summary>
        public event MouseEventHandler OffCursor;

        /// <summary>
        /// 마우스 Left 버튼 뗏을 때 발생
        /// </summary>
        public event MouseEventHandler MouseLeftRelease;

        /// <summary>
        ///  마우스를 뗏을 때 발생
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMouseLeftRelease(MouseEventArgs e) { if (MouseLeftRelease != null) { MouseLeftRelease(this, e); } }

        /// <summary>
        ///  마우스가 눌렸을때
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMouseLeftPressed(MouseEventArgs e) { if (MouseLeftPressed != null) { MouseLeftPressed(this, e); } }
        
        /// <summary>
        /// 마우스가 오른쪽 클릭될 때
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMouseRightClick(MouseEventArgs e) { if (MouseRightClick != null) { MouseRightClick(this, e); } }

        /// <summary>
        /// 마우스가 박스 밖으로 나갔을 때 발생하는 이벤트
        /// </summary>
        /// <param name="e"></param>
        protected void OnOffCursor(MouseEventArgs e) { if (OffCursor != null) { OffCursor(this, e); } }

        /// <summary>
        /// Click 이벤트
        /// </summary>
        /// <param name="e"></param>
        protected void OnMouseClick(MouseEventArgs e) { if (MouseClick != null) { MouseClick(this, e); } }
        /// <summary>
        /// 영역밖을 Click했을 때
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMouseOutClick(MouseEventArgs e) { if (MouseOutClick != null) { MouseOutClick(this, e); } }
        /// <summary>
        /// 영역안 마우스 커서 위치하면 발생하는 이벤트
        /// </summary>
        /// <param name="e"></param>
        protected void OnOnCursor(MouseEventArgs e) { if (OnCursor != null) { OnCursor(this, e); } }




        private bool hasScrollBar = false;
        /// <summary>
        /// Panel에 Scrollbar 사용여부
        /// </summary>
        public bool HasScrollBar 
        {
            get { return hasScrollBar; }
            set
            {
                hasScrollBar = value;
                if (hasScrollBar)
                {
                    sb.IsEnabled = true;
                    // Places the bar flush with the panel's right edge; its Y offset reuses the
                    // bar's own width.
                    sb.Location = new Vector2(OriginSize.X - sb.OriginSize.X, sb.OriginSize.X);
                    sb.SetMinValue(0, 1);
                }
                else
                {
                    // The bar stays a child when disabled, but ScrollMoveThumb, ScrollUp and
                    // ScrollDown all do nothing while HasScrollBar is false.
                    sb.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Created once in the constructor and never reassigned here, so the setter and the scroll
        /// handlers use it without a null check.
        /// </summary>
        ScrollBar sb;

        /// <summary>
        /// 컨트롤 크기
        /// </summary>
        public new Vector2 Size
        {
            get { return base.Size; }
            set 
            {
                // Because this property is declared new, the setter runs only through a
                // Panel-typed reference; through a Control reference only base.Size changes and
                // the scroll bars keep their size.
                base.Size = value;
                foreach (var c in this.Controls)
                {
                    // Each ScrollBar child is 20 wide and shortened by twice ThumbSize.Y plus 8,
                    // e.g. OriginSize.Y 300 and ThumbSize.Y 20 give 300 - 48 = 252.
                    if (c is ScrollBar)
                    {
                        (c as ScrollBar).Size = new Vector2(20, OriginSize.Y - ((c as ScrollBar).ThumbSize.Y * 2 + 8));
                    }
                }
            }
        }

        /// <summary>
        /// Passed in by the constructor; LoadContent reads the "unit" texture and Draw reads the
        /// "arial10" font, so both keys must exist by then.
        /// </summary>
        protected Dictionary<string, Texture2D> dicTexture;
        protected Dictionary<string, SpriteFont> dicFont;

        /// <summary>
        /// Panel 배경색
        /// </summary>
        public Color DefaultBackColor { get; set; }
        public Color OnCursorBackColor { get; set; }
        public Color PressedBackColor { get; set; }

        /// <summary>
        /// True from the first left release until the choice between a single click and a double
        /// press is made.
        /// </summary>
        private bool isWaitTime = false;
        /// <summary>
        /// Set by a left press that arrives while isWaitTime is true, and read on the next released
        /// frame.
        /// </summary>
        private bool isDoublePressed = false;
        /// <summary>
        /// Time of the first left release, measured against the 300 ms single-click timeout.
        /// </summary>
        private DateTime pressedTime = DateTime.Now;

        /// <summary>
        /// Index 0 latches a press that began inside the panel until its release fires an event;
        /// index 1 latches a press outside, or while not in front, so MouseOutClick fires only
        /// once.
        /// </summary>
        protected bool[] pressState = new bool[2];
        protected bool[] isPressedRight = new bool[2];

        /// <summary>
        /// The panel subscribes to its own OnCursor and OffCursor events, so hovering alone swaps
        /// BackColor; handlers added later run after these, in subscription order.
        /// </summary>
        public Panel(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont)
        {
            // The scroll bar is always a child, but stays disabled while HasScrollBar is not set.
            sb = new ScrollBar(dicImage, true);
            // Thumb drags jump the list to a computed top panel, while the up and down buttons
            // step it by one panel height.
            sb.ThumbMoved += new EventHandler(ScrollMoveThumb);
            sb.ClickedUpButton += new EventHandler<MouseEventArgs>(ScrollUp);
            sb.ClickedDownButton += new EventHandler<MouseEventArgs>(ScrollDown);
            sb.IsEnabled = false;
            this.dicTexture = dicImage;
            this.dicFont = dicFont;
            this.OnCursor += new MouseEventHandler(Panel_OnCursor);
            this.OffCursor += new MouseEventHandler(Panel_OffCursor);

            this.DefaultBackColor = Color.RoyalBlue;
            this.OnCursorBackColor = Color.CornflowerBlue;
            // A later change to DefaultBackColor shows only after the next OffCursor.
            this.BackColor = DefaultBackColor;

            this.Controls.Add(sb);
            this.Text = "";
        }

        void Panel_OffCursor(object sender, EventArgs e)
        {
            this.BackColor = DefaultBackColor;
        }

        void Panel_OnCursor(object sender, EventArgs e)
        {
            this.BackColor = OnCursorBackColor;
        }

        /// <summary>
        /// 컨트롤 이미지 로드
        /// </summary>
        public override void LoadContent()
        {
            // Children load first; the panel's own image is the "unit" texture, which Draw
            // stretches for both the background and the border strips.
            base.LoadContent();
            foreach (var c in this.Controls)
            {
                c.LoadContent();
            }

            this.Image = dicTexture["unit"];
        }

        /// <summary>
        /// 스크롤 바가 움직일 때 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ScrollMoveThumb(object sender, EventArgs e)
        {
            if (this.HasScrollBar)
            {
                float sum = 0;
                // ThumbLocOnTrack scales the scrollable range (content height minus panel height);
                // e.g. ten 50-high panels (500) in a 200-high panel with the thumb at 0.5 give
                // pos.Y = 150.
                Vector2 pos = new Vector2(0, (this.GetEPnlTotalHeight() - this.OriginSize.Y) * ((float)sb.ThumbLocOnTrack));

                ElementPanel fEPnl = null;
                // Walks the ElementPanels in Order and picks the first whose summed height before
                // it reaches pos.Y; in the example the running sums 0, 50, 100, 150 select Order
                // 3.
                foreach (ElementPanel d in this.Controls.Where(c => (c is ElementPanel)).OrderBy(c => (c as ElementPanel).Order))
                {
                    if (sum >= pos.Y)
                    {
                        fEPnl = d;
                        break;
                    }
                    sum += d.OriginSize.Y;
                }
                // If pos.Y exceeds every running sum, fEPnl stays null, and SetControlLoc falls
                // back to the first enabled ElementPanel.
                this.SetControlLoc(fEPnl);

                // TextBoxes are not moved; they scroll their own text by the same thumb value.
                this.Controls.ForEach(c =>
                {
                    if (!(c is ScrollBar) && c is TextBox)
                    {
                        (c as TextBox).SetTxtScrollPos(sb.ThumbLocOnTrack);
                    }
                });
            }
        }

        /// <summary>
        /// Element Panel들을 구성할 때 첫번째 ElementPanel을 기준으로 다른 EPnl들 재배치
        /// </summary>
        public void SetControlLoc(ElementPanel pFirstEPnl)
        {
            ElementPanel topEPnl = null;
            if (pFirstEPnl != null)
            {
                topEPnl = pFirstEPnl;
            }
            else
            {
                // Without an explicit top, the first enabled ElementPanel in Controls list order
                // (not by Order) is used; if there is none, nothing moves.
                topEPnl = this.Controls.Find(f => (f is ElementPanel) && (f as ElementPanel).IsEnabled) as ElementPanel;
            }

            if (topEPnl != null)
            {
                foreach (var c in this.Controls.Where(c => (c is ElementPanel)).Select(c => (c as ElementPanel)))
                {
                    // Each panel lands at its Order distance from the top panel times its own
                    // height; with 50-high panels and top Order 3, Order 5 goes to Y 100 and Order
                    // 1 to Y -100.
                    c.Location = new Vector2(c.Location.X, (c.Order - topEPnl.Order) * c.OriginSize.Y);

                    // The 5-pixel allowance keeps a panel enabled when its top is up to 5 above
                    // the edge (Y -3 gives 2); in a 200-high panel, Y 196 gives 201 and is
                    // disabled.
                    if (c.Location.Y + 5 < 0 || c.Location.Y + 5 >= this.OriginSize.Y)
                        c.IsEnabled = false;
                    else
                        c.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 패널에 포함된 Element Panel들의 총 Height 구하기
        /// </summary>
        /// <returns></returns>
        private float GetEPnlTotalHeight()
        {
            // Sums OriginSize.Y over all ElementPanel children, enabled or not; returns 0 when
            // there are none.
            return this.Controls.Where(c => (c is ElementPanel)).Select(c => (c as ElementPanel)).Sum(e => e.OriginSize.Y);
        }

        /// <summary>
        /// 스크롤 업 버튼 눌렸을 때 컨트롤을 이동시킴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollUp(object sender, EventArgs e)
        {
            if (this.HasScrollBar)
            {
                bool isMove = false;

                if (this.Controls.Count(c => (c is ElementPanel)) > 0)
                {
                    // Requires an ElementPanel with Order 0 whenever any ElementPanel exists,
                    // since epnl[0] is read directly.
                    ElementPanel[] epnl = this.Controls.Where(p => (p is ElementPanel) && (p as ElementPanel).Order == 0).Select(p => (p as ElementPanel)).ToArray();
                    // A step up happens only while the first panel sits above the top edge.
                    if (epnl[0].Location.Y < Vector2.Zero.Y)
                    {
                        isMove = true;
                        // The thumb goes to where the list will be after the step; both terms are
                        // negative, so with 50-high panels, 500 in total, a 200-high panel and the
                        // first at -150, this gives (-100)/(-300) = 1/3 of the bar's height.
                        sb.SetThumbLoc(new Vector2(0, ((epnl[0].Location.Y + epnl[0].OriginSize.Y * 1)) / (this.OriginSize.Y - this.GetEPnlTotalHeight()) * sb.OriginSize.Y));
                    }
                }

                // Every TextBox scrolls one step back and writes its offset to ThumbDiff, so with
                // several TextBoxes the last one in Controls wins.
                foreach (var c in this.Controls)
                {
                    if (!(c is ScrollBar))
                    {
                        if (c is TextBox)
                        {
                            int diff = 0;
                            (c as TextBox).SetTxtScrollPos(-1, out diff);
                            sb.ThumbDiff = diff;
                        }
                        else if (c is ElementPanel)
                        {
                            if (isMove)
                            {
                                c.Location += new Vector2(0, (c as ElementPanel).OriginSize.Y * 1);
                            }
                            // Every ElementPanel's visibility is checked again even when nothing
                            // moved, using the same 5-pixel rule as SetControlLoc.
                            if (c.Location.Y + 5 < 0 || c.Location.Y + 5 >= this.OriginSize.Y)
                                c.IsEnabled = false;
                            else
                                c.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 스크롤 다운 버튼 눌렸을 때 컨트롤을 이동시킴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollDown(object sender, EventArgs e)
        {
            // Any exception in the step is discarded, so a missing first or last panel leaves the
            // controls as they were when it was thrown.
            try
            {
                if (this.HasScrollBar)
                {
                    bool isMove = false;
                    // The last panel is taken as Order == ElementPanel count - 1, so the Orders
                    // must run 0..n-1 without gaps.
                    if (this.Controls.Count(c => (c is ElementPanel)) > 0)
                    {
                        //마지막 ElementPanel 찾기
                        ElementPanel[] lastEPnl = this.Controls.Where(
                            p => (p is ElementPanel) &&
                                (p as ElementPanel).Order == (this.Controls.Count(n => (n is ElementPanel)) - 1))
                            .Select(p => (p as ElementPanel)).ToArray();
                        ElementPanel[] firstEPnl = this.Controls.Where(p => (p is ElementPanel) && (p as ElementPanel).Order == 0).Select(p => (p as ElementPanel)).ToArray();
                        //마지막 엘리먼트패널이 패널 사이즈 안에 있는지 확인
                        if (lastEPnl[0].Location.Y + lastEPnl[0].OriginSize.Y > this.OriginSize.Y + 5)
                        {
                            isMove = true;
                            // Mirrors ScrollUp: the list moves only while the last panel's bottom
                            // is more than 5 below the panel's bottom; with the first at 0 and
                            // 50-high panels in 200 of 500, the thumb goes to (-50)/(-300) = 1/6
                            // of the bar.
                            sb.SetThumbLoc(new Vector2(0, ((firstEPnl[0].Location.Y + firstEPnl[0].OriginSize.Y * -1)) / (this.OriginSize.Y - this.GetEPnlTotalHeight()) * sb.OriginSize.Y));
                        }
                    }

                    // TextBoxes step one forward; ElementPanels shift up by their own height and
                    // are checked again for visibility.
                    foreach (var c in this.Controls)
                    {
                        if (!(c is ScrollBar))
                        {
                            if (c is TextBox)
                            {
                                int diff = 0;
                                (c as TextBox).SetTxtScrollPos(1, out diff);
                                sb.ThumbDiff = diff;
                            }
                            else if (c is ElementPanel)
                            {
                                if (isMove)
                                {
                                    c.Location += new Vector2(0, (c as ElementPanel).OriginSize.Y * -1);
                                }
                                if (c.Location.Y + 5 < 0 || c.Location.Y + 5 >= this.OriginSize.Y)
                                    c.IsEnabled = false;
                                else
                                    c.IsEnabled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gives outside code access to the private scroll bar's MoveThumbToLast.
        /// </summary>
        public void SetThumbLoc()
        {
            sb.MoveThumbToLast();
        }

        /// <summary>
        /// Panel Control Update
        /// </summary>
        /// <param name="mouseRect"></param>
        /// <param name="gameTime"></param>
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            // A disabled panel neither updates its children nor changes any press or wait state.
            if (this.IsEnabled)
            {
                // Children update first, so a child that becomes active, or a Button under the
                // cursor, blocks the panel's own handling below in this same frame.
                foreach (var c in this.Controls)
                {
                    c.Update(mouseRect, gameTime);
                }

                if (this.IsFront)
                {
                    // Inside the panel, input is handled only when no child is active, no Button
                    // child is under the cursor and HasActiveControl finds none; otherwise the
                    // frame passes with no hover event and the flags untouched.
                    if (Rect.Intersects(mouseRect))
                    {
                        // 패널에 있는 컨트롤 중 활성화 된 애가 없을 경우만 실행 버튼 Update중 마우스 이벤트가 발생한 버튼이 없을 경우
                        if (this.Controls.Count(c => c.IsActive) == 0 && 
                            this.Controls.Where(c => (c is Button)).Select(c => (c as Button)).Count(b => (b.Rect.Intersects(mouseRect))) == 0 && !this.HasActiveControl(this))
                        {
                            // While any button or touch is down, only flags are latched; events
                            // fire on the first frame with everything released.
                            if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed() || Mouse.GetState().RightButton == ButtonState.Pressed)
                            {
                                if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                                {
                                    pressState[0] = true;
                                }

                                if (Mouse.GetState().RightButton == ButtonState.Pressed)
                                {
                                    isPressedRight[0] = true;
                                }

                                // A left press during the wait window marks a double press;
                                // pressState[0] is still true from the first click, so the next
                                // release resolves it.
                                if (this.isWaitTime)
                                {
                                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed())
                                    {
                                        this.isDoublePressed = true;
                                    }
                                }
                            }
                            else
                            {
                                #region

                                // Every released frame inside the panel raises OnCursor, applying
                                // the hover color again even while a click is pending.
                                OnOnCursor(null);

                                if (this.pressState[0])
                                {
                                    // Without MouseRightClick subscribers there is nothing to tell
                                    // apart, so the release fires MouseClick at once.
                                    if (this.MouseRightClick == null)
                                    {
                                        this.pressState[0] = false;
                                        this.IsFocus = true;
                                        OnMouseClick(new MouseEventArgs()
                                        {
                                            MouseRect = mouseRect
                                        });
                                    }
                                    else
                                    {
                                        // The wait window starts on the first released frame, not
                                        // at the press; pressState[0] stays true, so this branch
                                        // runs every frame until one outcome below clears it.
                                        if (this.isWaitTime == false)
                                        {
                                            // 클릭 중임을 체크
                                            this.isWaitTime = true;
                                            this.pressedTime = DateTime.Now;
                                        }

                                        // 현재 시간과 클릭 시작 시간과 시간을 계산
                                        if (this.isDoublePressed)
                                        {
                                            // 0.3초 이내에 클릭이 있었을 경우, 더블클릭으로 판단
                                            this.isWaitTime = false;
                                            this.isDoublePressed = false;
                                            this.pressState[0] = false;
                                            this.IsFocus = true;
                                            // A left double press is reported through
                                            // MouseRightClick, the same event that a right-button
                                            // release raises below.
                                            OnMouseRightClick(new MouseEventArgs() { MouseRect = mouseRect });
                                        }
                                        else if (DateTime.Now - this.pressedTime > new TimeSpan(0, 0, 0, 0, 300))
                                        {
                                            // 0.3초 이상동안 두번 클릭이 없었을 경우, 클릭으로 판단
                                            // 클릭 대기조건 해제
                                            this.isWaitTime = false;
                                            // Fires on the first released frame more than 300 ms
                                            // after the first release, so the exact delay depends
                                            // on the frame rate.
                                            this.pressState[0] = false;
                                            this.IsFocus = true;
                                            OnMouseClick(new MouseEventArgs() { MouseRect = mouseRect });
                                        }else if(IsAbleDoublePress == false){
                                            this.isWaitTime = false;
                                            this.pressState[0] = false;
                                            this.IsFocus = true;
                                            OnMouseClick(new MouseEventArgs() { MouseRect = mouseRect });
                                        }
                                    }
                                }

                                // A right press that began inside fires MouseRightClick on
                                // release, apart from the left-button logic.
                                if (this.isPressedRight[0])
                                {
                                    this.isPressedRight[0] = false;
                                    this.IsFocus = true;
                                    OnMouseRightClick(new MouseEventArgs() { MouseRect = mouseRect });
                                }
                                #endregion
                            }
                        }
                    }
                }
                else 
                {
                    // Reached only when the panel is not in front: any press, even one over the
                    // panel, counts as an outside click.
                    OnOffCursor(null);
                    if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed() || Mouse.GetState().RightButton == ButtonState.Pressed)
                    {
                        // pressState[1] and isPressedRight[1] are always set and cleared together,
                        // so MouseOutClick fires once per press however long the button is held.
                        if (this.pressState[1] == false || this.isPressedRight[1] == false)
                        {
                            if (!this.pressState[1])
                            {
                                this.pressState[1] = true;
                            }
                            if (!this.isPressedRight[1])
                            {
                                this.isPressedRight[1] = true;
                            }
                            // An outside press ends the double-press wait, so a later left press
                            // cannot pair with the earlier click.
                            this.isWaitTime = false;
                            this.isDoublePressed = false;
                            OnMouseOutClick(new MouseEventArgs()
                            {
                                MouseRect = mouseRect
                            });
                        }
                    }
                    else
                    {
                        if (this.pressState[1])
                        {
                            this.pressState[1] = false;
                        }
                        if (this.isPressedRight[1])
                        {
                            this.isPressedRight[1] = false;
                        }
                    }
                }

                {//모든 페이지는 Back 버튼이 있으므로 Back 버튼을 누르는 경우 모든 컨트롤이 비활성화 되어야 한다.
                    // Runs whether or not the panel is in front; when it is not in front and the
                    // mouse is outside, the branch above has already set both latches, so
                    // MouseOutClick is not raised again this frame.
                    if (!Rect.Intersects(mouseRect))
                    {

                        OnOffCursor(null);
                        if (Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed() || Mouse.GetState().RightButton == ButtonState.Pressed)
                        {
                            if (this.pressState[1] == false || this.isPressedRight[1] == false)
                            {
                                if (!this.pressState[1])
                                {
                                    this.pressState[1] = true;
                                }
                                if (!this.isPressedRight[1])
                                {
                                    this.isPressedRight[1] = true;
                                }
                                this.isWaitTime = false;
                                this.isDoublePressed = false;
                                OnMouseOutClick(new MouseEventArgs()
                                {
                                    MouseRect = mouseRect
                                });
                            }
                        }
                        else
                        {
                            // On release outside, both outside latches reset and any pending
                            // inside press is dropped, so pressing inside, dragging out and
                            // releasing raises no click.
                            if (this.pressState[1])
                            {
                                this.pressState[1] = false;
                            }
                            if (this.isPressedRight[1])
                            {
                                this.isPressedRight[1] = false;
                            }

                            // 패널 밖으로 마우스가 나갔을 경우 클릭 중이던 모든 컨트롤의 클릭 효과를 해제함
                            this.pressState[0] = false;
                            this.isPressedRight[0] = false;
                            this.isWaitTime = false;
                            this.isDoublePressed = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Panel Control Draw
        /// </summary>
        /// <param name="sp"></param>
        public override void Draw(SpriteBatch sp)
        {
            // A panel that is not visible draws neither itself nor its children.
            if (this.IsVisible)
            {
                // The text is offset 5 scaled units to the right; its layer depth is 0.002 above
                // the background and 0.001 above the border.
                sp.DrawString(this.dicFont["arial10"], this.Text, this.Pos + new Vector2(5, 0) * this.Scale3, Color.Black, 0.0f, Vector2.Zero, 1 * this.Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                // The background is the "unit" image scaled by Size and tinted with BackColor,
                // which the hover handlers swap.
                sp.Draw(this.Image, this.Pos, null, this.BackColor, 0, Vector2.Zero, new Vector2(this.Size.X, this.Size.Y), SpriteEffects.None, (Level / 1000f) + Priorty + 0.08f);
                foreach (var c in this.Controls)
                {
                    c.Draw(sp);
                }
                // Four black strips, each 2 scaled units thick, outline the panel: top and left
                // start at Pos, while bottom and right start at the far edges and reach 2 units
                // past them to close the corner.
                sp.Draw(this.Image, this.Pos, null, Color.Black, 0, Vector2.Zero, new Vector2(this.Size.X, 2 * this.Scale3.Y), SpriteEffects.None, (Level / 1000f) + Priorty + 0.081f);
                sp.Draw(this.Image, this.Pos, null, Color.Black, 0, Vector2.Zero, new Vector2(2 * this.Scale3.X, this.Size.Y), SpriteEffects.None, (Level / 1000f) + Priorty + 0.081f);
                sp.Draw(this.Image, new Vector2(Pos.X, Pos.Y + Size.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(Size.X + 2 * this.Scale3.X, 2 * this.Scale3.Y), SpriteEffects.None, (Level / 1000f) + Priorty + 0.081f);
                sp.Draw(this.Image, new Vector2(Pos.X + Size.X, Pos.Y), null, Color.Black, 0, Vector2.Zero, new Vector2(2 * this.Scale3.X, Size.Y + 2 * this.Scale3.Y), SpriteEffects.None, (Level / 1000f) + Priorty + 0.081f);
            }
        }
    }
}
