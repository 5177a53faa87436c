/*
 * Runs a movable, scalable, minimizable game window on top of WindowRoot, with a title label and
 * close, minimize and pin buttons in its top-right corner. Update runs once per frame: it updates
 * the child controls, then decides from the mouse or touch state whether a press starts a drag on
 * the title bar or a rescale or resize from ScaleRect, and applies the move until release, when
 * the window is pulled back on screen. Draw paints the frame, shadow, non-window children and a
 * state-coloured border in one sprite batch, then draws each child window in SortedWindowList
 * order. Minimizing is passed down to child windows and animated by scaling toward 70% of the
 * principal scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace Holdem.Controls
{
	class Window : WindowRoot
	{
		/// <summary>
		/// The setter pushes the flag to every window in SortedWindowList, so clearing it at the
		/// end of the IsMinimized setter also clears it on the children.
		/// </summary>
		public bool IsMinimizing { // Minimize Animation running 
			get { return isMinimizing; }
			set {
				isMinimizing = value;
				SortedWindowList.ForEach(w => { w.IsMinimizing = value; });
			}
		}
        /// <summary>
        /// The IsMinimized setter writes this field directly, rather than the property, to block
        /// re-entry without pushing the flag to the children first.
        /// </summary>
        private bool isMinimizing;

		public bool IsMinimized { // Is Window Minimized ? 
			get { return isMinimized; } 
			set {
				// A change requested while the minimize animation is starting is ignored.
				// Only this window's flag is raised while the change propagates, so each child
				// window still takes the change.
				if (IsMinimizing) {
					return;
				}
				// Raising only the field here lets the recursive calls on child windows below pass
				// their own IsMinimizing check.
				isMinimizing = true;
				isMinimized = value;
				// if parent is minimized, Don't propagated to all the child.
				if (!this.parentWin.IsMinimized) {
					SortedWindowList.ForEach(w => {
						w.IsMinimized = value;
					});
				}

				if (IsEnabled && !isMinimized) 
					IsVisible = true;

				if(isMinimized && !isShowSizeAni) SetPrincipalWindowScale3();
				// The animation target is the principal scale times 0.7 when minimizing and times
				// 1 when restoring; with a principal scale of (1, 1), minimizing aims for (0.7,
				// 0.7).
				destScale = this.principalScale3 * ((isMinimized)? new Vector2(0.7f, 0.7f) : new Vector2(1, 1));
				
				SetSizeAnimate(5, 0);
				// Goes through the property, so every window in SortedWindowList gets its flag
				// cleared as well.
				IsMinimizing = false;
			}
		}
        private bool isMinimized;
				
		public TaskIconButton LinkedTaskIcon { get; set; } // Icon Button on Taskbar associated with 
		/// <summary>
		/// A press inside this rectangle starts a rescale or, for resizable windows, a resize, and
		/// hovering over it claims the shared resize cursor.
		/// </summary>
		public Rectangle ScaleRect { get; set; } // Right-Bottom Drag Scale Window Rectangle.


		#region EVENTS
		/// <summary>
		/// These hide the base class events of the same names, so they are raised only through this
		/// class's own On methods below.
		/// </summary>
		public new event MouseEventHandler MouseClick;
		public new event MouseEventHandler MouseRightClick;
		public new event MouseEventHandler MouseOutClick;
		
		public new event MouseEventHandler OnCursor;
		public new event MouseEventHandler OffCursor;

		public event EventHandler<StateEventArgs> Resize; // Resize Event
		public event EventHandler ReturnOriginSize; // Return origin size 
		public event EventHandler Loading; // Run Loading Event
		public event EventHandler LoadComplete; // End Loading Event.

		protected virtual void OnLoadComplete(EventArgs e) {
			if (LoadComplete != null) LoadComplete(this, e);
		}

		protected virtual void OnLoading(EventArgs e) {
			if (Loading != null) Loading(this, e);
		}

		protected virtual void OnReturnOriginSize(EventArgs e) {
			if (ReturnOriginSize != null) ReturnOriginSize(this, e);
		}

		protected virtual void OnResize(StateEventArgs e) {
			if (Resize != null) Resize(this, e);
		}

		protected virtual void OnMouseRightClick(MouseEventArgs e) {
			if (MouseRightClick != null) MouseRightClick(this, e);
		}

		protected new void OnOffCursor(MouseEventArgs e) {
			if (OffCursor != null) OffCursor(this, e);
		}

		protected new void OnMouseClick(MouseEventArgs e) {
			if (MouseClick != null) MouseClick(this, e);
		}

		protected virtual void OnMouseOutClick(MouseEventArgs e) {
			if (MouseOutClick != null) MouseOutClick(this, e);
		}

		protected new void OnOnCursor(MouseEventArgs e) {
			if (OnCursor != null) OnCursor(this, e);
		}

		
		#endregion EVENTS
		

		#region Properties
		
		public bool HasCloseWin { 
			get { return hasCloseWin; }
			set { hasCloseWin = value; if (iBtnClose != null) iBtnClose.IsEnabled = value; }
		}
		private bool hasCloseWin;
		
		public bool HasMinWin { 
			get { return hasMinWin; }
			set { hasMinWin = value; if (iBtnMin != null) iBtnMin.IsEnabled = value; }
		}
		private bool hasMinWin;
		
		public bool HasTopWin { 
			get { return hasTopWin; }
			set { hasTopWin = value; if (iBtnTop != null) iBtnTop.IsEnabled = value; }
		}
		private bool hasTopWin;

		/// <summary>
		/// Buttons are right-aligned from OriginSize.X in 30-pixel slots: close, then minimize,
		/// then pin. With a width of 300 and all three on, they sit at 270, 240 and 210; without
		/// close, minimize moves to 270.
		/// </summary>
		new public Vector2 Size {
			get { return base.Size; }
			set {
				base.Size = value;

				// 버튼들 재배치.
				if (hasCloseWin && iBtnClose != null) iBtnClose.Location = new Vector2(OriginSize.X - 30, 0);
				if (hasMinWin && iBtnMin != null) iBtnMin.Location = new Vector2(OriginSize.X - (hasCloseWin?30:0) - 30, 0);
				if (hasTopWin && iBtnTop != null) iBtnTop.Location = new Vector2(OriginSize.X - (hasCloseWin ? 30 : 0) - (hasMinWin ? 30 : 0) - 30, 0);
				
			}
		}
				
		public bool IsResizable { get; set; }
		public bool IsIntersectsComboBox { get; set; }
		public bool HasShadow { get; set; }

		public bool IsFixed { get; set; }
		/// <summary>
		/// Each set raises Loading for true or LoadComplete for false, even if the value did not
		/// change, and passes null event args.
		/// </summary>
		public bool IsLoading { 
			get { return isLoading; } 
			set { 
				isLoading = value; 
				if (value) OnLoading(null); else OnLoadComplete(null); 
			} 
		}
        private bool isLoading;
        public object LoadingLock = new object();
		
		
		public bool IsPopUp { get; set; }

		public enum WindowLocation {Left, Right, Top, Bottom, Center, TopLeft, TopRight, TopOutLeft, TopOutRight, TopRightHalf,}

		/// <summary>
		/// Without a Parent the window is placed against the Game1 screen size, and only Left,
		/// Right, Top, Bottom and Center move it there. With a Parent, all ten values are placed
		/// against the parent's Size. Example: Center with an 800x600 area and a 200x100 window
		/// gives (300, 250).
		/// </summary>
		public WindowLocation StartLocation {
			get { return winLoc; }
			set {
				winLoc = value;
				if (this.Parent == null) {
					if (winLoc == WindowLocation.Left) Location = new Vector2(0, Game1.Height/2 - Size.Y/2);
					else if (winLoc == WindowLocation.Right) Location = new Vector2(Game1.Width - Size.X, Game1.Height / 2 - Size.Y / 2);
					else if (winLoc == WindowLocation.Top) Location = new Vector2(Game1.Width / 2 - Size.X / 2, 0);
					else if (winLoc == WindowLocation.Bottom) Location = new Vector2(Game1.Width / 2 - Size.X / 2, Game1.Height - Size.Y);
					else if (winLoc == WindowLocation.Center) Location = new Vector2(Game1.Width / 2 - Size.X / 2, Game1.Height / 2 - Size.Y / 2);
				}
				else {
					if (winLoc == WindowLocation.Left) Location = new Vector2(0, (Parent as Control).Size.Y / 2 - Size.Y / 2);
					else if (winLoc == WindowLocation.Right) Location = new Vector2((Parent as Control).Size.X - Size.X, (Parent as Control).Size.Y / 2 - Size.Y / 2);
					else if (winLoc == WindowLocation.Top) Location = new Vector2((Parent as Control).Size.X / 2 - Size.X / 2, 0);
					else if (winLoc == WindowLocation.Bottom) Location = new Vector2((Parent as Control).Size.X / 2 - Size.X / 2, (Parent as Control).Size.Y - Size.Y);
					else if (winLoc == WindowLocation.Center) Location = new Vector2((Parent as Control).Size.X / 2 - Size.X / 2, (Parent as Control).Size.Y / 2 - Size.Y / 2);
					else if (winLoc == WindowLocation.TopLeft) Location = new Vector2(0, 0);
					else if (winLoc == WindowLocation.TopRight) Location = new Vector2((Parent as Control).Size.X - Size.X, 0);
					else if (winLoc == WindowLocation.TopOutLeft) Location = new Vector2(-Size.X, 0);
                    else if (winLoc == WindowLocation.TopOutRight) Location = new Vector2((Parent as Control).Size.X - 0, 0);
                    else if (winLoc == WindowLocation.TopRightHalf) Location = new Vector2((Parent as Control).Size.X - Size.X / 2, 0);
				}
			}
		}
        private WindowLocation winLoc;
		public bool HasComboBox { get; set; }
		public SpriteFont Font {
			get { return font; }
			// lblTitle is created in the constructor, so the title label always follows this font.
			set { font = value; lblTitle.Font = this.font;}
		}
		private SpriteFont font;

		
		public string Text {
			get { return text; }
			set {
				text = value;
				if (lblTitle != null) {
					lblTitle.IsEnabled = true;
					lblTitle.Text = text;
					if (font != null) {
						// Once a font is set, a new title also resizes the window to the measured
						// text, which moves the corner buttons through the Size setter.
						Size = new Vector2((int)font.MeasureString(Text).X, (int)font.MeasureString(Text).Y);
					}
				}
			}
		}
		private string text = "";



		/// <summary>
		/// Title bar height in unscaled units, shared by all windows; a press above Rect.Top +
		/// BarHeight * Scale3.Y counts as a press on the bar.
		/// </summary>
		public static float BarHeight = 30;
		#endregion

		#region Variables
		protected bool isAbleMoveWin = true;
		protected bool isAbleReSizeScale = true;

		/// <summary>
		/// Element 0 records that this window has captured the current left press; only that
		/// element is read or written here.
		/// </summary>
		public bool[] IsPressedLeft = new bool[2];
		protected bool[] isPressedRight = new bool[2];

		/// <summary>
		/// Shared by every window: set when any window captures a press and cleared on release.
		/// </summary>
		public static bool IsPressed;

		private bool isRescaleMode;
		private bool isResizeMode;
		private bool isUpdating;
		/// <summary>
		/// Last mouse offset used for rescaling, so an unmoved mouse does not recompute the scale.
		/// </summary>
		private Vector2 prevDiff;
		private Vector2 scaleOriginPoint;
		/// <summary>
		/// Offset of the press from the bottom-right corner (Pos + Size), kept so resizing does not
		/// jump the corner to the cursor.
		/// </summary>
		private Vector2 scaleOriginPointDiff;
		/// <summary>
		/// Grab offset between mouse and Pos while dragging; Vector2.Zero means no drag is under
		/// way.
		/// </summary>
		private Vector2 diffFromMouse;
		#endregion

		#region Event Delegates
		public event MouseEventHandler CloseWindow;
		protected virtual void OnCloseWindow(MouseEventArgs e){
			if(CloseWindow != null) CloseWindow(this, e);
		}
		#endregion

		/// <summary>
		/// Maps effect names to SoundEffectInstance objects; PlayEffect casts each entry to that
		/// type.
		/// </summary>
		protected new Hashtable htEffect;

		protected Dictionary<string, Texture2D> dicImage;
		protected Dictionary<string, SpriteFont> dicFont;

		readonly Label lblTitle;
		readonly ImageButton iBtnClose; // Close Window Button on right-top.
		readonly ImageButton iBtnMin; // Min Window Button on right-top
		readonly ImageButton iBtnTop; // Top Most Window Button on right-top

		/// <summary>
		/// dicImage must hold "unit", "btnClose", "minimizeIcon" and "pinIcon", and dicFont
		/// "arial20", or the lookups here and in LoadContent fail. The title and corner buttons
		/// start disabled until Text or the Has flags enable them.
		/// </summary>
		public Window(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont, Hashtable htEffect = null)			
		{
			this.dicImage = dicImage;
			this.dicFont = dicFont;
			this.htEffect = htEffect;

			this.HasShadow = true;
			
			lblTitle = new Label(dicImage, dicFont);
			lblTitle.Location = new Vector2(5, 0);
			lblTitle.IsEnabled = false;
			iBtnClose = new ImageButton(dicImage, "btnClose", new Rectangle(0, 0, 30, 30));
			iBtnClose.Priorty = 0.4f;
			iBtnClose.IsEnabled = false;
			iBtnClose.MouseClick += new MouseEventHandler(IBtnClose_MouseClick);

			iBtnMin = new ImageButton(dicImage, "minimizeIcon", new Rectangle(0, 0, 30, 30));
			iBtnMin.Priorty = 0.4f;
			iBtnMin.IsEnabled = false;
			// The minimize button only minimizes; restoring needs IsMinimized to be set false from
			// elsewhere.
			iBtnMin.MouseClick += (s, e) => { IsMinimized = true; };

			iBtnTop = new ImageButton(dicImage, "pinIcon", new Rectangle(0, 0, 30, 30));
			iBtnTop.Priorty = 0.4f;
			iBtnTop.IsEnabled = false;
			iBtnTop.MouseClick += (s, e) => { 
				this.IsTop = !this.IsTop; 
				// The pin icon turns a quarter turn (-π/2 radians) while the window is kept on
				// top, and turns back when it is unpinned.
				if(this.IsTop) iBtnTop.Rotation = -1.5707963f; 
				else iBtnTop.Rotation = 0;
			};

			// When FinishAnimate fires after a size animation, the window is hidden if it is
			// minimized, and a resizable window that was restored reports ReturnOriginSize.
			FinishAnimate += new EventHandler<StateEventArgs>(Window_FinishAnimate);
			
			this.Controls.Add(lblTitle);
			this.Controls.Add(iBtnClose);
			this.Controls.Add(iBtnMin);
			this.Controls.Add(iBtnTop);
			this.BackColor = new Color(200, 200, 255);

			IsSoleEnabled = true;
		}

		private void Window_FinishAnimate(object sender, StateEventArgs e) {
			if(IsEnabled) IsVisible = !IsMinimized;
			if (IsResizable) {
				if (!IsMinimized) {
					OnReturnOriginSize(null);
				}
			}
		}		

		/// <summary>
		/// Disables the window before raising CloseWindow with null args, then disposes it and
		/// removes its taskbar icon if it has one.
		/// </summary>
		public void IBtnClose_MouseClick(object sender, MouseEventArgs e) {
			IsEnabled = false;
			this.OnCloseWindow(null);
			this.DisposeWindow();
			if(LinkedTaskIcon != null) LinkedTaskIcon.Remove();
		}

		
		public override void LoadContent()
		{
			
			foreach (Control control in Controls) control.LoadContent();

			// Setting Font here also sets the title label's font.
			Image = dicImage["unit"];
			Font = dicFont["arial20"];

			// A window still without a size after loading takes the measured size of its title
			// text.
			if (Size == Vector2.Zero) {
				Size = new Vector2((int)font.MeasureString(Text).X, (int)font.MeasureString(Text).Y);
			}
		}


		#region Origin Variables
		
		public Vector2 MaxPoint { get; set; }

		public override void Update(Rectangle mouseRect, GameTime gameTime)
        {
			// Guard against re-entry if an update of this window is triggered again while its own
			// update is still running.
			if (isUpdating) return;
			isUpdating = true;			
			
			base.Update(mouseRect, gameTime);
			if (IsEnabled) {
				foreach (Control control in Controls) {
					if (!IsLoading) control.Update(mouseRect, gameTime);
					else { // Loading통한 Window와 Enable이 제어됨.	
						// While loading, child windows, buttons and panels are not updated, so
						// they cannot be pressed until loading ends.
						if ((control is Window) || (control is Holdem.Controls.Button) || (control is Panel)) continue;
						control.Update(mouseRect, gameTime);
					}
				}

				if (!IsLoading) {

					if (!IsMinimized) { // Control Window Location on Left or right top.
						// A window that is not in front only tracks presses that miss it, so it
						// can lose active state and report an outside click.
						if (isFront == false) {
							IsIntersectsComboBox = false;
							MouseState ms = Mouse.GetState();
							if (ms.LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed()) {
								// A press keeps the window active only if it lands on its linked
								// taskbar icon, so clicking the icon does not deactivate it.
								if (LinkedTaskIcon == null) IsActive = false;
								else if ((LinkedTaskIcon != null) && (!LinkedTaskIcon.Rect.Contains(mouseRect))) IsActive = false;
								if (!IsPressedLeft[0]) { // If Mouse Focus is not on here.
									if (!Rect.Intersects(mouseRect)) OnMouseOutClick(new MouseEventArgs() { MouseRect = mouseRect });
								}
							}
							else {
								// On release the drag offset, the shared press flag and this
								// window's claim on the resize cursor are cleared.
								diffFromMouse = Vector2.Zero;
								IsPressed = false;
								// Game1.ResizeCursor holds the hash code of the window that owns
								// the resize cursor, and 0 when no window does.
								if (Game1.ResizeCursor == GetHashCode()) Game1.ResizeCursor = 0;
							}
						}
						else {
							if (Rect.Intersects(mouseRect) || true) {

								// Marks the title bar as hovered. Example: with Rect.Top 100,
								// BarHeight 30 and Scale3.Y 2, any mouse Y below 160 counts, if
								// the window can move.
								if (mouseRect.Y < Rect.Top + BarHeight * Scale3.Y && isAbleMoveWin) IsIntersectsComboBox = true;
								else IsIntersectsComboBox = false;

								if (ScaleRect.Intersects(mouseRect) && isAbleReSizeScale) Game1.ResizeCursor = this.GetHashCode();  // ※ 모든 커서가 동작해야 하기 때문에 이곳으로 보낸다.
								else if (Mouse.GetState().LeftButton == ButtonState.Released && InputTouch.GetTouchReleased() && Game1.ResizeCursor == this.GetHashCode()) Game1.ResizeCursor = 0;


								if ((Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed()) && IsPressedLeft[0] == false) {
									if (IsIntersectsComboBox) {  // Window가 ComboBox에 닿아 있나.
                                        // A drag starts only if no enabled Button in Controls lies
                                        // under the cursor, so pressing the corner buttons does
                                        // not move the window.
                                        if (Controls.Where(c => c is Holdem.Controls.Button).Count(b => { if (b.IsEnabled) return b.Rect.Intersects(mouseRect) ; else return false; }) == 0)
                                            diffFromMouse = new Vector2(mouseRect.X, mouseRect.Y) - Pos;
									}
									else {
										if (ScaleRect.Intersects(mouseRect) && isAbleReSizeScale) {
											// Pressing the scale handle stores the press point,
											// which is checked against zero later to tell whether
											// a scale or resize is in progress.
											scaleOriginPoint = new Vector2(mouseRect.X, mouseRect.Y);
											scaleOriginPointDiff = new Vector2(mouseRect.X, mouseRect.Y) - (Pos + Size);

											// Non-resizable windows rescale their whole content
											// from the stored previous scale, while resizable ones
											// change Size and keep their scale.
											if (!IsResizable) {
												SetPrevScale();
												isRescaleMode = true;
											}
											else { isResizeMode = true; }
										}
									}
									IsPressedLeft[0] = true;
									Window.IsPressed = true;
									IsActive = true;
									IsFocus = true;
									// Pressing a front window re-sorts the window order around it.
									if (isFront) SortWindow(this);
									Control.WriteLine("Front : " + IsFront);
								}
							}
						}


						if (IsPressedLeft[0] == true) {
							// The press ends only when both mouse and touch report release.
							if ((Mouse.GetState().LeftButton == ButtonState.Released && InputTouch.GetTouchReleased())) { // If Not Pressed Mouse
								isResizeMode = false; isRescaleMode = false;
								diffFromMouse = Vector2.Zero; scaleOriginPoint = Vector2.Zero; scaleOriginPointDiff = Vector2.Zero;
								IsPressedLeft[0] = false; Window.IsPressed = false;

								// Clamps keep at least 20% of the window inside the activity area
								// and its top below 0. Example: width 200, ActivityWidth 800 and
								// Pos.X 790 gives 790 + 40 > 800, so X becomes 760.
								if (Pos.X + Size.X * 0.8f < 0) Location2 = new Vector2(-Size.X * 0.8f, Pos.Y);
								if (Pos.Y < 0) Location2 = new Vector2(Pos.X, 0);
								if (Pos.X + Size.X * 0.2f > Game1.ActivityWidth) Location2 = new Vector2(Game1.ActivityWidth - Size.X * 0.2f, Pos.Y);
								if (Pos.Y + Size.Y * 0.2f > Game1.ActivityHeight) Location2 = new Vector2(Pos.X, Game1.ActivityHeight - Size.Y * 0.2f);
							}
							else {
								// Window Dragging.
								if (!IsFixed && diffFromMouse != Vector2.Zero) {
									// Subtracting the stored grab offset keeps the same point of
									// the window under the cursor while dragging.
									Location2 = new Vector2(mouseRect.X, mouseRect.Y) - diffFromMouse;
								}

								// Window Rescaling
								if (scaleOriginPoint != Vector2.Zero) {
									if (!IsResizable) {		
										Vector2 diff = new Vector2(mouseRect.X, mouseRect.Y) - scaleOriginPoint;
										if (prevDiff != diff) {
											// dest is the drag offset relative to the current
											// scaled size, and testSum is the scale it would
											// produce. Example: OriginSize (200, 100), prevScale
											// (1, 1) and drag (-190, 0) give dest.X = -0.95 and
											// testSum.X = 0.05.
											Vector2 dest = ((diff) / (OriginSize * prevScale));
											Vector2 testSum = prevScale * (new Vector2(1, 1) + dest);
											// Each axis is kept at a scale of at least 0.2; in the
											// example, dest.X becomes 0.2 / 1 - 1 = -0.8.
											if (testSum.X < 0.2f) dest = new Vector2(0.2f / prevScale.X - 1, dest.Y);
											if (testSum.Y < 0.2f) dest = new Vector2(dest.X, 0.2f / prevScale.Y - 1);

											SetScale3(dest);
										}
										prevDiff = diff;
									}
									else {
										// The new size is the cursor position minus Pos and the
										// corner grab offset, divided by scale. Example: mouse X
										// 500, Pos.X 100, offset -5 and Scale3.X 2 give a width of
										// 202.5.
										Size = (new Vector2(mouseRect.X, mouseRect.Y) - Pos - scaleOriginPointDiff) / Scale3;
										// Width and height never drop below 100 unscaled units.
										if (OriginSize.X < 100) Size = new Vector2(100, Size.Y);
										if (OriginSize.Y < 100) Size = new Vector2(Size.X, 100);
										MaxPoint = OriginSize;
										// Resize is raised on every frame of the drag, not only
										// when the drag ends.
										OnResize(new StateEventArgs());
									}
								}

							}
						}
					}
				}
				

			}
			isUpdating = false;
		}
		#endregion
		
		public override void Draw(SpriteBatch sp)
		{
			if (IsVisible) {
				// Each window opens and closes its own batch, so the child windows below are drawn
				// after it in separate batches.
				sp.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
				DrawWindowFrame(sp);
				sp.End();

				foreach (Window win in SortedWindowList) win.Draw(sp);
			}
		}

		public void DrawWindowFrame(SpriteBatch sp)
		{
			// Image is stretched by Size as its scale. With a combo box the body turns Gainsboro
			// and the title bar is drawn in CornflowerBlue, lifted to depth 0.05 while the bar is
			// hovered.
			if (HasComboBox) { // 콤보가 있으면 콤보만큼 윈도우를 키운 것으로 그린다.
                sp.Draw(Image, Pos, null, Color.Gainsboro, 0, Center, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.008f);
				sp.Draw(Image, Pos, null, Color.CornflowerBlue, 0, Center,
					new Vector2(Size.X, BarHeight * Scale3.Y), SpriteEffects.None, Level / 1000f + Priorty + ((this.IsIntersectsComboBox) ? 0.05f : 0.0081f));
			}
			else {
				sp.Draw(Image, Pos, null, BackColor, 0, Center, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.008f);
			}

			if (HasShadow) {
				// The shadow is offset 4 scaled units down-right, at a depth below the body's
				// 0.008, so under FrontToBack sorting it is drawn beneath.
				sp.Draw(Image, Pos + new Vector2(4, 4) * Scale2 * Scale3, null, new Color(0.1f, 0.1f, 0.1f, 0.5f), 0, Center, new Vector2(Size.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.007f);
			}
			
			
			// Control Draw below the window frame if : Control is not window.
			// parent window is always on top.
			foreach (Control control in Controls)
				if (!(control is Window)) control.Draw(sp);
			
			
			// Border colour is grey by default, red when in front, and yellow while rescaling or
			// blue while resizing, which take precedence.
			Color focusColor = new Color(100, 100, 100, 150);
			if (IsFront) focusColor = Color.Red;
			if (isRescaleMode) focusColor = Color.Yellow;
			else if (isResizeMode) focusColor = Color.Blue;
            
			// Draw Borderline
			sp.Draw(Image, Pos, null, focusColor, 0, Center, new Vector2(Size.X, 2 * Scale3.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
			// The four border strips are 2 scaled units thick, along the top, left, bottom and
			// right edges.
			sp.Draw(Image, Pos, null, focusColor, 0, Center, new Vector2(2 * Scale3.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
			sp.Draw(Image, Pos + new Vector2(0, Size.Y - 2 * Scale3.Y), null, focusColor, 0, Center, new Vector2(Size.X, 2 * Scale3.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
			sp.Draw(Image, Pos + new Vector2(Size.X - 2 * Scale3.X, 0), null, focusColor, 0, Center, new Vector2(2 * Scale3.X, Size.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.1f);

			// Draw Scaling-Mark
            if (IsResizable) {
                // Five diagonal hatch lines at -45° mark the resize corner. The line for i = 0 has
                // zero length, and the √2 factor makes each line span 7*i scaled units both across
                // and up.
                for (int i = 0; i < 5; i++) {
					sp.Draw(Image, Pos + Size - new Vector2(7 * i * Scale3.X, 0), null, focusColor, -MathHelper.PiOver4, Center,
						new Vector2(7 * i * Scale3.X * (float)Math.Pow(2, 0.5), 2 * Scale3.Y), SpriteEffects.None, Level / 1000f + Priorty + 0.1f);
                }
            }
			
			// The built-in "Please Wait.." text is drawn only when nothing handles Loading, with a
			// black copy offset 2 units underneath.
			if (IsLoading && Loading == null) { // Loading Test
				sp.DrawString(font, "Please Wait..", Pos + new Vector2(0, 0), Color.Red, 0, Vector2.Zero, this.Scale3, SpriteEffects.None, Priorty + 0.1f);
				sp.DrawString(font, "Please Wait..", Pos + new Vector2(2, 2) * Scale2 * Scale3, Color.Black, 0, Vector2.Zero, this.Scale3, SpriteEffects.None, Priorty + 0.05f);
			}
		}

		public void PlayEffect(string str)
		{
			try {
				// A sound plays only if it is stopped, so an effect never restarts or overlaps
				// itself. Any exception, including a failed cast, is swallowed.
				if (!Manager.IsExiting && !MainActivity.IsMute && !IsMinimized && htEffect != null && htEffect.Count > 0 && htEffect[str] != null 
					&& ((SoundEffectInstance)htEffect[str]).State == SoundState.Stopped)
					((SoundEffectInstance)htEffect[str]).Play();
			}
			catch (Exception) {
			}
		}




		/// <summary>
		/// Runs the action on a new single-threaded-apartment thread, which some COM-based APIs
		/// require, and blocks the caller until it finishes.
		/// </summary>
		protected static void RunAsSTAThread(Action goForIt) {
			AutoResetEvent autoresetevent = new AutoResetEvent(false);
			Thread thread = new Thread(() => {
				goForIt();
				autoresetevent.Set();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			autoresetevent.WaitOne();
			autoresetevent.Dispose();
		}


	}
}
