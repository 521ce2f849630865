/*
 * The xterm layer on top of the VT100 escape sequences: the alternate screen (?47, ?1047, ?1049),
 * which is what the rest of the program calls application mode; 256 and true colours in SGR 38/48;
 * mouse reporting (?1000, ?1002, ?1003 with the ?1006 encoding); focus reporting (?1004); and the
 * bytes that the cursor, editing and function keys send, following application cursor mode.
 */
using System;
using System.Text;

namespace Selvotia.TerminalEmulator {
    public class XTerm : EscapeSequenceTerminal {
        /// <summary>
        /// Each mode says which mouse events are reported. Normal sends only presses, releases and
        /// wheel turns. Drag also sends motion while a button is held. Any sends every motion.
        /// </summary>
        private enum MouseTrackingMode {
            None,
            Normal, //1000: press and release
            Drag,   //1002: also motion while a button is down
            Any,    //1003: all motion
        }

        /// <summary>
        /// Setting ?1000, ?1002 or ?1003 replaces the current mode. Resetting any of them turns
        /// tracking off, whichever mode was on.
        /// </summary>
        private MouseTrackingMode _mouseTracking;
        /// <summary>
        /// When true, reports use the SGR text form (ESC [ &lt; code ; x ; y M or m). When false,
        /// they use the X10 byte form.
        /// </summary>
        private bool _mouseSGREncoding;
        private MouseButtons _pressedButton; //移動イベントはボタンを持たないので押下中のボタンを覚えておく
        private bool _focusReporting;

        public XTerm(TerminalInitializeInfo info)
            : base(info) {
        }

        /// <summary>
        /// Only the alternate screen, mouse and focus modes are handled here. Every other private
        /// mode goes to the base terminal.
        /// </summary>
        protected override void SetPrivateMode(int mode, bool set) {
            switch (mode) {
                case 47:
                case 1047:
                    if (set)
                        EnterAlternateScreen();
                    else
                        ExitAlternateScreen();
                    break;
                // The cursor is saved before the switch and restored after leaving. The restore
                // therefore takes place once the main screen is back.
                case 1049:
                    if (set) {
                        SaveCursor();
                        EnterAlternateScreen();
                    }
                    else {
                        ExitAlternateScreen();
                        RestoreCursor();
                    }
                    break;
                case 1000:
                    _mouseTracking = set ? MouseTrackingMode.Normal : MouseTrackingMode.None;
                    break;
                case 1002:
                    _mouseTracking = set ? MouseTrackingMode.Drag : MouseTrackingMode.None;
                    break;
                case 1003:
                    _mouseTracking = set ? MouseTrackingMode.Any : MouseTrackingMode.None;
                    break;
                case 1006:
                    _mouseSGREncoding = set;
                    break;
                case 1004:
                    _focusReporting = set;
                    break;
                default:
                    base.SetPrivateMode(mode, set);
                    break;
            }
        }

        /// <summary>
        /// The base reset runs first, then mouse and focus reporting are turned off. After a full
        /// reset the terminal sends no mouse or focus reports until the application asks again.
        /// </summary>
        protected override void FullReset() {
            base.FullReset();
            _mouseTracking = MouseTrackingMode.None;
            _mouseSGREncoding = false;
            _focusReporting = false;
        }

        /// <summary>
        /// args[i] is 38 for the text colour; any other value sets the back colour. For example,
        /// "38;5;196" reads index 196 and returns the position of 196. "48;2;10;20;30" sets the
        /// back colour to RGB 10,20,30 and returns the position of 30.
        /// </summary>
        protected override int ProcessExtendedColor(int[] args, int i) {
            bool text = args[i] == 38;
            Color c;
            // Masking with 0xFF keeps the index within 0 to 255.
            if (Arg(args, i + 1, 0) == 5 && i + 2 < args.Length) {
                c = GetIndexedColor(Arg(args, i + 2, 0) & 0xFF);
                i += 2;
            }
            else if (Arg(args, i + 1, 0) == 2 && i + 4 < args.Length) {
                c = Color.FromIntRGB(Arg(args, i + 2, 0), Arg(args, i + 3, 0), Arg(args, i + 4, 0));
                i += 4;
            }
            else
                return args.Length - 1;

            if (text)
                _attributes.SetText(ColorType.Custom, c);
            else
                _attributes.SetBack(ColorType.Custom, c);
            return i;
        }

        /// <summary>
        /// Indexes 16 to 255 of the 256-colour palette: a 6x6x6 cube, then 24 greys.
        /// </summary>
        protected override Color GetIndexedColor(int index) {
            // Indexes 0 to 15 use the base terminal's 16-colour palette.
            if (index < 16)
                return base.GetIndexedColor(index);
            // The grey ramp steps by 10: index 232 gives 8 and index 255 gives 238.
            if (index >= 232) {
                int g = 8 + (index - 232) * 10;
                return Color.FromIntRGB(g, g, g);
            }
            // After subtracting 16, the index splits into base-6 digits for red, green and blue.
            // For example, 196 becomes 180, with digits 5, 0, 0, which gives pure red (255, 0, 0).
            index -= 16;
            return Color.FromIntRGB(CubeLevel(index / 36), CubeLevel(index / 6 % 6), CubeLevel(index % 6));
        }

        /// <summary>
        /// Each cube step maps to a level: 0 to 0, 1 to 95, 2 to 135, and so on up to 5 to 255.
        /// </summary>
        private static int CubeLevel(int n) {
            return n == 0 ? 0 : 55 + n * 40;
        }

        //Focusが変わったことを通知
        public void SendFocusEvent(bool focused) {
            if (_focusReporting)
                TransmitReply(focused ? "\u001b[I" : "\u001b[O");
        }

        /// <summary>
        /// Reports a mouse event at the 0-based cell (row, col) when the application asked for
        /// it, and does nothing otherwise.
        /// </summary>
        public void ProcessMouse(TerminalMouseAction action, MouseButtons button, ModifierKeys modifiers, int row, int col) {
            if (_mouseTracking == MouseTrackingMode.None)
                return;

            int code;
            bool release = false;
            switch (action) {
                case TerminalMouseAction.ButtonDown:
                    // Motion events carry no button, so the pressed button is kept for later
                    // motion reports.
                    _pressedButton = button;
                    code = ButtonCode(button);
                    break;
                case TerminalMouseAction.ButtonUp:
                    // The X10 form cannot say which button was released and sends 3. The SGR form
                    // keeps the button and marks the release with a final 'm'.
                    code = _mouseSGREncoding ? ButtonCode(button) : 3;
                    release = true;
                    _pressedButton = MouseButtons.None;
                    break;
                case TerminalMouseAction.MouseMove:
                    // Normal mode never reports motion. Drag mode reports it only while a button
                    // is down, and Any mode reports all motion.
                    if (_mouseTracking == MouseTrackingMode.Normal || (_mouseTracking == MouseTrackingMode.Drag && _pressedButton == MouseButtons.None))
                        return;
                    // Motion adds 32 to the button code. Motion with no button held sends 3 + 32 =
                    // 35.
                    code = (_pressedButton == MouseButtons.None ? 3 : ButtonCode(_pressedButton)) + 32;
                    break;
                case TerminalMouseAction.WheelUp:
                    code = 64;
                    break;
                default: //WheelDown
                    code = 65;
                    break;
            }
            // Shift adds 4, Alt adds 8 and Control adds 16. For example, a right-button press with
            // Control gives 2 + 16 = 18.
            if ((modifiers & ModifierKeys.Shift) != ModifierKeys.None)
                code += 4;
            if ((modifiers & ModifierKeys.Alt) != ModifierKeys.None)
                code += 8;
            if ((modifiers & ModifierKeys.Control) != ModifierKeys.None)
                code += 16;

            // The cell is clamped to the screen and made 1-based. Column -1 becomes 1, and any
            // column past the width becomes the width.
            int x = Math.Max(0, Math.Min(col, TerminalWidth - 1)) + 1;
            int y = Math.Max(0, Math.Min(row, TerminalHeight - 1)) + 1;
            // For example, a left press at row 4, column 9 is sent as ESC [ < 0 ; 10 ; 5 M.
            if (_mouseSGREncoding)
                TransmitReply(String.Format("\u001b[<{0};{1};{2}{3}", code, x, y, release ? 'm' : 'M'));
            else //X10形式は223桁まで
                TransmitReply(new byte[] { 0x1b, (byte)'[', (byte)'M', (byte)(32 + code), (byte)(32 + Math.Min(x, 223)), (byte)(32 + Math.Min(y, 223)) });
        }

        /// <summary>
        /// Middle gives 1 and Right gives 2. Every other button, the left one included, gives 0.
        /// </summary>
        private static int ButtonCode(MouseButtons button) {
            return button == MouseButtons.Middle ? 1 : button == MouseButtons.Right ? 2 : 0;
        }

        /// <summary>
        /// xterm's bytes for a key that has no character. Unknown keys give an empty array.
        /// </summary>
        public override byte[] SequenceKeyData(ModifierKeys modifier, Key body) {
            // The modifier parameter is 1 plus 1 for Shift, 2 for Alt and 4 for Control;
            // Control+Shift gives 6. A value above 1 means at least one modifier is held.
            int m = 1;
            if ((modifier & ModifierKeys.Shift) != ModifierKeys.None)
                m += 1;
            if ((modifier & ModifierKeys.Alt) != ModifierKeys.None)
                m += 2;
            if ((modifier & ModifierKeys.Control) != ModifierKeys.None)
                m += 4;

            string s;
            switch (body) {
                case Key.Up: s = CursorKey('A', m); break;
                case Key.Down: s = CursorKey('B', m); break;
                case Key.Right: s = CursorKey('C', m); break;
                case Key.Left: s = CursorKey('D', m); break;
                case Key.Home: s = CursorKey('H', m); break;
                case Key.End: s = CursorKey('F', m); break;
                case Key.Insert: s = TildeKey(2, m); break;
                case Key.Back: //forward delete key of the Mac keyboard
                case Key.Delete: s = TildeKey(3, m); break;
                case Key.PageUp: s = TildeKey(5, m); break;
                case Key.PageDown: s = TildeKey(6, m); break;
                case Key.F1: s = FunctionKey('P', m); break;
                case Key.F2: s = FunctionKey('Q', m); break;
                case Key.F3: s = FunctionKey('R', m); break;
                case Key.F4: s = FunctionKey('S', m); break;
                case Key.F5: s = TildeKey(15, m); break;
                case Key.F6: s = TildeKey(17, m); break;
                case Key.F7: s = TildeKey(18, m); break;
                case Key.F8: s = TildeKey(19, m); break;
                case Key.F9: s = TildeKey(20, m); break;
                case Key.F10: s = TildeKey(21, m); break;
                case Key.F11: s = TildeKey(23, m); break;
                case Key.F12: s = TildeKey(24, m); break;
                // An unknown key gets an empty string, which encodes to an empty array.
                default: s = ""; break;
            }
            return Encoding.ASCII.GetBytes(s);
        }

        /// <summary>
        /// A modified key always uses the CSI 1;m form, so Control+Up sends ESC [ 1 ; 5 A. An
        /// unmodified key sends ESC O A in application cursor mode and ESC [ A otherwise.
        /// </summary>
        private string CursorKey(char final, int m) {
            if (m > 1)
                return "\u001b[1;" + m + final;
            return (_applicationCursorKeys ? "\u001bO" : "\u001b[") + final;
        }

        /// <summary>
        /// F1 to F4 send ESC O and the final letter when unmodified. With Shift they send, for
        /// example, ESC [ 1 ; 2 P.
        /// </summary>
        private static string FunctionKey(char final, int m) {
            return m > 1 ? "\u001b[1;" + m + final : "\u001bO" + final;
        }

        /// <summary>
        /// Shift+F5 sends ESC [ 15 ; 2 ~, and F5 alone sends ESC [ 15 ~.
        /// </summary>
        private static string TildeKey(int n, int m) {
            return m > 1 ? "\u001b[" + n + ";" + m + "~" : "\u001b[" + n + "~";
        }
    }
}
