/*
 * Implements an editable or read-only text box for an XNA/MonoGame screen that takes Android key
 * codes. Typed strings go in through the TypedText setter and edit keys through the SpecialKey
 * setter. Both change Text and cursorPos, then call SetTypeing, which rebuilds showText and,
 * through SetTypedText and SetSubShowText, works out the visible slice (single-line) or wrapped
 * rows (multi-line) and the cursor location that Draw uses. In read-only mode AddMessage wraps and
 * appends messages into txtArr, and txtStartRow/txtEndRow choose the visible rows, driven by
 * SetTxtScrollPos and a parent Panel's scroll bar. Update polls mouse and touch to raise hover,
 * leave and click events, and a click focuses the box and raises the static OpenInputDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Android.Views;

namespace Holdem.Controls
{
    class TextBox : Control
    {
        /// <summary>
        /// Static, so one subscription receives clicks from every TextBox; the event args carry the
        /// box's Text at the moment of the click.
        /// </summary>
        public static event EventHandler<StateEventArgs> OpenInputDialog; 
        public bool IsNoRound { get; set; }
        public bool IsReadOnly { get; set; }
        public float FontSize { get; set; }
        /// <summary>
        /// Assigning a key is a command: the setter performs the edit or move, resets specialKey to
        /// 0 and refreshes the display, so the getter reads 0 outside the setter.
        /// </summary>
        public Keycode SpecialKey {
            get {
                return specialKey;
            }
            set {
                specialKey = value;
                // Acts as backspace, removing the character before the cursor; at position 0
                // nothing happens.
                if (value == Keycode.Del) {
                    if (cursorPos > 0) {
                        Text = Text.Remove(cursorPos -1, 1);
                        cursorPos--;
                    }
                }
                else if (value == Keycode.Space) {
                    // Space obeys MaxChar like typed text, appended at the end or inserted at the
                    // cursor.
                    if (Text.Length < MaxChar) {
                        if (cursorPos < Text.Length) {
                            Text = Text.Insert(cursorPos, " ");
                        }
                        else {
                            Text += " ";
                        }
                        cursorPos++;
                    }
                }
                else if (value == Keycode.DpadLeft) {
                    if (cursorPos > 0) {
                        isBlink = true;
                        // In multi-line mode dispCursorPos is (column, row) in dispRowList of the
                        // character the cursor sits after, and isStartRow/isEndRow mark the cursor
                        // being drawn at x 0 of a row instead, which is the other visual spot for
                        // the same index at a wrap point.
                        if (!IsMultiLine) {
                            cursorPos--;
                        }
                        else {
                            // Cursor after a row's first character: the first Left decrements
                            // cursorPos and draws the cursor at the row start; a second Left keeps
                            // cursorPos and shows the same index after the last character of the
                            // row above. SetTypeing leaves cursorLoc alone while a row flag is
                            // set, so the first step isn't redrawn away.
                            if (dispCursorPos.X == 0) {
                                if (!isStartRow && !isEndRow) {
                                    prevCursorPos = cursorPos;
                                    cursorPos--;
                                    isStartRow = true;
                                    cursorLoc = new Vector2(0, dispCursorPos.Y * fontHeight);
                                }
                                else {
                                    isEndRow = false;
                                    isStartRow = false;
                                    // This reads the row above by index Y - 1, clamped to 0 as
                                    // below, since Up can carry a row flag onto row 0.
                                    dispCursorPos.X = dispRowList[dispCursorPos.Y -1 > 0 ? dispCursorPos.Y -1 : 0].Length -1;
                                    dispCursorPos.Y += dispCursorPos.Y > 0 ? -1 : 0;
                                    cursorLoc = new Vector2(GetLengthOfXVector(dispCursorPos), dispCursorPos.Y * fontHeight);
                                }
                            }
                            else {
                                prevCursorPos = cursorPos;
                                // With the end-of-row flag set, the cursor is shown back at the
                                // end of the row above and cursorPos is left unchanged, as it
                                // stood for the same index.
                                if (isEndRow) {
                                    isEndRow = false;
                                    dispCursorPos.X = dispRowList[dispCursorPos.Y -1 > 0 ? dispCursorPos.Y -1 : 0].Length - 1;
                                    dispCursorPos.Y += dispCursorPos.Y > 0 ? -1 : 0;
                                    cursorLoc = new Vector2(GetLengthOfXVector(dispCursorPos), dispCursorPos.Y * fontHeight);
                                }
                                else {
                                    cursorPos--;
                                }
                            }
                        }
                    }
                }
                else if (value == Keycode.DpadRight) {
                    if (cursorPos < Text.Length) {
                        isBlink = true;
                        if (!IsMultiLine) {
                            cursorPos++;
                        }
                        else {
                            // At a row's last character the first Right keeps cursorPos and
                            // redraws the cursor at the start of the next row with isEndRow set;
                            // the next Right clears the flags and advances cursorPos.
                            if (dispCursorPos.X == dispRowList[dispCursorPos.Y].Length -1) {
                                if (!isEndRow && !isStartRow) {
                                    isEndRow = true;
                                    dispCursorPos.X = 0;
                                    dispCursorPos.Y++;
                                    cursorLoc = new Vector2(0, dispCursorPos.Y * fontHeight);
                                }
                                else {                                    
                                    isStartRow = false;
                                    prevCursorPos = cursorPos;
                                    isEndRow = false;
                                    cursorPos++;
                                }
                            }
                            else {
                                isStartRow = false;
                                isEndRow = false;
                                prevCursorPos = cursorPos;
                                cursorPos++;
                            }
                        }
                    }
                }
                else if (value == Keycode.DpadUp) {
                    if (cursorPos <= Text.Length) {
                        isBlink = true;
                        if (IsMultiLine) {
                            if (dispRowList.Count > 1) {
                                // Moving up keeps the column and recomputes cursorPos from the new
                                // (X, Y) through ConvertDispToOriginCursorPos, which caps the
                                // column at the row's length.
                                if (dispCursorPos.Y > 0) {                                    
                                    dispCursorPos.Y--;
                                    ConvertDispToOriginCursorPos();
                                    if (isStartRow || isEndRow) {
                                        cursorLoc = new Vector2(0, dispCursorPos.Y * fontHeight);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (value == Keycode.DpadDown) {
                    if (cursorPos <= Text.Length) {
                        isBlink = true;
                        if (IsMultiLine) {
                            if (dispRowList.Count > 1) {
                                // Y stops at the last row. The check below clamps cursorPos back
                                // to Text.Length.
                                if (dispCursorPos.Y < dispRowList.Count - 1) {                                    
                                    dispCursorPos.Y++;
                                    ConvertDispToOriginCursorPos();
                                    if (cursorPos > Text.Length) {
                                        dispCursorPos.Y--;
                                        cursorPos = Text.Length;
                                    }
                                    if (isStartRow || isEndRow) {
                                        cursorLoc = new Vector2(0, dispCursorPos.Y * fontHeight);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (value == Keycode.Enter) {
                    // Enter inserts nothing; it only raises PressEnter with null args.
                    OnPressEnter(null);
                }
                specialKey = (Keycode)0;
                SetTypeing();
            }
        }
        public string TypedText {
            get {
                return typedText;
            }
            set {
                // Each assignment is consumed at once: the text is inserted, typedText is cleared,
                // so the getter returns an empty string after every set.
                if (IsCapital) {
                    typedText = value.ToUpper();
                } else {
                    typedText = value;
                }
                // The limit is checked before inserting, and a multi-character string is cut to the
                // slots left. For example, with MaxChar 5 and 4 characters typed, inserting "ab"
                // inserts "a".
                if (Text.Length < MaxChar) {
                    typedText = typedText.Substring(0, Math.Min(typedText.Length, MaxChar - Text.Length));
                    if (cursorPos == Text.Length) {
                        Text += typedText;
                        cursorPos = Text.Length;
                    } else {
                        Text = Text.Insert(cursorPos, typedText);
                        // Mid-text inserts advance the cursor past the inserted string.
                        cursorPos += typedText.Length;
                    }
                }
                // Typing clears the row flags so SetTypeing rebuilds the display from cursorPos.
                isStartRow = false;
                isEndRow = false;
                typedText = string.Empty;
                SetTypeing();
            }
        }

        public Color FontColor { get; set; }
        public bool IsPassword { get; set; }
        public SpriteFont Font { get; set; }
        public bool HasShadow { get; set; }
        public string FontStr { get; set; }
        public bool IsCapital { get; set; }
        public int MaxChar { get; set; }
        public bool IsMultiLine { get; set; } // 멀티라인 사용여부
        public bool IsNumber { get; set; } // 숫자만 입력가능
        /// <summary>
        /// Code points kept by SetTypedText(string) besides printable ASCII 0x20–0x7E; every other
        /// character becomes a space.
        /// </summary>
        List<int> unicodeList = new List<int> { 0x00C1, 0x00C9, 0x00CD, 0x00D1, 0x00D3, 0x00DA, 0x00DC, 0x00BF,
                                                  0x00E1, 0x00E9, 0x00ED, 0x00F1, 0x00F3, 0x00FA, 0x00FC, 0x00A1 };
        public event EventHandler PressEnter;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler OnCursor;
        public event MouseEventHandler OffCursor;

        Keycode specialKey;
        string typedText = string.Empty;
        Dictionary<Keys, string[]> keyDic = new Dictionary<Keys, string[]>();
        Dictionary<Keys, string[]> keyDicSpanish = new Dictionary<Keys, string[]>();
        /// <summary>
        /// Text as shown, the same length as Text but all asterisks when IsPassword is set.
        /// </summary>
        string showText = string.Empty; // 전체문자열

        /// <summary>
        /// Index into Text from 0 to Text.Length; the cursor stands before the character at this
        /// index.
        /// </summary>
        int cursorPos;
        /// <summary>
        /// Frame counter for the blink; isBlink flips once every 33 Update calls while focused.
        /// </summary>
        int time;
        bool isBlink;
        bool isPressed;
        /// <summary>
        /// Rows of Text split on "\r\n" by AddMessage, drawn in read-only mode from txtStartRow up
        /// to but not including txtEndRow.
        /// </summary>
        string[] txtArr;
        public int MaxCntLines = 200;
        /// <summary>
        /// startTextPos and endTextPos bound the slice of showText visible in single-line mode;
        /// endTextPos is exclusive.
        /// </summary>
        int endTextPos;
        List<string> dispRowList = new List<string>();
        Point dispCursorPos;
        bool isEndRow;
        bool isStartRow;
        Vector2 subShowTextLength;
        Vector2 cursorLoc;
        /// <summary>
        /// How much taller the text is than the box, never below 0; the scroll methods divide by
        /// it.
        /// </summary>
        float height;
        float fontHeight;
        int txtStartRow;
        int txtEndRow;
        int prevTxtStartRow;
        Vector2 posStartText = new Vector2(2, 0);
        int startTextPos;
        int cntChar;
        /// <summary>
        /// Cursor position relative to startTextPos, i.e. its index inside subShowText.
        /// </summary>
        int modifiedCursorPos;
        string subShowText = string.Empty;
        string prevShowText = "";
        /// <summary>
        /// prevShowText and prevCursorPos hold the last state SetSubShowText laid out;
        /// SetTypedText() skips the layout when both are unchanged.
        /// </summary>
        int prevCursorPos;

        protected void OnOnCursor(MouseEventArgs e) {
            MouseEventHandler handler = OnCursor;
            if (handler != null) handler(this, e);
        }

        protected void OnOffCursor(MouseEventArgs e) {
            MouseEventHandler handler = OffCursor;
            if (handler != null) handler(this, e);
        }

        protected void OnMouseClick(MouseEventArgs e) {
            MouseEventHandler handler = MouseClick;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnPressEnter(EventArgs e) {
            var handler = PressEnter;
            if (handler != null)
                handler(this, e);
        }
        
        readonly Dictionary<string, Texture2D> dicImage;
        readonly Dictionary<string, SpriteFont> dicFont;
        
        /// <summary>
        /// MaxChar defaults to 5 and the font key to "arial10", which LoadContent looks up. The
        /// hover handlers share Game1.TextCursor: a box claims it with its hash code only when it
        /// is 0 and releases it only if it holds it.
        /// </summary>
        public TextBox(Dictionary<string, Texture2D> dicImage, Dictionary<string, SpriteFont> dicFont) {
            Text = string.Empty;
            this.dicImage = dicImage;
            this.dicFont = dicFont;
            IsFront = true;
            FontColor = Color.Black;
            BackColor = Color.White;
            FontSize = 1.0f;
            FontStr = "arial10";
            MaxChar = 5;
            IsFocus = false;
            MouseClick += TextBox_MouseClick;
            OnCursor += (s, e) => {
                if (Game1.TextCursor == 0) {
                    Game1.TextCursor = GetHashCode();
                }
            };
            OffCursor += (s, e) => {
                if (Game1.TextCursor == GetHashCode()) {
                    Game1.TextCursor = 0;
                }
            };
        }

        public TextBox(Dictionary<string, Texture2D> dicImage, 
                        Dictionary<string, SpriteFont> dicFont, 
                        string fontStr)  : this (dicImage, dicFont) {
            FontStr = fontStr;

        }

        /// <summary>
        /// A click focuses the box, moves the cursor to the end, refreshes the display and passes
        /// the current Text to any OpenInputDialog listener.
        /// </summary>
        public void TextBox_MouseClick(object sender, MouseEventArgs e) {
            IsFocus = true;
            cursorPos = Text.Length;
            SetTypeing();
            if (OpenInputDialog != null) {
                OpenInputDialog(this, new StateEventArgs(Text));
            }
        }

        /// <summary>
        /// The dictionaries must hold "unit" and the FontStr key, so FontStr has to be set before
        /// this runs. fontHeight, the height of "a" minus one, is the row pitch used for layout,
        /// cursor and scrolling, and Size is set to 50×20 after the children load.
        /// </summary>
        public override void LoadContent() {
            base.LoadContent();
            Image = dicImage["unit"];
            Font = dicFont[FontStr];
            fontHeight = Font.MeasureString("a").Y -1;
            foreach (var item in Controls) {
                item.LoadContent();
            }
            Size = new Vector2(50, 20);
        }

        /// <summary>
        /// A click is press then release while over Rect: a press sets isPressed, a later release
        /// still inside raises MouseClick. Leaving the rect clears isPressed, so dragging out
        /// cancels the click.
        /// </summary>
        public override void Update(Rectangle mouseRect, GameTime gameTime) {
            if (IsEnabled && !IsReadOnly) {
                if (IsFront) {
                    if (Rect.Intersects(mouseRect)) {
                        if (Microsoft.Xna.Framework.Input.Mouse.GetState().LeftButton == ButtonState.Pressed || InputTouch.GetTouchPressed()) {
                            if (isPressed == false) isPressed = true;
                        } else {
                            // OnCursor is raised on every frame the pointer hovers without
                            // pressing.
                            OnOnCursor(null);
                            if (isPressed) {
                                isPressed = false;
                                OnMouseClick(null);
                            }
                        }
                    }
                    if (!Rect.Intersects(mouseRect)) {
                        isPressed = false;
                        OnOffCursor(null);                        
                    }
                    if (IsFocus) {
                        time++;
                        if (time > 32) {
                            time = 0;
                            isBlink = isBlink ? false : true;
                        }
                    }
                }
                else {
                    isPressed = false;
                    OnOffCursor(null);
                }
            }
        }
        
        /// <summary>
        /// While a row flag is set or the cursor hasn't moved, the display is rebuilt only if the
        /// length changed; this keeps a flagged cursorLoc from being overwritten. Any other cursor
        /// move always rebuilds it.
        /// </summary>
        private void SetTypeing() {
            if (isStartRow || isEndRow || prevCursorPos == cursorPos) {
                if (showText.Length != Text.Length) {
                    showText = "";
                    if (IsPassword) {
                        for (int i = 0; i < Text.Length; i++) {
                            showText += "*";
                        }
                    } else {
                        showText = Text;
                    }
                    SetTypedText();
                }
            }
            else {
                showText = "";
                if (IsPassword) {
                    for (int i = 0; i < Text.Length; i++) {
                        showText += "*";
                    }
                } else {
                    showText = Text;
                }

                SetTypedText();
            }
        }
        
        // 입력한 메시지의 길이가 박스의 넓이보다 큰지 체크
        private int CountChar(string pMsg) {
            // Counts how many characters from startTextPos fit in OriginSize.X by measuring a
            // growing prefix; a 100-pixel box with 10-pixel glyphs gives 10. Exceptions are
            // swallowed and the count so far is returned.
            string txt = "";
            cntChar = 0;
            try {

                // 저장된 메시지의 시작위치부터 한문자씩 체크하여 입력된 문자열 구함
                // 입력된 문자열의 길이가 박스의 넓이보다 크면 반복문 중지
                for (int i = startTextPos; i < pMsg.Length; i++) {
                    txt += pMsg[i];

                    if (Font.MeasureString(txt).X > OriginSize.X)
                        break;
                    cntChar++;
                }
            } catch (Exception) {
            }

            return cntChar;
        }

        // text 지움
        public void TextClear() {
            // AddMessage("") also resets txtArr and the scroll rows; the single-line slice and the
            // wrapped rows are cleared by hand after it.
            Text = string.Empty;
            AddMessage(Text);

            cursorPos = 0;
            startTextPos = 0;
            subShowText = string.Empty;
            dispRowList = new List<string>();
        }

        // text 초기화
        public void IniText() {
            Text = string.Empty;
            AddMessage(Text);
            // With Text empty this normally gives 0 after the clamp; a full garbage collection
            // follows.
            height = Font.MeasureString(Text).Y - OriginSize.Y;
            if (height < 0) {
                height = 0;
            }
            GC.Collect();
        }
        
        // 메시지 추가
        public void AddMessage(string msg) {
            try {
                // Once more than MaxCntLines rows pile up the log is wiped and msg goes into empty
                // Text. txtEndRow is zeroed first so the AddMessage("") inside IniText doesn't
                // loop back here.
                if (txtEndRow > MaxCntLines) {
                    txtEndRow = 0;
                    IniText();
                }

                if (Font.MeasureString(msg).X > OriginSize.X) {
                    string txt = string.Empty;
                    for (int i = 0; i < msg.Length; i++) {
                        txt += msg[i];
                        if (Font.MeasureString(txt).X > OriginSize.X) {
                            // A line break is inserted before the character that overflowed. txt
                            // takes the same breaks, and MeasureString gives the width of its
                            // widest row, so each row is measured on its own. i is advanced by 2
                            // to step over the inserted "\r\n".
                            txt = txt.Insert(i - 1, "\r\n");
                            msg = msg.Insert(i - 1, "\r\n");
                            i += 2;
                        }
                    }
                }
                // Messages are joined with no separator of their own; a new row starts only where
                // a "\r\n" was inserted or supplied.
                Text += msg;
                height = Font.MeasureString(Text).Y - OriginSize.Y;
                if (height < 0) {
                    height = 0;
                }
                // Splitting keeps empty entries, so a trailing "\r\n" adds an empty last row;
                // MoveToLastLine then scrolls to the bottom.
                string[] stringSeparators = new string[] { "\r\n" };
                txtArr = Text.Split(stringSeparators, StringSplitOptions.None);
                MoveToLastLine();
            } catch (Exception) {
            }
        }
        
        // 조합된 문자 추가
        private void SetTypedText() {
            // Private refresh used by SetTypeing; it differs from the public overload below, which
            // replaces the whole text.
            ModifyCursorPos();
            if (prevShowText != showText || prevCursorPos != cursorPos) {
                SetSubShowText(showText);
            }
        }

        /// <summary>
        /// Newlines are dropped and disallowed characters become spaces. Text is set directly, so
        /// MaxChar isn't applied. The cursor moves to the end and the text is copied into each box
        /// in ChainedList.
        /// </summary>
        public void SetTypedText(string pMsg, List<TextBox> senderList = null) {
            pMsg = pMsg.Replace("\n", "");
            foreach (var item in pMsg) {
                if (item < 0x20 || (item > 0x7E && !unicodeList.Contains(item))) {
                    pMsg = pMsg.Replace(item, ' ');
                }
            }
            TextClear();
            Text = pMsg;

            cursorPos = Text.Length;
            ModifyCursorPos();
            SetSubShowText(pMsg);
            // The shared senderList collects boxes that have already propagated; a box listed
            // there is skipped, so two boxes chained to each other stop after one copy.
            ChainedList.ForEach(t => {
                if (senderList == null) senderList = new List<TextBox>();
                if (t != this && !senderList.Contains<Control>(t)) {
                    senderList.Add(this);
                    (t as TextBox).SetTypedText(pMsg, senderList);
                }
            });
        }

        private void SetSubShowText(string pMsg) {
            // The window starts at the cursor if the cursor is left of it, then slides right one
            // character at a time until the cursor fits. With 5 characters fitting, length 8,
            // cursor 8 and start 0, the start ends at 3 and the end at 8.
            if (cursorPos <= startTextPos) startTextPos = cursorPos;
            endTextPos = startTextPos + CountChar(pMsg);
            
            if (cursorPos > endTextPos) {
                while (cursorPos > endTextPos) {
                    startTextPos++;
                    endTextPos = startTextPos + CountChar(pMsg);
                }
            }

            prevCursorPos = cursorPos;
            prevShowText = pMsg;
            // Single-line mode copies the window out of pMsg, or asterisks when IsPassword is set;
            // multi-line mode wraps the whole string into dispRowList.
            if (!IsMultiLine) {
                subShowText = string.Empty;
                try {
                    for (int i = startTextPos; i < endTextPos; i++) {
                        subShowText += IsPassword ? '*' : pMsg[i];
                    }
                } catch (Exception) { }

            } else {
                SetDisplay(pMsg);
            }

            if (!IsMultiLine) {
                // At the window's end the whole slice is measured into subShowTextLength;
                // otherwise the prefix before the cursor is measured into cursorLoc. Draw reads
                // the value that matches.
                if (modifiedCursorPos == subShowText.Length) {
                    subShowTextLength = Font.MeasureString(subShowText);
                } else if (modifiedCursorPos < subShowText.Length && modifiedCursorPos >= 0) {
                    cursorLoc = Font.MeasureString(subShowText.Remove(modifiedCursorPos));
                }
            } else {
                ConvertOriginToDispCursorPos();
                // Multi-line x is the width up to and including the character at dispCursorPos, or
                // 0 when there is no text or the cursor is at 0; y is row times fontHeight.
                cursorLoc = new Vector2(string.IsNullOrEmpty(Text) || cursorPos == 0 ? 0: GetLengthOfXVector(dispCursorPos), dispCursorPos.Y * fontHeight);
            }
        }

        /// <summary>
        /// Greedy wrap: when adding a character makes the row wider than the box, a new row starts
        /// and i-- measures that character again there. The list begins with one empty row, so
        /// empty text gives one row.
        /// </summary>
        private void SetDisplay(string msg) {
            dispRowList = new List<string> { "" };
            string txt = string.Empty;
            for (int i = 0; i < msg.Length; i++) {
                txt += msg[i];
                if (Font.MeasureString(txt).X > OriginSize.X - 0) {
                    dispRowList.Add("");
                    txt = string.Empty;
                    i--;
                } else {
                    dispRowList[dispRowList.Count - 1] = txt;
                }
            }
        }

        /// <summary>
        /// Measures the row's characters 0 through X inclusive, giving the x just after that
        /// character.
        /// </summary>
        private float GetLengthOfXVector(Point pPos) {
            string txt = string.Empty;
            for (int i = 0; i < pPos.X + 1; i++) {
                txt += dispRowList[pPos.Y][i];
            }
            return Font.MeasureString(txt).X;
        }

        /// <summary>
        /// Sums the lengths of the rows above, then adds X + 1 capped at the current row's length.
        /// Rows "abcd","ef" at (3,1) give 4 + min(2, 4) = 6.
        /// </summary>
        private void ConvertDispToOriginCursorPos() {
            int pos = 0;
            for (int i = 0; i < dispCursorPos.Y; i++) {
                pos += dispRowList[i].Length;
            }

            if (dispCursorPos.Y < dispRowList.Count) {
                pos += dispRowList[dispCursorPos.Y].Length < dispCursorPos.X + 1 ? dispRowList[dispCursorPos.Y].Length : dispCursorPos.X + 1;
            }

            cursorPos = pos;
        }

        /// <summary>
        /// Walks the rows counting characters to find the row and column of character cursorPos -
        /// 1. If cursorPos exceeds the total, dispCursorPos is left as it was.
        /// </summary>
        private void ConvertOriginToDispCursorPos() {
            int cnt = 0;
            if (cursorPos > 0) {
                for (int i = 0; i < dispRowList.Count; i++) {
                    for (int j = 0; j < dispRowList[i].Length; j++) {
                        cnt++;
                        if (cnt == cursorPos) {
                            dispCursorPos = new Point(j, i);
                        }
                    }
                }
            } else {
                dispCursorPos = new Point(0, 0);
            }
            
        }

        private void ModifyCursorPos() {
            modifiedCursorPos = cursorPos - startTextPos;
        }

        /// <summary>
        /// When the text is taller than the box the start row shows the last rows: 10 rows in a box
        /// 3 font heights tall gives 10 - 1 - 3 = 6. A parent Panel's scroll bar is turned on and
        /// its thumb placed; otherwise the bar is turned off.
        /// </summary>
        private void MoveToLastLine() {
            txtEndRow = txtArr.Length;
            if (Font.MeasureString(Text).Y > OriginSize.Y) {
                txtStartRow = txtEndRow - 1 - Convert.ToInt32(OriginSize.Y / fontHeight);
                if (txtStartRow < 0) txtStartRow = 0;
                if (Parent is Panel) {
                    if (!(Parent as Panel).HasScrollBar) {
                        (Parent as Panel).HasScrollBar = true;
                    }

                    (Parent as Panel).SetThumbLoc();
                }
            } else {
                txtStartRow = 0;
                if (Parent is Panel && (Parent as Panel).HasScrollBar) {
                    (Parent as Panel).HasScrollBar = false;
                }
            }
        }

        public void SetTxtScrollPos(decimal scrollRatio) {
            try {
                // Maps the scroll ratio over the overflow height to a first row, rounded up:
                // height 60, ratio 0.5 and fontHeight 15 give row 2. Exceptions are swallowed.
                txtStartRow = Convert.ToInt32(Math.Ceiling((height * (float)scrollRatio) / fontHeight));

                txtEndRow = txtStartRow + Convert.ToInt32(OriginSize.Y / fontHeight);
                // Scrolling past the last row snaps back to the bottom view.
                if (txtEndRow > txtArr.Length - 1) {
                    MoveToLastLine();
                }
            } catch (Exception) {

            }
        }

        /// <summary>
        /// Scrolls by upDown rows. Going past the bottom snaps to the last rows and going above the
        /// top restores the previous start. thumbDiff is the box height times fontHeight divided by
        /// the overflow height.
        /// </summary>
        public void SetTxtScrollPos(int upDown, out int thumbDiff) {
            prevTxtStartRow = txtStartRow;
            txtStartRow += upDown;
            txtEndRow = txtStartRow + Convert.ToInt32(OriginSize.Y / fontHeight);

            if (txtEndRow > txtArr.Length - 1) {
                MoveToLastLine();
            } else if (txtStartRow < 0) {
                txtStartRow = prevTxtStartRow;
                txtEndRow = txtStartRow + Convert.ToInt32(OriginSize.Y / fontHeight);
            }
            thumbDiff = Convert.ToInt32(OriginSize.Y * fontHeight / height);
        }
        
        /// <summary>
        /// Layer depths 0.08, 0.082 and 0.083 above the control's base depth rank the white fill,
        /// the 1-unit black borders and cursor, and the text. The border sprites sit on the top,
        /// left, bottom and right edges.
        /// </summary>
        public override void Draw(SpriteBatch sp) {
            if (IsEnabled) {
                if (!IsNoRound) {
                    sp.Draw(Image, Pos, null, BackColor, 0, Center, new Vector2((Size.X + 2 * Scale3.X), (Size.Y + 2 * Scale3.Y)), SpriteEffects.None, (Level / 1000f) + Priorty + 0.08f);
                    sp.Draw(Image, Pos, null, Color.Black, 0, Center, new Vector2((Size.X + 2 * Scale3.X), (1 * Scale3.Y)), SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                    sp.Draw(Image, Pos, null, Color.Black, 0, Center, new Vector2((1 * Scale3.X), (Size.Y + 2 * Scale3.Y)), SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                    sp.Draw(Image, new Vector2(Pos.X, Pos.Y + Size.Y + 2), null, Color.Black, 0, Center, new Vector2((Size.X + 2 * Scale3.X), (1 * Scale3.Y)), SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                    sp.Draw(Image, new Vector2(Pos.X + Size.X + 2, Pos.Y), null, Color.Black, 0, Center, new Vector2((1 * Scale3.X), (Size.Y + 2 + 1 * Scale3.Y)), SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                }
                if (IsReadOnly == false) {
                    if (IsFocus) {
                        if (isBlink) {
                            if (!IsMultiLine) {
                                try {
                                    // The cursor is 2 wide and fontHeight tall, placed at the
                                    // matching x from SetSubShowText and scaled by FontSize and
                                    // Scale3; a cursor outside the window isn't drawn.
                                    if (modifiedCursorPos == subShowText.Length) {
                                        sp.Draw(Image, Pos + ((posStartText + new Vector2(subShowTextLength.X, 2)) * FontSize * Scale3), null, Color.Black, 0, Center, new Vector2(2, (fontHeight)) * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                                    } else if (modifiedCursorPos < subShowText.Length && modifiedCursorPos >= 0) {
                                        sp.Draw(Image, Pos + ((posStartText + new Vector2(cursorLoc.X, 2)) * FontSize * Scale3), null, Color.Black, 0, Center, new Vector2(2, (fontHeight)) * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                                    }
                                } catch (Exception) {
                                }
                            } else {
                                // In multi-line mode only the cursor's x is scaled by FontSize; y
                                // is the row offset plus 2.
                                sp.Draw(Image, Pos + ((posStartText + new Vector2(cursorLoc.X * FontSize, cursorLoc.Y + 2)) * Scale3), null, Color.Black, 0, Center, new Vector2(2, (fontHeight)) * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                            }

                        }
                    }
                    if (!IsMultiLine) {
                        sp.DrawString(Font, subShowText, Pos + ((new Vector2(0, 2) + posStartText) * Scale3), FontColor, 0,
                                   Center, FontSize * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.083f);
                    }
                    else {
                        // Each wrapped row is drawn fontHeight below the previous one, all of
                        // them, with no vertical scrolling in edit mode.
                        for (int i = 0; i < dispRowList.Count; i++) {
                            sp.DrawString(Font, dispRowList[i], Pos + ((new Vector2(0, 2 + i * fontHeight) + posStartText) * Scale3), FontColor, 0,
                                    Center, FontSize * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.083f);
                        }                        
                    }
                }
                else {
                    try {
                        int j = 0;
                        // txtEndRow is 0 until AddMessage has run, so Text is drawn whole;
                        // otherwise only the visible txtArr rows are drawn, stacked by fontHeight.
                        if (txtEndRow == 0) {
                            sp.DrawString(Font, Text, Pos, FontColor, 0, Center, FontSize * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.083f);
                            if (HasShadow) {
                                // The shadow is a half-transparent dark copy offset by ceil(3 ×
                                // FontSize) on both axes, at a lower depth than the text.
                                sp.DrawString(Font, Text, Pos + new Vector2((float)Math.Ceiling(3 * FontSize), (float)Math.Ceiling(3 * FontSize)), new Color(0.1f, 0.1f, 0.1f, 0.5f), 0, Center, FontSize * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                            }
                        }
                        else {
                            for (int i = txtStartRow; i < txtEndRow; i++) {
                                sp.DrawString(Font, txtArr[i], new Vector2(Pos.X, Pos.Y + j * fontHeight * Scale3.Y), FontColor, 0, Center, FontSize * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.083f);
                                if (HasShadow) {
                                    sp.DrawString(Font, txtArr[i], new Vector2(Pos.X, Pos.Y + j * fontHeight * Scale3.Y) + new Vector2((float)Math.Ceiling(3 * FontSize), (float)Math.Ceiling(3 * FontSize)), new Color(0.1f, 0.1f, 0.1f, 0.5f), 0, Center, FontSize * Scale3, SpriteEffects.None, (Level / 1000f) + Priorty + 0.082f);
                                }
                                j++;
                            }
                        }
                    }
                    catch (Exception) {
                    }
                }
            }
        }
    }
}
