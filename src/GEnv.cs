/*
 * Static holder of process-wide services. Init builds the string resource, session manager, global
 * commands and the private key and password stores, and the getters hand out those single
 * instances. Platform and PlatformEvents are public fields set outside this class. The default
 * render profile is parsed from a JSON string in the string resource on first use and then cached.
 */
using System.Text;
using Selvotia.Core;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Selvotia.Application;
using Travis.IO;

namespace Selvotia {
    /// <summary>
    /// 全体で共有される情報
    /// コア固有
    /// </summary>
    public class GEnv {

        //デフォルトのレンダー設定
        private static RenderProfile _defaultRenderProfile;

        //application lifetimeのfacility
        private static SessionManager _sessionManager;
        private static StringResource _stringResource;

        private static SelvotiaGlobalCommand _globalCommands;

        //SSH接続パラメータ
        private static PrivateKeyCollection _privateKeyCollection;
        private static PasswordCollection _passwordCollection;

        public static ISelvotiaPlatform Platform;
        public static ISelvotiaPlatformEvents PlatformEvents;

        public GEnv() {
        }
        /// <summary>
        /// Loads the string resource first; the other service getters return null until Init has
        /// run.
        /// </summary>
        public static void Init() {
            ReloadStringResource();
            _sessionManager = new SessionManager();
            _globalCommands = new SelvotiaGlobalCommand();
            _privateKeyCollection = new PrivateKeyCollection();
            _passwordCollection = new PasswordCollection();
        }

        /// <summary>
        /// Loads the resource on first use if Init has not run yet.
        /// </summary>
        public static StringResource Strings {
            get {
                if (_stringResource == null)
                    ReloadStringResource();
                return _stringResource;
            }
        }

        public static SessionManager SessionManager {
            get {
                return _sessionManager;
            }
        }

        public static SelvotiaGlobalCommand GlobalCommands {
            get {
                return _globalCommands;
            }
        }

        public static PrivateKeyCollection PrivateKeyCollection {
            get {
                return _privateKeyCollection;
            }
        }

        public static PasswordCollection PasswordCollection {
            get {
                return _passwordCollection;
            }
        }

        private static void ReloadStringResource() {
            _stringResource = new StringResource("Selvotia.TerminalEmulator.strings", GUtil.CurrentAssembly, true);
        }

        //レンダー設定
        public static RenderProfile DefaultRenderProfile {
            get {
                // Parsed on first access and reused afterwards.
                if (_defaultRenderProfile == null)
                    _defaultRenderProfile = new RenderProfile(new JSONObject(new JSONTokener(DefaultRenderProfileSource)));
                return _defaultRenderProfile;
            }
        }
        public static string DefaultRenderProfileSource {
            get {
                // Reads the field directly rather than through Strings, so the resource must
                // already be loaded by Init or Strings, or this throws NullReferenceException.
                return _stringResource.GetString("defaultRenderProfile");
            }
        }
    }
}
