/*
 * Exposes localized SSH error messages as static string properties, each looking up one fixed key
 * in the resource table named "Common.Granados.strings" in this assembly. Every property goes
 * through a single ResourceManager, which is created on first use and then cached. Each lookup
 * passes the shared Culture value, so setting Culture once changes the language of all later
 * messages. While Culture is null, the manager uses the calling thread's current UI culture.
 */
using System.Reflection;

namespace Common.Granados {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class strings {
        
        /// <summary>
        /// Null until the first read of ResourceManager, then holds the one manager that every
        /// string property reuses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, which makes GetString fall back to the thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built only on the first call; every later call returns the cached instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The resources are found by this base name inside the assembly that defines
                    // this class, reached through GetTypeInfo.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Common.Granados.strings", typeof(strings).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Every string getter reads this field on each call, so a change applies to all later
            // lookups, not to strings already fetched.
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AuthenticationFailed {
            get {
                // ResourceManager.GetString returns null when the key exists neither for the
                // culture nor in the neutral fallback resources.
                return ResourceManager.GetString("AuthenticationFailed", resourceCulture);
            }
        }
        
        internal static string BrokenKeyFile {
            get {
                return ResourceManager.GetString("BrokenKeyFile", resourceCulture);
            }
        }
        
        internal static string NotSSHServer {
            get {
                return ResourceManager.GetString("NotSSHServer", resourceCulture);
            }
        }
        
        internal static string ServerNotSupportedPassword {
            get {
                return ResourceManager.GetString("ServerNotSupportedPassword", resourceCulture);
            }
        }
        
        internal static string ServerNotSupportedRSA {
            get {
                return ResourceManager.GetString("ServerNotSupportedRSA", resourceCulture);
            }
        }
        
        internal static string ServerNotSupportedX {
            get {
                return ResourceManager.GetString("ServerNotSupportedX", resourceCulture);
            }
        }
        
        internal static string ServerRefusedRSA {
            get {
                return ResourceManager.GetString("ServerRefusedRSA", resourceCulture);
            }
        }
        
        internal static string UnexpectedEOF {
            get {
                return ResourceManager.GetString("UnexpectedEOF", resourceCulture);
            }
        }
        
        internal static string UnexpectedResponse {
            get {
                return ResourceManager.GetString("UnexpectedResponse", resourceCulture);
            }
        }
        
        internal static string WrongPassphrase {
            get {
                return ResourceManager.GetString("WrongPassphrase", resourceCulture);
            }
        }
    }
}
