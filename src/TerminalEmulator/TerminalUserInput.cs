/*
 * Turns user keystrokes and characters into bytes and sends them through the session's
 * TerminalTransmission. ProcessDialogKey handles the keys that need special treatment: unmodified
 * Enter, Ctrl+Space, function keys, and the editing and navigation keys. It drops all input once
 * the connection reports closed. Plain characters are sent as one byte if ASCII; otherwise they
 * are encoded with the profile named by the current terminal settings. The class also holds the
 * last-input timestamp that the session uses to time keep-alive sends.
 */
using System;
using System.Text;

using Selvotia.Core;
using Selvotia.Protocols;
namespace Selvotia.TerminalEmulator {
    /// <summary>
    /// Doasは端末へのシーケンスキー、その他キー入力を扱います。イベントハンドラでは処理できないキー入力は、
    /// SelvotiaWindow.ProcessDialogCharによってこのクラスのメソッドの呼び出しへと変換されます。
    /// </summary>
    /// <exclude/>
    public class TerminalUserInput
    {
        /// <summary>
        /// Host that supplies settings, connection state, the terminal and the transmission; every
        /// byte this class produces goes out through its TerminalTransmission.
        /// </summary>
        private ITerminalControlHost _session;

        public TerminalUserInput(ITerminalControlHost session)
        {
            this._session = session;
            this._lastUserInputTime = DateTime.Now;
        }

        // - key dispatcher -----------------------
        protected TerminalSettings GetTerminalSettings()
        {
            return _session.TerminalSettings;
        }

        /// <summary>
        /// Set to the construction time; the session's DoIdleEvent measures idle time from this
        /// value and moves it forward after each keep-alive it sends.
        /// </summary>
        private DateTime _lastUserInputTime;
        public DateTime LastUserInputTime
        {
            get
            {
                return this._lastUserInputTime;
            }
            set
            {
                this._lastUserInputTime = value;
            }
        }

        //server_echoの文字送信用バッファ
        private byte[] _sendCharBuffer = new byte[1];


        /// <summary>
        /// Characters below 128 go out as a single byte through the reused one-element buffer,
        /// skipping the encoder. Anything else is encoded with the profile for the current Encoding
        /// setting, so one character may become several bytes.
        /// </summary>
        public void SendChar(char ch)
        {
            if (ch < 128)
            {
                this._sendCharBuffer[0] = (byte)ch;
                this.SendBytes(this._sendCharBuffer);
            }
            else
            {
                EncodingProfile enc = EncodingProfile.Get(this.GetTerminalSettings().Encoding);
                byte[] data = enc.GetBytes(ch);
                this.SendBytes(data);
            }
        }


        /// <summary>
        /// Encodes the whole array in one call with the encoding current at call time, so a change
        /// to the setting applies from the next call on.
        /// </summary>
        public void SendCharArray(char[] chs)
        {
            EncodingProfile enc = EncodingProfile.Get(this.GetTerminalSettings().Encoding);
            byte[] data = enc.GetBytes(chs);
            this.SendBytes(data);
        }

        public void SendCharArray(string str)
        {
            EncodingProfile enc = EncodingProfile.Get(this.GetTerminalSettings().Encoding);
            byte[] data = enc.GetBytes(str.ToCharArray());
            this.SendBytes(data);
        }

        private void SendBytes(byte[] data)
        {
            this._session.TerminalTransmission.Transmit(data);
        }

        //-----
        //上位から一回呼び出される(WindowsのWndProcから飛んでくるWMCHAR)
        public void ProcessDialogKey(ModifierKeys modifiers, Key keybody)
        {
            // Once the connection is closed, every key is ignored. The checks run in a fixed
            // order: the advanced-feature hook, then unmodified Enter, then Ctrl+Space, then
            // sequence keys. Any other combination, such as Shift+Enter, sends nothing.
            if (IsAcceptableUserInput())
            {
                if (ProcessAdvancedFeatureKey(modifiers, keybody))
                {
                    return;
                }
                else if (keybody == Key.Enter && modifiers == ModifierKeys.None)
                {
                    // Enter sends whatever newline sequence TransmitNL selects, not a fixed
                    // character.
                    SendCharArray(TerminalUtil.NewLineChars(GetTerminalSettings().TransmitNL));
                    return;
                }
                else if (keybody == Key.Space && modifiers == ModifierKeys.Control)
                {
                    SendChar('\0');//Ctrl+Spaceは\0
                    return;
                }

                if (IsSequenceKey(keybody))
                {
                    //Sequenceキー
                    ProcessSequenceKey(modifiers, keybody);
                    return;
                }
            }
        }

        private bool IsAcceptableUserInput()
        {
            return !_session.TerminalConnection.IsClosed;
        }

        private bool ProcessAdvancedFeatureKey(ModifierKeys modifiers, Key keybody)
        {
            // Returns false in both modes, so no key is consumed here and dispatch always
            // continues to the checks after it.
            if (_session.Terminal.TerminalMode == TerminalMode.Application)
            {
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sequence keys are F1 through F12, Insert, Delete, and the arrow, paging, Home and End
        /// keys tested in IsScrollKey.
        /// </summary>
        private static bool IsSequenceKey(Key key)
        {
            return (Key.F1 <= key && key <= Key.F12) ||
                (key == Key.Insert || key == Key.Delete) || IsScrollKey(key);
        }

        private static bool IsScrollKey(Key key)
        {
            return key == Key.Up || key == Key.Down ||
                key == Key.Left || key == Key.Right ||
                key == Key.PageUp || key == Key.PageDown ||
                key == Key.Home || key == Key.End;
        }

        /// <summary>
        /// Leaves the byte encoding to the terminal's SequenceKeyData, passing the modifiers
        /// through unchanged, and sends the result as is.
        /// </summary>
        public void ProcessSequenceKey(ModifierKeys modifier, Key body)
        {
            byte[] data = _session.Terminal.SequenceKeyData(modifier, body);
            this.SendBytes(data);
        }
    }


}
