/*
 * The base of every terminal: it receives the fragments of a connection, logs them, decodes them
 * with the session's encoding and writes the characters into its TerminalDocument. Printable
 * characters are written with the current decoration, control characters are carried out here,
 * and everything after an ESC goes to the escape-sequence layer. A batch is written under the
 * document lock; the views are told afterwards, outside the lock, with a DocumentUpdateNote that
 * counts the line feeds and flags application mode and clear screen. The terminal also keeps the
 * modes that the key and mouse code read, the saved cursor, tab stops and character sets, and
 * answers queries through the session's TerminalTransmission.
 */
using System;
using System.Text;

using Selvotia.Protocols;

namespace Selvotia.TerminalEmulator {
    public abstract class AbstractTerminal : IByteDataFragmentHandler {
        /// <summary>
        /// SGR state. Reverse has no place in TextDecoration, so the decoration is built from this
        /// with the colours swapped.
        /// </summary>
        protected class CharAttributes {
            public bool Bold, LowIntensity, Underline, Reverse;
            public ColorType TextType = ColorType.DefaultText;
            public ColorType BackType = ColorType.DefaultBack;
            public Color Text, Back;

            public void SetText(ColorType type, Color c) {
                TextType = type;
                Text = c;
            }
            public void SetBack(ColorType type, Color c) {
                BackType = type;
                Back = c;
            }
            public CharAttributes Clone() {
                return (CharAttributes)MemberwiseClone();
            }
        }

        private class SavedCursor {
            public int row, column;
            public CharAttributes attributes;
            public bool[] lineDrawing;
            public bool shiftOut, originMode;
        }

        private IAbstractTerminalHost _host;
        protected TerminalDocument _document;
        private ScrollBarValues _scrollBarValues;
        private CharDecoder _decoder;
        private LogService _logService;
        private TerminalMode _terminalMode;
        private DocumentUpdateNote _updateNote;
        private bool _closing; //PrepareClose以降、切断の通知でCleanupを呼ばない

        protected CharAttributes _attributes;
        protected TextDecoration _decoration; //_attributesから作った、行に渡す装飾
        private SavedCursor _savedCursor;
        private bool[] _tabStops;
        private bool[] _lineDrawing = new bool[2]; //G0, G1がDEC特殊図形か
        private bool _shiftOut; //SOでG1を使用中
        private char _highSurrogate;

        protected bool _wrapAround; //DECAWM
        protected bool _originMode; //DECOM
        protected bool _insertMode; //IRM
        protected bool _applicationCursorKeys; //DECCKM

        protected AbstractTerminal(TerminalInitializeInfo info) {
            _host = info.Host;
            _document = new TerminalDocument(_host.ISession, info.InitialWidth, info.InitialHeight);
            _scrollBarValues = new ScrollBarValues();
            _decoder = new CharDecoder(this, EncodingProfile.Get(_host.TerminalSettings.Encoding));
            _logService = new LogService(info.Parameter, _host.TerminalSettings);
            _updateNote = new DocumentUpdateNote();
            SoftReset();
        }

        public static AbstractTerminal Create(TerminalInitializeInfo info) {
            //VT100, XTerm, KTermのどれもXTermで扱う
            return new XTerm(info);
        }

        public TerminalDocument GetDocument() {
            return _document;
        }

        public ScrollBarValues ScrollBarValues {
            get { return _scrollBarValues; }
        }

        public TerminalMode TerminalMode {
            get { return _terminalMode; }
        }

        public LogService LogService {
            get { return _logService; }
        }

        protected int TerminalWidth {
            get { return _document.TerminalWidth; }
        }

        protected int TerminalHeight {
            get { return _document.TerminalHeight; }
        }

        public abstract byte[] SequenceKeyData(ModifierKeys modifier, Key body);

        #region connection
        /// <summary>
        /// Runs before the reads begin, on every (re)connection: the received data starts in a
        /// clean parser with the encoding of the settings.
        /// </summary>
        public void InternalStart() {
            lock (_document) {
                _closing = false;
                _highSurrogate = '\0';
                ResetParser();
                _decoder.Reset(EncodingProfile.Get(_host.TerminalSettings.Encoding));
            }
        }

        public void PrepareClose() {
            _closing = true;
            _logService.Close();
        }

        public void OnChannelReady() {
        }

        public void OnReception(ByteDataFragment data) {
            DocumentUpdateNote note;
            lock (_document) {
                _logService.LogBinary(data);
                _logService.TimeStamp();
                _decoder.OnReception(data);
                _logService.Flush();
                note = _updateNote;
                _updateNote = new DocumentUpdateNote();
            }
            //ビューへの通知はUIスレッドを待つので、ドキュメントのロックの外で行う
            _host.NotifyViewsDataArrived(note);
        }

        public void OnNormalTermination() {
            Terminate(null);
        }

        public void OnAbnormalTermination(string message) {
            Terminate(message);
        }

        private void Terminate(string message) {
            if (_closing)
                return;
            _closing = true;
            _logService.Close();
            _host.Cleanup(message);
        }

        /// <summary>
        /// Replies and reports to the other end, sent through the session's transmission without
        /// local echo.
        /// </summary>
        protected void TransmitReply(string text) {
            TransmitReply(Encoding.ASCII.GetBytes(text));
        }

        protected void TransmitReply(byte[] data) {
            _host.TerminalTransmission.Send(data);
        }
        #endregion

        /// <summary>
        /// Reads the settings again (encoding) after they changed or the document was resized.
        /// The screen, the application mode and a half-received sequence are kept.
        /// </summary>
        public void Reset() {
            lock (_document) {
                EncodingProfile enc = EncodingProfile.Get(_host.TerminalSettings.Encoding);
                if (enc != _decoder.CurrentEncoding)
                    _decoder.Reset(enc);
                if (_tabStops.Length != _document.TerminalWidth)
                    ResetTabStops();
            }
        }

        public void AdjustScrollBar() {
            _scrollBarValues.Adjust(_document, _terminalMode);
        }

        #region characters
        /// <summary>
        /// Called by the decoder for each received character, with the document locked.
        /// </summary>
        internal void ProcessChar(char ch) {
            _logService.LogChar(ch);
            if (IsEscaping || ch == 0x1b) {
                ProcessEscapeChar(ch);
                return;
            }
            _logService.LogNotEscapingChar(ch);
            if (ch < 0x20 || ch == 0x7f)
                ProcessControlChar(ch);
            else if (ch >= 0x80 && ch < 0xa0) //C1 controls are not used
                return;
            else if (Char.IsHighSurrogate(ch))
                _highSurrogate = ch;
            else if (Char.IsLowSurrogate(ch)) {
                //BMP外の文字はセルに入らない。多くは全角なので2桁を占めておく
                if (_highSurrogate != '\0') {
                    PutChar('\uFFFD');
                    PutChar(' ');
                }
                _highSurrogate = '\0';
            }
            else
                PutChar(ch);
        }

        protected virtual void PutChar(char ch) {
            if (_lineDrawing[_shiftOut ? 1 : 0] && ch >= 0x5f && ch <= 0x7e)
                ch = LINE_DRAWING[ch - 0x5f];
            _updateNote.AppendChar(ch);
            if (_insertMode)
                _document.InsertChars(Unicode.GetCharGroup(ch) == CharGroup.CJKZenkaku ? 2 : 1, _decoration);
            _document.PutChar(ch, _decoration, _wrapAround);
        }

        //DEC Special Graphics: 0x5f-0x7e
        private const string LINE_DRAWING = "\u00a0\u25c6\u2592\u2409\u240c\u240d\u240a\u00b0\u00b1\u2424\u240b\u2518\u2510\u250c\u2514\u253c\u23ba\u23bb\u2500\u23bc\u23bd\u251c\u2524\u2534\u252c\u2502\u2264\u2265\u03c0\u2260\u00a3\u00b7";

        protected void ProcessControlChar(char ch) {
            switch (ch) {
                case '\u0007':
                    string bell = _host.TerminalSettings.BellSound;
                    if (!String.IsNullOrEmpty(bell))
                        GEnv.Platform.OS.PlaySound(bell);
                    break;
                case '\b':
                    _document.CaretColumn = Math.Max(0, Math.Min(_document.CaretColumn, TerminalWidth - 1) - 1);
                    break;
                case '\t':
                    HorizontalTab();
                    break;
                case '\n':
                case '\u000b':
                case '\u000c':
                    if (_host.TerminalSettings.LineFeedRule == LineFeedRule.CROnly)
                        break; //改行はCRで行う
                    if (_host.TerminalSettings.LineFeedRule == LineFeedRule.LFOnly)
                        CarriageReturn();
                    LineFeed();
                    break;
                case '\r':
                    CarriageReturn();
                    if (_host.TerminalSettings.LineFeedRule == LineFeedRule.CROnly)
                        LineFeed();
                    break;
                case '\u000e':
                    _shiftOut = true;
                    break;
                case '\u000f':
                    _shiftOut = false;
                    break;
            }
        }

        protected void CarriageReturn() {
            _updateNote.AppendChar('\r');
            _document.CaretColumn = 0;
        }

        protected void LineFeed() {
            _updateNote.AppendChar('\n');
            _document.LineFeed();
        }

        /// <summary>
        /// Moves the caret, kept inside the screen (or the scrolling region when within is set and
        /// the caret starts inside it).
        /// </summary>
        protected void MoveCaret(int row, int column, bool withinRegion) {
            int top = 0, bottom = TerminalHeight - 1;
            int current = _document.CaretRow;
            if (withinRegion && current >= _document.ScrollingTop && current <= _document.ScrollingBottom) {
                top = _document.ScrollingTop;
                bottom = _document.ScrollingBottom;
            }
            _document.CaretRow = Math.Max(top, Math.Min(row, bottom));
            _document.CaretColumn = Math.Max(0, Math.Min(column, TerminalWidth - 1));
        }

        /// <summary>
        /// Absolute addressing; rows count from the top of the scrolling region in origin mode.
        /// </summary>
        protected void MoveCaretInOrigin(int row, int column) {
            if (_originMode)
                MoveCaret(row + _document.ScrollingTop, column, true);
            else
                MoveCaret(row, column, false);
        }

        protected int CaretRow {
            get { return _document.CaretRow; }
        }

        protected int CaretColumn {
            get { return Math.Min(_document.CaretColumn, TerminalWidth - 1); }
        }

        protected int ScrollingTop {
            get { return _document.ScrollingTop; }
        }

        /// <summary>
        /// DECSTBM: a region of at least two lines, then the caret goes home.
        /// </summary>
        protected void SetScrollingRegion(int top, int bottom) {
            if (bottom >= TerminalHeight)
                bottom = TerminalHeight - 1;
            if (top < 0 || top >= bottom)
                return;
            _document.SetScrollingRegion(top, bottom);
            MoveCaretInOrigin(0, 0);
        }

        protected void EraseInDisplay(int mode) {
            if (mode >= 2)
                _updateNote.ContainsClearScreen = true;
            _document.EraseInDisplay(mode, _decoration);
        }

        protected void InsertLines(int n) {
            _document.InsertLines(n);
            _document.CaretColumn = 0;
        }

        protected void DeleteLines(int n) {
            _document.DeleteLines(n);
            _document.CaretColumn = 0;
        }

        #endregion

        #region tab stops
        private void ResetTabStops() {
            _tabStops = new bool[TerminalWidth];
            for (int i = 8; i < _tabStops.Length; i += 8)
                _tabStops[i] = true;
        }

        protected void HorizontalTab() {
            int c = CaretColumn + 1;
            while (c < _tabStops.Length - 1 && !_tabStops[c])
                c++;
            _document.CaretColumn = Math.Min(c, TerminalWidth - 1);
        }

        protected void BackTab() {
            int c = CaretColumn - 1;
            while (c > 0 && !_tabStops[c])
                c--;
            _document.CaretColumn = Math.Max(c, 0);
        }

        protected void SetTabStop() {
            _tabStops[CaretColumn] = true;
        }

        /// <summary>
        /// TBC: 0 clears the stop at the caret, 3 clears them all.
        /// </summary>
        protected void ClearTabStop(int mode) {
            if (mode == 0)
                _tabStops[CaretColumn] = false;
            else if (mode == 3)
                _tabStops = new bool[TerminalWidth];
        }
        #endregion

        #region attributes and modes
        protected void SetCharset(int g, bool lineDrawing) {
            _lineDrawing[g] = lineDrawing;
        }

        protected void ResetAttributes() {
            _attributes = new CharAttributes();
        }

        /// <summary>
        /// Makes a new decoration from the attributes. Lines share the decorations they were given,
        /// so one that was handed out is never changed.
        /// </summary>
        protected void ApplyAttributes() {
            CharAttributes a = _attributes;
            TextDecoration dec = TextDecoration.ClonedDefault();
            ColorType textType = a.Reverse ? a.BackType : a.TextType;
            Color text = a.Reverse ? a.Back : a.Text;
            ColorType backType = a.Reverse ? a.TextType : a.BackType;
            Color back = a.Reverse ? a.Text : a.Back;
            if (textType == ColorType.Custom)
                dec.TextColor = text;
            else
                dec.TextColorType = textType;
            if (backType == ColorType.Custom)
                dec.BackColor = back;
            else
                dec.BackColorType = backType;
            dec.Bold = a.Bold;
            dec.Underline = a.Underline;
            dec.LowIntensity = a.LowIntensity;
            _decoration = dec.IsDefault ? null : dec;
        }

        /// <summary>
        /// The 16 basic colours: the render profile's eight escape-sequence colours, then their
        /// bright forms.
        /// </summary>
        protected virtual Color GetIndexedColor(int index) {
            TerminalSession session = _host.ISession as TerminalSession;
            RenderProfile rp = session == null ? null : session.RenderProfile;
            Color c = rp == null ? RenderProfile.EscapesequenceColorSet.GetDefaultColor(index % 8) : rp.ESColorSet[index % 8];
            return index < 8 ? c : Color.LightColor(c);
        }

        protected void SaveCursor() {
            SavedCursor s = new SavedCursor();
            s.row = CaretRow;
            s.column = CaretColumn;
            s.attributes = _attributes.Clone();
            s.lineDrawing = (bool[])_lineDrawing.Clone();
            s.shiftOut = _shiftOut;
            s.originMode = _originMode;
            _savedCursor = s;
        }

        protected void RestoreCursor() {
            SavedCursor s = _savedCursor;
            if (s == null) {
                MoveCaret(0, 0, false);
                return;
            }
            _attributes = s.attributes.Clone();
            ApplyAttributes();
            _lineDrawing = (bool[])s.lineDrawing.Clone();
            _shiftOut = s.shiftOut;
            _originMode = s.originMode;
            MoveCaret(s.row, s.column, false);
        }

        /// <summary>
        /// The alternate screen is what the program calls application mode.
        /// </summary>
        protected void EnterAlternateScreen() {
            if (_document.IsAlternateScreen)
                return;
            _document.EnterAlternateScreen();
            _terminalMode = TerminalMode.Application;
            _updateNote.ContainsEnterAppMode = true;
        }

        protected void ExitAlternateScreen() {
            if (!_document.IsAlternateScreen)
                return;
            _document.ExitAlternateScreen();
            _terminalMode = TerminalMode.Normal;
            _updateNote.ContainsExitAppMode = true;
        }

        /// <summary>
        /// DECSTR: modes, attributes, character sets and the region back to their defaults; the
        /// screen stays.
        /// </summary>
        protected virtual void SoftReset() {
            _wrapAround = true;
            _originMode = false;
            _insertMode = false;
            _applicationCursorKeys = false;
            _lineDrawing = new bool[2];
            _shiftOut = false;
            _savedCursor = null;
            ResetAttributes();
            ApplyAttributes();
            ResetTabStops();
            _document.SetScrollingRegion(0, TerminalHeight - 1);
        }

        /// <summary>
        /// RIS: a soft reset, the normal screen, cleared, and the caret home.
        /// </summary>
        protected virtual void FullReset() {
            ExitAlternateScreen();
            SoftReset();
            EraseInDisplay(2);
            MoveCaret(0, 0, false);
        }
        #endregion

        protected abstract bool IsEscaping { get; }
        protected abstract void ResetParser();
        protected abstract void ProcessEscapeChar(char ch);
    }
}
