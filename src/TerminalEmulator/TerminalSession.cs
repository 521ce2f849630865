/*
 * Joins one terminal, its connection, the transmission and the user-input handler into a session
 * that the view and the idle loop drive. Each batch of arriving output is turned into a
 * TransientDocument snapshot and appended to a frame list, with a transition animation built
 * against an earlier valid frame unless application mode is involved. When shell assist is
 * enabled, command lines recognized in a snapshot are matched against recent commands to offer
 * completion candidates. InternalStart, InternalDisconnect and Cleanup move the connection and the
 * SessionStatusInfo timestamps through their states. DoIdleEvent sends keep-alive data after user
 * inactivity. A view must be attached and a render profile set before output arrives, because the
 * scroll-bar and candidate code use both.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Selvotia.Core;
using Selvotia.Protocols;
using Selvotia.Application;
using Selvotia.ShellAssist;

namespace Selvotia.TerminalEmulator {
    public class TerminalSession :
        IAbstractTerminalHost, ITerminalControlHost, ISession {

        private TerminalTransmission _output;//ユーザからの入力を実際に端末へ伝送するクラス
        private InterruptableConnector _lastConnector; //最後に接続したConnector相当を保持。イベント番号の取得に使う

        /// <summary>
        /// Assigned in InternalStart and set back to null by Cleanup and InternalDisconnect;
        /// callers check both null and IsClosed, as DoIdleEvent does.
        /// </summary>
        private ITerminalConnection _connection; //無接続はnull。SessionManagerが一定時間おきにDoIdleでチェックルーチンをコールするので、Closeしたからといってnullにすると参照しているところで対処が大変。死んでいるかどうかのフラグはConnectionで立ててあるので大丈夫
        private AbstractTerminal _terminal;
        
        private ConnectionParameter _parameter;

        private TerminalSettings _terminalSettings;

        private IPlatformTerminalControl _terminalControl;
        private TerminalUserInput _userInput;

        private TransientDocumentList _transientDocumentList;
        private RenderProfile _renderProfile;

        /// <summary>
        /// Its windowIndex chooses the window whose Paste command receives shell-assist
        /// completions.
        /// </summary>
        private CompartmentPointer _currentCompartmentPointer;
        private CompartmentPointer _userCompartmentPointer;
        private int _zOrder;

        private TerminalSessionOpenCloseEffect _openCloseEffect;
        private bool _previewMode;

        
        private SessionStatusInfo _statusInfo;
        private WordTree _wordTree; //最近実行したコマンド単語のキャッシュ
        private BackgroundShellInfoLoader _backgroundShellInfoLoader; //バックグラウンドでシェル情報を読むワーカ

        /// <summary>
        /// Holds the candidate list last shown; RefreshTouchBarCandidatesRequired compares against
        /// it by reference.
        /// </summary>
        private List<AssistCandidate> _touchBarCandidates;//直前の候補表示と同じものかチェックする

        /// <summary>
        /// The terminal is created at once, but the connection stays null until InternalStart. The
        /// render profile, view and open/close effect stay unset until assigned separately.
        /// </summary>
        public TerminalSession(ConnectionParameter parameter, TerminalSettings terminalSettings) {
            this._terminalSettings = terminalSettings;
            this._parameter = parameter;
            this._connection = null;
            this._terminal = AbstractTerminal.Create(new TerminalInitializeInfo(this, parameter));

            _output = new TerminalTransmission(this);
            _userInput = new TerminalUserInput(this);
            _transientDocumentList = new TransientDocumentList();
            _statusInfo = new SessionStatusInfo();
            _wordTree = new WordTree();
            _touchBarCandidates = new List<AssistCandidate>();
            _backgroundShellInfoLoader = new BackgroundShellInfoLoader(this);
        }

        public ISession ISession {
            get { return this; }
        }

        public ConnectionParameter ConnectionParameter {
            get { return this._parameter; }
        }

        public SessionStatusInfo StatusInfo {
            get { return _statusInfo; }
        }

        public TransientDocumentList TransientDocumentList {
            get { return _transientDocumentList; }
        }

        public CompartmentPointer CurrentCompartmentPtr {
            get { return this._currentCompartmentPointer; }
            set { this._currentCompartmentPointer = value; }
        }
        public CompartmentPointer UserCompartmentPtr {
            get { return this._userCompartmentPointer; }
            set { this._userCompartmentPointer = value; }
        }

        public InterruptableConnector LastConnector {
            get { return this._lastConnector; }
            set { this._lastConnector = value; }
        }

        public string FirstCommandOfShell {
            get;
            set;
        }

        //---ITerminal
        public AbstractTerminal Terminal {
            get { return this._terminal; }
        }

        public IPlatformTerminalControl TerminalControl {
            get { return _terminalControl; }
        }

        public ITerminalConnection TerminalConnection {
            get { return _connection; }
        }

        public TerminalSettings TerminalSettings {
            get { return this._terminalSettings; }
        }

        public TerminalTransmission TerminalTransmission {
            get { return this._output; }
        }

        public TerminalUserInput TerminalUserInput {
            get { return this._userInput; }
        }

        public RenderProfile RenderProfile {
            get { return this._renderProfile; }
        }

        public bool IsPreviewMode {
            get { return this._previewMode; }
            set { this._previewMode = value; }
        }

        public int ZOrder {
            get { return this._zOrder; }
            set { this._zOrder = value; }
        }

        public TerminalSessionOpenCloseEffect OpenCloseEffect {
            get { return this._openCloseEffect; }
            set { this._openCloseEffect = value; }
        }

        public WordTree CommandWordTree {
            get { return _wordTree; }
            set { _wordTree = value; }
        }

        public List<AssistCandidate> TouchBarCandidates {
            get { return _touchBarCandidates; }
        }

        /// <summary>
        /// Reports a change if the counts differ or any position holds a different object; equal
        /// text in new objects still counts as a change. For example, two empty lists give false.
        /// On a change, it stores the caller's list itself as the new reference.
        /// </summary>
        public bool RefreshTouchBarCandidatesRequired(List<AssistCandidate> current_candidates) {
            bool ret = false;
            if (_touchBarCandidates.Count != current_candidates.Count) ret = true;
            else {
                for (int i = 0; i < _touchBarCandidates.Count; i++) {
                    if (!object.ReferenceEquals(_touchBarCandidates[i], current_candidates[i])) {
                        ret = true;
                        break;
                    }
                }
            }
            if (ret) {
                _touchBarCandidates = current_candidates;
            }
            return ret;
        }

        public void SetConnectionParameter(ConnectionParameter cp) {
            this._parameter = cp;
        }

        public void SetRenderProfile(RenderProfile rp) {
            _renderProfile = rp;
            // The character animation speed of the frame list follows the profile's transition
            // name, so this must be called again whenever the transition changes.
            _transientDocumentList.CharacterAnimationTimeMultiplier = CharacterTransitions.GetCharacterAnimationTimeMultiplier(rp.TransitionName);
        }

        public void ReloadPreference() {
            _renderProfile.ReloadPreference();
        }

        public void Cleanup(string msg) {
            // Starts the closing effect from now, using the render profile's closing duration.
            _statusInfo.MarkConnectionEndTime(DateTime.Now, this._renderProfile.ClosingEffectDuration);

            if (_connection != null && !_connection.IsClosed)
                _connection.Close();

            // The scroll bar is reset on the UI thread, while the connection is dropped and the
            // effect notified on the calling thread.
            GEnv.Platform.OS.InvokeOnUIThread(new VoidVoidDelegate(this.DisableScrollBar), null);
            _connection = null;
            if (_openCloseEffect != null)
                _openCloseEffect.OnDisconnect();
        }

        #region 端末からの出力
        //ITerminalOutputCallbackに続いて端末への出力が上がってきて、一通り出力を終えた段階で通知が来ます
        //resize直後のサーバー側の出力開始より先にクライアント側のResize通知が来ることがあるが
        //通信媒体に起因する遅延は1,000,000,000倍の処理時間の格差がある演算装置を通信で結ぶというこの仕様から生じる不可避なものであるため
        //画面出力側の訂正方法の改善ではその問題を解決できない
        public void NotifyViewsDataArrived(DocumentUpdateNote update_note) {
            // The snapshot is built on the calling thread; only the scroll-bar update is marshaled
            // to the UI thread.
            this.BuildAndAppendTransientDocument0(update_note);
            GEnv.Platform.OS.InvokeOnUIThread(new VoidVoidDelegate(delegate { this.AdjustScrollBarMT(); _terminalControl.DataArrived(); }), null);
        }

        //AdjustScrollBar::MT
        private void AdjustScrollBarMT() {
            // Requires an attached view, because it pushes the terminal's recomputed scroll values
            // straight into _terminalControl.
            this._terminal.AdjustScrollBar();
            this._terminalControl.SetScrollBarStatus(this._terminal.ScrollBarValues);
        }
        private void DisableScrollBar() {
            // Resets the terminal's scroll values first, so the control receives the cleared
            // state.
            this._terminal.ScrollBarValues.Reset();
            this._terminalControl.SetScrollBarStatus(this._terminal.ScrollBarValues);
        }
        #endregion

        #region Document

        //画面上でスクロールした時にそのスクロール描画をDocumentとして登録する
        public void BuildAndAppendTransientDocumentByScroll(int scroll_amount) {
            DocumentUpdateNote update_note = new DocumentUpdateNote();
            // The note carries only the scroll amount, so the frame records a pure scroll for the
            // animation to compare against.
            update_note.FullScrollAmount = scroll_amount;

            this.BuildAndAppendTransientDocument0(update_note);
        }


        //デクリメンタルに画像を作ろうと思ったが、同じウィンドウを横方向にリサイズすると折り返し位置が変化し画面を大きく書き換えるのでこれは使えない
        //そこで画像遷移アニメーションで補うようにした
        //transient document (ローデータに対するisValidDocumentかつ描画実施タイミングを考慮したもの)を作ってキュー
        //次のTransientDocumentがある場合は遷移アニメーションを作成
        private void BuildAndAppendTransientDocument0(DocumentUpdateNote update_note) {
            // The previous frame learns how long it stayed current. For example, frames stamped
            // 10.00 s and 10.25 s give it 0.25. Frame IDs count up from 0 for the first frame.
            TransientDocument last = _transientDocumentList.Count > 0 ? _transientDocumentList.LastDocument : null;

            TransientDocument current = new TransientDocument();
            current.TimeStamp = DateTime.Now;
            if (last != null)
                last.ElapsedSecondsFromNextFrame = (current.TimeStamp.Subtract(last.TimeStamp)).TotalSeconds;
            current.IsAppMode = (_terminal.TerminalMode == TerminalMode.Application);
            current.UpdateNote = update_note == null ? null : update_note.Clone();
            current.FrameID = last == null ? 0 : last.FrameID + 1;
            current.FillSingle(_terminal.GetDocument(), _terminal.GetDocument().TerminalHeight);
            // Prompt recognition runs on the finished snapshot, and its state decides which
            // shell-assist branch below applies.
            current.PromptRecognition = PromptRecognition.RecognizePrompt(current, this);

            if (_terminalSettings.EnableShellAssist) {
                // Assist for the particular type of shell
                if (current.PromptRecognition.State == PromptRecogState.Prompt) {
                    // At a bare prompt the candidates are cleared with an empty list, which
                    // requests a touch bar refresh only if candidates were showing before.
                    bool should_update_touchbar = RefreshTouchBarCandidatesRequired(new List<AssistCandidate>(0));
                    GEnv.Platform.WindowService.UpdateCommandCandidates(this, new WordTree(), null, should_update_touchbar);
                }
                if (current.PromptRecognition.State == PromptRecogState.CommandInput) {
                    // Shell script assist
                    WordTree cand = new WordTree();
                    WordTree wtSource = _wordTree;
                    string[] currentCommand = current.PromptRecognition.CurrentCommand.ToArray();
                    // Walks the recent-command tree in time order and copies every command that
                    // matches the words typed so far into a fresh tree.
                    for (int i = 0; i < wtSource.TimeTagCount; i++) {
                        WordTreeTerminator source = wtSource.GetCommandOfTimeOrder(i);
                        if (source.Match(currentCommand)) {
                            cand.FindOrUpdate(source.ToWordArray());
                        }
                    }
                    // Candidates are chosen to fit the terminal's column width, then rendered with
                    // the current render profile.
                    List<AssistCandidate> candidates = cand.SelectWordTreeList(_terminal.GetDocument().TerminalWidth, currentCommand);
                    bool should_update_touchbar = RefreshTouchBarCandidatesRequired(candidates);
                    current.CommandCandidates = new WordTreeRenderer(candidates, _renderProfile);
                    GEnv.Platform.WindowService.UpdateCommandCandidates(this, cand, currentCommand, should_update_touchbar);
                }
            }

            //アニメーションを開始した時点ではこっちの文字を表示し
            //時間経過に合わせて前後の文字を透過して重ね合わさるようなイメージ
            bool appModeInvolved = update_note.ContainsEnterAppMode || update_note.ContainsExitAppMode || (_terminal.TerminalMode == TerminalMode.Application);

            if (update_note.ContainsEnterAppMode)
                _transientDocumentList.MarkEnterAppMode(last, current.TimeStamp);
            else if (update_note.ContainsExitAppMode)
                _transientDocumentList.MarkExitAppMode(last, current.TimeStamp);

            //遷移アニメーション作成のため前のドキュメントと比較 
            lock (_transientDocumentList) {
                DocumentUpdateNote note = update_note.Clone();
                TransientDocument previous = _transientDocumentList.FindLastValidDocument(current.TimeStamp, 30.0, note);
                if (previous != null && !appModeInvolved) {
                    current.CompareAndBuildAnimation(previous, note);
                }
                _transientDocumentList.AppendFrame(current);
                if (_transientDocumentList.DumpStream != null)
                    current.DumpTo(_transientDocumentList.DumpStream);
            }
        }

        #endregion

        //売るほどランタイム情報
        public string Caption {
            get {
                // Comes straight from the terminal settings with no session-specific additions.
                return _terminalSettings.Caption;
            }
        }


        #region from TerminalSessionImpl

        public void InternalStart(ITerminalConnection conn, DateTime completeTime) {
            // The terminal is started before the connection is stored and reading begins, so
            // incoming data finds it ready. Reads are delivered to the terminal.
            this._terminal.InternalStart();
            this._connection = conn;
            _statusInfo.MarkConnectionCompleteTime(completeTime);
            if (_openCloseEffect != null)
                _openCloseEffect.OnConnectionComplete();
            this._connection.TerminalInput.RepeatAsyncRead(this._terminal);

            if (_terminalSettings.EnableShellAssist) {
                // The shell-information loader runs only when assist is enabled; DoIdleEvent then
                // drives it on every idle tick.
                _backgroundShellInfoLoader.Run();
            }
        }

        //Restartで使うのでcontrol;session両方からアクセスできるようにしておく
        public void InternalDisconnect() {
            // Unlike Cleanup, this tolerates a missing render profile.
            if (_renderProfile != null)
                _statusInfo.MarkConnectionEndTime(DateTime.Now, _renderProfile.ClosingEffectDuration);
            if (_openCloseEffect != null)
                _openCloseEffect.OnDisconnect();

            this._terminal.PrepareClose();
            // Scroll values are cleared and pushed to the view directly, not through the UI
            // thread.
            this._terminal.ScrollBarValues.Reset();
            if (this._terminalControl != null)
                this._terminalControl.SetScrollBarStatus(this._terminal.ScrollBarValues);

            if (this._transientDocumentList.DumpStream != null) {
                this._transientDocumentList.DumpStream.Close();
            }
            // Exceptions from closing are swallowed, so the connection is always set to null
            // afterwards.
            if (this._connection != null) {
                try {
                    this._connection.Close();
                }
                catch (Exception) {
                }
                this._connection = null;
            }
        }

        #endregion

        #region from TerminalControlImpl

        public void InternalAttachView(IPlatformTerminalControl view) {
            // The view is bound to the session before it is stored, then synced with the current
            // scroll state.
            view.AttachSession(this);
            this._terminalControl = view;
            this.AdjustScrollBarMT();
        }

        public void InternalDetachView(IPlatformTerminalControl view) {
            // The scroll bar is disabled while _terminalControl still refers to the view, then the
            // link is dropped.
            this.DisableScrollBar();
            view.DetachSession();
            this._terminalControl = null;
        }

        public void InternalCloseDocument(ISelvotiaDocument document) {
            ;
        }

        #endregion

        #region ISessionオブジェクトから

        //ウィンドウ左下の文字列用
        public void DoIdleEvent() {
            //実際に通信開始してから以降でないとTerminalConnectionがnull
            if (_connection != null && !_connection.IsClosed) {
                // Runs only while a live connection exists, so the loader and keep-alive stay idle
                // before InternalStart and after close.
                if (this._backgroundShellInfoLoader != null)
                    this._backgroundShellInfoLoader.DoIdleEvent();

                //KeepAlive送信
                if (SelvotiaRuntimeOpts.KeepAliveIntervalSec != 0) {
                    DateTime now = DateTime.Now;
                    // Keep-alive example: with a 60 s interval and last input at 10:00:00, a tick
                    // at 10:01:05 has 65 s idle and sends. The timestamp then moves to 10:01:05.
                    // An interval of 0 disables this check.
                    if (now.Subtract(_userInput.LastUserInputTime).TotalSeconds >= SelvotiaRuntimeOpts.KeepAliveIntervalSec) {
                        try {
                            this._connection.TerminalOutput.SendKeepAliveData();
                            // Only a successful send moves the timestamp; after an IO or socket
                            // error the next idle tick tries again.
                            this._userInput.LastUserInputTime = now;
                        }
                        catch (IOException) {
                        }
                        catch (System.Net.Sockets.SocketException) { //WSAECONNRESET
                        }
                    }
                }
            }
        }

        #endregion

        #region Shell Assist

        /// <summary>
        /// Space is reserved only with assist on, a control taller than 100 and no touch bar. For
        /// example, a height of 80 gives false.
        /// </summary>
        public bool ShellAssistSpaceRequired(double control_height) {
            return _terminalSettings.EnableShellAssist
                && control_height > 100.0
                && !SelvotiaRuntimeOpts.TouchBarAvailable;
        }

        public bool TrySendShellAssistCommand(AssistCandidate cand) {
            // Only the untyped rest is pasted, followed by a space. For example, text "git" with
            // inputLen 2 pastes "t ", and inputLen 0 pastes the whole text. The method always
            // returns true.
            string suffix = cand.inputLen == 0 ? cand.text : cand.text.Substring(cand.inputLen);
            GEnv.GlobalCommands.FindWindowByIndex(
                _currentCompartmentPointer.windowIndex
            ).Command.Paste(this, suffix + " ");
            return true;
        }
        #endregion

        //イベント呼び出し用
        private delegate void HostCauseCloseDelagate(string msg);
    }


    /// <summary>
    /// Timestamps and status for the opening and closing effects. MaxValue means "not yet happened"
    /// for the start, fail, complete and end times, and fields left unset hold DateTime's default
    /// minimum.
    /// </summary>
    public class SessionStatusInfo {
        // Updated by Session. Visible from View.
        public SessionStatus currentStatus; // 開始,実行中,終了
        public DateTime connectionStartTime;
        public DateTime connectionFailTime; // 開始に失敗した時刻
        public DateTime connectionOpeningStage1EndTimeMin; // 開始演出1の最低保証時刻
        public DateTime connectionCompleteTime; // Connection Complete Time
        public DateTime openingEffectStage1CompleteTime; // Time when OnConnectionComplete event was on queue.
        public DateTime connectionOpeningStage2StartTime;
        public DateTime connectionOpeningStage2EndTime; // 開始演出2の終了時刻
        public DateTime connectionEndTime; // 終了した時刻
        public DateTime connectionEndEffectStage1EndTime; // 終了演出1の終了時刻
        public DateTime lastUserInputTime; // 最後にユーザーが入力した時刻

        public SessionStatusInfo() {
            this.connectionStartTime = DateTime.MaxValue;
            this.connectionFailTime = DateTime.MaxValue;
            this.connectionCompleteTime = DateTime.MaxValue;
            this.connectionEndTime = DateTime.MaxValue;
            this.lastUserInputTime = DateTime.MinValue;
        }

        public bool ConnectionStarted {
            get { //Stage1に入ったら"Started"
                // True from OpeningStage1 through Running; closing and standby states count as not
                // started.
                return currentStatus == SessionStatus.OpeningStage1 || currentStatus == SessionStatus.OpeningStage2 || currentStatus == SessionStatus.Running;
            }
        }
        public bool OpeningEffectStage1Completed {
            get {
                return currentStatus == SessionStatus.OpeningStage2 || currentStatus == SessionStatus.Running;
            }
        }

        public bool LastConnectionIsFailed {
            // A failure counts only if it followed the latest start. For example, a start at 10:00
            // and a failure at 10:00:05 give true, and a later start at 10:01 makes it false
            // again.
            get { return connectionFailTime != DateTime.MaxValue && connectionStartTime < connectionFailTime; }
        }

        #region Updated by Session
        public void MarkConnectionStartTime(DateTime now, double opening_effect_time_sec) {
            this.currentStatus = SessionStatus.OpeningStage1;
            this.connectionStartTime = now;
            // The first opening stage lasts at least opening_effect_time_sec, even if the
            // connection completes sooner.
            this.connectionOpeningStage1EndTimeMin = now.AddSeconds(opening_effect_time_sec);
        }

        public void FailConnectionStarted(DateTime now) {
            // A failed start goes straight back to Standby, skipping the closing stages.
            this.currentStatus = SessionStatus.Standby;
            this.connectionFailTime = now;
        }

        public void MarkOpeningEffectStage1Complete(DateTime now) {
            openingEffectStage1CompleteTime = now;
        }

        public void MarkConnectionCompleteTime(DateTime now) {
            connectionCompleteTime = now;
        }

        /// <summary>
        /// Must be polled repeatedly; each call advances at most one stage. For example, a start at
        /// t with a minimum of 1.5 s and completion at t+0.4 moves to OpeningStage2 on the first
        /// call at or after t+1.5. With a stage-two length of 0.5, a later call at or after t+2.0
        /// gives Running. connectionCompleteTime starts at MaxValue, so stage one holds until
        /// MarkConnectionCompleteTime.
        /// </summary>
        public void CheckStatusRunning(DateTime now, double opening_effect_stage2_time_sec) {
            if (currentStatus == SessionStatus.OpeningStage1) {
                // Proceed if Minimum time of the stage 1 has passed after it started and the connection has completed.
                if (connectionOpeningStage1EndTimeMin <= now && connectionCompleteTime <= now) {
                    this.currentStatus = SessionStatus.OpeningStage2;
                    this.connectionOpeningStage2StartTime = now;
                    this.lastUserInputTime = now;
                    this.connectionOpeningStage2EndTime = now.AddSeconds(opening_effect_stage2_time_sec);
                }
            }
            else if (currentStatus == SessionStatus.OpeningStage2 && connectionOpeningStage2EndTime <= now) {
                this.currentStatus = SessionStatus.Running;
            }
        }

        /// <summary>
        /// Apart from Terminated, the result depends only on the times, not the current status.
        /// Example with the end at T, stage one at 1 s and stage two at 0.5 s: T+0.3 gives
        /// ClosingStage1, T+1.2 gives ClosingStage2 (0.2 past stage one), and T+1.6 gives Standby.
        /// With no end marked, the result is Standby.
        /// </summary>
        public void CheckStatusClosing(DateTime now, double closing_effect_stage2_time_sec) {
            if (currentStatus == SessionStatus.Terminated)
                return;
            double sinceEndTime = now.Subtract(connectionEndTime).TotalSeconds;
            double sinceEndEffectStage1EndTime = now.Subtract(connectionEndEffectStage1EndTime).TotalSeconds;
            if (sinceEndTime > 0 && sinceEndEffectStage1EndTime < 0) {
                this.currentStatus = SessionStatus.ClosingStage1;
            }
            else if (sinceEndEffectStage1EndTime <= closing_effect_stage2_time_sec) {
                this.currentStatus = SessionStatus.ClosingStage2;
            }
            else {
                this.currentStatus = SessionStatus.Standby;
            }
        }

        public void MarkConnectionEndTime(DateTime now, double closing_stage1_effect_time) {
            // Closing stage one ends closing_stage1_effect_time seconds from now;
            // CheckStatusClosing measures stage two from that point.
            this.currentStatus = SessionStatus.ClosingStage1;
            this.connectionEndTime = now;
            this.connectionEndEffectStage1EndTime = now.AddSeconds(closing_stage1_effect_time);
        }

        public void MarkTerminate() {
            // Terminated is final: CheckStatusClosing leaves it unchanged.
            this.currentStatus = SessionStatus.Terminated;
        }
        #endregion
    }
}
