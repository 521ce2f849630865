/*
 * Reads the caret row of a snapshot for a shell prompt, which ends in "$ ", "# ", "% " or "> ".
 * With nothing typed after it the state is Prompt, with the caret at the end of the typed text
 * CommandInput, with the caret inside it CommandModify; the typed words are CurrentCommand, the last
 * one being "" when the text ends with a blank. An application on the alternate screen, or a row
 * with no prompt, gives Unknown.
 */
using System.Collections.Generic;
using System.Text;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>キャレット行からシェルのプロンプトと入力中のコマンドを読み取る。</para>
	/// </summary>
	public class PromptRecognition {
		private PromptRecogState _state;
		private List<string> _currentCommand;

		private PromptRecognition(PromptRecogState state, List<string> command) {
			_state = state;
			_currentCommand = command;
		}

		public PromptRecogState State {
			get { return _state; }
		}
		/// <summary>
		/// The words typed after the prompt; empty unless State is CommandInput or CommandModify.
		/// </summary>
		public List<string> CurrentCommand {
			get { return _currentCommand; }
		}

		/// <summary>
		/// Null for a null snapshot, otherwise always an object.
		/// </summary>
		public static PromptRecognition RecognizePrompt(TransientDocument doc, TerminalSession session) {
			if (doc == null)
				return null;
			PromptRecognition unknown = new PromptRecognition(PromptRecogState.Unknown, new List<string>());
			if (doc.IsAppMode)
				return unknown;
			TransientDocument.Line line = doc.LineAt(doc.CaretY);
			if (line == null)
				return unknown;

			StringBuilder b = new StringBuilder();
			for (int i = 0; i < line.length; i++)
				b.Append(line.chars[i].value);
			string text = b.ToString();

			int commandStart = FindPromptEnd(text);
			if (commandStart < 0)
				return unknown;
			int caret = session == null || session.Terminal == null ? text.Length : session.Terminal.GetDocument().CaretColumn;
			if (caret < commandStart)
				return unknown;

			string command = text.Substring(commandStart).Replace(GLine.WIDECHAR_PAD.ToString(), string.Empty);
			List<string> words = new List<string>();
			foreach (string w in command.Split(' ')) {
				if (w.Length > 0)
					words.Add(w);
			}
			if (words.Count == 0)
				return new PromptRecognition(PromptRecogState.Prompt, words);
			if (command.EndsWith(" "))
				words.Add(string.Empty);
			int end = text.TrimEnd(' ').Length;
			PromptRecogState state = caret >= end ? PromptRecogState.CommandInput : PromptRecogState.CommandModify;
			return new PromptRecognition(state, words);
		}

		// プロンプトの終わり("$ "など)の次の位置。見つからなければ-1
		private static int FindPromptEnd(string text) {
			for (int i = 0; i < text.Length; i++) {
				char ch = text[i];
				if ((ch == '$' || ch == '#' || ch == '%' || ch == '>') && (i + 1 == text.Length || text[i + 1] == ' '))
					return i + 2 > text.Length ? text.Length : i + 2;
			}
			return -1;
		}
	}
}
