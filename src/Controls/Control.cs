/*
 * Base class for a tree of controls drawn with XNA: each control owns a child list, and layout,
 * scale, level, priority, focus, enable and visibility changes spread recursively down that tree.
 * Positions come from a control's Location, Center, Scale2 and Scale3 relative to its nearest
 * enclosing Window, which is found by walking Parent links and cached in parentWin. Children are
 * added or removed by building a new list, swapping it in under a lock, and then re-running the
 * parent, scale, level and position setup for the new child. Activating a window or a task icon
 * button deactivates its rivals, and Priorty shifts flow down to non-window children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Holdem;
using Holdem.Collections;

namespace Holdem.Controls
{
    /// <summary>
    /// Subclasses supply Update and Draw; the base class holds the shared tree state and the rules
    /// for spreading changes.
    /// </summary>
    abstract class Control : IControl
    {
        /// <summary>
        /// Controls whose focus follows this one's; IsFocus pushes its value to every entry.
        /// </summary>
        private List<Control> chainedList = new List<Control>();
        /// <summary>
        /// Backing field for Scale3, the multiplier applied to size and position offsets, which
        /// children inherit.
        /// </summary>
        private Vector2 scale3 = new Vector2(1, 1);
        /// <summary>
        /// The prev* fields hold scales captured by SetPrevScale, so SetScale3(diffScale) scales
        /// from a fixed base instead of compounding: with prevScale 1 and diff 0.2, scale3 becomes
        /// 1.2 on every call with that diff, not 1.2 and then 1.44.
        /// </summary>
        protected Vector2 destScale = new Vector2(1, 1);
        private Vector2 prevDestScale = new Vector2(1, 1);
        private Vector2 prevPrincipalScale = new Vector2(1, 1);
        protected Vector2 prevScale = new Vector2(1, 1);
        protected Vector2 principalScale3 = new Vector2(1, 1);
        private Vector2 scale2 = new Vector2(1, 1);
        /// <summary>
        /// Serialises the copy-and-swap edits of Controls in the add, insert, remove and dispose
        /// methods.
        /// </summary>
        private readonly object listLock = new object();

        /// <summary>
        /// Wires handlers for single-item adds (Changed) and range adds (ChangedRange), then sets
        /// defaults; Scale2 and Scale3 run SetPos and SetRect while the child list is still empty.
        /// </summary>
        public Control()
        {
            // Handlers on Changed run when the list itself raises it; AddControl and the other
            // copy-and-swap methods hand them on to the new list and repeat this setup by hand.
            Controls = new GameList<Control>();
            Controls.Changed += SetIniPos;
            Controls.Changed += SetParent;
            Controls.Changed += SetLevel;
            Controls.Changed += SetScale3;
            // A Window added to a Window is also registered as one of this window's child windows.
            Controls.Changed += (object sender, StateEventArgs e) =>
            {
                if (this is Window && e.State is Window)
                    (this as Window).AddChildWindow(e.State as Window);
            };
            // A newly added Window finds and caches its own nearest enclosing Window.
            Controls.Changed += (object sender, StateEventArgs e) =>
            {
                if (e.State is Window)
                    GetParentWindow((e.State as Control), ref (e.State as Control).parentWin);
            };
            Controls.ChangedRange += SetIniPos;
            Controls.ChangedRange += SetParentRange;
            Controls.ChangedRange += SetLevel;
            Controls.ChangedRange += SetScale3;
            Controls.ChangedRange += (object sender, StateEventArgs e) =>
            {
                if (this is Window && e.State is Window)
                    (this as Window).AddChildWindow(e.State as Window);
            };
            Controls.ChangedRange += (object sender, StateEventArgs e) =>
            {
                if (e.State is Window)
                    GetParentWindow((e.State as Control), ref (e.State as Control).parentWin);
            };

            IsVisible = true;
            IsEnabled = true;
            Center = Vector2.Zero;
            Scale = 1;
            Scale2 = new Vector2(1, 1);
            Scale3 = new Vector2(1, 1);
            BackColor = Color.White;
            FirstScale3 = new Vector2(1, 1);
            // IsSoleEnabled true keeps this control out of its parent's enable and visibility
            // cascade.
            IsSoleEnabled = true;
        }
        private bool isActive;
        /// <summary>
        /// Only a real change of state has any effect. Activation raises Priorty by 0.01, capped at
        /// 0.6, and deactivates rivals; deactivation lowers it by 0.01 and clears focus. For
        /// example, 0.595 becomes 0.605, is capped to 0.6, and a later deactivation leaves 0.59.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    if (isActive)
                    {
                        Priorty += 0.01f;
                        // Logs activation through WriteLine for this one named control.
                        if (Name == "cbSteak")
                            WriteLine(Name + " Active : " + value + " / " + Priorty);
                        if (Priorty > 0.6f)
                            Priorty = 0.6f;
                        // A Window other than the TaskBar deactivates every other non-TaskBar
                        // window in its parent window's SortedWindowList, so only this one stays
                        // active among them.
                        if (this is Window && !(this is TaskBar))
                        {
                            // parentWin is resolved lazily and then reused.
                            if (parentWin == null)
                                GetParentWindow(this, ref parentWin);
                            if (parentWin != null)
                            {
                                foreach (Window win in parentWin.SortedWindowList)
                                {
                                    if (win != this && !(win is TaskBar))
                                    {
                                        win.IsActive = false;
                                    }
                                }
                            }
                        }
                        else if (this is TaskIconButton)
                        {
                            // Assumes Parent is a Window; every other TaskIconButton in that
                            // window is deactivated.
                            foreach (Control btn in (Parent as Window).Controls.Where(c => c is TaskIconButton))
                            {
                                if (btn != this)
                                    btn.IsActive = false;
                            }
                        }
                    }
                    else
                    {
                        Priorty -= 0.01f;
                        IsFocus = false;
                    }
                }
            }
        }
        /// <summary>
        /// A Window reports its own state; any other control reports its nearest enclosing window's
        /// state, or false when it has none.
        /// </summary>
        public bool IsParentWinActive
        {
            get
            {
                if (this is Window)
                    return isActive;
                if (parentWin == null)
                    GetParentWindow(this, ref parentWin);
                if (parentWin != null)
                    return parentWin.isActive;
                return false;
            }
        }

        /// <summary>
        /// Counts the active non-window controls held directly by sender's nearest window, leaving
        /// out sender and any control on sender's ancestor chain. The chain is cached on this
        /// control and rebuilt only while parentWin or the list is null. Example: the window holds
        /// active A, an ancestor of sender, and active B; the count is 2, A is subtracted, the
        /// result is 1 and the method returns true.
        /// </summary>
        public bool HasActiveControl(Control sender)
        {
            if (parentWin == null || parentCtrlList == null)
            {
                parentCtrlList = new List<Control>();
                GetParentWindow(sender, ref parentWin, ref parentCtrlList);
            }
            // Starting at 1 makes the result true when no enclosing window is found.
            int cnt = 1;
            if (parentWin != null)
            {
                List<Control> list = parentWin.Controls.FindAll(c => c != sender && !(c is Window) && c.IsActive);
                cnt = list.Count;
                if (cnt > 0)
                {
                    list.ForEach(c =>
                    {
                        if (parentCtrlList.Contains(c))
                            cnt--;
                    });
                }
            }
            return cnt > 0;
        }
       
        private List<Control> parentCtrlList;
        private int level;
        /// <summary>
        /// Level only ever rises, so a smaller value is ignored, but each child is still pushed to
        /// at least one above this level, recursively. Example: at level 2, setting 1 keeps 2, and
        /// a child at 2 becomes 3.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                if (level < value)
                    level = value;
                foreach (Control ctrl in Controls)
                {
                    if (ctrl.level <= level)
                        ctrl.Level = level + 1;
                }
            }
        }
        /// <summary>
        /// Event-handler form of the same push-down, run after the child list changes.
        /// </summary>
        private void SetLevel(object sender, StateEventArgs e)
        {
            foreach (Control ctrl in Controls)
            {
                if (ctrl.Level <= level)
                    ctrl.Level = level + 1;
            }
        }

        private float priorty;
        /// <summary>
        /// Setting shifts every non-Window, non-ContextMenu child by the same delta, which keeps
        /// their relative order. Going from 0.3 to 0.31 adds 0.01 to each such child, and each
        /// child's own setter passes it further down.
        /// </summary>
        public float Priorty
        {
            get
            {
                return priorty;
            }
            set
            {
                float delta = value - priorty;
                priorty = value;
                foreach (Control c in this.Controls)
                {
                    if (!(c is Window) && !(c is ContextMenu))
                        c.Priorty += delta;
                }
            }
        }

        protected bool isFront;
        /// <summary>
        /// The getter mirrors IsParentWinActive but reads isFront; the setter writes the flag down
        /// the whole subtree.
        /// </summary>
        public bool IsFront
        {
            get
            {
                if (this is Window)
                    return isFront;
                if (parentWin == null)
                    GetParentWindow(this, ref parentWin);
                if (parentWin != null)
                    return parentWin.isFront;
                return false;
            }
            set
            {
                isFront = value;
                foreach (Control ctrl in Controls)
                {
                    ctrl.IsFront = isFront;
                }
            }
        }

        /// <summary>
        /// Depth-first search of this window's SortedWindowList and their child windows that stops
        /// at the first enabled window whose Rect intersects mouseRect. A disabled window is never
        /// matched, but its children are still searched. It must be called on a Window, because the
        /// cast result is used without a check.
        /// </summary>
        public void HasFrontChildWindowInPos(Rectangle mouseRect, ref bool hasWin)
        {
            foreach (Window win in (this as Window).SortedWindowList)
            {
                if (win.IsEnabled)
                {
                    if (win.Rect.Intersects(mouseRect))
                    {
                        hasWin = true;
                        return;
                    }
                }
                win.HasFrontChildWindowInPos(mouseRect, ref hasWin);
                if (hasWin)
                    return;
            }
        }

        protected Window parentWin;
        /// <summary>
        /// Walks Parent links upward from ctrl and stores the first Window ancestor in parentWin,
        /// leaving it unchanged when there is none; ctrl itself is never a candidate.
        /// </summary>
        public void GetParentWindow(Control ctrl, ref Window parentWin)
        {
            if (ctrl.Parent != null)
            {
                Control control = ctrl.Parent as Control;
                if (control is Window)
                {
                    parentWin = control as Window;
                    return;
                }
                GetParentWindow(ctrl.Parent as Control, ref parentWin);
            }
        }

        /// <summary>
        /// Same walk, but it also appends every ancestor visited, including the Window found, to
        /// parentCtrlList.
        /// </summary>
        public void GetParentWindow(Control ctrl, ref Window parentWin, ref List<Control> parentCtrlList)
        {
            if (ctrl.Parent != null)
            {
                Control control = ctrl.Parent as Control;
                parentCtrlList.Add(control);
                if (control is Window)
                {
                    parentWin = control as Window;
                    return;
                }
                GetParentWindow(ctrl.Parent as Control, ref parentWin, ref parentCtrlList);
            }
        }

        public List<Control> ChainedList
        {
            get
            {
                return chainedList;
            }
            set
            {
                chainedList = value;
            }
        }
        
        /// <summary>
        /// Links focus both ways: this list gains this and ctrl, and ctrl's list gains this if it
        /// is absent. Calling it again adds duplicate entries to this list, so SetFocus then runs
        /// more than once for them.
        /// </summary>
        public void AddChainControl(Control ctrl)
        {
            ChainedList.Add(this);
            ChainedList.Add(ctrl);
            if (!ctrl.ChainedList.Contains(this))
            {
                ctrl.ChainedList.Add(this);
            }
        }

        private bool isFocus;
        /// <summary>
        /// On a change, focus is first cleared throughout the system window's child subtree, then
        /// set on this control and on every chained control.
        /// </summary>
        public bool IsFocus
        {
            get
            {
                return isFocus;
            }
            set
            {
                if (isFocus != value)
                {
                    if (WindowRoot.SystemWin != null)
                        WindowRoot.SystemWin.SetChildFocus(false);
                    SetFocus(value);
                    ChainedList.ForEach(c => c.SetFocus(value));
                }
            }
        }

        /// <summary>
        /// Writes the flag directly, with no change check or cascade; a TextBox also shows focus
        /// with a light yellow background.
        /// </summary>
        private void SetFocus(bool isFocus)
        {
            this.isFocus = isFocus;
            if (this is TextBox)
            {
                BackColor = isFocus ? Color.LightYellow : Color.White;
            }
        }

        /// <summary>
        /// Sets focus on every descendant but not on this control itself.
        /// </summary>
        private void SetChildFocus(bool isFocus)
        {
            foreach (Control c in Controls)
            {
                c.SetFocus(isFocus);
                c.SetChildFocus(isFocus);
            }
        }

        public string Name { get; set; }
        public IControl Parent { get; set; }
        public GameList<Control> Controls { get; set; }
        
        public Vector2 FirstScale3 { get; set; }
        /// <summary>
        /// Setting recomputes Rect, since both its corner and its size depend on Scale3.
        /// </summary>
        public Vector2 Scale3 
        { 
            get
            {
                return scale3;
            }
            set
            {
                scale3 = value;
                SetRect();
            } 
        }

        /// <summary>
        /// Places child relative to the parent's top-left corner, which is the parent's Pos minus
        /// its scaled Center; the child's Location and Center, scaled by the parent's Scale3, are
        /// then added. Example: parent Pos (100,100), Center (10,10), all scales 1, child Location
        /// (5,0), Center (2,2) gives (97,92).
        /// </summary>
        private void SetChildPos(Control ctrl, Control child)
        {
            child.Pos = ctrl.Pos - ctrl.Center * ctrl.Scale2 * ctrl.Scale3 + child.Location * ctrl.Scale3 + child.Center * child.Scale2 * ctrl.Scale3;
        }
        
        /// <summary>
        /// Repositions the whole subtree, parents before their children.
        /// </summary>
        public void SetChildPos()
        {
            foreach (Control ctrl in Controls)
            {
                SetChildPos(this, ctrl);
                ctrl.SetChildPos();
            }
        }

        /// <summary>
        /// Gives a newly attached subtree the parent's Scale3 at every level.
        /// </summary>
        protected void SetIniScale3(Vector2 pScale3)
        {
            Scale3 = pScale3;
            foreach (Control ctrl in Controls)
            {
                ctrl.SetIniScale3(pScale3);
            }
        }

        private void SetScale3(object sender, StateEventArgs e)
        {
            SetScale3();
        }

        /// <summary>
        /// Copies this Scale3 to every descendant and repositions them, but a resizable Window does
        /// not pass its scale on, so its children keep their own scales.
        /// </summary>
        public void SetScale3()
        {
            if (!(this is Window) || (this is Window && !(this as Window).IsResizable))
            {
                foreach (Control ctrl in Controls)
                {
                    ctrl.Scale3 = scale3;
                    ctrl.SetScale3();
                    SetChildPos(this, ctrl);
                }
            }
        }

        /// <summary>
        /// Captures the current scales across the subtree; call it before a series of
        /// SetScale3(diffScale) calls, which scale from these captured values.
        /// </summary>
        protected void SetPrevScale()
        {
            prevScale = Scale3;
            prevPrincipalScale = principalScale3;
            prevDestScale = destScale;
            foreach (Control ctrl in Controls)
            {
                ctrl.SetPrevScale();
            }
        }

        /// <summary>
        /// Used for a newly added subtree; sets only prevScale, to the parent's value.
        /// </summary>
        private void SetPrevScale(Vector2 pScale)
        {
            prevScale = pScale;
            foreach (Control ctrl in Controls)
            {
                ctrl.SetPrevScale(pScale);
            }
        }

        /// <summary>
        /// diffScale is a fractional change from the captured values, and each scale becomes prev
        /// times (1 + diff). For example, diff (0.5,0) turns prevScale (2,2) into (3,2). Each child
        /// is rescaled before it is placed.
        /// </summary>
        protected void SetScale3(Vector2 diffScale)
        {
            scale3 = prevScale * (new Vector2(1, 1) + diffScale);
            principalScale3 = prevPrincipalScale * (new Vector2(1, 1) + diffScale);
            destScale = prevDestScale * (new Vector2(1, 1) + diffScale);
            foreach (Control ctrl in Controls)
            {
                ctrl.SetScale3(diffScale);
                SetChildPos(this, ctrl);
            }
            SetRect();
        }

        /// <summary>
        /// Pushes the same principal scale to the whole subtree.
        /// </summary>
        public void SetPrincipalWindowScale3(Vector2 pPrincipalScale3)
        {
            principalScale3 = pPrincipalScale3;
            foreach (Control ctrl in Controls)
            {
                ctrl.SetPrincipalWindowScale3(pPrincipalScale3);
            }
        }

        /// <summary>
        /// Multiplies instead of replacing, so repeated calls compound: pScale (2,2) applied twice
        /// turns Scale3 (1,1) into (4,4) at every level.
        /// </summary>
        public void SetScaleWithChild(Vector2 pScale)
        {
            Scale3 = pScale * Scale3;
            foreach (Control ctrl in Controls)
            {
                ctrl.SetScaleWithChild(pScale);
                SetChildPos(this, ctrl);
            }
            SetRect();
        }

        /// <summary>
        /// Setting reruns SetPos, because the scaled Center offset changes.
        /// </summary>
        public Vector2 Scale2 
        { 
            get
            { 
                return scale2; 
            }
            set
            {
                scale2 = value;
                SetPos();
            }
        }
        public float Scale { get; set; }

        /// <summary>
        /// False until the first Pos assignment; it decides whether children move relatively or
        /// absolutely.
        /// </summary>
        public bool IsSetPos { get; set; }
        
        private Vector2 pos;
        /// <summary>
        /// Once IsSetPos is true, every child moves by the change in Pos: going from (10,10) to
        /// (15,10) shifts each child by (5,0). On the first assignment, or after SetIniPos clears
        /// the flag, only the last child in the list is shifted, by the full new value.
        /// </summary>
        public Vector2 Pos 
        {
            get
            {
                return pos;
            }
            set
            {
                Vector2 delta = new Vector2();
                if (IsSetPos)
                    delta = value - pos;
                else
                    delta = value;

                pos = value;
                if (Controls.Count() > 0)
                {
                    if (IsSetPos)
                    {
                        foreach (Control c in Controls)
                        {
                            c.Pos += delta;
                            c.SetRect();
                        }
                    }
                    else
                    {
                        Control ctrl = Controls.Last();
                        ctrl.Pos += value;
                        ctrl.SetRect();
                    }
                }
                SetRect();
                IsSetPos = true;
            }
        }
        
        private Vector2 center;
        public Vector2 Center
        {
            get
            {
                return center;
            }
            set
            {
                center = value;
                SetPos();
            }
        }

        private Vector2 location;
        public Vector2 Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                SetPos();
            }
        }

        /// <summary>
        /// Set-only. It takes an absolute position, derives Location from it relative to Parent.Pos
        /// and divided by the parent's Scale3, then lets the parent re-place this control. Example:
        /// value (120,80), parent Pos (100,60), Scale3 (2,2) gives Location (10,10).
        /// </summary>
        public Vector2 Location2
        {
            set
            {
                if (Parent != null)
                    location = (value - Parent.Pos) / (Parent as Control).Scale3;
                else
                    location = value;
                Pos = value;
                if (Parent != null)
                    (Parent as Control).SetChildPos(Parent as Control, this);
            }
        }

        /// <summary>
        /// With a parent, adds up the Location of each ancestor below the enclosing window and
        /// scales that path from the window's Pos; if no enclosing window is found, Pos is left
        /// unchanged. Example: window Pos (0,0), parent Location (10,0), own Location (5,5), scales
        /// 1, Center zero gives (15,5). Without a parent, Location is taken as absolute.
        /// </summary>
        public void SetPos()
        {
            if (Parent != null)
            {
                if (parentWin == null)
                    GetParentWindow(this, ref parentWin);

                if (parentWin != null)
                {
                    Vector2 parentPos = new Vector2();
                    IControl c = Parent;
                    if (c != null)
                    {
                        while (c != parentWin && c != null)
                        {
                            parentPos += c.Location;
                            c = c.Parent;
                        }
                        Pos = parentWin.Pos + (Location + parentPos) * Scale3 + Center * Scale2 * Scale3;
                    }
                }
            }
            else
            {
                Pos = Location + Center * Scale2 * Scale3;
            }
        }

        public Rectangle Rect { get; set; }
        
        /// <summary>
        /// Rect's top-left is Pos minus the scaled Center, so Pos marks the centre point whenever
        /// Center is set, and Size already includes both scales. A Window also rebuilds its
        /// 30-by-30 ScaleRect at the bottom-right corner, scaled by Scale3, and refreshes each
        /// control in RectControlList.
        /// </summary>
        private void SetRect()
        {
            if (Center != Vector2.Zero)
            {
                Rect = new Rectangle((int)(Pos.X - Center.X * Scale2.X * Scale3.X), (int)(Pos.Y - Center.Y * Scale2.Y * Scale3.Y), 
                                     (int)Size.X, (int)Size.Y);
            }
            else
            {
                Rect = new Rectangle((int)Pos.X, (int)Pos.Y, (int)Size.X, (int)Size.Y);
            }
            if (this is Window)
            {
                Window wnd = this as Window;
                wnd.ScaleRect = new Rectangle((int)(Rect.X + Size.X - 30 * Scale3.X), (int)(Rect.Y + Size.Y - 30 * Scale3.Y), (int)(30 * Scale3.X), (int)(30 * Scale3.Y));
                foreach (Control rectControl in wnd.RectControlList)
                {
                    rectControl.SetRect();
                }
            }
        }

        /// <summary>
        /// Clears IsSetPos so that the next Pos assignment takes the first-time branch.
        /// </summary>
        private void SetIniPos(object sender, StateEventArgs e)
        {
            IsSetPos = false;
            SetPos();
        }

        /// <summary>
        /// Relies on the new item being last in the sender list.
        /// </summary>
        private void SetParent(object sender, StateEventArgs e)
        {
            (sender as GameList<Control>).Last().Parent = this;
        }
        
        private void SetParentRange(object sender, StateEventArgs e)
        {
            foreach (Control c in sender as GameList<Control>)
            {
                c.Parent = this;
            }
        }
        
        /// <summary>
        /// Builds a new list that includes the child and swaps it in, so the old list object is
        /// left as it was for anyone still holding it; content is loaded at most once per control.
        /// Order matters after the swap: Parent must be set before GetParentWindow walks upward,
        /// and the scales before SetChildPos places the child.
        /// </summary>
        public void AddControl(Control ctrl)
        {
            lock (listLock)
            {
                GameList<Control> list = new GameList<Control>(Controls);
                list.Add(ctrl);
                if (!ctrl.isLoadedContent)
                    ctrl.LoadContent();
                list.TakeListeners(Controls);
                Controls = list;
                ctrl.Parent = this;
                ctrl.SetIniScale3(Scale3);
                ctrl.SetPrevScale(prevScale);
                SetLevel(this, null);
                SetChildPos();
                ctrl.GetParentWindow(ctrl, ref ctrl.parentWin);
                if (this is Window && ctrl is Window)
                    (this as Window).AddChildWindow(ctrl as Window);
            }
        }

        /// <summary>
        /// Same steps as AddControl for many children, except that SetLevel runs before the new
        /// children get their Parent, and positions are set once after all of them are set up.
        /// </summary>
        public void AddRangeControl(IEnumerable<Control> ctrlList)
        {
            lock (listLock)
            {
                GameList<Control> list = new GameList<Control>(Controls);
                list.AddRange(ctrlList);
                list.TakeListeners(Controls);
                Controls = list;
                SetLevel(null, null);
                foreach (Control c in ctrlList)
                {
                    if (!c.isLoadedContent)
                        c.LoadContent();
                    c.Parent = this;
                    c.SetIniScale3(Scale3);
                    c.SetPrevScale(prevScale);
                    c.GetParentWindow(c, ref c.parentWin);
                    if (this is Window && c is Window)
                        (this as Window).AddChildWindow(c as Window);
                }
                SetChildPos();
            }
        }

        /// <summary>
        /// Same steps as AddControl, with the child placed at index in the new list.
        /// </summary>
        public void InsertControl(int index, Control ctrl)
        {
            lock (listLock)
            {
                GameList<Control> list = new GameList<Control>(Controls);
                list.Insert(index, ctrl);
                if (!ctrl.isLoadedContent)
                    ctrl.LoadContent();
                list.TakeListeners(Controls);
                Controls = list;
                ctrl.Parent = this;
                ctrl.SetIniScale3(Scale3);
                ctrl.SetPrevScale(prevScale);
                SetLevel(this, null);
                SetChildPos();
                ctrl.GetParentWindow(ctrl, ref ctrl.parentWin);
                if (this is Window && ctrl is Window)
                    (this as Window).AddChildWindow(ctrl as Window);
            }
        }

        /// <summary>
        /// Only removes the child from the list; its Parent, cached parentWin and any child-window
        /// registration are left as they are.
        /// </summary>
        public void RemoveControl(Control ctrl)
        {
            lock (listLock)
            {
                GameList<Control> list = new GameList<Control>(Controls);
                list.Remove(ctrl);
                list.TakeListeners(Controls);
                Controls = list;
            }
        }

        /// <summary>
        /// Removes each given control from a single new list before swapping it in.
        /// </summary>
        public void RemoveRangeControl(IEnumerable<Control> ctrlList)
        {
            lock (listLock)
            {
                GameList<Control> list = new GameList<Control>(Controls);
                foreach (Control c in ctrlList)
                {
                    list.Remove(c);
                }
                list.TakeListeners(Controls);
                Controls = list;
            }
        }

        /// <summary>
        /// Disposes children depth-first before this control, lets a WindowRoot run OnDispose, then
        /// replaces Controls with an empty list.
        /// </summary>
        public void DisposeControl()
        {
            lock (listLock)
            {
                if (Controls != null)
                {
                    foreach (Control ctrl in Controls)
                    {
                        ctrl.DisposeControl();
                    }
                }
                if (this is WindowRoot)
                    (this as WindowRoot).OnDispose(null);

                Controls = new GameList<Control>();
            }
        }
        
        private Vector2 size;
        /// <summary>
        /// Stored unscaled, and the getter applies Scale2 and Scale3: (100,50) with Scale2 (1,1)
        /// and Scale3 (2,2) reads as (200,100). OriginSize applies only Scale2, and OriginSize2
        /// applies no scale.
        /// </summary>
        public Vector2 Size 
        {
            get { return size * Scale2 * Scale3; }
            set
            {
                size = value;
                SetRect();
            }
        }
        public Vector2 OriginSize { get { return size * Scale2; } }
        public Vector2 OriginSize2 { get { return size; } }

        public string Text { get; set; }
        public Texture2D Image { get; set; }
        public Color BackColor { get; set; }
        public bool IsSoleEnabled { get; set; }
        
        private bool isEnabled;
        /// <summary>
        /// Enabling also sets visibility, and disabling also clears active and focus. The change
        /// spreads to children unless this is a ComboBox or ContextMenu, and it skips children that
        /// are IsSoleEnabled, CheckButtons or ContextMenus.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                IsVisible = value;
                if (!isEnabled)
                {
                    IsActive = false;
                    IsFocus = false;
                }
                if (!(this is ComboBox) && !(this is ContextMenu))
                {
                    foreach (Control ctrl in Controls)
                    {
                        if (!ctrl.IsSoleEnabled && !(ctrl is CheckButton) && !(ctrl is ContextMenu))
                            ctrl.IsEnabled = isEnabled;
                    }
                }
            }
        }
        
        private bool isVisible;
        /// <summary>
        /// Same cascade rules as IsEnabled, applied to visibility only.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                if (!(this is ComboBox) && !(this is ContextMenu))
                {
                    foreach (Control ctrl in Controls)
                    {
                        if (!ctrl.IsSoleEnabled && !(ctrl is CheckButton) && !(ctrl is ContextMenu))
                            ctrl.IsVisible = isVisible;
                    }
                }
            }
        }

        private bool isLoadedContent;
        /// <summary>
        /// The flag set here stops the add methods from loading the control again; an override that
        /// skips the base call leaves it false.
        /// </summary>
        public virtual void LoadContent()
        {
            isLoadedContent = true;
        }

        public static void WriteLine(object msg)
        {
            if (MainActivity.IsTest)
            {
            }
        }

        public abstract void Update(Rectangle mouseRect, GameTime gameTime);
        public abstract void Draw(SpriteBatch sp);
    }
}
