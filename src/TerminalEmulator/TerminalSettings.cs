/*
 * Keeps one terminal session's mode settings in private fields behind plain get/set properties,
 * with defaults set by the constructor. Clone builds a fresh instance and calls the virtual
 * Import, so a subclass that overrides Import also carries its own fields into copies. WriteTo
 * wraps WriteTo_Content in one JSON object and writes only values that differ from fixed defaults.
 * Parse fills the fields back, using a default for each missing key. Deserialize is the entry
 * point for reading: it picks the class from the keys present, then runs the virtual Parse.
 */
using Selvotia;
using Selvotia.Core;
using Selvotia.Protocols;
using Travis.IO;

namespace Selvotia.TerminalEmulator
{
	/// <summary>
	/// ターミナルの設定項目をすべて含むクラスです。
	/// </summary>
	public class TerminalSettings
	{
		#region constants
		#region ModeGroup-1
		private EncodingType _encoding;
		private TerminalType _terminalType;
		private bool _localecho;
		private LineFeedRule _lineFeedRule;
		private NewLine _transmitnl;
		#endregion

		#region ModeGroup-3
		private string _caption;
		private LogType _logType;
		#endregion

		#region ModeGroup-4
		private AltKeyAction _leftAltKey;
		private AltKeyAction _rightAltKey;
		#endregion

        #region Modegroup-5
	    private string _connectSound;
        private string _bellSound;
	    private bool _enableShellAssist;
        #endregion
        #endregion

        /// <summary>
        /// Reads the platform's terminal preferences while constructing, so GEnv.Platform must
        /// already be set before any instance is created. Shell assistance starts on only when a
        /// Terminal preference exists and asks for it; otherwise it starts off.
        /// </summary>
        public TerminalSettings()
		{
            _encoding = EncodingType.UTF8;
            _terminalType = TerminalType.XTerm;
			_localecho = false;
			_lineFeedRule = LineFeedRule.Normal;
			_transmitnl = NewLine.CR;
			_logType = LogType.None;
			_leftAltKey = AltKeyAction.Meta;
			_rightAltKey = AltKeyAction.Meta;
		    TerminalPreference tpref = GEnv.Platform.Preferences.Terminal;
            _enableShellAssist = tpref!=null && tpref.InitialEnableShellAssist;
		}

		public virtual TerminalSettings Clone() {
			TerminalSettings nts = new TerminalSettings();
			nts.Import(this);
			return nts;
		}
        /// <summary>
        /// ターミナル設定項目をコピー
        /// </summary>
        /// <param name="src"></param>
        public virtual void Import(TerminalSettings src) {
            // Every base field is assigned here, and Clone relies on that: a field added to the
            // class but not copied here would keep its constructor default in the clone instead of
            // the source value.
            _encoding = src.Encoding;
            _terminalType = src.TerminalType;
            _localecho = src.LocalEcho;
            _lineFeedRule = src.LineFeedRule;
            _transmitnl = src.TransmitNL;
            _caption = src.Caption;
            _logType = src._logType;
            _leftAltKey = src._leftAltKey;
            _rightAltKey = src._rightAltKey;
            _connectSound = src._connectSound;
            _bellSound = src._bellSound;
            _enableShellAssist = src._enableShellAssist;
        }

        //Property群
        #region プロパティ
        #region ModeGroup-1
        public EncodingType Encoding {
			get {
				return _encoding;
			}
            set
            {
                _encoding = value;
            }
		}
        public TerminalType TerminalType
        {
			get {
				return _terminalType;
			}
            set
            {
                _terminalType = value;
            }
		}
        public NewLine TransmitNL
        {
			get {
				return _transmitnl;
			}
            set
            {
                _transmitnl = value;
            }
		}
        public bool LocalEcho
        {
			get {
				return _localecho;
			}
            set
            {
                _localecho = value;
            }
		}
        public LineFeedRule LineFeedRule
        {
			get {
				return _lineFeedRule;
			}
            set
            {
                _lineFeedRule = value;
            }
		}
		#endregion

		#region ModeGroup-3

        public string Caption
        {
			get {
				return _caption;
			}
            set
            {
                _caption = value;
            }
		}
        public LogType LogType
        {
			get {
				return _logType;
			}
            set
            {
                _logType = value;
            }
		}

		#endregion

		#region ModeGroup-4
        public AltKeyAction LeftAltKey
        {
			get {
				return _leftAltKey;
			}
            set
            {
                _leftAltKey = value;
            }
		}
        public AltKeyAction RightAltKey
        {
			get {
				return _rightAltKey;
			}
            set
            {
                _rightAltKey = value;
            }
		}
		#endregion

        #region ModeGroup-5
        /// <summary>
        /// 接続完了時の音声ファイルへのパス。
        /// </summary>
        public string ConnectSound {
            get {
                return _connectSound;
            }
            set {
                _connectSound = value;
            }
        }
        /// <summary>
        /// チャイムの音声ファイルへのパス。
        /// </summary>
        public string BellSound {
            get {
                return _bellSound;
            }
            set {
                _bellSound = value;
            }
        }
        /// <summary>
        /// 初期状態において、ShellAssist が有効が否か。
        /// </summary>
        public bool EnableShellAssist {
            get {
                return _enableShellAssist;
            }
            set {
                _enableShellAssist = value;
            }
        }
        #endregion
        #endregion


        /// <summary>
        /// The braces are written here, not in WriteTo_Content, so subclasses that override
        /// WriteTo_Content add their keys inside the same object.
        /// </summary>
        public void WriteTo(JSONWriter jw) {
            jw.beginObject();
            WriteTo_Content(jw);
            jw.endObject();
        }
        /// <summary>
        /// Each key is written only when its value differs from a fixed default, which keeps the
        /// output short. For example, a default-constructed instance with shell assistance off
        /// writes only leftAltKey and rightAltKey, both as Meta, because Meta is not Menu.
        /// </summary>
        protected virtual void WriteTo_Content(JSONWriter jw) {
            if (!string.IsNullOrEmpty(_caption)) {
                jw.key("caption").value(_caption);
            }
            // UTF8 is left out here, and Parse turns a missing encoding into UTF8_Latin.
            if (_encoding != EncodingType.UTF8) {
                jw.key("encoding").value(_encoding.ToString());
            }
            if (_terminalType != TerminalType.XTerm) {
                jw.key("terminalType").value(_terminalType.ToString());
            }
            if (_transmitnl != NewLine.CR) {
                jw.key("transmitNL").value(_transmitnl.ToString());
            }
            if (_lineFeedRule != LineFeedRule.Normal) {
                jw.key("lineFeedRule").value(_lineFeedRule.ToString());
            }
            if (_localecho) {
                jw.key("localEcho").value(_localecho);
            }
            if (_logType != LogType.None) {
                jw.key("logType").value(_logType.ToString());
            }
            if (_leftAltKey != AltKeyAction.Menu) {
                jw.key("leftAltKey").value(_leftAltKey.ToString());
            }
            if (_rightAltKey != AltKeyAction.Menu) {
                jw.key("rightAltKey").value(_rightAltKey.ToString());
            }
            if (!string.IsNullOrEmpty(_connectSound)) {
                jw.key("connectSound").value(_connectSound);
            }
            if (!string.IsNullOrEmpty(_bellSound)) {
                jw.key("bellSound").value(_bellSound);
            }
            if (_enableShellAssist) {
                jw.key("enableShellAssist").value(_enableShellAssist);
            }
        }
        /// <summary>
        /// Every field is assigned, with a default for each absent key, so values set on this
        /// instance before Parse never survive it.
        /// </summary>
        protected virtual void Parse(JSONObject jo) {
            // A missing caption becomes an empty string rather than null, and WriteTo skips both
            // null and empty, so a null caption reads back as empty.
            _caption = jo.optString("caption", string.Empty);
            // An explicit "UTF8" is also mapped to UTF8_Latin, so UTF8 never comes out of Parse.
            // For example, a session saved with UTF8 writes no encoding key and reads back as
            // UTF8_Latin.
            _encoding = ParseUtil.ParseEnum<EncodingType>(jo.optString("encoding"), EncodingType.UTF8_Latin);
            if (_encoding == EncodingType.UTF8) {
                _encoding = EncodingType.UTF8_Latin;
            }
            _terminalType = ParseUtil.ParseEnum<TerminalType>(jo.optString("terminalType"), TerminalType.XTerm);
            _transmitnl = ParseUtil.ParseEnum<NewLine>(jo.optString("transmitNL"), NewLine.CR);
            _lineFeedRule = ParseUtil.ParseEnum<LineFeedRule>(jo.optString("lineFeedRule"), LineFeedRule.Normal);
            _localecho = jo.optbool("localEcho", false);
            _logType = ParseUtil.ParseEnum<LogType>(jo.optString("logType"), LogType.None);
            _leftAltKey = ParseUtil.ParseEnum<AltKeyAction>(jo.optString("leftAltKey"), AltKeyAction.Menu);
            _rightAltKey = ParseUtil.ParseEnum<AltKeyAction>(jo.optString("rightAltKey"), AltKeyAction.Menu);
            _connectSound = jo.optString("connectSound");
            _bellSound = jo.optString("bellSound");
            _enableShellAssist = jo.optbool("enableShellAssist", false);
        }
        /// <summary>
        /// Deserialize terminal settings.
        /// </summary>
        /// <param name="jo">JSON object</param>
        /// <returns>A deserialized instance</returns>
        public static TerminalSettings Deserialize(JSONObject jo) {
            TerminalSettings ts;
            // A baudRate key marks a serial-line setting, so SerialTerminalSettings is created and
            // the virtual Parse call below dispatches to it.
            if (jo != null && jo.has("baudRate")) {
                ts = new SerialTerminalSettings();
            }
            else {
                ts = new TerminalSettings();
            }
            // With a null object nothing is parsed, and the constructor defaults are returned,
            // including the preference-based shell-assist value.
            if (jo != null) {
                ts.Parse(jo);
            }
            return ts;
        }
    }
}
