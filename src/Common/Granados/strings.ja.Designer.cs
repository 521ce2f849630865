using System.Reflection;

namespace Common.Granados {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class strings_ja {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings_ja() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Common.Granados.strings_ja", typeof(strings_ja).GetTypeInfo().Assembly);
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
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AuthenticationFailed {
            get {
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
