using System;

namespace Common.Protocols {
    using System.Reflection;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal class strings_ja {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings_ja() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Common.Protocols.strings_ja", typeof(strings_ja).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Caption_CygwinLoginDialog_ConnectingCygwin {
            get {
                return ResourceManager.GetString("Caption.CygwinLoginDialog.ConnectingCygwin", resourceCulture);
            }
        }
        
        internal static string Caption_CygwinLoginDialog_ConnectingSFU {
            get {
                return ResourceManager.GetString("Caption.CygwinLoginDialog.ConnectingSFU", resourceCulture);
            }
        }
        
        internal static string Caption_TCPTerminalConnection_UsingSOCKS {
            get {
                return ResourceManager.GetString("Caption.TCPTerminalConnection.UsingSOCKS", resourceCulture);
            }
        }
        
        internal static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common.Cancel", resourceCulture);
            }
        }
        
        internal static string Common_OK {
            get {
                return ResourceManager.GetString("Common.OK", resourceCulture);
            }
        }
        
        internal static string Enum_IPVersionPriority_Both {
            get {
                return ResourceManager.GetString("Enum.IPVersionPriority.Both", resourceCulture);
            }
        }
        
        internal static string Enum_IPVersionPriority_V4Only {
            get {
                return ResourceManager.GetString("Enum.IPVersionPriority.V4Only", resourceCulture);
            }
        }
        
        internal static string Enum_IPVersionPriority_V6Only {
            get {
                return ResourceManager.GetString("Enum.IPVersionPriority.V6Only", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog__advancedOptionCheck {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog._advancedOptionCheck", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog__homeDirectoryLabel {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog._homeDirectoryLabel", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog__lMessage {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog._lMessage", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog__logFileLabel {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog._logFileLabel", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog__logTypeLabel {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog._logTypeLabel", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog__shellLabel {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog._shellLabel", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog_TextCygwin {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog.TextCygwin", resourceCulture);
            }
        }
        
        internal static string Form_CygwinLoginDialog_TextSFU {
            get {
                return ResourceManager.GetString("Form.CygwinLoginDialog.TextSFU", resourceCulture);
            }
        }
        
        internal static string Message_AddressNotResolved {
            get {
                return ResourceManager.GetString("Message.AddressNotResolved", resourceCulture);
            }
        }
        
        internal static string Message_ConnectionTimedOut {
            get {
                return ResourceManager.GetString("Message.ConnectionTimedOut", resourceCulture);
            }
        }
        
        internal static string Message_CygwinLoginDialog_ConnectionError {
            get {
                return ResourceManager.GetString("Message.CygwinLoginDialog.ConnectionError", resourceCulture);
            }
        }
        
        internal static string Message_CygwinLoginDialog_EmptyHomeDirectory {
            get {
                return ResourceManager.GetString("Message.CygwinLoginDialog.EmptyHomeDirectory", resourceCulture);
            }
        }
        
        internal static string Message_CygwinLoginDialog_EmptyShell {
            get {
                return ResourceManager.GetString("Message.CygwinLoginDialog.EmptyShell", resourceCulture);
            }
        }
        
        internal static string Message_CygwinUtil_FailedToConnect {
            get {
                return ResourceManager.GetString("Message.CygwinUtil.FailedToConnect", resourceCulture);
            }
        }
        
        internal static string Message_CygwinUtil_KeyNotFound {
            get {
                return ResourceManager.GetString("Message.CygwinUtil.KeyNotFound", resourceCulture);
            }
        }
        
        internal static string Message_FailedToConnectAddress {
            get {
                return ResourceManager.GetString("Message.FailedToConnectAddress", resourceCulture);
            }
        }
        
        internal static string Message_FailedToConnectPort {
            get {
                return ResourceManager.GetString("Message.FailedToConnectPort", resourceCulture);
            }
        }
        
        internal static string Message_HostKeyChecker_AskHostKeyRegister {
            get {
                return ResourceManager.GetString("Message.HostKeyChecker.AskHostKeyRegister", resourceCulture);
            }
        }
        
        internal static string Message_HostKeyChecker_AskHostKeyRenew {
            get {
                return ResourceManager.GetString("Message.HostKeyChecker.AskHostKeyRenew", resourceCulture);
            }
        }
        
        internal static string Message_SerialTerminalConnection_ConfigError {
            get {
                return ResourceManager.GetString("Message.SerialTerminalConnection.ConfigError", resourceCulture);
            }
        }
        
        internal static string Message_SerialTerminalConnection_ReproduceError {
            get {
                return ResourceManager.GetString("Message.SerialTerminalConnection.ReproduceError", resourceCulture);
            }
        }
        
        internal static string Message_SFUUtil_FailedToConnect {
            get {
                return ResourceManager.GetString("Message.SFUUtil.FailedToConnect", resourceCulture);
            }
        }
        
        internal static string Message_SFUUtil_KeyNotFound {
            get {
                return ResourceManager.GetString("Message.SFUUtil.KeyNotFound", resourceCulture);
            }
        }
        
        internal static string Message_SSHConnector_Cancelled {
            get {
                return ResourceManager.GetString("Message.SSHConnector.Cancelled", resourceCulture);
            }
        }
        
        internal static string Message_SSHTerminalconnection_BreakError {
            get {
                return ResourceManager.GetString("Message.SSHTerminalconnection.BreakError", resourceCulture);
            }
        }
        
        internal static string Message_SSHTerminalConnection_CloseError {
            get {
                return ResourceManager.GetString("Message.SSHTerminalConnection.CloseError", resourceCulture);
            }
        }
        
        internal static string Message_SSHTerminalConnection_ReproduceErrorOnSSH1 {
            get {
                return ResourceManager.GetString("Message.SSHTerminalConnection.ReproduceErrorOnSSH1", resourceCulture);
            }
        }
        
        internal static string Message_SSHTerminalConnection_ReproduceErrorOnSSH2 {
            get {
                return ResourceManager.GetString("Message.SSHTerminalConnection.ReproduceErrorOnSSH2", resourceCulture);
            }
        }
        
        internal static string Message_Telnet_FailedToSendSuppressGoAhead {
            get {
                return ResourceManager.GetString("Message.Telnet.FailedToSendSuppressGoAhead", resourceCulture);
            }
        }
        
        internal static string Message_Telnet_FailedToSendTerminalType {
            get {
                return ResourceManager.GetString("Message.Telnet.FailedToSendTerminalType", resourceCulture);
            }
        }
        
        internal static string Message_Telnet_FailedToSendWidnowSize {
            get {
                return ResourceManager.GetString("Message.Telnet.FailedToSendWidnowSize", resourceCulture);
            }
        }
    }
}
