/*
 * Keeps a tree of windows in back-to-front order, works out which window under the mouse is in
 * front, and runs step-based scale and position animations. Each window keeps its child windows in
 * sortedWindowList, with the frontmost last and IsTop windows after the others, and SortWindow
 * reorders a window and then each of its ancestors. In Update, a visible, unminimized window that
 * the mouse rect touches registers itself in the root's frontControlList and records its ancestor
 * chain in parentWinList. The static isChangeRegister flag then makes the system window's Update
 * run SearchEqualityParent, which decides which candidate gets isFront. The lists are changed by
 * building a new copy and swapping the reference, so a loop over an older list keeps working.
 * Tiling and cascading helpers resize and place the child windows of one type, either at once or
 * through the same animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Holdem.Controls;

namespace Holdem.Controls
{
    /// <summary>
    /// 서브 컴포넌트들을 관리하는 루트 컨트롤이다. 
    /// </summary>
    internal class WindowRoot : Control
    {
        /// <summary>
        /// 컨트롤이 Dispose 될 때 발생하는 이벤트.
        /// </summary>
        public event EventHandler Dispose;

        /// <summary>
        /// Dispose 이벤트 핸들러 함수.
        /// </summary>
        /// <param name="e">e.</param>
        public virtual void OnDispose(EventArgs e)
        {
            // Raised with null args by DisposeWindow, after the window's children and controls
            // have been disposed.
            if (Dispose != null)
            {
                Dispose(this, e);
            }
        }

        /// <summary>
        /// AlignWindows 이벤트.
        /// </summary>
        public event EventHandler AlignWindows;

        /// <summary>
        /// AlignWindows 이벤트 핸들러 함수.
        /// </summary>
        /// <param name="e">e.</param>
        protected virtual void OnAlignWindows(EventArgs e)
        {
            // Raised on each child by AlignWindow and CascadeWindow, with null args, right after
            // that child's new scale and position have been set or queued.
            if (AlignWindows != null)
            {
                AlignWindows(this, e);
            }
        }

        /// <summary>
        /// FinishAnimate 이벤트.
        /// </summary>
        public event EventHandler<StateEventArgs> FinishAnimate;

        /// <summary>
        /// 이벤트 핸들러 함수.
        /// </summary>
        /// <param name="e">e.</param>
        protected virtual void OnFinishAnimate(StateEventArgs e)
        {
            // Raised by SizeAni with null args once the last scale step has passed; PosAni raises
            // no matching event when a position animation ends.
            if (FinishAnimate != null)
            {
                FinishAnimate(this, e);
            }
        }

        #region property

        /// <summary>
        /// 시스템 윈도우
        /// </summary>
        public static WindowRoot SystemWin;

        /// <summary>
        /// 마우스 아래에 있어 최상위 후보로 등록된 윈도우 리스트
        /// </summary>
        protected List<Window> frontControlList = new List<Window>();

        /// <summary>
        /// 이 windowroot 의 최상위parent를 찾아 담는 리스트
        /// </summary>
        private List<Window> parentWinList = new List<Window>();

        /// <summary>
        /// tempParentWinList
        /// </summary>
        private List<Window> tempParentWinList = new List<Window>();

        /// <summary>
        /// 마우스 영역 검사에 포함되는 컨트롤 리스트
        /// </summary>
        private List<Control> rectControlList = new List<Control>();

        /// <summary>
        /// 정렬된 자식 윈도우 리스트
        /// </summary>
        private List<Window> sortedWindowList = new List<Window>();

        /// <summary>
        /// isSorted
        /// </summary>
        protected bool isSorted = false;

        /// <summary>
        /// 프론트 컨트롤의 등록, 삭제로 변화가 있었는지 여부
        /// </summary>
        private static bool isChangeRegister = false;

        /// <summary>
        /// isSystemWindow
        /// </summary>
        private bool isSystemWindow = false;

        /// <summary>
        /// IsSystemWindow
        /// </summary>
        public bool IsSystemWindow
        {
            get { return isSystemWindow; }
            set
            {
                isSystemWindow = value;
                // Every assignment, whatever the value, stores this instance in SystemWin, whose
                // frontControlList RegisterFrontControl and RemoveFrontControl check.
                WindowRoot.SystemWin = this;
            }
        }

        /// <summary>
        /// isTop
        /// </summary>
        private bool isTop = false;

        /// <summary>
        /// IsTop
        /// </summary>
        public bool IsTop
        {
            get { return isTop; }
            set
            {
                isTop = value;
                // Re-sorting at once moves this window to the front of its group, IsTop or not, in
                // its parent's list, and repeats that for each ancestor.
                SortWindow(this as Window);
            }
        }

        /// <summary>
        /// 크기 애니메이션 진행 여부
        /// </summary>
        protected bool isShowSizeAni;

        /// <summary>
        /// 크기 애니메이션 단계별 변화량
        /// </summary>
        private Vector2 stepScale;

        /// <summary>
        /// 크기 애니메이션 경과 시간
        /// </summary>
        private int sizeAniTime;

        /// <summary>
        /// 크기 애니메이션 남은 단계 수
        /// </summary>
        private int stepScaleCnt;

        /// <summary>
        /// 크기 애니메이션 속도
        /// </summary>
        private int sizeAniSpeed;

        /// <summary>
        /// 위치 애니메이션 진행 여부
        /// </summary>
        public bool IsShowPosAni;

        /// <summary>
        /// 위치 애니메이션 목표 위치
        /// </summary>
        public Vector2 DestPos;

        /// <summary>
        /// 위치 애니메이션 단계별 변화량
        /// </summary>
        private Vector2 stepPos;

        /// <summary>
        /// 위치 애니메이션 경과 시간
        /// </summary>
        private int posAniTime;

        /// <summary>
        /// 위치 애니메이션 남은 단계 수
        /// </summary>
        private int stepPosCnt;

        /// <summary>
        /// 위치 애니메이션 속도
        /// </summary>
        private int posAniSpeed;

        /// <summary>
        /// RectControlList
        /// </summary>
        public List<Control> RectControlList
        {
            // Hands out the current list instance; AddControlRect and RemoveControlRect swap in a
            // new one, so a kept reference goes stale rather than changing under the caller.
            get { return rectControlList; }
        }

        /// <summary>
        /// SortedWindowList
        /// </summary>
        public List<Window> SortedWindowList
        {
            // Same as RectControlList: sorting and child changes replace this list, so callers
            // should read the property again instead of keeping the result.
            get { return sortedWindowList; }
        }

        /// <summary>
        /// Each instance has its own lock, and the list helpers take the lock of the instance they
        /// run on, which is not always the owner of the list, e.g. InsertList on win.parentWinList.
        /// </summary>
        private readonly object listLock = new object();

        /// <summary>
        /// IsEnabled
        /// </summary>
        public new bool IsEnabled
        {
            get { return base.IsEnabled; }
            set
            {
                // Only a real change does anything, so setting the same value again neither
                // re-sorts nor drops hover registration.
                if (base.IsEnabled != value)
                {
                    base.IsEnabled = value;

                    // Re-enabling brings the window and its ancestors forward, and if it was
                    // minimized it is marked active and restored.
                    if (value)
                    {
                        SortWindow(this as Window);
                        Window win = this as Window;
                        if (win.IsMinimized)
                        {
                            win.IsActive = true;
                            win.IsMinimized = false;
                        }
                    }
                    // In both directions the window leaves the hover candidates and loses isFront,
                    // so a later Update decides afresh whether it is under the mouse.
                    RemoveFrontControl();
                }
            }
        }

        /// <summary>
        /// IsVisible
        /// </summary>
        public new bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                if (base.IsVisible != value)
                {
                    base.IsVisible = value;
                    // Showing or hiding drops the window from the hover candidates; while hidden
                    // it is not registered again, since Update only registers when IsVisible is
                    // true.
                    RemoveFrontControl();
                }
            }
        }

        /// <summary>
        /// 리스트들 검색도중 인서트,삭제,추가시 에러발생안하게 새로운 lsit에 변경사항 적용후 다시 레퍼런스객체 변경해줌
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pCtrlList"></param>
        /// <param name="ctrl"></param>
        private void AddList<T>(ref List<T> pCtrlList, T ctrl) where T : Control
        {
            lock (listLock)
            {
                // Copy, change, then swap the reference: a foreach already running over the old
                // list keeps its own instance and never sees the change, as in DisposeChildWindow
                // while each child removes itself.
                List<T> tempCtrlList = new List<T>(pCtrlList);
                tempCtrlList.Add(ctrl);
                pCtrlList = tempCtrlList;
            }
        }

        /// <summary>
        /// RemoveList
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pCtrlList"></param>
        /// <param name="ctrl"></param>
        private void RemoveList<T>(ref List<T> pCtrlList, T ctrl) where T : Control
        {
            lock (listLock)
            {
                List<T> tempCtrlList = new List<T>(pCtrlList);
                // Removing an item that is absent leaves the copy unchanged, but the reference is
                // still replaced.
                tempCtrlList.Remove(ctrl);
                pCtrlList = tempCtrlList;
            }
        }

        /// <summary>
        /// InsertList
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pCtrlList"></param>
        /// <param name="index"></param>
        /// <param name="ctrl"></param>
        private void InsertList<T>(ref List<T> pCtrlList, int index, T ctrl) where T : Control
        {
            lock (listLock)
            {
                List<T> tempCtrlList = new List<T>(pCtrlList);
                // Index 0 is how RegisterFrontControl puts each newly found ancestor ahead of
                // those already in a chain; an index beyond Count throws
                // ArgumentOutOfRangeException.
                tempCtrlList.Insert(index, ctrl);
                pCtrlList = tempCtrlList;
            }
        }

        #endregion

        #region 윈도우 순서 함수들

        /// <summary>
        /// AddChildWindow
        /// </summary>
        /// <param name="win"></param>
        public void AddChildWindow(Window win)
        {
            // Appends as the last, frontmost entry, even after IsTop windows, until
            // SortChildWindowPriorty or SortAfterEvent reorders the list.
            AddList<Window>(ref sortedWindowList, win);
        }

        /// <summary>
        /// RemoveChildWindow
        /// </summary>
        /// <param name="win"></param>
        public void RemoveChildWindow(Window win)
        {
            RemoveList<Window>(ref sortedWindowList, win);
        }

        /// <summary>
        /// 윈도우가 최상위인지 체크한다.
        /// </summary>
        /// <param name="win"></param>
        /// <returns></returns>
        public int IsFrontWindow(Window win)
        {
            // The last entry is the frontmost child, so the result is 1 only when win is that
            // child and 0 otherwise, including for an empty list.
            var frontWin = sortedWindowList.LastOrDefault();
            int rtnVal = 0;
            if (frontWin != null)
            {
                rtnVal = frontWin.Equals(win) ? 1 : 0;
            }
            return rtnVal;
        }

        /// <summary>
        /// 윈도우를 IsTop 우선순위에 맞추어 정렬 리스트에 다시 배치한다.
        /// </summary>
        /// <param name="win"></param>
        private void SortChildWindowPriorty(Window win)
        {
            lock (listLock)
            {
                List<Window> tempSortedWindowList = new List<Window>(sortedWindowList);
                tempSortedWindowList.Remove(win);
                // With [A, B, T1, T2] where T1 and T2 are IsTop, sorting A gives [B, A, T1, T2]
                // and sorting T1 gives [A, B, T2, T1]: a normal window goes just before the first
                // top window, a top window goes last.
                if (win.IsTop == false)
                {
                    Window topWin = tempSortedWindowList.FirstOrDefault(w => w.IsTop == true);
                    if (topWin == null)
                    {
                        tempSortedWindowList.Add(win);
                    }
                    else
                    {
                        tempSortedWindowList.Insert(tempSortedWindowList.IndexOf(topWin), win);
                    }
                }
                else
                {
                    tempSortedWindowList.Add(win);
                }
                sortedWindowList = tempSortedWindowList;
            }
        }

        /// <summary>
        /// 소팅시킬 대상,즉 윈도우를 선택한다.
        /// </summary>
        /// <param name="ctrl"></param>
        public void SortWindow(Window ctrl)
        {
            // A window with no parentWin ends the climb, so nothing is reordered for a root.
            if (parentWin != null)
            {
                WindowRoot wRoot = parentWin;
                // When this is a Window, the argument is replaced by this, so each recursive call
                // moves the next ancestor forward in its own parent; the caller's argument is used
                // only when this is not a Window.
                if (this is Window)
                    ctrl = this as Window;
                wRoot.SortChildWindowPriorty(ctrl);
                // For a chain R > P > W, W.SortWindow reorders W inside P, then P inside R, then
                // stops at R.
                wRoot.SortWindow(ctrl);
            }
        }


        #endregion

        /// <summary>
        /// WindowRoot 를 등록해 줌
        /// </summary>
        private void RegisterFrontControl()
        {
            // Does nothing while this window is already a candidate in SystemWin's list, so
            // hovering frame after frame does not keep raising the change flag.
            if (SystemWin.frontControlList.Contains<WindowRoot>(this) == false)
            {
                //등록시 변화가 있는것으로 체크하고 처리
                isChangeRegister = true;

                // The ancestor chain is rebuilt from nothing on each registration; the empty list
                // is what lets RegisterFrontControl(Window) put this window itself at the end of
                // its chain.
                parentWinList = new List<Window>();
                // The system window never becomes a candidate of its own list.
                if (IsSystemWindow != true)
                {
                    RegisterFrontControl(this as Window);
                }
            }
        }

        /// <summary>
        /// WindowRoot 를 지워줌
        /// </summary>
        private void RemoveFrontControl()
        {
            // Removal runs through SystemWin's own RemoveList, so SystemWin's lock covers the swap
            // of its list.
            if (SystemWin.frontControlList.Contains<WindowRoot>(this) == true)
            {
                //삭제시 변화가 있는것으로 체크하고 처리
                isChangeRegister = true;

                SystemWin.RemoveList<Window>(ref SystemWin.frontControlList, this as Window);
            }
            // isFront is cleared even when the window was not a candidate.
            isFront = false;
        }

        /// <summary>
        /// Add WindowRoot
        /// </summary>
        /// <param name="win"></param>
        private void RegisterFrontControl(Window win)
        {
            // For R > P > W, the first call adds W to W.parentWinList, then P and then R are
            // inserted at index 0, giving [R, P, W], and R, having no parentWin, adds W to its
            // frontControlList.
            if (parentWin != null)
            {
                WindowRoot wRoot = parentWin;
                // The check is on this window's own list, so an ancestor passed through with an
                // empty list also gets itself added to that list.
                if (this is Window && (this as Window).parentWinList.Count == 0)
                {
                    AddList<Window>(ref parentWinList, this as Window);
                }
                InsertList<Window>(ref win.parentWinList, 0, wRoot as Window);
                wRoot.RegisterFrontControl(win);
            }
            else
            {
                // At the top of the chain; a window that is itself a root matches win here and is
                // never added as its own candidate.
                if (this.Equals(win) == false && this is Window)
                {
                    AddList<Window>(ref frontControlList, win);
                }
            }
        }

        /// <summary>
        /// Remove WindowRoot
        /// </summary>
        /// <param name="win"></param>
        private void RemoveFrontControl(Window win)
        {
            // Walks up to the window with no parentWin and removes win from that root's
            // frontControlList; a root never removes itself.
            if (parentWin != null)
            {
                WindowRoot wRoot = parentWin;
                wRoot.RemoveFrontControl(win);
            }
            else
            {
                if (this.Equals(win) == false)
                {
                    RemoveList<Window>(ref frontControlList, win);
                }
            }
        }

        /// <summary>
        /// WindowRoot list 의 상위부모를 찾아 진정한 상위부모 하나만 남김
        /// </summary>
        /// <param name="frontControlList"></param>
        private void SearchEqualityParent(List<Window> frontControlList)
        {
            try
            {
                // Needs candidates whose first entry has a chain; chains start at the root, so the
                // first candidate's parentWinList[0] is the common ancestor for this level.
                if (frontControlList.Count > 0 && frontControlList.First().parentWinList.Count > 0)
                {
                    Dictionary<Window, Window> dicControl = new Dictionary<Window, Window>();
                    Window winSaver = null;

                    winSaver = frontControlList[0].parentWinList[0];
                    Manager.WriteLine("AA : " + winSaver + " / " + frontControlList.Count);
                    for (int i = 0; i < frontControlList.Count; i++)
                    {
                        // Maps each candidate to the entry right after winSaver in its chain, the
                        // child of winSaver whose branch holds it; a chain ending at winSaver gets
                        // no entry, and a chain without winSaver gives IndexOf -1 and maps to its
                        // first entry.
                        if (frontControlList[i].parentWinList.Count > frontControlList[i].parentWinList.IndexOf(winSaver) + 1)
                        {
                            if (dicControl.ContainsKey(frontControlList[i]) == false)
                                dicControl.Add(frontControlList[i], frontControlList[i].parentWinList[frontControlList[i].parentWinList.IndexOf(winSaver) + 1]);
                        }
                    }
                    List<Window> popResult = new List<Window>();
                    Dictionary<Window, List<Window>> dicTempControl = new Dictionary<Window, List<Window>>();
                    // Walks winSaver's children back to front and groups candidates by branch, so
                    // groups are added in stacking order and Last() is taken as the frontmost
                    // branch that has any candidate.
                    for (int i = 0; i < winSaver.sortedWindowList.Count; i++)
                    {
                        for (int j = 0; j < dicControl.Count; j++)
                        {
                            if (dicControl.ToList()[j].Value.Equals(winSaver.sortedWindowList[i]))
                            {
                                if (dicTempControl.ContainsKey(winSaver.sortedWindowList[i]) == true)
                                {
                                    dicTempControl[winSaver.sortedWindowList[i]].Add(dicControl.ToList()[j].Key);
                                }
                                else
                                {
                                    dicTempControl.Add(winSaver.sortedWindowList[i], new List<Window> { dicControl.ToList()[j].Key });
                                }
                            }
                        }
                    }

                    // No candidate lies below a child of winSaver, so no isFront value changes.
                    if (dicTempControl.Count == 0)
                        return;
                    else if (dicTempControl.Last().Value.Count == 1)
                    {
                        // A lone candidate in the frontmost branch wins, unless it is minimized;
                        // then ctrl is null and every grouped candidate loses isFront.
                        Window ctrl = frontControlList.Find(f => f.IsMinimized == false && f.Equals(dicTempControl.Last().Value[0]));
                        if (ctrl != null)
                        {
                            Manager.WriteLine(ctrl);
                            ctrl.isFront = true;
                        }
                        foreach (List<Window> item in dicTempControl.Values)
                        {
                            item.ForEach(e =>
                            {
                                if (e.Equals(ctrl) == false)
                                {
                                    e.isFront = false;
                                }
                            });
                        }
                        // isSorted is set on the instance running the search, which from Update is
                        // the system window.
                        isSorted = true;
                        return;
                    }
                    else
                    {
                        // For candidates C, X, Y with chains [R, C], [R, C, X], [R, C, Y] all in
                        // branch C, removing R leaves [C], [C, X], [C, Y]; C, now only itself, is
                        // the container and drops out, and the search repeats one level down with
                        // C as winSaver.
                        popResult = dicTempControl.Last().Value.ToList();
                        List<Window> remove = new List<Window>();
                        for (int i = 0; i < popResult.Count; i++)
                        {
                            // These removals shorten the chains; Update restores them from
                            // tempParentWinList after the whole search.
                            popResult[i].RemoveList<Window>(ref popResult[i].parentWinList, winSaver);
                            if (popResult[i].parentWinList.Count == 1)
                            {
                                remove.Add(popResult[i]);
                            }
                        }
                        for (int i = 0; i < remove.Count; i++)
                        {
                            remove[i].isFront = false;
                            popResult.Remove(remove[i]);
                            Manager.WriteLine("지움 : " + remove[i]);
                        }
                        // Candidates in branches behind the frontmost one, and containers dropped
                        // above, lose isFront here.
                        foreach (List<Window> item in dicTempControl.Values)
                        {
                            foreach (var e in item)
                            {
                                if (!popResult.Contains(e))
                                {
                                    e.isFront = false;
                                }
                            }
                        }
                    }
                    SearchEqualityParent(popResult);
                }
            }

            catch (Exception ex)
            {
                // Any exception stops the search and is shown in a message box, leaving the
                // isFront values set so far.
                Manager.MsgBox("error =" + ex);
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="mouseRect">mouseRect.</param>
        /// <param name="gameTime">gameTime.</param>
        public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
            // Registration changes only while the left button is up and Window.IsPressed is false,
            // so the candidate set stays fixed during a press or drag; system and minimized
            // windows never register.
            if (Mouse.GetState().LeftButton == ButtonState.Released && !Window.IsPressed && !IsSystemWindow && IsVisible == true && (this as Window).IsMinimized == false)
            {
                // The window counts as under the mouse when its own Rect or any rect added through
                // AddControlRect meets mouseRect.
                if (Rect.Intersects(mouseRect) == true || rectControlList.Count(r => r.Rect.Intersects(mouseRect)) > 0)
                {
                    RegisterFrontControl();
                }
                else
                    RemoveFrontControl();
            }
            //윈도우가 변경되었을 때 체크
            if (IsSystemWindow && isChangeRegister == true && frontControlList.Count > 0)
            {
                // isChangeRegister is static, so a change by any window leads to one recompute
                // here on the next system-window Update.
                isChangeRegister = false;
                //uiWindow 들 (parent 리스트)을 tempParntWinList 에 넣어주고 계산에 사용하고 끝난 후 다시 초기화
                frontControlList.ForEach(f => f.tempParentWinList = new List<Window>(f.parentWinList));
                // The search removes levels from the candidates' chains, so the snapshot just
                // taken is what keeps the chains whole for the next run.
                SearchEqualityParent(frontControlList);
                frontControlList.ForEach(f => f.parentWinList = f.tempParentWinList);
            }

            // Animations advance every frame, whether or not the mouse logic above ran.
            SizeAni(gameTime);
            PosAni(gameTime);
        }

        /// <summary>
        /// SizeAni
        /// </summary>
        /// <param name="gameTime"></param>
        private void SizeAni(GameTime gameTime)
        {
            // Scale steps pause while the window is minimizing.
            if (isShowSizeAni && !(this as Window).IsMinimizing)
            {
                sizeAniTime += gameTime.ElapsedGameTime.Milliseconds;

                // A step waits until more than 16 * sizeAniSpeed milliseconds have gathered; with
                // speed 0 any frame with elapsed time takes a step.
                if (sizeAniTime > 16 * sizeAniSpeed)
                {
                    sizeAniTime = 0;

                    // SetSizeAnimate resets stepScale to zero, so the step size is fixed from the
                    // scale current at the first tick.
                    if (stepScale == Vector2.Zero)
                    {
                        Vector2 v = Scale3 - destScale;
                        stepScale = v / stepScaleCnt;
                    }

                    stepScaleCnt -= 1;

                    // With Scale3 1, destScale 0.5 and 5 steps, stepScale is 0.1 and ticks aim at
                    // 0.9, 0.8, 0.7, 0.6, 0.5; the sixth tick finds the count at -1 and ends. The
                    // argument is the target divided by the current Scale3.
                    if (stepScaleCnt >= 0)
                    {
                        SetScaleWithChild((destScale + stepScale * stepScaleCnt) / Scale3);
                    }
                    else
                    {
                        stepScale = Vector2.Zero;
                        isShowSizeAni = false;

                        OnFinishAnimate(null);
                    }
                }
            }
        }

        /// <summary>
        /// PosAni
        /// </summary>
        /// <param name="gameTime"></param>
        private void PosAni(GameTime gameTime)
        {
            if (IsShowPosAni)
            {
                posAniTime += gameTime.ElapsedGameTime.Milliseconds;

                if (posAniTime > 16 * posAniSpeed)
                {
                    posAniTime = 0;

                    if (stepPos == Vector2.Zero)
                    {
                        Vector2 v = Pos - DestPos;
                        stepPos = v / stepPosCnt;
                    }

                    stepPosCnt -= 1;

                    if (stepPosCnt >= 0)
                    {
                        // Same scheme as SizeAni: from Pos (100, 0) to DestPos (0, 0) in 5 steps,
                        // stepPos is (20, 0) and Location2 goes to x 80, 60, 40, 20, 0 before the
                        // sixth tick stops.
                        Location2 = DestPos + stepPos * stepPosCnt;
                    }
                    else
                    {
                        stepPos = Vector2.Zero;
                        IsShowPosAni = false;
                    }
                }
            }
        }

        /// <summary>
        /// SetPosAnimate
        /// </summary>
        /// <param name="stepCnt"></param>
        /// <param name="aniSpeed"></param>
        public void SetPosAnimate(int stepCnt, int aniSpeed)
        {
            // This overload moves toward the DestPos already set; zeroing stepPos makes the first
            // tick measure the distance from wherever the window is then.
            posAniSpeed = aniSpeed;
            stepPos = Vector2.Zero;
            IsShowPosAni = true;
            stepPosCnt = stepCnt;
        }

        /// <summary>
        /// SetPosAnimate
        /// </summary>
        /// <param name="destPos"></param>
        /// <param name="stepCnt"></param>
        /// <param name="aniSpeed"></param>
        public void SetPosAnimate(Vector2 destPos, int stepCnt = 5, int aniSpeed = 0)
        {
            DestPos = destPos;
            SetPosAnimate(stepCnt, aniSpeed);
        }

        /// <summary>
        /// SetSizeAnimate
        /// </summary>
        /// <param name="stepCnt"></param>
        /// <param name="aniSpeed"></param>
        public void SetSizeAnimate(int stepCnt = 5, int aniSpeed = 0)
        {
            // Animates toward the destScale already set, e.g. by SetDestScale in AlignWindow or
            // CascadeWindow.
            sizeAniSpeed = aniSpeed;
            stepScale = Vector2.Zero;
            isShowSizeAni = true;
            stepScaleCnt = stepCnt;
        }

        /// <summary>
        /// SetSizeAnimate
        /// </summary>
        /// <param name="stepCnt"></param>
        /// <param name="aniSpeed"></param>
        public void SetSizeAnimate(int stepCnt, int aniSpeed, Vector2 pDestScale)
        {
            // destScale is replaced on this window and on each window reachable through
            // sortedWindowList before the animation starts.
            SetStaticDestScale(pDestScale);
            SetPrincipalWindowScale3(destScale);
            sizeAniSpeed = aniSpeed;
            stepScale = Vector2.Zero;
            isShowSizeAni = true;
            stepScaleCnt = stepCnt;
        }

        /// <summary>
        /// AddControlRect
        /// </summary>
        /// <param name="ctrl"></param>
        public void AddControlRect(Control ctrl)
        {
            // Controls added here widen the hover area that Update tests against mouseRect.
            AddList<Control>(ref rectControlList, ctrl);
        }

        /// <summary>
        /// RemoveControlRect
        /// </summary>
        /// <param name="ctrl"></param>
        public void RemoveControlRect(Control ctrl)
        {
            RemoveList<Control>(ref rectControlList, ctrl);
        }

        #region Platform

        /// <summary>
        /// 윈도우 시작 후 생성 여부
        /// </summary>
        public bool IsCreatedAfterStart { get; set; }

        /// <summary>
        /// 윈도우 자원해제
        /// </summary>
        public bool IsAbleDispose { get; set; }

        /// <summary>
        /// 윈도우 생성
        /// </summary>
        /// <param name="win"></param>
        public void CreateWindow(Window win)
        {
            AddControl(win);
            win.parentWin = this as Window;
            // These flags let a plain DisposeWindow call remove the new window later.
            win.IsCreatedAfterStart = true;
            win.IsAbleDispose = true;
            // When this is a Window, SortWindow moves this window and its ancestors forward; win
            // is the one moved only when this is not a Window.
            SortWindow(win);
            // Clears any hover registration and isFront on the new window so the next Update
            // judges it afresh.
            win.RemoveFrontControl();
            if (win is Manager)
            {
                Manager.WriteLine("생성M- " + (win as Manager).RoomNum);
            }
            if (win is Holdem.UI.RemoteWindow)
            {
                Manager.WriteLine("생성R- " + (win as Holdem.UI.RemoteWindow).RoomNum);
            }
        }

        /// <summary>
        /// 윈도우 해제
        /// </summary>
        public void DisposeWindow(bool isForcedDispose = false)
        {
            // Windows present from the start, or with IsAbleDispose false, stay unless
            // isForcedDispose is true.
            if ((IsCreatedAfterStart && IsAbleDispose) || isForcedDispose)
            {
                if (parentWin == null)
                {
                    // If parentWin was never set, GetParentWindow fills it before the parent is
                    // used below.
                    GetParentWindow(this, ref parentWin);
                }

                // 프론트컨트롤에서 삭제
                RemoveFrontControl();

                // 부모에게서 제거
                parentWin.RemoveControl(this);
                parentWin.RemoveChildWindow(this as Window);

                // 윈도우 하나를 끄면 모두 꺼지게 된다.
                DisposeChildWindow();

                // 컨트롤들을 제거
                DisposeControl();

                // Handlers run after the children and controls are already gone.
                OnDispose(null);

                if (this is Manager)
                {
                    Manager.WriteLine("해제M- " + (this as Manager).RoomNum);
                }
                if (this is Holdem.UI.RemoteWindow)
                {
                    Manager.WriteLine("해제R- " + (this as Holdem.UI.RemoteWindow).RoomNum);
                }
            }
        }

        /// <summary>
        /// 자식윈도우 전부 제거
        /// </summary>
        private void DisposeChildWindow()
        {
            // Each child's DisposeWindow calls RemoveChildWindow on its parentWin; when that is
            // this window, sortedWindowList is swapped for a copy, so this loop keeps walking the
            // old list. Children follow their own IsCreatedAfterStart and IsAbleDispose, since no
            // force flag is passed.
            foreach (Window win in sortedWindowList)
            {
                win.DisposeWindow();
            }

            // The list is emptied even of children that did not dispose.
            sortedWindowList = new List<Window>();
        }

        /// <summary>
        /// 윈도우 정렬(적용된 상태)
        /// </summary>
        /// <typeparam name="T">T.</typeparam>
        /// <typeparam name="TKey">TKey.</typeparam>
        /// <param name="item">item.</param>
        /// <param name="keySelector">keySelector.</param>
        /// <param name="isAnimate">isAnimate.</param>
        public void AlignWindow<T, TKey>(T item, Func<Window, TKey> keySelector, bool isAnimate) where T : Window where TKey : struct
        {
            // Only children of type T are tiled; a count of 0 skips the column search and keeps
            // the origin size.
            int count = sortedWindowList.Count(s => s is T);
            Window win = item;
            float originRatio = win.OriginSize.X / win.OriginSize.Y;
            float desX = win.OriginSize.X;
            // OriginSize.X divided by the width-to-height ratio equals OriginSize.Y.
            float desY = win.OriginSize.X / originRatio;
            if (count >= 1)
            {
                // Tries 1, 2, 3... columns until the rows fit: in an 800 x 600 window with 400 x
                // 300 origin and 5 windows, 1 column needs 3000, 2 need 900, 3 columns of 266.7 x
                // 200 need 400, so 3 is chosen.
                for (int j = 1; j < 100; ++j)
                {
                    desX = Size.X / j;
                    desY = desX / originRatio;
                    // The usable height leaves room for the bar when the window has a combo box,
                    // scaled by Scale2.Y and Scale3.Y.
                    float tempHeight = Size.Y - ((this as Window).HasComboBox ? Window.BarHeight : 0) * Scale2.Y * Scale3.Y; // 콤보박스,버튼 높이
                    if (desY * Math.Ceiling(((float)count / j)) <= tempHeight)
                    {
                        break;
                    }
                    else
                    {
                        if (count == 1)
                        {
                            // A single window too tall at full width is sized to fill the usable
                            // height instead.
                            desX = tempHeight * originRatio;
                            break;
                        }
                    }
                }
            }

            int columns = 1;
            int row = 0, col = 0;
            // Children are placed in keySelector order, left to right, then down.
            foreach (Window child in sortedWindowList.Where(s => s is T).OrderBy(keySelector))
            {
                if (isAnimate)
                {
                    // SetDestScale multiplies destScale by its argument, so dividing by
                    // child.destScale first leaves it at desX / OriginSize.X; descendants get the
                    // same factor.
                    child.SetDestScale(new Vector2(desX / child.OriginSize.X, desX / child.OriginSize.X) / child.destScale);
                    child.SetPrincipalWindowScale3(child.destScale);
                    child.SetSizeAnimate(5, 0);
                }
                else
                {
                    child.Scale3 = new Vector2(desX / child.OriginSize.X, desX / child.OriginSize.X);
                    child.SetPrincipalWindowScale3();
                    child.SetScale3();
                }
                // When animating, spacing uses the target size so tiles line up where the
                // animation will end.
                Vector2 childSize = isAnimate ? child.OriginSize * child.destScale : new Vector2(desX, desY);

                if (isAnimate)
                {
                    // Offset from this window's Pos, pushed below the bar when there is a combo
                    // box.
                    child.DestPos = new Vector2(col * childSize.X, row * childSize.Y) + Pos + ((this as Window).HasComboBox ? new Vector2(0, Window.BarHeight) : Vector2.Zero) * Scale2 * Scale3;
                    child.SetPosAnimate(5, 0);
                }
                else
                {
                    child.Location2 = new Vector2(col * childSize.X, row * childSize.Y) + Pos + ((this as Window).HasComboBox ? new Vector2(0, Window.BarHeight) : Vector2.Zero) * Scale2 * Scale3;
                }

                col++;

                // Wraps to a new row once the next tile would reach the right edge. columns keeps
                // the column count for the height worked out below.
                if (col * childSize.X + 1 * Scale3.X >= Size.X)
                {
                    // With tiles 266.7 wide in an 800 wide window, col 3 gives 800 plus Scale3.X,
                    // which reaches the limit, so rows hold 3 tiles and columns becomes 3.
                    columns = col;
                    col = 0;
                    row++;
                }
                child.OnAlignWindows(null);
            }

            if ((this as Window).IsResizable && !isAnimate)
            {
                // Only a resizable window fitted without animation takes the tiled height plus 40
                // scaled units, divided by Scale3: 5 tiles in 3 columns at height 200 give 400
                // plus 40 * Scale3.Y. columns stays 1 if no row wrapped.
                Size = (new Vector2(Size.X, desY * (float)Math.Ceiling(((float)count / columns))) + new Vector2(0, 40) * Scale3) / Scale3;
            }
            // Afterwards the tiled children are also stacked in key order.
            SortAfterEvent(item, keySelector);
        }

        /// <summary>
        /// 윈도우 정렬 - 계단식 style
        /// </summary>
        /// <typeparam name="T">T.</typeparam>
        /// <typeparam name="TKey">TKey.</typeparam>
        /// <param name="item">item.</param>
        /// <param name="keySelector">keySelector.</param>
        /// <param name="isAnimate">isAnimate.</param>
        public void CascadeWindow<T, TKey>(T item, Func<Window, TKey> keySelector, bool isAnimate) where T : Window where TKey : struct
        {
            Window win = item;
            float originRatio = win.OriginSize.X / win.OriginSize.Y;
            float desX;
            // When FirstScale3 is (1, 1) both branches give OriginSize.X, so desX is the origin
            // width times FirstScale3.X.
            if (win.FirstScale3 != new Vector2(1.0f, 1.0f))
            {
                desX = win.OriginSize.X * win.FirstScale3.X;
            }
            else
            {
                desX = win.OriginSize.X;
            }

            float desY = win.OriginSize.X / originRatio;
            float rowStep = 0;
            float colStep = 0;

            foreach (Window child in sortedWindowList.Where(s => s is T).OrderBy(keySelector))
            {
                if (isAnimate)
                {
                    child.SetDestScale(new Vector2(desX / child.OriginSize.X, desX / child.OriginSize.X) / child.destScale);
                    child.SetPrincipalWindowScale3(child.destScale);
                    child.SetSizeAnimate(5, 0);
                }
                else
                {
                    child.Scale3 = new Vector2(desX / child.OriginSize.X, desX / child.OriginSize.X);
                    child.SetPrincipalWindowScale3();
                    child.SetScale3();
                }
                Vector2 childSize = isAnimate ? child.OriginSize * child.destScale : new Vector2(desX, desY);
                // Each window sits 30 right and 30 down from the last, and each new column starts
                // 50 further right, both scaled by Scale2 and Scale3.
                Vector2 v = (rowStep * new Vector2(30, 30) + colStep * new Vector2(50, 0)) * Scale2 * Scale3;
                if (isAnimate)
                {
                    child.DestPos = v + Pos + ((this as Window).HasComboBox ? new Vector2(0, Window.BarHeight) : Vector2.Zero) * Scale2 * Scale3; // 콤보박스,버튼 높이
                    child.SetPosAnimate(5, 0);
                }
                else
                {
                    child.Location2 = v + Pos + ((this as Window).HasComboBox ? new Vector2(0, Window.BarHeight) : Vector2.Zero) * Scale2 * Scale3;
                }

                rowStep += 1;

                // With scales 1, Size.Y 600 and child height 300, the check first holds at rowStep
                // 10, so a column has 10 windows at y 0 to 270 before the next starts at x 50, y
                // 0.
                if (((rowStep * new Vector2(30, 30) + colStep * new Vector2(50, 0)) * Scale2 * Scale3).Y + childSize.Y >= Size.Y)
                {
                    rowStep = 0;
                    colStep += 1;
                }
                child.OnAlignWindows(null);
            }
            SortAfterEvent(item, keySelector);
        }

        /// <summary>
        /// AlignWindows, CascadeWindow 이후 sort 처리를 같이해준다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="item"></param>
        /// <param name="keySelector"></param>
        private void SortAfterEvent<T, TKey>(T item, Func<Window, TKey> keySelector)
        {
            // Rebuilds the order in three bands: other non-top children keep their order at the
            // back, then T children by key, then IsTop windows at the front; e.g. [T2, A, Top, T1]
            // with T1 before T2 becomes [A, T1, T2, Top].
            List<Window> windows = new List<Window>(sortedWindowList);
            List<Window> sortResult = windows.Where(s => s is T == false && s.IsTop == false).ToList();
            sortResult.AddRange(windows.Where(s => s is T == true && s.IsTop == false).OrderBy(keySelector));
            sortResult.AddRange(windows.Where(s => s.IsTop == true));
            sortedWindowList = sortResult;
        }

        /// <summary>
        /// 크기 변경(자손 포함)
        /// </summary>
        /// <param name="pDestScale">p des scale.</param>
        private void SetDestScale(Vector2 pDestScale)
        {
            // Multiplies rather than replaces: (0.5, 0.5) on a destScale of (2, 2) gives (1, 1),
            // and each descendant's destScale is multiplied by the same factor.
            destScale = pDestScale * destScale;

            foreach (Window win in sortedWindowList)
            {
                win.SetDestScale(pDestScale);
            }
        }

        /// <summary>
        /// destScale 을 pDestScale로 대체.
        /// </summary>
        /// <param name="pDestScale">p des scale.</param>
        private void SetStaticDestScale(Vector2 pDestScale)
        {
            // Every window reachable through sortedWindowList ends with exactly pDestScale,
            // whatever it held before.
            destScale = pDestScale;

            foreach (Window win in sortedWindowList)
            {
                win.SetStaticDestScale(pDestScale);
            }
        }

        /// <summary>
        /// 최상위 부모의 스케일을 재귀적으로 저장한다.
        /// </summary>
        public void SetPrincipalWindowScale3()
        {
            // Each window stores its own current Scale3 here, then passes the call down to its
            // children.
            principalScale3 = Scale3;

            foreach (Window win in sortedWindowList)
            {
                win.SetPrincipalWindowScale3();
            }
        }

        #endregion

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="sp">sp.</param>
        public override void Draw(SpriteBatch sp)
        {
        }
    }
}
