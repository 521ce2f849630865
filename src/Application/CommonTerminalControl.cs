/*
 * Holds the platform-neutral state of one terminal pane: the viewer that draws and takes input,
 * the session currently shown, and the helpers for the idle animation and rendering statistics.
 * Initialize must run before anything touches the viewer, because it creates it. Sessions are
 * swapped in with AttachSession and out with DetachSession, and each swap points the viewer at the
 * session's document or clears it. Key presses enter through KeyDownMain, go to the session's
 * input, and then the view scrolls so the cursor line stays visible. Focus callbacks claim the
 * window's focused compartment and send xterm focus reports.
 */
using System;

using Selvotia.Core;
using Selvotia.TerminalEmulator;
using Selvotia.ShellAssist;

namespace Selvotia.Application {
    /// <summary>
    /// TerminalControlのPlatform非依存部分.
    /// </summary>
    public class CommonTerminalControl {

        /// <summary>
        /// Shared by all instances and never reset, so the first control gets the ID "TC1", the
        /// next "TC2", and so on.
        /// </summary>
        private static int _instanceCount = 1;

        private int _instanceID;
        private bool _runRenderingFlag;

        protected int _tickCount;

        //properties
        private IPlatformTerminalControl _container;
        protected CharacterDocumentViewer _view;    //ドキュメントを持って描画と入力を担当 派生させると動く
        private TerminalSession _session; //現在の表示対象

        private DisconnectedSessionRendering _disconnectedSessionRendering; //セッション未接続の時に表示するアニメーション
        private RenderingPerformance _renderingPerformance;

        public CommonTerminalControl(IPlatformTerminalControl parent)
        {
            // The post-increment stores the current count and then advances it for the next
            // instance.
            _instanceID = _instanceCount++;
            _container = parent;
        }

        public string InstanceID
        {
            get { return "TC" + _instanceID; }
        }

        public DisconnectedSessionRendering DisconnectedSessionRendering
        {
            get { return this._disconnectedSessionRendering; }
        }

        public CharacterDocumentViewer Viewer
        {
            get { return this._view; }
        }

        public TerminalSession CurrentSession
        {
            get { return _session; }
        }

        public bool RenderingFlag
        {
            get { return this._runRenderingFlag; }
        }

        public RenderingPerformance RenderingPerformance
        {
            get { return this._renderingPerformance; }
        }

        public void Initialize()
        {
            _view = new CharacterDocumentViewer(_container);
            _view.Initialize();

            this._runRenderingFlag = false;

            this._disconnectedSessionRendering = new DisconnectedSessionRendering();
            this._renderingPerformance = new RenderingPerformance();
        }


        public TerminalDocument GetDocument()
        {
            // This and the three accessors below dereference _session without a check, so they
            // throw NullReferenceException when no session is attached.
            return this._session.Terminal.GetDocument();
        }

        public TerminalSettings GetTerminalSettings()
        {
            return this._session.TerminalSettings;
        }

        public TerminalUserInput GetTerminalUserInput()
        {
            return this._session.TerminalUserInput;
        }

        public AbstractTerminal GetTerminal()
        {
            return this._session.Terminal;
        }

        public bool IsConnectionClosed()
        {
            // A missing session or a missing connection counts as closed, so this returns true
            // before any AttachSession and after DetachSession.
            return _session == null || _session.TerminalConnection == null || _session.TerminalConnection.IsClosed;
        }

        private void SetContent(TerminalDocument doc)
        {
            _view.SetContent(doc);
            // The viewer accepts input only when there is a document and a session that is not in
            // preview mode; DetachSession passes null, which disables it.
            _view.EnabledEx = doc != null && _session != null && !_session.IsPreviewMode;
        }


        public void SetRenderingFlag(bool value)
        {
            this._runRenderingFlag = value;
        }


        //Connectボタン
        public bool StartConnect()
        {
            // Needs an attached session whose compartment's window can still be found by its
            // index.
            ISelvotiaMainWindow w = GEnv.GlobalCommands.FindWindowByIndex(_session.CurrentCompartmentPtr.windowIndex);
            WindowCommand cmd = w.Command;

            // The callback passed to the verifier activates the session and then connects it; this
            // method just returns the verifier's result.
            if (cmd.VerifyConnectionParameter(_session, () => { cmd.ActivateSession(_session); cmd.ConnectSession(_session); })) {
                return true;
            }
            return false;

        }

        //Compartmentから呼ばれる
        public void AttachSession(TerminalSession session)
        {
            this._session = session;
            // Any previously attached session is overwritten without being returned, so callers
            // that need it must call DetachSession first.
            this.SetContent(session.Terminal.GetDocument());
        }

        //Tab切替で呼ばれる
        public TerminalSession DetachSession()
        {
            // May be null when nothing was attached; the viewer is cleared either way.
            TerminalSession current_session = this._session;

            this._session = null;
            this.SetContent(null);

            return current_session;
        }

        public void InternalDataArrived()
        {
            if (this._session == null)
                return;

            // Whenever data arrives for a shown session, any non-empty text selection is dropped.
            if (!_view.TextSelection.IsEmpty)
                _view.TextSelection.Clear();
        }

        public void MakeCurrentLineVisible()
        {
            // Top line and scroll value are kept in step: TopLineNumber equals FirstLineNumber
            // plus the scroll value, and the delta is passed to
            // BuildAndAppendTransientDocumentByScroll.
            if (!_session.Terminal.ScrollBarValues.Enabled)
                return;

            TerminalDocument doc = this.GetDocument();
            int prev_scroll_top = _session.Terminal.ScrollBarValues.Value;
            // Cursor above the view: the top line jumps to the cursor line. For example, with
            // scroll 10 and cursor offset 4, the value becomes 4 and the delta is -6.
            if (doc.CurrentLineNumber - doc.FirstLineNumber < prev_scroll_top) {
                doc.TopLineNumber = doc.CurrentLineNumber;
                this._session.Terminal.ScrollBarValues.Value = (doc.TopLineNumber - doc.FirstLineNumber);
                this._session.BuildAndAppendTransientDocumentByScroll(this._session.Terminal.ScrollBarValues.Value - prev_scroll_top);
            } else if (prev_scroll_top + doc.TerminalHeight <= doc.CurrentLineNumber - doc.FirstLineNumber) {
                int v = doc.CurrentLineNumber - doc.FirstLineNumber - doc.TerminalHeight + 1;
                // Clamped so the scroll value never goes below the first line.
                if (v < 0)
                    v = 0;
                this.GetTerminal().ScrollBarValues.Value = v;
                doc.TopLineNumber = v + doc.FirstLineNumber;
                this._session.BuildAndAppendTransientDocumentByScroll(_session.Terminal.ScrollBarValues.Value - prev_scroll_top);
            }
        }

        //OS毎に投げ分ける
        public void KeyDownMain(Key pk, ModifierKeys pm, char ch, AltKeyAction alt_action)
        {
            // One timestamp serves both the session's last-input time and the command-history mark
            // below.
            DateTime now = DateTime.Now;
            this._session.StatusInfo.lastUserInputTime = now;

            try {
                if (pk == Key.Enter) {
                    if (_session.TerminalSettings.EnableShellAssist) {
                        PromptRecognition pr = PromptRecognition.RecognizePrompt(this._session.TransientDocumentList.LastDocument, this._session);
                        // Only a prompt recognized as command entry or editing records the command
                        // in the word tree.
                        if (pr != null && (pr.State == PromptRecogState.CommandInput || pr.State == PromptRecogState.CommandModify)) {
                            // The time mark is set only when the lookup yields a terminator node;
                            // after marking, the time-tag array is rebuilt so it reflects the new
                            // time.
                            WordTreeTerminator t = this._session.CommandWordTree.FindOrUpdate(pr.CurrentCommand.ToArray()) as WordTreeTerminator;
                            if (t != null) {
                                t.MarkTime(now);
                                this._session.CommandWordTree.ConstructTimeTagArray();
                            }
                        }
                    }

                    //送信は変換を終えたシーケンスで行う
                    //モードに応じた改行コードを返す
                    this._session.TerminalUserInput.SendCharArray(TerminalUtil.NewLineChars(this.GetTerminalSettings().TransmitNL));
                }
                else if (pk != Key.Unknown) {
                    // Touch keys map to candidate slots counted from Key.Touch1, so Touch1 is slot
                    // 0. Keys outside the candidate range, and candidates that fail to send, fall
                    // through to the ordinary key-sequence handling.
                    int index = ((int)pk - (int)Key.Touch1);
                    bool result = false;
                    if (index >= 0 && index < this._session.TouchBarCandidates.Count)
                        result = this._session.TrySendShellAssistCommand(this._session.TouchBarCandidates[index]);

                    if (!result)
                        _session.TerminalUserInput.ProcessSequenceKey(pm, pk);
                }
                else if (ch != '\uFFFF') {
                    // In ESC mode an Alt character is sent as ESC (0x1b) followed by the character
                    // itself.
                    if (alt_action == AltKeyAction.ESC)
                        this._session.TerminalUserInput.SendChar((char)0x1b);
                    // In Meta mode, ASCII characters get their high bit set, so 'a' (97) is sent
                    // as 225; characters from 128 upward are sent unchanged.
                    if (ch < 128 && alt_action == AltKeyAction.Meta)
                        ch = (char)(ch + 128);
                    _session.TerminalUserInput.SendChar(ch);
                }

                // Runs after every handled key, so typing always brings the cursor line back into
                // view.
                this.MakeCurrentLineVisible();
            }
            catch (Exception ex) {
                // Exceptions are reported and not rethrown, so one failing key does not escape
                // this handler.
                RuntimeUtil.ReportException(ex);
            }
        }

        public void OnGotFocusFromUI()
        {
            if (this._session != null && !this._session.IsPreviewMode) {
                ISelvotiaMainWindow w = GEnv.GlobalCommands.FindWindowByIndex(this._session.CurrentCompartmentPtr.windowIndex);
                // The window's focused pointer is updated and its tabs redrawn only when focus
                // came back from another compartment.
                if (w.FocusedCompartmentPointer != this._session.CurrentCompartmentPtr) {
                    //focusが他のコンテンツに行っていたのをこのウィンドウに戻した
                    w.FocusedCompartmentPointer = this._session.CurrentCompartmentPtr;
                    w.RefreshTab();
                }

                //Focusが来たときにXtermにreport focusのコードを与える
                if (this._session.StatusInfo.currentStatus == SessionStatus.Running) {
                    XTerm terminal = this._session.Terminal as XTerm;
                    if (terminal != null) {
                        terminal.SendFocusEvent(true);
                    }
                }
            }
        }

        public void OnLostFocusFromUI()
        {
            // Mirrors OnGotFocusFromUI with a false focus report, but leaves the window's focused
            // compartment alone.
            if (this._session != null && !this._session.IsPreviewMode) {
                if (this._session.StatusInfo.currentStatus == SessionStatus.Running) {
                    XTerm terminal = this._session.Terminal as XTerm;
                    if (terminal != null) {
                        terminal.SendFocusEvent(false);
                    }
                }
            }
        }



    }

}
