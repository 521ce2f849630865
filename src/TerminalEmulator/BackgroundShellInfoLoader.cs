/*
 * Watches a session's shell from the idle loop. The session's FirstCommandOfShell (the command
 * given for a hop server) waits until the newest snapshot shows the shell's prompt, and is then
 * typed once. DoIdleEvent is called on every idle tick while the connection is alive.
 */
namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>シェルの状態をアイドル時に調べる。最初のプロンプトが出たら最初のコマンドを送る。</para>
	/// </summary>
	public class BackgroundShellInfoLoader {
		private TerminalSession _session;

		public BackgroundShellInfoLoader(TerminalSession session) {
			_session = session;
		}

		/// <summary>
		/// Called at the start of a connection with shell assist on. The watch itself needs no
		/// preparation: DoIdleEvent reads the newest snapshot each time.
		/// </summary>
		public void Run() {
		}

		public void DoIdleEvent() {
			TransientDocument last = _session.TransientDocumentList.LastDocument;
			if (last == null || last.PromptRecognition == null || last.PromptRecognition.State != PromptRecogState.Prompt)
				return;
			string first = _session.FirstCommandOfShell;
			if (!string.IsNullOrEmpty(first)) {
				_session.FirstCommandOfShell = null;
				_session.TerminalUserInput.SendCharArray(first);
			}
		}
	}
}
