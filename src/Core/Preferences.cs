/*
 * Defines an abstract preference store and its per-area sections (effects, terminal, SSH, network,
 * AWS). Each section sets defaults in its constructor, has a Deserialize that falls back to those
 * defaults for missing keys, and has a WriteTo that emits one JSON object. PreferenceBase.Load
 * reads the MRU list first, then fonts, file histories, the saved session list (resolved against
 * the MRU) and the sections. WriteTo emits them back and, when enabled, one entry per live
 * session. The CopyToRuntimeOpts methods push loaded values into the static SelvotiaRuntimeOpts
 * fields and PEnv.Options.
 */
using System;
using System.Collections.Generic;

using Selvotia.TerminalEmulator;
using Selvotia.Protocols;

using Travis;
using Travis.IO;


namespace Selvotia.Core {
	//各ウインドウへのポインタのリストのデータ。セッション名（MRUのインデックスで保持）、ウインドウ番号、カーソルの行列位置、ズームオーダー
	public class InitialSessionPointer {
		public ConnectionParameter connectionParameter;
		public JSONObject renderProfileSource;
		public TerminalSettings terminalSettings;
		public int windowNumber, row, column, zOrder;
	}

	/// <summary>
	/// Subclasses supply the storage paths and the map from compartment window index to saved
	/// window number; the base class reads and writes the shared JSON layout.
	/// </summary>
	public abstract class PreferenceBase {
		protected MRUList _mru;
		protected MRUFontList _fonts;
		/// <summary>
		/// Rebuilt on each Load; entries whose MRU index no longer resolves are dropped.
		/// </summary>
		protected List<InitialSessionPointer> _initialSessionPointers;

		public AWSPreference AWS;
		public EffectPreferences Effects;
		public TerminalPreference Terminal;
		public SSHPreference SSH;
		public NetworkPreference Network;
		public int launchCount;
		public RenderProfile InitialRenderProfile;
		public UserInfoPreference UserInfo;
		public string Lang;
		public bool guevara;
		public List<string> backgroundPictureFileHistory, soundFileHistory;

		/// <summary>
		/// Only the MRU list and user info exist after construction; fonts, histories and sections
		/// stay null until Load or ResetForFirstLaunch runs.
		/// </summary>
		public PreferenceBase() {
			_mru = new MRUList();
			UserInfo = new UserInfoPreference();
		}

		public abstract string StorageID { get; }
		public abstract string PreferenceFileDir { get; }
		public abstract string PreferenceFilePath { get; }
		public abstract string UserInfoFilePath { get; }

		/// <summary>
		/// Keys are CompartmentPointer.windowIndex values and values are the window numbers written
		/// to the session list; an unmapped index is written as 0.
		/// </summary>
		protected abstract Dictionary<int, int> GetWindowMap();
		public MRUList MRU {
			get {
				return _mru;
			}
		}
		public MRUFontList Fonts {
			get {
				return _fonts;
			}
		}

		public List<InitialSessionPointer> InitialSessionPointers {
			get {
				return _initialSessionPointers;
			}
		}

		//読込み
		//  -MRU
		//  -フォントリスト
		//  -ウィンドウ属性
		public virtual bool Load(JSONObject jo) {
			JSONObject rt;
			JSONArray ja;

			// The MRU must load before the font migration and before the session list, because
			// both look up MRU items by index.
			rt = jo.optJSONObject("MRU");
			if (rt != null)
				_mru.Load(rt);
			ja = jo.optJSONArray("fonts");
			if (ja != null)
				_fonts = MRUFontList.Deserialize(ja);
			else
				_fonts = MRUFontList.Default();

			//新バージョン対応。古い設定ファイルからのマイグレーション
			if (rt != null) {
				for (int i = 0; i < _mru.Count; i++) {
					MRUItem m = _mru.FindOrNull(i);
					FontKey k = FontKey.Deserialize(m.GetRenderProfileJSON().getJSONObject("font"));
					if (k.fontType == FontKey.FontType.SystemInstalled && !_fonts.Contains(k))
						_fonts.Add(k);
				}
			}

			//Background, sound MRU
			backgroundPictureFileHistory = new List<string>();
			// Histories keep file order; WriteTo saves at most the first eight.
			ja = jo.optJSONArray("backgroundPictures");
			if (ja != null)
				for (int i = 0; i < ja.length(); i++)
					backgroundPictureFileHistory.Add(ja.getString(i));

			soundFileHistory = new List<string>();
			ja = jo.optJSONArray("soundFiles");
			if (ja != null)
				for (int i = 0; i < ja.length(); i++)
					soundFileHistory.Add(ja.getString(i));
			
			//種々の設定
			ja = jo.optJSONArray("sessionList");
			// Always replaced, so a file without sessionList leaves an empty list rather than the
			// previous one.
			_initialSessionPointers = new List<InitialSessionPointer>();
			if (ja != null) {
				for (int i = 0; i < ja.length(); i++) {
					InitialSessionPointer iss = ReadInitialSessionPointer(ja.getJSONArray(i)); //[セッション設定名, ウィンドウ番号, 行, 列, ズームオーダー]
					if (iss != null)
						_initialSessionPointers.Add(iss);
				}
			}

			rt = jo.optJSONObject("initialRenderProfile");
			// Without a stored profile, the shared default object from GEnv is used.
			InitialRenderProfile = rt != null ? new RenderProfile(rt) : GEnv.DefaultRenderProfile;

			// AWS stays null when the file has no AWS object or the object lacks a required key;
			// WriteTo then omits it.
			AWS = AWSPreference.Deserialize(jo.optJSONObject("AWS"));
			Effects = EffectPreferences.Deserialize(jo.optJSONObject("effects"));
			Terminal = TerminalPreference.Deserialize(jo.optJSONObject("Terminal"));
			SSH = SSHPreference.Deserialize(jo.optJSONObject("SSH"));
			Network = NetworkPreference.Deserialize(jo.optJSONObject("Network"));
			// A missing Lang falls back to the platform's current culture language.
			Lang = jo.optString("Lang", GEnv.Platform.CurrentCultureLang);
			guevara = jo.optbool("guevara", false);

			return true;
		}

		/// <summary>
		/// Resets the fields Load fills, except the MRU, session pointers and guevara, and also
		/// zeroes launchCount. Terminal goes through Deserialize(null) rather than the constructor,
		/// so its LogDirectory gets the default folder under PreferenceFileDir.
		/// </summary>
		public virtual void ResetForFirstLaunch() {
			backgroundPictureFileHistory = new List<string>();
			soundFileHistory = new List<string>();
			_fonts = MRUFontList.Default();

			Effects = new EffectPreferences();
			AWS = new AWSPreference();
			InitialRenderProfile = GEnv.DefaultRenderProfile;
			Terminal = TerminalPreference.Deserialize(null);
			SSH = new SSHPreference();
			Network = new NetworkPreference();

			Lang = GEnv.Platform.CurrentCultureLang;

			launchCount = 0;
		}

		/// <summary>
		/// MRUとセッションポインタのリストを保持。それぞれのセッションとウィンドウの対応を保持。
		/// フォントリストはMRUから再構築する
		/// </summary>
		public virtual void WriteTo(JSONWriter jw) {

			// Lang is skipped when it is empty and guevara when it is false, so Load falls back to
			// the platform language and false for them.
			if (!string.IsNullOrEmpty(Lang))
				jw.key("Lang").value(Lang);
			if (guevara)
				jw.key("guevara").value(true);

			jw.key("launchCount").value(launchCount);

			jw.key("MRU");			
			_mru.WriteTo(jw);
			jw.ln();

			//他の設定
			jw.key("effects");
			Effects.WriteTo(jw);
			jw.ln();

			jw.key("backgroundPictures").array();
			// At most eight entries per history are saved; the rest are dropped.
			for (int i = 0; i < Math.Min(8, backgroundPictureFileHistory.Count); i++)
				jw.value(backgroundPictureFileHistory[i]);
			jw.endArray();

			jw.key("soundFiles").array();
			for (int i = 0; i < Math.Min(8, soundFileHistory.Count); i++)
				jw.value(soundFileHistory[i]);
			jw.endArray();

			// Skipped when Load found no usable AWS object, so the key stays absent on the next
			// load as well.
			if (AWS != null) {
				jw.key("AWS");
				AWS.WriteTo(jw);
				jw.ln();
			}

			jw.key("initialRenderProfile");
			InitialRenderProfile.WriteToJSONWriter(jw);
			jw.ln();

			jw.key("Terminal");
			Terminal.WriteTo(jw);
			jw.ln();

			jw.key("SSH");
			SSH.WriteTo(jw);
			jw.ln();

			jw.key("Network");
			Network.WriteTo(jw);
			jw.ln();

			//セッションリストは単一TabWindowならば不要だが、一応保持。
			if (Terminal.SaveSessionList) {
				jw.key("sessionList");
				jw.array();
				ISession[] sl = GEnv.SessionManager.SessionList;
				// This sorted copy is used only to turn each session's position into a z-order
				// number; the entries themselves are written in SessionList order.
				List<ISession> adjusted = AdjustZOrdersForSerialize(sl);
				foreach (ISession s in sl) {
					WriteSessionPointer(s, GetWindowMap(), adjusted, jw);
				}
				jw.endArray();
				jw.ln();
			}
		}
		/// <summary>
		/// Writes [MRU index, window number, row, column, z-order], the layout
		/// ReadInitialSessionPointer reads back. The session is cast to TerminalSession to get its
		/// connection parameter.
		/// </summary>
		private void WriteSessionPointer(ISession session, Dictionary<int, int> window_map, List<ISession> zorders, JSONWriter jw) {
			//複数ウインドウ時の振る舞いは、"同じMRUインデックスで始まる設定は一まとめに展開する"という風な処理を行いたいところ。Mac移植ではやらない
			CompartmentPointer cp = session.UserCompartmentPtr;

			int index = _mru.FindIndex(((TerminalSession)session).ConnectionParameter);
			if (index != -1) {
				jw.array();
				jw.value(index);
				int winnum;
				// A windowIndex missing from the map is written as window 0.
				if (!window_map.TryGetValue(cp.windowIndex, out winnum))
					winnum = 0;
				jw.value(winnum);
				jw.value(cp.row);
				jw.value(cp.column);
				// The z-order is the session's index in the sorted list, so the values run 0..n-1
				// across all sessions rather than per compartment.
				jw.value(zorders.IndexOf(session));
				jw.endArray();
			}
		}
		/// <summary>
		/// Returns null when the first element does not index an MRU item, or when any read throws,
		/// e.g. on an array shorter than five elements; Load then skips the entry.
		/// </summary>
		private InitialSessionPointer ReadInitialSessionPointer(JSONArray a) {
			try {
				InitialSessionPointer iss = new InitialSessionPointer();
				MRUItem mru = _mru.FindOrNull(a.getInt(0));
				if (mru == null)
					return null;
				else {
					iss.connectionParameter = mru.connectionParameter;
					iss.terminalSettings = mru.terminalSettings;
					iss.renderProfileSource = mru.GetRenderProfileJSON();
				}
				iss.windowNumber = a.getInt(1);
				iss.row = a.getInt(2);
				iss.column = a.getInt(3);
				iss.zOrder = a.getInt(4);
				return iss;
			}
			catch (Exception) {
				return null;
			}
		}
		/// <summary>
		/// Orders sessions by UserCompartmentPtr (window, row, column) and, within one compartment,
		/// by ascending ZOrder. E.g. two sessions at &lt;0:0:0&gt; with ZOrder 7 and 2 come out as
		/// 2 then 7, so they get consecutive indexes with the lower ZOrder first.
		/// </summary>
		private List<ISession> AdjustZOrdersForSerialize(ISession[] sl) {
			List<ISession> ret = new List<ISession>(sl);
			ret.Sort(delegate(ISession s1, ISession s2) {
				int cmp = s1.UserCompartmentPtr.CompareTo(s2.UserCompartmentPtr);
				return cmp != 0 ? cmp : s1.ZOrder - s2.ZOrder;
			});
			return ret;
		}

		//設定内容が変化しないように直後にWriteToが呼ばれないならばここで
		public virtual void ReserveSavePreference() {
		}

	} //end of class

	/// <summary>
	/// エフェクト, アニメーション系の環境設定
	/// </summary>
	public class EffectPreferences {
		//アニメーション系
		public int RegurarOpeningStage1EffectDuration;
		public int DefaultCharacterAnimationTime;
		public int LinefeedAnimationUnitTime;
		public int AppModeSwitchTime;

		/// <summary>
		/// These constructor values also serve as the fallbacks Deserialize uses for missing keys.
		/// </summary>
		public EffectPreferences() {
			RegurarOpeningStage1EffectDuration = 500;
			DefaultCharacterAnimationTime = 120;
			LinefeedAnimationUnitTime = 50;
			AppModeSwitchTime = 200;
		}

		public void WriteTo(JSONWriter jw) {
			jw.beginObject();
			jw.key("RegurarOpeningStage1EffectDuration").value(RegurarOpeningStage1EffectDuration);
			jw.key("LinefeedAnimationUnitTime").value(LinefeedAnimationUnitTime);
			jw.key("DefaultCharacterAnimationTime").value(DefaultCharacterAnimationTime);
			jw.key("AppModeSwitchTime").value(AppModeSwitchTime);
			jw.endObject();
		}
		public static EffectPreferences Deserialize(JSONObject obj) {
			EffectPreferences e = new EffectPreferences();
			if (obj != null) {
				e.RegurarOpeningStage1EffectDuration = obj.optInt("RegurarOpeningStage1EffectDuration", e.RegurarOpeningStage1EffectDuration);
				e.DefaultCharacterAnimationTime = obj.optInt("DefaultCharacterAnimationTime", e.DefaultCharacterAnimationTime);
				e.LinefeedAnimationUnitTime = obj.optInt("LinefeedAnimationUnitTime", e.LinefeedAnimationUnitTime);
				e.AppModeSwitchTime = obj.optInt("AppModeSwitchTime", e.AppModeSwitchTime);
			}
			return e;
		}

		//設定の読込み、書出しはプロセス内で不変なので、ロード後Selvotia.Runtime.Optionsを最新化する仕組みが必要。
		public void CopyToRuntimeOpts() {
			// Three of the four times are copied here; the int values widen to the float statics.
			SelvotiaRuntimeOpts.DEFAULT_CHARACTER_ANIMATION_TIME = DefaultCharacterAnimationTime;
			SelvotiaRuntimeOpts.LINEFEED_ANIMATION_UNIT_TIME = LinefeedAnimationUnitTime;
			SelvotiaRuntimeOpts.APP_MODE_SWITCH_TIME = AppModeSwitchTime;
		}
	}

	/// <summary>
	/// 端末関連の環境設定
	/// </summary>
	public class TerminalPreference {
		public string NonAsciiCharacterFontName;
		public int CaretInterval;
		public bool SaveSessionList;
		public string LogDirectory;
		public string IMEKeyModifier;
		public char IMEKeyBody;
		public int WheelAmount;
		public bool InitialEnableShellAssist;
		public WarningOption charDecodeErrorBehavior;

		/// <summary>
		/// The defaults for IMEKeyModifier and IMEKeyBody differ from the ones Deserialize uses
		/// when a loaded object lacks those keys ("Alt" and "`").
		/// </summary>
		public TerminalPreference() {
			NonAsciiCharacterFontName = "Osaka";
			IMEKeyModifier = "Command"; // alt+` を paste anyではCommand+jに置き換えする
			IMEKeyBody = 'j';
			CaretInterval = 500;
			SaveSessionList = true;
			WheelAmount = 3;
			InitialEnableShellAssist = true;
		}

		public void WriteTo(JSONWriter jw) {
			jw.beginObject();

			jw.key("NonAsciiCharacterFontName").value(NonAsciiCharacterFontName);
			jw.key("CaretInterval").value(CaretInterval);
			jw.key("SaveSessionList").value(SaveSessionList);
			jw.key("LogDirectory").value(LogDirectory);
			// "Alt" is omitted because Deserialize restores it for a missing key;
			// charDecodeErrorBehavior pairs with Ignore in the same way.
			if (IMEKeyModifier != "Alt")
				jw.key("IMEKeyModifier").value(IMEKeyModifier);
			jw.key("IMEKeyBody").value(IMEKeyBody.ToString());
			jw.key("WheelAmount").value(WheelAmount);
			if (charDecodeErrorBehavior != WarningOption.Ignore)
				jw.key("charDecodeErrorBehavior").value(charDecodeErrorBehavior.ToString());
			jw.key("InitialEnableShellAssist").value(InitialEnableShellAssist);

			jw.endObject();
		}
		public static TerminalPreference Deserialize(JSONObject obj) {
			TerminalPreference p = new TerminalPreference();
			if (obj != null) {
				p.NonAsciiCharacterFontName = obj.optString("NonAsciiCharacterFontName", p.NonAsciiCharacterFontName);
				p.CaretInterval = obj.optInt("CaretInterval", p.CaretInterval);
				p.SaveSessionList = obj.optbool("SaveSessionList", p.SaveSessionList);
				p.LogDirectory = obj.optString("LogDirectory", string.Empty);
				p.IMEKeyModifier = obj.optString("IMEKeyModifier", "Alt");
				// Only the first character of the stored string is kept; e.g. "jk" gives 'j'.
				p.IMEKeyBody = obj.optString("IMEKeyBody", "`")[0];
				p.WheelAmount = obj.optInt("WheelAmount", 3);
				p.InitialEnableShellAssist = obj.optbool("InitialEnableShellAssist", true);
				p.charDecodeErrorBehavior = ParseUtil.ParseEnum<WarningOption>(obj.optString("charDecodeErrorBehavior"), WarningOption.Ignore);
			}

			// Runs even for a null object, so first-launch defaults also get a log folder; this
			// needs GEnv.Platform.Preferences to be set already.
			if (string.IsNullOrEmpty(p.LogDirectory))
				p.LogDirectory = GEnv.Platform.Preferences.PreferenceFileDir + @"/log";

			return p;
		}

		//設定の読込み、書出しはプロセス内で不変なので、ロード後Selvotia.Runtime.Optionsを最新化する仕組みが必要。
		public void CopyToRuntimeOpts() {
			SelvotiaRuntimeOpts.DefaultNonAsciiCharacterFontName = NonAsciiCharacterFontName;
			// E.g. 500 ms becomes 0.5 s.
			SelvotiaRuntimeOpts.CaretIntervalSec = CaretInterval * 0.001; //ms -> sec

			//ログ保存フォルダが無かったら作って置こう
			GEnv.Platform.OS.EnsureDirectory(LogDirectory);
		}
	}

	/// <summary>
	/// SSH関連の環境設定
	/// </summary>
	public class SSHPreference {
		public bool ShowKnownHostMessage;
		public int KeepAliveInterval;
		public int privateKeyRetainCount;
		public bool enableECDH;

		public SSHPreference() {
			ShowKnownHostMessage = true;
			KeepAliveInterval = 120; //sec
			privateKeyRetainCount = 10;
			enableECDH = true;
		}
		public void WriteTo(JSONWriter jw) {
			jw.beginObject();
			jw.key("showKnownHostMessage").value(ShowKnownHostMessage);
			jw.key("KeepAliveInterval").value(KeepAliveInterval);
			jw.key("privateKeyRetainCount").value(privateKeyRetainCount);
			// enableECDH is written only when it is false; Deserialize treats a missing key as
			// true.
			if (!enableECDH)
				jw.key("enableECDH").value(false);
			jw.endObject();
		}
		public static SSHPreference Deserialize(JSONObject obj) {
			SSHPreference p = new SSHPreference();
			if (obj != null) {
				p.ShowKnownHostMessage = obj.optbool("showKnownHostMessage", p.ShowKnownHostMessage);
				p.KeepAliveInterval = obj.optInt("KeepAliveInterval", p.KeepAliveInterval);
				p.privateKeyRetainCount = obj.optInt("privateKeyRetainCount", p.privateKeyRetainCount);
				p.enableECDH = obj.optbool("enableECDH", true);
			}
			return p;
		}

		//設定の読込み、書出しはプロセス内で不変なので、ロード後Selvotia.Runtime.Optionsを最新化する仕組みが必要。
		public void CopyToRuntimeOpts() {
			// KeepAliveInterval stays in seconds; the int widens to the double static.
			SelvotiaRuntimeOpts.KeepAliveIntervalSec = KeepAliveInterval;
			SelvotiaRuntimeOpts.EnableECDH = enableECDH;
			SelvotiaRuntimeOpts.PRIVATE_KEY_RETAIN_COUNT = privateKeyRetainCount;
		}
	}

	/// <summary>
	/// ネットワーク関連の環境設定
	/// </summary>
	public class NetworkPreference {
		public IPVersionPriority ipVersionPriority;
		public int timeToShowConnectionDelayBox;

		public bool useSocks;
		public ProxyType proxyType;
		public string socksServer;
		public int socksPort;
		public string socksAccount;
		public string socksPassword;
		public string socksNANetworks;

		public NetworkPreference() {
			ipVersionPriority = IPVersionPriority.Both;
			timeToShowConnectionDelayBox = 3;
			socksServer = string.Empty;
			socksAccount = string.Empty;
			socksPassword = string.Empty;
			socksNANetworks = string.Empty;
		}
		public void WriteTo(JSONWriter jw) {
			jw.beginObject();
			jw.key("ipVersionPriority").value(ipVersionPriority.ToString());
			jw.key("timeToShowConnectionDelayBox").value(timeToShowConnectionDelayBox);

			// useSocks is written only when it is true, and the proxy fields only when a server is
			// set; Deserialize restores the same defaults when they are absent.
			if (useSocks)
				jw.key("useSocks").value(useSocks);
			if (!string.IsNullOrEmpty(socksServer)) {
				jw.key("proxyType").value(proxyType.ToString());
				jw.key("socksServer").value(socksServer);
				jw.key("socksPort").value(socksPort);
				jw.key("socksAccount").value(socksAccount);
				jw.key("socksPassword").value(socksPassword);
				jw.key("socksNANetworks").value(socksNANetworks);
			}
			jw.endObject();
		}
		public static NetworkPreference Deserialize(JSONObject obj) {
			NetworkPreference p = new NetworkPreference();
			if (obj != null) {
				p.ipVersionPriority = ParseUtil.ParseEnum<IPVersionPriority>(obj.optString("ipVersionPriority", "Both"), IPVersionPriority.Both);
				p.timeToShowConnectionDelayBox = obj.optInt("timeToShowConnectionDelayBox", 3);
				p.useSocks = obj.optbool("useSocks", false);
				p.proxyType = ParseUtil.ParseEnum<ProxyType>(obj.optString("proxyType", "Http"), ProxyType.Http);
				p.socksServer = obj.optString("socksServer", string.Empty);
				p.socksPort = obj.optInt("socksPort", 0);
				p.socksAccount = obj.optString("socksAccount", string.Empty);
				p.socksPassword = obj.optString("socksPassword", string.Empty);
				p.socksNANetworks = obj.optString("socksNANetworks", string.Empty);
			}
			return p;
		}

		//設定の読込み、書出しはプロセス内で不変なので、ロード後Selvotia.Runtime.Optionsを最新化する仕組みが必要。
		public void CopyToRuntimeOpts() {
			// Writes into the shared PEnv.Options object in place, so its readers see the new
			// values after this call.
			ProtocolOptions opt = PEnv.Options;
			opt.ipVersionPriority = ipVersionPriority;
			opt.useSocks = useSocks;
			opt.proxyType = proxyType;
			opt.socksServer = socksServer;
			opt.socksPort = socksPort;
			opt.socksAccount = socksAccount;
			opt.socksPassword = socksPassword;
			opt.socksNANetworks = socksNANetworks;
			SelvotiaRuntimeOpts.ConnectionInterruptDialogShowTimeSec = timeToShowConnectionDelayBox;
		}
	}

	/// <summary>
	/// AWS関連の環境設定
	/// </summary>
	public class AWSPreference {
		public string accessKey;
		public string secretKey;
		public string initialRegion;

		public string encryptedAccessKey;
		public string encryptedSecretKey;

		public AWSPreference() {
		}
		/// <summary>
		/// Keeps the plain and encrypted forms in step; WriteTo saves only the encrypted ones, and
		/// Deserialize rebuilds the plain ones from them.
		/// </summary>
		public void SetKey(string acc, string sec) {
			accessKey = acc;
			secretKey = sec;
			encryptedAccessKey = RuntimeUtil.SimpleEncrypt(accessKey);
			encryptedSecretKey = RuntimeUtil.SimpleEncrypt(secretKey);
		}

		public void WriteTo(JSONWriter jw) {
			jw.beginObject();
			jw.key("accessKey").value(encryptedAccessKey);
			jw.key("secretKey").value(encryptedSecretKey);
			jw.key("initialRegion").value(initialRegion);
			jw.endObject();
		}
		/// <summary>
		/// Returns null when the object is absent, or when getString throws JSONException for a
		/// missing key. An empty stored key gives an empty plain value without calling
		/// SimpleDecrypt.
		/// </summary>
		public static AWSPreference Deserialize(JSONObject obj) {
			if (obj == null)
				return null;
			AWSPreference p = new AWSPreference();
			try {
				p.encryptedAccessKey = obj.getString("accessKey");
				p.encryptedSecretKey = obj.getString("secretKey");
				p.accessKey = string.IsNullOrEmpty(p.encryptedAccessKey) ? string.Empty : RuntimeUtil.SimpleDecrypt(p.encryptedAccessKey);
				p.secretKey = string.IsNullOrEmpty(p.encryptedSecretKey) ? string.Empty : RuntimeUtil.SimpleDecrypt(p.encryptedSecretKey);
				p.initialRegion = obj.getString("initialRegion");
				return p;
			}
			catch (JSONException) {
				return null;
			}
		}
	}

	/// <summary>
	/// Process-wide statics read elsewhere; these initial values apply until the CopyToRuntimeOpts
	/// methods overwrite them. Some differ from the preference defaults, e.g. the linefeed time is
	/// 80 here and 50 there, and the key retain count is 20 here and 10 there.
	/// </summary>
	public class SelvotiaRuntimeOpts {
		public static bool TouchBarAvailable;
		public static string TRANSIENT_DOCUMENT_DUMP_PATH = string.Empty;
		public static int PRIVATE_KEY_RETAIN_COUNT = 20;
		public static float DEFAULT_CHARACTER_ANIMATION_TIME = 120;
		public static float LINEFEED_ANIMATION_UNIT_TIME = 80;
		public static float APP_MODE_SWITCH_TIME = 200;
		public static double KeepAliveIntervalSec = 120; //sec
		public static double ConnectionInterruptDialogShowTimeSec = 3; //sec
		public static int RETAIN_PASSWORD_MINUTES = 60; //min
		public static double NonAsciiCharacterTextureHoldTime = 5; //sec
		public static double CaretIntervalSec = 1; //sec
		public static string DefaultNonAsciiCharacterFontName = "Osaka";
		public static bool EnableECDH = true;
		public static int TerminalBufferSize = 1000;
		public static int NETWORK_RESPONSE_DELAY_SIMULATE;
		public static int SERVER_RESPONSE_DELAY_SIMULATE;
	}
}
