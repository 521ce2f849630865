/*
 * The escape-sequence layer between AbstractTerminal and XTerm. It splits the decoded characters
 * into ESC, CSI, OSC and string (DCS, SOS, PM, APC) sequences, and carries out the VT100 part:
 * cursor movement and addressing, erasing, inserting and deleting lines and characters, scroll
 * regions, tab stops, character sets, SGR attributes and the DA and DSR replies. OSC and the
 * other string sequences are read to their end and dropped, since nothing shows a title. Control
 * characters inside a CSI sequence are carried out at once, as a VT100 does. Of the private modes
 * (DECSET/DECRST) only the VT100 ones are here; the xterm ones and the extended colours are left
 * to XTerm.
 */
using System;
using System.Text;

namespace Selvotia.TerminalEmulator {
    /// <summary>
    /// Derived classes can extend the parser by overriding ProcessEscape, ProcessCsi,
    /// SetPrivateMode, ProcessSGR and ProcessExtendedColor, and can fall back to these base
    /// versions for codes they do not handle themselves.
    /// </summary>
    public abstract class EscapeSequenceTerminal : AbstractTerminal {
        private enum SequenceState {
            Normal,
            Escape,
            Csi,
            String,
        }

        /// <summary>
        /// Longer sequences than this are broken ones and are dropped.
        /// </summary>
        private const int MAX_SEQUENCE_LENGTH = 1024;

        /// <summary>
        /// _sequence holds what came after ESC or after CSI up to the final character:
        /// intermediates for ESC, and marker, parameters and intermediates for CSI. It is emptied
        /// whenever a new ESC starts.
        /// </summary>
        private SequenceState _state;
        private StringBuilder _sequence;
        private char _lastPrinted; //REPで繰り返す文字

        protected EscapeSequenceTerminal(TerminalInitializeInfo info)
            : base(info) {
            _sequence = new StringBuilder();
        }

        /// <summary>
        /// Stays true from the ESC to the final character or an abort, including all the time a
        /// string sequence is being skipped.
        /// </summary>
        protected override bool IsEscaping {
            get { return _state != SequenceState.Normal; }
        }

        protected override void ResetParser() {
            _state = SequenceState.Normal;
            _sequence.Length = 0;
        }

        /// <summary>
        /// Every printed character is recorded, those printed by REP included, so that REP always
        /// repeats the most recent one.
        /// </summary>
        protected override void PutChar(char ch) {
            _lastPrinted = ch;
            base.PutChar(ch);
        }

        /// <summary>
        /// In Normal state the character can only be the ESC that opens a sequence, so its value is
        /// not checked.
        /// </summary>
        protected override void ProcessEscapeChar(char ch) {
            switch (_state) {
                case SequenceState.Normal: //ESC
                    _state = SequenceState.Escape;
                    _sequence.Length = 0;
                    break;
                case SequenceState.Escape:
                    // Control characters do not become part of an ESC sequence; they are carried
                    // out, or they restart or abort it.
                    if (ch < 0x20 || ch == 0x7f)
                        ProcessControlInSequence(ch);
                    else if (_sequence.Length == 0 && ch == '[')
                        _state = SequenceState.Csi;
                    else if (_sequence.Length == 0 && (ch == ']' || ch == 'P' || ch == 'X' || ch == '^' || ch == '_'))
                        _state = SequenceState.String;
                    else if (ch <= 0x2f) //intermediate
                        _sequence.Append(ch);
                    else {
                        // The state goes back to Normal before the handler runs, so whatever state
                        // the handler sets is not overwritten afterwards.
                        _state = SequenceState.Normal;
                        ProcessEscape(_sequence.ToString(), ch);
                    }
                    break;
                // Parameter digits, ';', ':', the private marker and intermediates all collect in
                // _sequence; ProcessCsi splits them apart later.
                case SequenceState.Csi:
                    if (ch < 0x20 || ch == 0x7f)
                        ProcessControlInSequence(ch);
                    else if (ch >= 0x40 && ch <= 0x7e) {
                        _state = SequenceState.Normal;
                        ProcessCsi(_sequence.ToString(), ch);
                    }
                    else
                        AppendToSequence(ch);
                    break;
                // ESC only moves to the Escape state here; when '\' follows, ProcessEscape takes
                // it as ST and the string ends there.
                default: //OSC and the strings are dropped up to BEL or ST (ESC \)
                    if (ch == 0x1b)
                        ProcessControlInSequence(ch);
                    else if (ch == 0x07 || ch == 0x18 || ch == 0x1a)
                        _state = SequenceState.Normal;
                    break;
            }
        }

        /// <summary>
        /// A control character other than ESC, CAN or SUB, such as CR or BS, is carried out at
        /// once, and the sequence goes on after it.
        /// </summary>
        private void ProcessControlInSequence(char ch) {
            if (ch == 0x1b) { //a new sequence starts
                _state = SequenceState.Escape;
                _sequence.Length = 0;
            }
            else if (ch == 0x18 || ch == 0x1a) //CAN, SUB abort the sequence
                _state = SequenceState.Normal;
            else
                ProcessControlChar(ch);
        }

        /// <summary>
        /// When the limit is reached, the sequence is dropped without being carried out and parsing
        /// returns to Normal.
        /// </summary>
        private void AppendToSequence(char ch) {
            if (_sequence.Length < MAX_SEQUENCE_LENGTH)
                _sequence.Append(ch);
            else
                _state = SequenceState.Normal;
        }

        /// <summary>
        /// Only sequences with no intermediate or a single '(' or ')' are carried out; any other
        /// ESC sequence is ignored.
        /// </summary>
        protected virtual void ProcessEscape(string intermediate, char final) {
            if (intermediate.Length == 0) {
                switch (final) {
                    case '7': SaveCursor(); break;
                    case '8': RestoreCursor(); break;
                    case 'D': LineFeed(); break;
                    case 'E': CarriageReturn(); LineFeed(); break;
                    case 'M': _document.ReverseLineFeed(); break;
                    case 'H': SetTabStop(); break;
                    case 'c': FullReset(); break;
                    case '\\': break; //ST
                }
            }
            else if (intermediate.Length == 1 && (intermediate[0] == '(' || intermediate[0] == ')'))
                SetCharset(intermediate[0] == '(' ? 0 : 1, final == '0');
        }

        protected virtual void ProcessCsi(string sequence, char final) {
            char marker = '\0';
            // A leading character from '<' to '?' is the private marker. For "?25h" the marker is
            // '?' and the parameters are "25".
            if (sequence.Length > 0 && sequence[0] >= '<' && sequence[0] <= '?') {
                marker = sequence[0];
                sequence = sequence.Substring(1);
            }
            string intermediate = "";
            int end = sequence.Length;
            // Trailing characters up to 0x2f are intermediates. For CSI 2 SP q, sequence "2 "
            // gives intermediate " " and args [2]; no branch below takes it, so it is ignored.
            while (end > 0 && sequence[end - 1] <= 0x2f)
                end--;
            if (end < sequence.Length) {
                intermediate = sequence.Substring(end);
                sequence = sequence.Substring(0, end);
            }
            int[] args = ParseArguments(sequence);

            // Only the combinations below are carried out; every other mix of marker, intermediate
            // and final is dropped.
            if (marker == '\0' && intermediate.Length == 0)
                ProcessCsiStandard(args, final);
            else if (marker == '?' && intermediate.Length == 0 && (final == 'h' || final == 'l')) {
                // Each listed mode is set on its own, so "?1;7h" turns on both cursor-key mode and
                // wraparound.
                foreach (int mode in args)
                    SetPrivateMode(mode, final == 'h');
            }
            else if (marker == '>' && final == 'c') //DA2
                TransmitReply("\u001b[>0;10;0c");
            else if (marker == '?' && final == 'n' && Arg(args, 0, 0) == 6) //DECXCPR
                TransmitReply(String.Format("\u001b[?{0};{1}R", CaretRow + 1, CaretColumn + 1));
            else if (marker == '\0' && intermediate == "!" && final == 'p') //DECSTR
                SoftReset();
        }

        private void ProcessCsiStandard(int[] args, char final) {
            // Missing, empty and zero counts all become 1, so CSI A and CSI 0 A both move up one
            // row.
            int n = Math.Max(1, Arg(args, 0, 1));
            switch (final) {
                case '@': _document.InsertChars(n, _decoration); break;
                case 'A': MoveCaret(CaretRow - n, CaretColumn, true); break;
                case 'B': MoveCaret(CaretRow + n, CaretColumn, true); break;
                case 'C':
                case 'a': MoveCaret(CaretRow, CaretColumn + n, true); break;
                case 'D': MoveCaret(CaretRow, CaretColumn - n, true); break;
                case 'E': MoveCaret(CaretRow + n, 0, true); break;
                case 'F': MoveCaret(CaretRow - n, 0, true); break;
                case 'G':
                case '`': MoveCaret(CaretRow, n - 1, true); break;
                case 'H':
                // Row and column are 1-based in the sequence and 0-based here; "CSI ;5H" gives
                // args [-1,5], which leads to row 0, column 4.
                case 'f': MoveCaretInOrigin(Math.Max(1, Arg(args, 0, 1)) - 1, Math.Max(1, Arg(args, 1, 1)) - 1); break;
                case 'I': for (int i = 0; i < n; i++) HorizontalTab(); break;
                case 'Z': for (int i = 0; i < n; i++) BackTab(); break;
                // J, K and g use Arg directly, so an explicit 0 stays 0 and is not raised to 1 as
                // the counts are.
                case 'J': EraseInDisplay(Arg(args, 0, 0)); break;
                case 'K': _document.EraseInLine(Arg(args, 0, 0), _decoration); break;
                case 'L': InsertLines(n); break;
                case 'M': DeleteLines(n); break;
                case 'P': _document.DeleteChars(n, _decoration); break;
                case 'S': _document.ScrollUp(n); break;
                case 'T':
                    if (args.Length <= 1) //with five arguments it is mouse highlight tracking
                        _document.ScrollDown(n);
                    break;
                case 'X': _document.EraseChars(n, _decoration); break;
                // REP does nothing until something has been printed, since _lastPrinted is then
                // still '\0'.
                case 'b':
                    if (_lastPrinted != '\0')
                        for (int i = 0; i < n; i++) PutChar(_lastPrinted);
                    break;
                case 'c':
                    if (Arg(args, 0, 0) == 0) //DA1: VT100 with advanced video
                        TransmitReply("\u001b[?1;2c");
                    break;
                case 'd': MoveCaretInOrigin(n - 1, CaretColumn); break;
                case 'e': MoveCaret(CaretRow + n, CaretColumn, true); break;
                case 'g': ClearTabStop(Arg(args, 0, 0)); break;
                case 'h':
                case 'l':
                    foreach (int mode in args)
                        if (mode == 4) //IRM
                            _insertMode = final == 'h';
                    break;
                // A bare CSI m counts as a single 0, which resets the attributes.
                case 'm': ProcessSGR(args.Length == 0 ? new int[] { 0 } : args); break;
                case 'n':
                    if (Arg(args, 0, 0) == 5)
                        TransmitReply("\u001b[0n");
                    else if (Arg(args, 0, 0) == 6) //CPR, relative to the region in origin mode
                        TransmitReply(String.Format("\u001b[{0};{1}R", CaretRow + 1 - (_originMode ? ScrollingTop : 0), CaretColumn + 1));
                    break;
                // Missing or empty bounds mean the first row and the full height; the 1-based
                // values are passed as 0-based rows.
                case 'r': SetScrollingRegion(Arg(args, 0, 1) - 1, Arg(args, 1, TerminalHeight) - 1); break;
                case 's': SaveCursor(); break;
                case 'u': RestoreCursor(); break;
            }
        }

        protected virtual void SetPrivateMode(int mode, bool set) {
            switch (mode) {
                case 1: _applicationCursorKeys = set; break;
                case 6:
                    _originMode = set;
                    // Setting and clearing origin mode both move the caret to the home position,
                    // the top of the region when the mode is on.
                    MoveCaretInOrigin(0, 0);
                    break;
                case 7: _wrapAround = set; break;
            }
        }

        protected virtual void ProcessSGR(int[] args) {
            for (int i = 0; i < args.Length; i++) {
                // An empty argument (-1) counts as 0, so "CSI ;1m" first resets and then sets
                // bold.
                int code = args[i] < 0 ? 0 : args[i];
                if (code == 0)
                    ResetAttributes();
                else if (code == 1)
                    _attributes.Bold = true;
                else if (code == 2)
                    _attributes.LowIntensity = true;
                else if (code == 4)
                    _attributes.Underline = true;
                else if (code == 7)
                    _attributes.Reverse = true;
                else if (code == 22)
                    _attributes.Bold = _attributes.LowIntensity = false;
                else if (code == 24)
                    _attributes.Underline = false;
                else if (code == 27)
                    _attributes.Reverse = false;
                else if (code >= 30 && code <= 37)
                    _attributes.SetText(ColorType.Custom, GetIndexedColor(code - 30));
                else if (code == 39)
                    _attributes.SetText(ColorType.DefaultText, null);
                else if (code >= 40 && code <= 47)
                    _attributes.SetBack(ColorType.Custom, GetIndexedColor(code - 40));
                else if (code == 49)
                    _attributes.SetBack(ColorType.DefaultBack, null);
                else if (code >= 90 && code <= 97)
                    _attributes.SetText(ColorType.Custom, GetIndexedColor(code - 90 + 8));
                else if (code >= 100 && code <= 107)
                    _attributes.SetBack(ColorType.Custom, GetIndexedColor(code - 100 + 8));
                else if (code == 38 || code == 48)
                    i = ProcessExtendedColor(args, i);
            }
            // The attributes are applied once, after every code in the list has been read.
            ApplyAttributes();
        }

        /// <summary>
        /// 38/48 with 5;n or 2;r;g;b. Returns the index of the last argument used.
        /// </summary>
        protected virtual int ProcessExtendedColor(int[] args, int i) {
            // Giving back the last index ends the loop in ProcessSGR, so the codes after a 38 or
            // 48 are skipped here.
            return args.Length - 1; //the rest cannot be understood
        }

        /// <summary>
        /// Negative values, that is empty or unparsed arguments, and indices past the end all give
        /// the default.
        /// </summary>
        protected static int Arg(int[] args, int index, int defaultValue) {
            return index < args.Length && args[index] >= 0 ? args[index] : defaultValue;
        }

        /// <summary>
        /// An empty argument becomes -1. Colons separate sub-arguments as semicolons do.
        /// </summary>
        private static int[] ParseArguments(string sequence) {
            if (sequence.Length == 0)
                return new int[0];
            // Splitting on both separators makes "38:5:196" give [38,5,196], the same as
            // "38;5;196". "1;;3" gives [1,-1,3].
            string[] parts = sequence.Split(';', ':');
            int[] result = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++) {
                int v;
                // A part that does not parse, such as one too large for an int, becomes -1, so Arg
                // treats it as missing.
                result[i] = Int32.TryParse(parts[i], out v) ? v : -1;
            }
            return result;
        }
    }
}
