/*
 * Boots the OSX side of the application. Init sets up global environments, creates two work
 * engines and installs the platform objects. It then loads preferences from a JSON file, falling
 * back to a backup copy, and fixes the thread culture from the loaded language. Last, it queues a
 * thread pool task that loads user info and licence data. The static properties return null until
 * Init has run. The boot task refreshes the backup only from a preference file that loaded
 * successfully, so a bad main file never overwrites a good backup.
 */
using System;
using System.IO;
using System.Threading;

namespace Selvotia.OSX {
	public class SelvotiaRoot {

		private static ConsecutiveWorkEngine _renderingConsecutiveWorkEngine;
		private static ConsecutiveWorkEngine _secondlyConsecutiveWorkEngine;
		
		private static Preferences _preferences; //設定
		private static RenderingResource _renderingResource;

		public static void Init() {
			GEnv.Init();
			Protocols.PEnv.Init();
			
			_renderingConsecutiveWorkEngine = new ConsecutiveWorkEngine(0);
			_secondlyConsecutiveWorkEngine = new ConsecutiveWorkEngine(1000);
			
			GEnv.Platform = new OSXPlatform();
			GEnv.PlatformEvents = new OSXPlatformEvents();
			
			//設定ファイルのロード
			string path_dir = PreferenceFileDir;
			if (!Directory.Exists(path_dir)) {
				Directory.CreateDirectory(path_dir);
			}

			_preferences = new Preferences();
			// The success flag is set only for the main file; loading from the backup leaves it
			// false. If neither file loads, the preferences stay in their first-launch state.
			if (SafeLoadPreference(PreferenceFilePath)) {
				_preferences.Fixed.successfulLoadedFromPreferenceFile = true;
			}
			else if (File.Exists(PreferenceBackupFilePath)) {
				SafeLoadPreference(PreferenceBackupFilePath);
			}

			// Must come after the preference load, because the culture is chosen from
			// Preferences.Lang.
			SetupCulture();
			
			_renderingResource = new RenderingResource();

			//施行する仕事は動的に追加される方式に
			ThreadPool.QueueUserWorkItem(AsyncBootTask);
        }

		private static bool SafeLoadPreference(string path) {
			Travis.IO.JSONObject json = RuntimeUtil.SafeReadJSON(path);
			bool result = false;
			// Returns false both when the file cannot be read and when Load reports failure, but
			// only the unreadable case resets the preferences.
			if (json == null) { //ファイルが無いか体裁が不正なので初期化
				_preferences.ResetForFirstLaunch();
			}
			else {
				result = _preferences.Load(json);
			}
			return result;
		}


		public static ConsecutiveWorkEngine RenderingConsecutiveWorkEngine {
			get {
				return _renderingConsecutiveWorkEngine;
			}
		}
		public static ConsecutiveWorkEngine SecondlyConsecutiveWorkEngine {
			get {
				return _secondlyConsecutiveWorkEngine;
			}
		}

		public static Preferences Preferences { //設定
			get {
				return _preferences;
			}
		}

		public static String PreferenceFileDir { //設定ファイルのパスを得る
			get {
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Selvotia";
			}
		}
		public static String PreferenceFilePath { //設定ファイルのパスを得る
			get {
				return PreferenceFileDir + "/selvotia.json";
			}
		}
		public static String PreferenceBackupFilePath { //設定ファイルのパスを得る
			get {
				return PreferenceFileDir + "/selvotia_backup.json";
			}
		}
		public static String UserInfoFilePath { //設定ファイルのパスを得る
			get {
				return PreferenceFileDir + "/selvotialicense.json";
			}
		}
		public static RenderingResource RenderingResource { //グラフィックスツール
			get {
				return _renderingResource;
			}
		}

		/*
		 * ブート時に唯一行うことを許されている、スレッドプールを使った重い同期処理 
		 * 
		 * カレントディレクトリは変更しないで。ファイルアクセスは絶対パス指定を
		 */
		private static void AsyncBootTask(object unused) {
            try {
				_preferences.UserInfo.SafeLoad(UserInfoFilePath);
                _preferences.UserInfo.LoadLicenseInfo();

                if (_preferences.Fixed.successfulLoadedFromPreferenceFile) { //正しく設定ファイルから読み込めたなら、それをbackupファイルに記録
					// The overwrite flag lets the copy replace an existing backup.
					File.Copy(PreferenceFilePath, PreferenceBackupFilePath, true);
				}
            }
			catch (Exception ex) {
				RuntimeUtil.SilentReportException(ex);
			}
        }
		
		
		private static void SetupCulture() {
			// 現在のプリファレンス（デフォルトもしくは各OSより取得した値がはいっている）よりロケールを決定する
			string culturestr = Preferences.Lang;
			System.Globalization.CultureInfo culture;
			// Only the exact string "ja" selects Japanese; any other value, including null, falls
			// through to en-US.
			if (culturestr == "ja") {
				culture = new System.Globalization.CultureInfo("ja-JP");
			}
			else { // 英語を返したいときは en-US のみ指定している（それ以外の場合、 en-GB とかが入っている場合があるので）
				culture = new System.Globalization.CultureInfo("en-US");
			}

			// Reads the culture the thread had before the two assignments below replace it.
			_preferences.Fixed.SetCulture(System.Globalization.CultureInfo.CurrentCulture);
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = culture;

			SR.Initialize();
		}
	}
}
