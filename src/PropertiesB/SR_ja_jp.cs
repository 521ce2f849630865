/*
 * Serves the application's localized UI text as static read-only properties, each of which fetches
 * its string by key at the moment it is read. One ResourceManager serves every lookup. It is built
 * lazily, bound to the base name Selvotia.PropertiesB.SR.ja-jp and to this class's own assembly. A
 * shared static culture field decides which localized set is consulted. Callers can set Culture
 * once to pin every property to one culture, or leave it null so each lookup follows the calling
 * thread's current UI culture. No string is cached here, so a later change of culture shows up on
 * the next read of any property.
 */
namespace Selvotia.PropertiesB {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR_ja_jp {
        
        /// <summary>
        /// Backing store for the ResourceManager property. It stays null until that getter first
        /// runs, and from then on every string property reuses it. All lookups therefore share one
        /// manager and the per-culture resource sets it keeps loaded.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture handed to every GetString call below. While it is null, the manager resolves
        /// each lookup against the calling thread's CurrentUICulture. Once it is set through
        /// Culture, it overrides that for all threads, because the field is static and not per
        /// thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor body is empty and every other member is static, so an instance carries
        /// no state and nothing here needs one to read a string.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR_ja_jp() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Builds the manager on the first read and hands back the same instance on every read
            // after that.
            get {
                // A reference comparison is enough here, since the only question is whether the
                // field has been assigned yet.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the embedded resource name without its .resources
                    // suffix. A mismatch does not fail at this point. Instead, GetString throws
                    // MissingManifestResourceException on the first lookup, when no resource set
                    // can be found for the culture or its fallbacks. Culture-specific sets are
                    // searched for as satellite assemblies of the assembly that holds SR_ja_jp.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selvotia.PropertiesB.SR.ja-jp", typeof(SR_ja_jp).Assembly);
                    // The field is written only after the constructor returns, so if construction
                    // throws, the field stays null and the next read tries again.
                    resourceMan = temp;
                }
                // Every string property reads through this getter, so the first string read
                // anywhere in the program is what triggers the construction above.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Returns the last value assigned, or null if nothing has been assigned. With null,
            // lookups use each thread's UI culture.
            get {
                return resourceCulture;
            }
            // Setting a fixed culture changes the lookup for every property. For example, after a
            // ja-JP CultureInfo is assigned, MainTitle is searched in ja-JP, then ja, then the
            // neutral set, regardless of the thread's UI culture.
            set {
                // No check is made on the value. Assigning null restores per-thread lookup.
                // Assigning InvariantCulture makes only the neutral resources match.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Every property from here on follows one pattern: it passes a key, spelled the same as
        /// the property, to GetString together with resourceCulture. GetString returns null when
        /// the key is absent from the chosen culture and from every fallback set. A misspelled key
        /// therefore shows up as a null string, not as an exception. Keys are matched
        /// case-sensitively, because the manager's IgnoreCase stays at its default of false.
        /// </summary>
        internal static string MainTitle {
            get {
                // The string is looked up again on each read. Repeated reads do not reload the
                // resources, because the manager keeps the resource sets it has already loaded.
                return ResourceManager.GetString("MainTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys with the Common_ prefix name no dialog, but each is still one ordinary entry.
        /// Changing its text in the resources affects only readers of this property.
        /// </summary>
        internal static string Common_All {
            get {
                return ResourceManager.GetString("Common_All", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from InterruptConnectionDialog_CancelButton, so the two cancel
        /// texts can differ.
        /// </summary>
        internal static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is used exactly as spelled. The value is whatever text the resources hold under
        /// Common_JPY for the culture in effect.
        /// </summary>
        internal static string Common_JPY {
            get {
                return ResourceManager.GetString("Common_JPY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AWSEC2InstanceListDialog_ keys start here. The prefix is part of the key string
        /// itself, so renaming a property without renaming its resource entry would make that
        /// property return null.
        /// </summary>
        internal static string AWSEC2InstanceListDialog_Title {
            get {
                return ResourceManager.GetString("AWSEC2InstanceListDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key differs from AWSSetupDialog_RegionListLabel, so editing one region text leaves
        /// the other unchanged.
        /// </summary>
        internal static string AWSEC2InstanceListDialog_RegionLabel {
            get {
                return ResourceManager.GetString("AWSEC2InstanceListDialog_RegionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The group's security-group label is read from its own entry, independent of the region
        /// label above.
        /// </summary>
        internal static string AWSEC2InstanceListDialog_SecurityGroupLabel {
            get {
                return ResourceManager.GetString("AWSEC2InstanceListDialog_SecurityGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A button caption in the same dialog group, fetched exactly like the labels.
        /// </summary>
        internal static string AWSEC2InstanceListDialog_ConfigButton {
            get {
                return ResourceManager.GetString("AWSEC2InstanceListDialog_ConfigButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// A message-style key. Like the others, it yields null rather than throwing if the entry
        /// is missing while a resource set exists.
        /// </summary>
        internal static string AWSEC2InstanceListDialog_EC2InstanceNotFound {
            get {
                return ResourceManager.GetString("AWSEC2InstanceListDialog_EC2InstanceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AWSSetupDialog_ keys start here. The Msg-prefixed members at the end of this group
        /// read message entries that are kept apart from the label entries.
        /// </summary>
        internal static string AWSSetupDialog_Title {
            get {
                return ResourceManager.GetString("AWSSetupDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Explanation text is a single resource entry. Any line breaks in it come from the stored
        /// value, not from this property.
        /// </summary>
        internal static string AWSSetupDialog_Explanation {
            get {
                return ResourceManager.GetString("AWSSetupDialog_Explanation", resourceCulture);
            }
        }
        
        /// <summary>
        /// AccessKeyLabel and SecretKeyLabel are two separate label keys. Only label text is read
        /// here.
        /// </summary>
        internal static string AWSSetupDialog_AccessKeyLabel {
            get {
                return ResourceManager.GetString("AWSSetupDialog_AccessKeyLabel", resourceCulture);
            }
        }
        
        internal static string AWSSetupDialog_SecretKeyLabel {
            get {
                return ResourceManager.GetString("AWSSetupDialog_SecretKeyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key differs from AWSEC2InstanceListDialog_RegionLabel, although both concern a
        /// region.
        /// </summary>
        internal static string AWSSetupDialog_RegionListLabel {
            get {
                return ResourceManager.GetString("AWSSetupDialog_RegionListLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// This message and MsgLoginError are separate entries, so each can be reworded without
        /// touching the other.
        /// </summary>
        internal static string AWSSetupDialog_MsgSelectRegion {
            get {
                return ResourceManager.GetString("AWSSetupDialog_MsgSelectRegion", resourceCulture);
            }
        }
        
        internal static string AWSSetupDialog_MsgLoginError {
            get {
                return ResourceManager.GetString("AWSSetupDialog_MsgLoginError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CrashReportDialog_ keys: a title, a message and two button captions, each looked up
        /// on its own.
        /// </summary>
        internal static string CrashReportDialog_Title {
            get {
                return ResourceManager.GetString("CrashReportDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The message body comes back as stored for the culture in effect. Nothing here splits or
        /// formats it.
        /// </summary>
        internal static string CrashReportDialog_Message {
            get {
                return ResourceManager.GetString("CrashReportDialog_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// SendButton and DontSendButton use two keys, so both captions can be localized
        /// independently.
        /// </summary>
        internal static string CrashReportDialog_SendButton {
            get {
                return ResourceManager.GetString("CrashReportDialog_SendButton", resourceCulture);
            }
        }
        
        internal static string CrashReportDialog_DontSendButton {
            get {
                return ResourceManager.GetString("CrashReportDialog_DontSendButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// The GenerateKeyDialog_ keys start here. The group holds field labels, save-option texts,
        /// save-dialog titles and Msg-prefixed messages, each bound to its own entry.
        /// </summary>
        internal static string GenerateKeyDialog_Title {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The algorithm and bit-count labels are plain label entries. Any list of choices shown
        /// beside them does not come from this class.
        /// </summary>
        internal static string GenerateKeyDialog_AlgorithmLabel {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_AlgorithmLabel", resourceCulture);
            }
        }
        
        internal static string GenerateKeyDialog_BitCountLabel {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_BitCountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from InputPassphraseDialog_PassphraseLabel, so the two passphrase
        /// labels can be worded differently.
        /// </summary>
        internal static string GenerateKeyDialog_PassphraseLabel {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_PassphraseLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The confirmation label is its own key, distinct from PassphraseLabel just above.
        /// </summary>
        internal static string GenerateKeyDialog_ConfirmLabel {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_ConfirmLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The caption of the button that starts generation, read like every other entry.
        /// </summary>
        internal static string GenerateKeyDialog_StartGenerateButton {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_StartGenerateButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// MessageLabel here and MsgPleaseWait below are different keys.
        /// </summary>
        internal static string GenerateKeyDialog_MessageLabel {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_MessageLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// SavePrivateKey and the two SavePublicKey variants that follow are three distinct
        /// entries.
        /// </summary>
        internal static string GenerateKeyDialog_SavePrivateKey {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_SavePrivateKey", resourceCulture);
            }
        }
        
        /// <summary>
        /// The OpenSSH and SECSH variants read two separate keys. The matching DialogTitle
        /// properties further down read two more.
        /// </summary>
        internal static string GenerateKeyDialog_SavePublicKeyOpenSSH {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_SavePublicKeyOpenSSH", resourceCulture);
            }
        }
        
        internal static string GenerateKeyDialog_SavePublicKeySECSH {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_SavePublicKeySECSH", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgPassphraseMismatch and MsgEmptyPassphrase are separate messages, so each can be
        /// localized without the other.
        /// </summary>
        internal static string GenerateKeyDialog_MsgPassphraseMismatch {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_MsgPassphraseMismatch", resourceCulture);
            }
        }
        
        internal static string GenerateKeyDialog_MsgEmptyPassphrase {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_MsgEmptyPassphrase", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DialogTitle keys are kept apart from the SavePrivateKey and SavePublicKey option
        /// texts above, so a title and its option can change independently.
        /// </summary>
        internal static string GenerateKeyDialog_SavePrivateKeyDialogTitle {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_SavePrivateKeyDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SECSH title key. Its OpenSSH counterpart follows, in the reverse order from the
        /// option texts above, which makes no difference to lookup.
        /// </summary>
        internal static string GenerateKeyDialog_SavePublicKeySECSHDialogTitle {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_SavePublicKeySECSHDialogTitle", resourceCulture);
            }
        }
        
        internal static string GenerateKeyDialog_SavePublicKeyOpenSSHDialogTitle {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_SavePublicKeyOpenSSHDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgComplete and MsgPleaseWait are the last two GenerateKeyDialog_ entries. Each is
        /// fetched on its own.
        /// </summary>
        internal static string GenerateKeyDialog_MsgComplete {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_MsgComplete", resourceCulture);
            }
        }
        
        internal static string GenerateKeyDialog_MsgPleaseWait {
            get {
                return ResourceManager.GetString("GenerateKeyDialog_MsgPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the only member with the IMEAlternative_ prefix. PreferenceEditor_IMEBoxKey and
        /// TerminalContextMenu_IME read unrelated keys.
        /// </summary>
        internal static string IMEAlternative_Send {
            get {
                return ResourceManager.GetString("IMEAlternative_Send", resourceCulture);
            }
        }
        
        /// <summary>
        /// The InputPassphraseDialog_ keys start here. Besides the passphrase prompts, the group
        /// holds host, account and password labels, each read from its own entry.
        /// </summary>
        internal static string InputPassphraseDialog_Title {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The file-name and format labels are two separate keys, looked up independently.
        /// </summary>
        internal static string InputPassphraseDialog_FileNameLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_FileNameLabel", resourceCulture);
            }
        }
        
        internal static string InputPassphraseDialog_FormatLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_FormatLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A passphrase label distinct from GenerateKeyDialog_PassphraseLabel, even though the
        /// names end alike.
        /// </summary>
        internal static string InputPassphraseDialog_PassphraseLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_PassphraseLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label key. It is separate from the three retention-choice keys that follow.
        /// </summary>
        internal static string InputPassphraseDialog_RetainPassphraseLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_RetainPassphraseLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// DontRetain, Retain1H and RetainUntilQuit are three independent keys. Nothing here fixes
        /// the order in which they appear.
        /// </summary>
        internal static string InputPassphraseDialog_DontRetain {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_DontRetain", resourceCulture);
            }
        }
        
        internal static string InputPassphraseDialog_Retain1H {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_Retain1H", resourceCulture);
            }
        }
        
        internal static string InputPassphraseDialog_RetainUntilQuit {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_RetainUntilQuit", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SSHLoginPassword entry sits in the same prefix group as the passphrase texts but is
        /// its own key.
        /// </summary>
        internal static string InputPassphraseDialog_SSHLoginPassword {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_SSHLoginPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is not shared with NewConnectionDialog_HostNameLabel, although the suffix is
        /// identical.
        /// </summary>
        internal static string InputPassphraseDialog_HostNameLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_HostNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Also distinct from NewConnectionDialog_AccountLabel and SendFeedbackDialog_Account.
        /// </summary>
        internal static string InputPassphraseDialog_AccountLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_AccountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// PasswordLabel here and PreferenceEditor_SocksPassword are unrelated entries.
        /// </summary>
        internal static string InputPassphraseDialog_PasswordLabel {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_PasswordLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// RetainPassword and RetainPassphraseLabel above are different keys.
        /// </summary>
        internal static string InputPassphraseDialog_RetainPassword {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_RetainPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Msg-prefixed entry that ends the group, returned as stored.
        /// </summary>
        internal static string InputPassphraseDialog_MsgBadPassphrase {
            get {
                return ResourceManager.GetString("InputPassphraseDialog_MsgBadPassphrase", resourceCulture);
            }
        }
        
        /// <summary>
        /// The InterruptConnectionDialog_ keys: one message and one cancel caption.
        /// </summary>
        internal static string InterruptConnectionDialog_Message {
            get {
                return ResourceManager.GetString("InterruptConnectionDialog_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// This cancel caption is separate from Common_Cancel.
        /// </summary>
        internal static string InterruptConnectionDialog_CancelButton {
            get {
                return ResourceManager.GetString("InterruptConnectionDialog_CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainWindow_ keys start here. Each is a single caption fetched by its own key.
        /// </summary>
        internal static string MainWindow_EncodingBox {
            get {
                return ResourceManager.GetString("MainWindow_EncodingBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainWindow_LogType and TerminalSettingsEditor_LogType are separate entries, so changing
        /// one leaves the other as it is.
        /// </summary>
        internal static string MainWindow_LogType {
            get {
                return ResourceManager.GetString("MainWindow_LogType", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key differs from PreferenceEditor_EnableShellAssist and
        /// TerminalSettingsEditor_EnableShellAssist.
        /// </summary>
        internal static string MainWindow_ShellAssist {
            get {
                return ResourceManager.GetString("MainWindow_ShellAssist", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainWindow_Settings is read like every other entry, with no fallback to another key if
        /// it is missing.
        /// </summary>
        internal static string MainWindow_Settings {
            get {
                return ResourceManager.GetString("MainWindow_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MRUWindow_ keys: a title, a sort label and two column texts.
        /// </summary>
        internal static string MRUWindow_Title {
            get {
                return ResourceManager.GetString("MRUWindow_Title", resourceCulture);
            }
        }
        
        internal static string MRUWindow_Sort {
            get {
                return ResourceManager.GetString("MRUWindow_Sort", resourceCulture);
            }
        }
        
        /// <summary>
        /// UseTime and Name are two keys. Which one sorts a list is not decided here.
        /// </summary>
        internal static string MRUWindow_UseTime {
            get {
                return ResourceManager.GetString("MRUWindow_UseTime", resourceCulture);
            }
        }
        
        internal static string MRUWindow_Name {
            get {
                return ResourceManager.GetString("MRUWindow_Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NewConnectionDialog_ keys start here and run through the Msg-prefixed validation
        /// messages. Each property reads exactly one entry, and none of them depends on another.
        /// </summary>
        internal static string NewConnectionDialog_Title {
            get {
                return ResourceManager.GetString("NewConnectionDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The connect button caption is its own key, separate from StartMenu_NewConnection.
        /// </summary>
        internal static string NewConnectionDialog_ConnectButton {
            get {
                return ResourceManager.GetString("NewConnectionDialog_ConnectButton", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_HostNameLabel {
            get {
                return ResourceManager.GetString("NewConnectionDialog_HostNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// PortSpecifyBox and MsgBadPort further down are separate entries, although both concern
        /// the port.
        /// </summary>
        internal static string NewConnectionDialog_PortSpecifyBox {
            get {
                return ResourceManager.GetString("NewConnectionDialog_PortSpecifyBox", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_AccountLabel {
            get {
                return ResourceManager.GetString("NewConnectionDialog_AccountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// AuthType is the label entry. UsePrivateKey and UsePassword below read the option texts.
        /// </summary>
        internal static string NewConnectionDialog_AuthType {
            get {
                return ResourceManager.GetString("NewConnectionDialog_AuthType", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_UsePrivateKey {
            get {
                return ResourceManager.GetString("NewConnectionDialog_UsePrivateKey", resourceCulture);
            }
        }
        
        /// <summary>
        /// PassphraseOK is an entry of its own, separate from MsgPassphraseError below.
        /// </summary>
        internal static string NewConnectionDialog_PassphraseOK {
            get {
                return ResourceManager.GetString("NewConnectionDialog_PassphraseOK", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_UsePassword {
            get {
                return ResourceManager.GetString("NewConnectionDialog_UsePassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViaHopping is a label key. The HopTitle, AddHopServer and CommandOnHopServer keys
        /// further on are read separately.
        /// </summary>
        internal static string NewConnectionDialog_ViaHopping {
            get {
                return ResourceManager.GetString("NewConnectionDialog_ViaHopping", resourceCulture);
            }
        }
        
        /// <summary>
        /// HoppingExpr1 through HoppingExpr4 are four independent keys. Nothing here joins them, so
        /// any concatenation or ordering belongs to whoever reads them.
        /// </summary>
        internal static string NewConnectionDialog_HoppingExpr1 {
            get {
                return ResourceManager.GetString("NewConnectionDialog_HoppingExpr1", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_HoppingExpr2 {
            get {
                return ResourceManager.GetString("NewConnectionDialog_HoppingExpr2", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_HoppingExpr3 {
            get {
                return ResourceManager.GetString("NewConnectionDialog_HoppingExpr3", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_HoppingExpr4 {
            get {
                return ResourceManager.GetString("NewConnectionDialog_HoppingExpr4", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key name is used as it stands. It is one entry like the rest.
        /// </summary>
        internal static string NewConnectionDialog_StarwarsEffect {
            get {
                return ResourceManager.GetString("NewConnectionDialog_StarwarsEffect", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from TerminalContextMenu_EditRenderProfile.
        /// </summary>
        internal static string NewConnectionDialog_EditRenderProfile {
            get {
                return ResourceManager.GetString("NewConnectionDialog_EditRenderProfile", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from TerminalContextMenu_EditTerminalSetting, whose name lacks the
        /// final s.
        /// </summary>
        internal static string NewConnectionDialog_EditTerminalSettings {
            get {
                return ResourceManager.GetString("NewConnectionDialog_EditTerminalSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// TelnetTitle and SSHTitle are two titles held under two keys.
        /// </summary>
        internal static string NewConnectionDialog_TelnetTitle {
            get {
                return ResourceManager.GetString("NewConnectionDialog_TelnetTitle", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_SSHTitle {
            get {
                return ResourceManager.GetString("NewConnectionDialog_SSHTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The third SelectFile key in this file besides TerminalSettingsEditor_SelectFile and
        /// RenderProfileEditor_SelectFile. Each is independent.
        /// </summary>
        internal static string NewConnectionDialog_SelectFile {
            get {
                return ResourceManager.GetString("NewConnectionDialog_SelectFile", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_CommandOnHopServer {
            get {
                return ResourceManager.GetString("NewConnectionDialog_CommandOnHopServer", resourceCulture);
            }
        }
        
        /// <summary>
        /// HopTitle and AddHopServer are separate entries from ViaHopping above.
        /// </summary>
        internal static string NewConnectionDialog_HopTitle {
            get {
                return ResourceManager.GetString("NewConnectionDialog_HopTitle", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_AddHopServer {
            get {
                return ResourceManager.GetString("NewConnectionDialog_AddHopServer", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Msg-prefixed keys from here to MsgAuthIsEmpty are validation messages. Each is
        /// fetched on its own, with no check here of the condition it names.
        /// </summary>
        internal static string NewConnectionDialog_MsgHostIsEmpty {
            get {
                return ResourceManager.GetString("NewConnectionDialog_MsgHostIsEmpty", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_MsgAccountIsEmpty {
            get {
                return ResourceManager.GetString("NewConnectionDialog_MsgAccountIsEmpty", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_MsgKeyIsEmpty {
            get {
                return ResourceManager.GetString("NewConnectionDialog_MsgKeyIsEmpty", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_MsgPassphraseError {
            get {
                return ResourceManager.GetString("NewConnectionDialog_MsgPassphraseError", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgBadPort is stored as plain text. Any port number shown with it would have to be
        /// supplied by the caller.
        /// </summary>
        internal static string NewConnectionDialog_MsgBadPort {
            get {
                return ResourceManager.GetString("NewConnectionDialog_MsgBadPort", resourceCulture);
            }
        }
        
        internal static string NewConnectionDialog_MsgAuthIsEmpty {
            get {
                return ResourceManager.GetString("NewConnectionDialog_MsgAuthIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PreferenceEditor_ keys start here. This is the largest prefix group in the file,
        /// covering labels, buttons, option texts and Msg-prefixed messages, each read through its
        /// own key.
        /// </summary>
        internal static string PreferenceEditor_Title {
            get {
                return ResourceManager.GetString("PreferenceEditor_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// This label key is distinct from InitialRenderProfileExplanation and
        /// ApplyRenderProfileButton below.
        /// </summary>
        internal static string PreferenceEditor_InitialRenderProfileLabel {
            get {
                return ResourceManager.GetString("PreferenceEditor_InitialRenderProfileLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The section labels TerminalLabel, NetworkLabel, HistoryLabel and AboutLabel are four
        /// independent keys.
        /// </summary>
        internal static string PreferenceEditor_TerminalLabel {
            get {
                return ResourceManager.GetString("PreferenceEditor_TerminalLabel", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_NetworkLabel {
            get {
                return ResourceManager.GetString("PreferenceEditor_NetworkLabel", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_HistoryLabel {
            get {
                return ResourceManager.GetString("PreferenceEditor_HistoryLabel", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_AboutLabel {
            get {
                return ResourceManager.GetString("PreferenceEditor_AboutLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A longer explanatory entry. Its text, line breaks included, comes back exactly as
        /// stored.
        /// </summary>
        internal static string PreferenceEditor_InitialRenderProfileExplanation {
            get {
                return ResourceManager.GetString("PreferenceEditor_InitialRenderProfileExplanation", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_ApplyRenderProfileButton {
            get {
                return ResourceManager.GetString("PreferenceEditor_ApplyRenderProfileButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// NonAsciiCharacterFont is a label entry. The font-name option keys later in the group are
        /// read separately.
        /// </summary>
        internal static string PreferenceEditor_NonAsciiCharacterFont {
            get {
                return ResourceManager.GetString("PreferenceEditor_NonAsciiCharacterFont", resourceCulture);
            }
        }
        
        /// <summary>
        /// LogDirectory pairs with MsgLogDirNotFound further down, but the two remain separate
        /// keys.
        /// </summary>
        internal static string PreferenceEditor_LogDirectory {
            get {
                return ResourceManager.GetString("PreferenceEditor_LogDirectory", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_UseAppModeEffectBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_UseAppModeEffectBox", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_SaveSessionBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_SaveSessionBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label key. The wheel amount itself is not held here.
        /// </summary>
        internal static string PreferenceEditor_WheelAmountLabel {
            get {
                return ResourceManager.GetString("PreferenceEditor_WheelAmountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// IMEBoxKey and MsgIMEKeyCombination are distinct entries.
        /// </summary>
        internal static string PreferenceEditor_IMEBoxKey {
            get {
                return ResourceManager.GetString("PreferenceEditor_IMEBoxKey", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_EnableShellAssist {
            get {
                return ResourceManager.GetString("PreferenceEditor_EnableShellAssist", resourceCulture);
            }
        }
        
        /// <summary>
        /// CaretIntervalBox and LineFeedEffectIntervalBox are separate labels. No interval values
        /// live in this class.
        /// </summary>
        internal static string PreferenceEditor_CaretIntervalBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_CaretIntervalBox", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_LineFeedEffectIntervalBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_LineFeedEffectIntervalBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// This label's option texts are the IPV4V6, V4Only and V6Only keys further down, each read
        /// on its own.
        /// </summary>
        internal static string PreferenceEditor_IPVersionPriorityBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_IPVersionPriorityBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Socks-named keys from here through SocksNANetwork are individual labels. ProxyType
        /// sits among them as its own key.
        /// </summary>
        internal static string PreferenceEditor_UseSocks {
            get {
                return ResourceManager.GetString("PreferenceEditor_UseSocks", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_ProxyType {
            get {
                return ResourceManager.GetString("PreferenceEditor_ProxyType", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_SocksServer {
            get {
                return ResourceManager.GetString("PreferenceEditor_SocksServer", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_SocksPort {
            get {
                return ResourceManager.GetString("PreferenceEditor_SocksPort", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_SocksAccount {
            get {
                return ResourceManager.GetString("PreferenceEditor_SocksAccount", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_SocksPassword {
            get {
                return ResourceManager.GetString("PreferenceEditor_SocksPassword", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_SocksNANetwork {
            get {
                return ResourceManager.GetString("PreferenceEditor_SocksNANetwork", resourceCulture);
            }
        }
        
        /// <summary>
        /// KeepAliveIntervalBox is a label entry with no numeric value attached.
        /// </summary>
        internal static string PreferenceEditor_KeepAliveIntervalBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_KeepAliveIntervalBox", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_ShowKnownHostMessageBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_ShowKnownHostMessageBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// EnableECDH is a label key, independent of GenerateKeyBox below.
        /// </summary>
        internal static string PreferenceEditor_EnableECDH {
            get {
                return ResourceManager.GetString("PreferenceEditor_EnableECDH", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_GenerateKeyBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_GenerateKeyBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// MRUMaxSize and MRUStartMenuSize are two distinct labels. No sizes are stored here.
        /// </summary>
        internal static string PreferenceEditor_MRUMaxSize {
            get {
                return ResourceManager.GetString("PreferenceEditor_MRUMaxSize", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_MRUStartMenuSize {
            get {
                return ResourceManager.GetString("PreferenceEditor_MRUStartMenuSize", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label key. The retained count itself is not part of the resources.
        /// </summary>
        internal static string PreferenceEditor_PrivateKeyRetainCountBox {
            get {
                return ResourceManager.GetString("PreferenceEditor_PrivateKeyRetainCountBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// ClearMRUButton, ClearPrivateKeyButton and ClearBackgroundImageButton pair with
        /// MsgClearMRU, MsgClearPrivateKeyHistory and MsgClearBGImageHistory below. All six are
        /// separate keys.
        /// </summary>
        internal static string PreferenceEditor_ClearMRUButton {
            get {
                return ResourceManager.GetString("PreferenceEditor_ClearMRUButton", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_ClearPrivateKeyButton {
            get {
                return ResourceManager.GetString("PreferenceEditor_ClearPrivateKeyButton", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_ClearBackgroundImageButton {
            get {
                return ResourceManager.GetString("PreferenceEditor_ClearBackgroundImageButton", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_Version {
            get {
                return ResourceManager.GetString("PreferenceEditor_Version", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_Copyright {
            get {
                return ResourceManager.GetString("PreferenceEditor_Copyright", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_CopyrightValue {
            get {
                return ResourceManager.GetString("PreferenceEditor_CopyrightValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// License, Library and LibraryContent are separate keys. LibraryContent is fetched as one
        /// stored value.
        /// </summary>
        internal static string PreferenceEditor_License {
            get {
                return ResourceManager.GetString("PreferenceEditor_License", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_Library {
            get {
                return ResourceManager.GetString("PreferenceEditor_Library", resourceCulture);
            }
        }
        
        /// <summary>
        /// WebSite returns whatever text is stored under that key, with no processing.
        /// </summary>
        internal static string PreferenceEditor_WebSite {
            get {
                return ResourceManager.GetString("PreferenceEditor_WebSite", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_Meiryo {
            get {
                return ResourceManager.GetString("PreferenceEditor_Meiryo", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_MSGothic {
            get {
                return ResourceManager.GetString("PreferenceEditor_MSGothic", resourceCulture);
            }
        }
        
        /// <summary>
        /// IPV4V6, V4Only and V6Only are the option texts for IPVersionPriorityBox above, fetched
        /// independently.
        /// </summary>
        internal static string PreferenceEditor_IPV4V6 {
            get {
                return ResourceManager.GetString("PreferenceEditor_IPV4V6", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_V4Only {
            get {
                return ResourceManager.GetString("PreferenceEditor_V4Only", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_V6Only {
            get {
                return ResourceManager.GetString("PreferenceEditor_V6Only", resourceCulture);
            }
        }
        
        /// <summary>
        /// A single label entry, read as stored.
        /// </summary>
        internal static string PreferenceEditor_TimeToDisplayConnectionDelayWarning {
            get {
                return ResourceManager.GetString("PreferenceEditor_TimeToDisplayConnectionDelayWarning", resourceCulture);
            }
        }
        
        /// <summary>
        /// These three Msg keys match the three clear buttons above one to one by name, although
        /// nothing here links them.
        /// </summary>
        internal static string PreferenceEditor_MsgClearMRU {
            get {
                return ResourceManager.GetString("PreferenceEditor_MsgClearMRU", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_MsgClearPrivateKeyHistory {
            get {
                return ResourceManager.GetString("PreferenceEditor_MsgClearPrivateKeyHistory", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_MsgClearBGImageHistory {
            get {
                return ResourceManager.GetString("PreferenceEditor_MsgClearBGImageHistory", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_LibraryContent {
            get {
                return ResourceManager.GetString("PreferenceEditor_LibraryContent", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_MsgLogDirNotFound {
            get {
                return ResourceManager.GetString("PreferenceEditor_MsgLogDirNotFound", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_MsgIMEKeyCombination {
            get {
                return ResourceManager.GetString("PreferenceEditor_MsgIMEKeyCombination", resourceCulture);
            }
        }
        
        /// <summary>
        /// LicenseCount and ExpireDate are labels. This key is distinct from
        /// RegisterLicense_LicenseCountBox and StartMenu_ExpireDate.
        /// </summary>
        internal static string PreferenceEditor_LicenseCount {
            get {
                return ResourceManager.GetString("PreferenceEditor_LicenseCount", resourceCulture);
            }
        }
        
        internal static string PreferenceEditor_ExpireDate {
            get {
                return ResourceManager.GetString("PreferenceEditor_ExpireDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgTrialUse is separate from StartMenu_Trial.
        /// </summary>
        internal static string PreferenceEditor_MsgTrialUse {
            get {
                return ResourceManager.GetString("PreferenceEditor_MsgTrialUse", resourceCulture);
            }
        }
        
        /// <summary>
        /// The RegisterLicense_ keys start here. They cover two numbered steps with their texts,
        /// input labels, buttons and Msg-prefixed results.
        /// </summary>
        internal static string RegisterLicense_Title {
            get {
                return ResourceManager.GetString("RegisterLicense_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Step1 is paired with StepText, while step two uses Step2 and Step2Text. The spellings
        /// differ, so each key must be used exactly as written.
        /// </summary>
        internal static string RegisterLicense_Step1 {
            get {
                return ResourceManager.GetString("RegisterLicense_Step1", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_StepText {
            get {
                return ResourceManager.GetString("RegisterLicense_StepText", resourceCulture);
            }
        }
        
        /// <summary>
        /// UserIDBox1 and UserIDBox2 below are two keys, one in each step.
        /// </summary>
        internal static string RegisterLicense_UserIDBox1 {
            get {
                return ResourceManager.GetString("RegisterLicense_UserIDBox1", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_NameBox {
            get {
                return ResourceManager.GetString("RegisterLicense_NameBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// LicenseCountBox and LicenseCountExplanation are separate entries, and so are SelectCount
        /// and MsgSelectCount further down.
        /// </summary>
        internal static string RegisterLicense_LicenseCountBox {
            get {
                return ResourceManager.GetString("RegisterLicense_LicenseCountBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// TotalPrice is a label key. No price is computed or held in this class.
        /// </summary>
        internal static string RegisterLicense_TotalPrice {
            get {
                return ResourceManager.GetString("RegisterLicense_TotalPrice", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_LicenseCountExplanation {
            get {
                return ResourceManager.GetString("RegisterLicense_LicenseCountExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Affiliator and AffiliatorExplanation are separate entries.
        /// </summary>
        internal static string RegisterLicense_Affiliator {
            get {
                return ResourceManager.GetString("RegisterLicense_Affiliator", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_AffiliatorExplanation {
            get {
                return ResourceManager.GetString("RegisterLicense_AffiliatorExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        /// ApplyButton belongs to step one and RegisterButton to step two. Each has its own key.
        /// </summary>
        internal static string RegisterLicense_ApplyButton {
            get {
                return ResourceManager.GetString("RegisterLicense_ApplyButton", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_Step2 {
            get {
                return ResourceManager.GetString("RegisterLicense_Step2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Step2Text is spelled with the step number, unlike StepText above.
        /// </summary>
        internal static string RegisterLicense_Step2Text {
            get {
                return ResourceManager.GetString("RegisterLicense_Step2Text", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_UserIDBox2 {
            get {
                return ResourceManager.GetString("RegisterLicense_UserIDBox2", resourceCulture);
            }
        }
        
        /// <summary>
        /// LicenseKeyBox is a label entry only.
        /// </summary>
        internal static string RegisterLicense_LicenseKeyBox {
            get {
                return ResourceManager.GetString("RegisterLicense_LicenseKeyBox", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_RegisterButton {
            get {
                return ResourceManager.GetString("RegisterLicense_RegisterButton", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_SelectCount {
            get {
                return ResourceManager.GetString("RegisterLicense_SelectCount", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_MsgSelectCount {
            get {
                return ResourceManager.GetString("RegisterLicense_MsgSelectCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgApply, MsgApplyError, MsgRegister and MsgRegisterError are four independent messages.
        /// </summary>
        internal static string RegisterLicense_MsgApply {
            get {
                return ResourceManager.GetString("RegisterLicense_MsgApply", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_MsgApplyError {
            get {
                return ResourceManager.GetString("RegisterLicense_MsgApplyError", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_MsgRegister {
            get {
                return ResourceManager.GetString("RegisterLicense_MsgRegister", resourceCulture);
            }
        }
        
        internal static string RegisterLicense_MsgRegisterError {
            get {
                return ResourceManager.GetString("RegisterLicense_MsgRegisterError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The only RenderProfileGallery_ member, read like the rest.
        /// </summary>
        internal static string RenderProfileGallery_Title {
            get {
                return ResourceManager.GetString("RenderProfileGallery_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SelectFontDialog_ keys: a title, labels, a preview caption and one Msg entry.
        /// </summary>
        internal static string SelectFontDialog_Title {
            get {
                return ResourceManager.GetString("SelectFontDialog_Title", resourceCulture);
            }
        }
        
        internal static string SelectFontDialog_FontName {
            get {
                return ResourceManager.GetString("SelectFontDialog_FontName", resourceCulture);
            }
        }
        
        /// <summary>
        /// FontSize is a label key. No size value comes from here.
        /// </summary>
        internal static string SelectFontDialog_FontSize {
            get {
                return ResourceManager.GetString("SelectFontDialog_FontSize", resourceCulture);
            }
        }
        
        internal static string SelectFontDialog_AntiAlias {
            get {
                return ResourceManager.GetString("SelectFontDialog_AntiAlias", resourceCulture);
            }
        }
        
        /// <summary>
        /// YenMark and AntiAlias are separate labels under the same prefix.
        /// </summary>
        internal static string SelectFontDialog_YenMark {
            get {
                return ResourceManager.GetString("SelectFontDialog_YenMark", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from RenderProfileEditor_Preview.
        /// </summary>
        internal static string SelectFontDialog_Preview {
            get {
                return ResourceManager.GetString("SelectFontDialog_Preview", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgFillFont is the group's only message entry.
        /// </summary>
        internal static string SelectFontDialog_MsgFillFont {
            get {
                return ResourceManager.GetString("SelectFontDialog_MsgFillFont", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SendFeedbackDialog_ keys start here: contact-method texts, body and explanation
        /// labels, and send results.
        /// </summary>
        internal static string SendFeedbackDialog_Title {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_Title", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_ContactMethod {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_ContactMethod", resourceCulture);
            }
        }
        
        /// <summary>
        /// Mail and NoneContact are two keys for contact choices. MailAddress and Account below are
        /// their labels.
        /// </summary>
        internal static string SendFeedbackDialog_Mail {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_Mail", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_NoneContact {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_NoneContact", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_Body {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_Body", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_Explanation {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_Explanation", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_MailAddress {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_MailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        /// EmptyContactID is a message entry without the Msg prefix that other groups use, so it
        /// must be looked up under this exact name.
        /// </summary>
        internal static string SendFeedbackDialog_EmptyContactID {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_EmptyContactID", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_Account {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_Account", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_Send {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_Send", resourceCulture);
            }
        }
        
        /// <summary>
        /// SendOK and SendError are separate result texts, independent of the Send caption above.
        /// </summary>
        internal static string SendFeedbackDialog_SendOK {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_SendOK", resourceCulture);
            }
        }
        
        internal static string SendFeedbackDialog_SendError {
            get {
                return ResourceManager.GetString("SendFeedbackDialog_SendError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The StartMenu_ keys start here. Each menu text is a separate entry, and none falls back
        /// to another key.
        /// </summary>
        internal static string StartMenu_NewConnection {
            get {
                return ResourceManager.GetString("StartMenu_NewConnection", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConnectionFromHistory and MoreHistory are two different keys.
        /// </summary>
        internal static string StartMenu_ConnectionFromHistory {
            get {
                return ResourceManager.GetString("StartMenu_ConnectionFromHistory", resourceCulture);
            }
        }
        
        internal static string StartMenu_Information {
            get {
                return ResourceManager.GetString("StartMenu_Information", resourceCulture);
            }
        }
        
        /// <summary>
        /// StartMenu_AWSEC2 is unrelated to the AWSEC2InstanceListDialog_ keys at the level of the
        /// resources.
        /// </summary>
        internal static string StartMenu_AWSEC2 {
            get {
                return ResourceManager.GetString("StartMenu_AWSEC2", resourceCulture);
            }
        }
        
        internal static string StartMenu_MoreHistory {
            get {
                return ResourceManager.GetString("StartMenu_MoreHistory", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from PreferenceEditor_Title.
        /// </summary>
        internal static string StartMenu_PreferenceDialog {
            get {
                return ResourceManager.GetString("StartMenu_PreferenceDialog", resourceCulture);
            }
        }
        
        /// <summary>
        /// Feedback is separate from SendFeedbackDialog_Title.
        /// </summary>
        internal static string StartMenu_Feedback {
            get {
                return ResourceManager.GetString("StartMenu_Feedback", resourceCulture);
            }
        }
        
        /// <summary>
        /// BuyLicense, Trial and ExpireDate are separate entries. No trial or expiry state is read
        /// here.
        /// </summary>
        internal static string StartMenu_BuyLicense {
            get {
                return ResourceManager.GetString("StartMenu_BuyLicense", resourceCulture);
            }
        }
        
        internal static string StartMenu_Trial {
            get {
                return ResourceManager.GetString("StartMenu_Trial", resourceCulture);
            }
        }
        
        internal static string StartMenu_ExpireDate {
            get {
                return ResourceManager.GetString("StartMenu_ExpireDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Connecting is a plain entry, returned as stored.
        /// </summary>
        internal static string StartMenu_Connecting {
            get {
                return ResourceManager.GetString("StartMenu_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        /// NewVersionAvailable and DownloadOK are two independent messages. No version data is held
        /// here.
        /// </summary>
        internal static string StartMenu_NewVersionAvailable {
            get {
                return ResourceManager.GetString("StartMenu_NewVersionAvailable", resourceCulture);
            }
        }
        
        internal static string StartMenu_DownloadOK {
            get {
                return ResourceManager.GetString("StartMenu_DownloadOK", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TerminalSettingsEditor_ keys start here. They cover field labels followed by the
        /// option texts those fields offer, each read by its own key.
        /// </summary>
        internal static string TerminalSettingsEditor_Title {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Title", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_CaptionBox {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_CaptionBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label key. No list of encodings comes from the resources in this class.
        /// </summary>
        internal static string TerminalSettingsEditor_Encoding {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Encoding", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_LogType {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_LogType", resourceCulture);
            }
        }
        
        /// <summary>
        /// LocalEcho, EnterKey and LineFeedRule are labels. Their choices are read from keys
        /// further down.
        /// </summary>
        internal static string TerminalSettingsEditor_LocalEcho {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_LocalEcho", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_EnterKey {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_EnterKey", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_LineFeedRule {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_LineFeedRule", resourceCulture);
            }
        }
        
        /// <summary>
        /// LeftAlt and RightAlt are two labels. The key choices are SelvotiaKey, ESCKey and MetaKey
        /// below.
        /// </summary>
        internal static string TerminalSettingsEditor_LeftAlt {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_LeftAlt", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_RightAlt {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_RightAlt", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConnectSound and BellSound are separate label entries.
        /// </summary>
        internal static string TerminalSettingsEditor_ConnectSound {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_ConnectSound", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_BellSound {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_BellSound", resourceCulture);
            }
        }
        
        /// <summary>
        /// This None key is independent of OpenSerialPortDialog_None and RenderingResource_None.
        /// </summary>
        internal static string TerminalSettingsEditor_None {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_None", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text and Binary are option entries distinct from the LogType label.
        /// </summary>
        internal static string TerminalSettingsEditor_Text {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Text", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_Binary {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Binary", resourceCulture);
            }
        }
        
        /// <summary>
        /// Dont and Do are two keys spelled exactly as shown, the first without an apostrophe.
        /// </summary>
        internal static string TerminalSettingsEditor_Dont {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Dont", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_Do {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Do", resourceCulture);
            }
        }
        
        /// <summary>
        /// Standard, LFOnly and CROnly are three option entries.
        /// </summary>
        internal static string TerminalSettingsEditor_Standard {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_Standard", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_LFOnly {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_LFOnly", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_CROnly {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_CROnly", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key name is used as it stands, alongside ESCKey and MetaKey.
        /// </summary>
        internal static string TerminalSettingsEditor_SelvotiaKey {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_SelvotiaKey", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_ESCKey {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_ESCKey", resourceCulture);
            }
        }
        
        internal static string TerminalSettingsEditor_MetaKey {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_MetaKey", resourceCulture);
            }
        }
        
        /// <summary>
        /// This SelectFile key is separate from those of NewConnectionDialog_ and
        /// RenderProfileEditor_.
        /// </summary>
        internal static string TerminalSettingsEditor_SelectFile {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_SelectFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is distinct from PreferenceEditor_EnableShellAssist and MainWindow_ShellAssist.
        /// </summary>
        internal static string TerminalSettingsEditor_EnableShellAssist {
            get {
                return ResourceManager.GetString("TerminalSettingsEditor_EnableShellAssist", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WelcomeDialog_ keys: Text, Text1 and Text2 are three separate entries, followed by
        /// two button captions.
        /// </summary>
        internal static string WelcomeDialog_Text {
            get {
                return ResourceManager.GetString("WelcomeDialog_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text1 and Text2 are looked up independently. Nothing here combines them with Text.
        /// </summary>
        internal static string WelcomeDialog_Text1 {
            get {
                return ResourceManager.GetString("WelcomeDialog_Text1", resourceCulture);
            }
        }
        
        internal static string WelcomeDialog_Text2 {
            get {
                return ResourceManager.GetString("WelcomeDialog_Text2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Next and Start are two captions with two keys.
        /// </summary>
        internal static string WelcomeDialog_Next {
            get {
                return ResourceManager.GetString("WelcomeDialog_Next", resourceCulture);
            }
        }
        
        internal static string WelcomeDialog_Start {
            get {
                return ResourceManager.GetString("WelcomeDialog_Start", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WindowMenu_ keys: each menu item text is a separate entry.
        /// </summary>
        internal static string WindowMenu_Split {
            get {
                return ResourceManager.GetString("WindowMenu_Split", resourceCulture);
            }
        }
        
        internal static string WindowMenu_Window {
            get {
                return ResourceManager.GetString("WindowMenu_Window", resourceCulture);
            }
        }
        
        internal static string WindowMenu_NewWindow {
            get {
                return ResourceManager.GetString("WindowMenu_NewWindow", resourceCulture);
            }
        }
        
        /// <summary>
        /// DisconnectAll and CloseAll are distinct entries.
        /// </summary>
        internal static string WindowMenu_DisconnectAll {
            get {
                return ResourceManager.GetString("WindowMenu_DisconnectAll", resourceCulture);
            }
        }
        
        internal static string WindowMenu_CloseAll {
            get {
                return ResourceManager.GetString("WindowMenu_CloseAll", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TerminalContextMenu_ keys start here.
        /// </summary>
        internal static string TerminalContextMenu_Paste {
            get {
                return ResourceManager.GetString("TerminalContextMenu_Paste", resourceCulture);
            }
        }
        
        internal static string TerminalContextMenu_IME {
            get {
                return ResourceManager.GetString("TerminalContextMenu_IME", resourceCulture);
            }
        }
        
        internal static string TerminalContextMenu_EditRenderProfile {
            get {
                return ResourceManager.GetString("TerminalContextMenu_EditRenderProfile", resourceCulture);
            }
        }
        
        internal static string TerminalContextMenu_EditTerminalSetting {
            get {
                return ResourceManager.GetString("TerminalContextMenu_EditTerminalSetting", resourceCulture);
            }
        }
        
        /// <summary>
        /// CloneConnection is a plain menu text entry.
        /// </summary>
        internal static string TerminalContextMenu_CloneConnection {
            get {
                return ResourceManager.GetString("TerminalContextMenu_CloneConnection", resourceCulture);
            }
        }
        
        /// <summary>
        /// TotalLength, NoText, OmitLines and OmitLongText are four entries, returned exactly as
        /// stored. Any numbers shown with them come from the caller.
        /// </summary>
        internal static string TerminalContextMenu_TotalLength {
            get {
                return ResourceManager.GetString("TerminalContextMenu_TotalLength", resourceCulture);
            }
        }
        
        internal static string TerminalContextMenu_NoText {
            get {
                return ResourceManager.GetString("TerminalContextMenu_NoText", resourceCulture);
            }
        }
        
        internal static string TerminalContextMenu_OmitLines {
            get {
                return ResourceManager.GetString("TerminalContextMenu_OmitLines", resourceCulture);
            }
        }
        
        internal static string TerminalContextMenu_OmitLongText {
            get {
                return ResourceManager.GetString("TerminalContextMenu_OmitLongText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The RenderProfileEditor_ keys start here, covering section labels, background options,
        /// corner positions and file-related texts.
        /// </summary>
        internal static string RenderProfileEditor_Font {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Font", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_Caret {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Caret", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_Transition {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Transition", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_Background {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Background", resourceCulture);
            }
        }
        
        /// <summary>
        /// BackgroundLocation and BackgroundAlpha are separate labels. No location or alpha value
        /// is held here.
        /// </summary>
        internal static string RenderProfileEditor_BackgroundLocation {
            get {
                return ResourceManager.GetString("RenderProfileEditor_BackgroundLocation", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_BackgroundAlpha {
            get {
                return ResourceManager.GetString("RenderProfileEditor_BackgroundAlpha", resourceCulture);
            }
        }
        
        /// <summary>
        /// ResetToSimple is a button caption entry.
        /// </summary>
        internal static string RenderProfileEditor_ResetToSimple {
            get {
                return ResourceManager.GetString("RenderProfileEditor_ResetToSimple", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key differs from SelectFontDialog_Preview.
        /// </summary>
        internal static string RenderProfileEditor_Preview {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Preview", resourceCulture);
            }
        }
        
        /// <summary>
        /// Scale and Aspect are two option texts.
        /// </summary>
        internal static string RenderProfileEditor_Scale {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Scale", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_Aspect {
            get {
                return ResourceManager.GetString("RenderProfileEditor_Aspect", resourceCulture);
            }
        }
        
        /// <summary>
        /// TopLeft, TopRight, BottomLeft and BottomRight are four independent keys.
        /// </summary>
        internal static string RenderProfileEditor_TopLeft {
            get {
                return ResourceManager.GetString("RenderProfileEditor_TopLeft", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_TopRight {
            get {
                return ResourceManager.GetString("RenderProfileEditor_TopRight", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_BottomLeft {
            get {
                return ResourceManager.GetString("RenderProfileEditor_BottomLeft", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_BottomRight {
            get {
                return ResourceManager.GetString("RenderProfileEditor_BottomRight", resourceCulture);
            }
        }
        
        /// <summary>
        /// SelectFont and SelectFile are separate captions within this group.
        /// </summary>
        internal static string RenderProfileEditor_SelectFont {
            get {
                return ResourceManager.GetString("RenderProfileEditor_SelectFont", resourceCulture);
            }
        }
        
        internal static string RenderProfileEditor_SelectFile {
            get {
                return ResourceManager.GetString("RenderProfileEditor_SelectFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// FailedToLoad is a message entry that lacks the Msg prefix, so it is read under this
        /// exact name.
        /// </summary>
        internal static string RenderProfileEditor_FailedToLoad {
            get {
                return ResourceManager.GetString("RenderProfileEditor_FailedToLoad", resourceCulture);
            }
        }
        
        /// <summary>
        /// BuiltIn is a single entry, returned as stored.
        /// </summary>
        internal static string RenderProfileEditor_BuiltIn {
            get {
                return ResourceManager.GetString("RenderProfileEditor_BuiltIn", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SelvotiaApp_ keys appear in three separate places in this file. Their position has
        /// no effect on lookup, because each property names its key directly.
        /// </summary>
        internal static string SelvotiaApp_AlreadyExist {
            get {
                return ResourceManager.GetString("SelvotiaApp_AlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileWriteError and ClipboardWriteError further down are separate messages.
        /// </summary>
        internal static string SelvotiaApp_FileWriteError {
            get {
                return ResourceManager.GetString("SelvotiaApp_FileWriteError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MRUItemPanel_ keys: JustNow, Minutes, Hours and Date are four entries.
        /// </summary>
        internal static string MRUItemPanel_JustNow {
            get {
                return ResourceManager.GetString("MRUItemPanel_JustNow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Minutes and Hours are returned as stored. Any count shown with them is supplied by the
        /// caller.
        /// </summary>
        internal static string MRUItemPanel_Minutes {
            get {
                return ResourceManager.GetString("MRUItemPanel_Minutes", resourceCulture);
            }
        }
        
        internal static string MRUItemPanel_Hours {
            get {
                return ResourceManager.GetString("MRUItemPanel_Hours", resourceCulture);
            }
        }
        
        internal static string MRUItemPanel_Date {
            get {
                return ResourceManager.GetString("MRUItemPanel_Date", resourceCulture);
            }
        }
        
        /// <summary>
        /// The second run of SelvotiaApp_ keys, which follows the MRUItemPanel_ group.
        /// </summary>
        internal static string SelvotiaApp_DNSFailed {
            get {
                return ResourceManager.GetString("SelvotiaApp_DNSFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// ClipboardWriteError is distinct from FileWriteError above.
        /// </summary>
        internal static string SelvotiaApp_ClipboardWriteError {
            get {
                return ResourceManager.GetString("SelvotiaApp_ClipboardWriteError", resourceCulture);
            }
        }

        /// <summary>
        /// The OpenSerialPortDialog_ keys start here: setting labels first, then the option texts.
        /// </summary>
        internal static string OpenSerialPortDialog_Title {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Title", resourceCulture);
            }
        }
        
        internal static string OpenSerialPortDialog_Port {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Port", resourceCulture);
            }
        }
        
        /// <summary>
        /// BaudRate is a label. No rate values are stored in the resources read here.
        /// </summary>
        internal static string OpenSerialPortDialog_BaudRate {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_BaudRate", resourceCulture);
            }
        }
        
        internal static string OpenSerialPortDialog_Data {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Data", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Parity label pairs with the None, Odd and Even option keys below, which are read
        /// separately.
        /// </summary>
        internal static string OpenSerialPortDialog_Parity {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Parity", resourceCulture);
            }
        }
        
        /// <summary>
        /// StopBit and Bit are two distinct keys.
        /// </summary>
        internal static string OpenSerialPortDialog_StopBit {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_StopBit", resourceCulture);
            }
        }
        
        /// <summary>
        /// The FlowControl label's Hardware option is its own key further down.
        /// </summary>
        internal static string OpenSerialPortDialog_FlowControl {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_FlowControl", resourceCulture);
            }
        }
        
        /// <summary>
        /// These two keys are separate from NewConnectionDialog_EditRenderProfile and
        /// NewConnectionDialog_EditTerminalSettings.
        /// </summary>
        internal static string OpenSerialPortDialog_RenderProfileEditor {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_RenderProfileEditor", resourceCulture);
            }
        }
        
        internal static string OpenSerialPortDialog_TerminalSettingsEditor {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_TerminalSettingsEditor", resourceCulture);
            }
        }
        
        /// <summary>
        /// This None key is distinct from the None keys of TerminalSettingsEditor_ and
        /// RenderingResource_.
        /// </summary>
        internal static string OpenSerialPortDialog_None {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_None", resourceCulture);
            }
        }
        
        internal static string OpenSerialPortDialog_Odd {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Odd", resourceCulture);
            }
        }
        
        internal static string OpenSerialPortDialog_Even {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Even", resourceCulture);
            }
        }
        
        internal static string OpenSerialPortDialog_Hardware {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Hardware", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bit is the last entry in this group.
        /// </summary>
        internal static string OpenSerialPortDialog_Bit {
            get {
                return ResourceManager.GetString("OpenSerialPortDialog_Bit", resourceCulture);
            }
        }
        
        /// <summary>
        /// The RenderingResource_ keys start here. Each is a display name looked up by its own key
        /// and returned as stored. The group resumes at the end of the file.
        /// </summary>
        internal static string RenderingResource_RectSmoothBlink {
            get {
                return ResourceManager.GetString("RenderingResource_RectSmoothBlink", resourceCulture);
            }
        }

        internal static string RenderingResource_RectBlink {
            get {
                return ResourceManager.GetString("RenderingResource_RectBlink", resourceCulture);
            }
        }

        /// <summary>
        /// RectHalfAlpha follows the two Rect blink keys as a separate entry.
        /// </summary>
        internal static string RenderingResource_RectHalfAlpha {
            get {
                return ResourceManager.GetString("RenderingResource_RectHalfAlpha", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key name is used as it stands.
        /// </summary>
        internal static string RenderingResource_Lightning {
            get {
                return ResourceManager.GetString("RenderingResource_Lightning", resourceCulture);
            }
        }
        
        /// <summary>
        /// IceA and IceB are two independent keys.
        /// </summary>
        internal static string RenderingResource_IceA {
            get {
                return ResourceManager.GetString("RenderingResource_IceA", resourceCulture);
            }
        }
        
        internal static string RenderingResource_IceB {
            get {
                return ResourceManager.GetString("RenderingResource_IceB", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Fire {
            get {
                return ResourceManager.GetString("RenderingResource_Fire", resourceCulture);
            }
        }

        /// <summary>
        /// UnderscoreSmoothBlink and UnderscoreBlink parallel the Rect pair above but are separate
        /// entries.
        /// </summary>
        internal static string RenderingResource_UnderscoreSmoothBlink {
            get {
                return ResourceManager.GetString("RenderingResource_UnderscoreSmoothBlink", resourceCulture);
            }
        }

        internal static string RenderingResource_UnderscoreBlink {
            get {
                return ResourceManager.GetString("RenderingResource_UnderscoreBlink", resourceCulture);
            }
        }
        
        /// <summary>
        /// This None key is separate from the other None keys in the file.
        /// </summary>
        internal static string RenderingResource_None {
            get {
                return ResourceManager.GetString("RenderingResource_None", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key name is used as it stands and is separate from
        /// NewConnectionDialog_StarwarsEffect.
        /// </summary>
        internal static string RenderingResource_Starwars {
            get {
                return ResourceManager.GetString("RenderingResource_Starwars", resourceCulture);
            }
        }
        
        /// <summary>
        /// DataCenter1 and DataCenter2 are two keys.
        /// </summary>
        internal static string RenderingResource_DataCenter1 {
            get {
                return ResourceManager.GetString("RenderingResource_DataCenter1", resourceCulture);
            }
        }
        
        internal static string RenderingResource_DataCenter2 {
            get {
                return ResourceManager.GetString("RenderingResource_DataCenter2", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Processor {
            get {
                return ResourceManager.GetString("RenderingResource_Processor", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Cyber {
            get {
                return ResourceManager.GetString("RenderingResource_Cyber", resourceCulture);
            }
        }
        
        /// <summary>
        /// Star, Beach, Mountain, Cat and Carrier are each a single entry.
        /// </summary>
        internal static string RenderingResource_Star {
            get {
                return ResourceManager.GetString("RenderingResource_Star", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Beach {
            get {
                return ResourceManager.GetString("RenderingResource_Beach", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Mountain {
            get {
                return ResourceManager.GetString("RenderingResource_Mountain", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Cat {
            get {
                return ResourceManager.GetString("RenderingResource_Cat", resourceCulture);
            }
        }
        
        internal static string RenderingResource_Carrier {
            get {
                return ResourceManager.GetString("RenderingResource_Carrier", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four FadeInOut keys differ only in suffix, so the exact spelling decides which entry
        /// is read.
        /// </summary>
        internal static string RenderingResource_FadeInOut {
            get {
                return ResourceManager.GetString("RenderingResource_FadeInOut", resourceCulture);
            }
        }
        
        internal static string RenderingResource_FadeInOutStrong {
            get {
                return ResourceManager.GetString("RenderingResource_FadeInOutStrong", resourceCulture);
            }
        }
        
        internal static string RenderingResource_FadeInOutScale {
            get {
                return ResourceManager.GetString("RenderingResource_FadeInOutScale", resourceCulture);
            }
        }
        
        internal static string RenderingResource_FadeInOutScaleStrong {
            get {
                return ResourceManager.GetString("RenderingResource_FadeInOutScaleStrong", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bell1 and Bell2 are two distinct entries.
        /// </summary>
        internal static string RenderingResource_Bell1 {
            get {
                return ResourceManager.GetString("RenderingResource_Bell1", resourceCulture);
            }
        }

        internal static string RenderingResource_Bell2 {
            get {
                return ResourceManager.GetString("RenderingResource_Bell2", resourceCulture);
            }
        }

        /// <summary>
        /// The key name is used as it stands.
        /// </summary>
        internal static string RenderingResource_LightSaber {
            get {
                return ResourceManager.GetString("RenderingResource_LightSaber", resourceCulture);
            }
        }

        /// <summary>
        /// The PromptBuyLicenseDialog_ keys: a title, a text and two button captions.
        /// </summary>
        internal static string PromptBuyLicenseDialog_Title {
            get {
                return ResourceManager.GetString("PromptBuyLicenseDialog_Title", resourceCulture);
            }
        }
        
        internal static string PromptBuyLicenseDialog_Text {
            get {
                return ResourceManager.GetString("PromptBuyLicenseDialog_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Continue and ShowLicenseForm are separate captions.
        /// </summary>
        internal static string PromptBuyLicenseDialog_Continue {
            get {
                return ResourceManager.GetString("PromptBuyLicenseDialog_Continue", resourceCulture);
            }
        }
        
        internal static string PromptBuyLicenseDialog_ShowLicenseForm {
            get {
                return ResourceManager.GetString("PromptBuyLicenseDialog_ShowLicenseForm", resourceCulture);
            }
        }
        
        /// <summary>
        /// The third run of SelvotiaApp_ keys. Its underscores inside the key must match the
        /// resource entry exactly.
        /// </summary>
        internal static string SelvotiaApp_Quit_If_Internet_Not_Available {
            get {
                return ResourceManager.GetString("SelvotiaApp_Quit_If_Internet_Not_Available", resourceCulture);
            }
        }

        /// <summary>
        /// The last RenderingResource_ keys, separate from the earlier part of that group. Like
        /// every property here, each returns null if its entry is missing.
        /// </summary>
        internal static string RenderingResource_StarwarsTaste {
            get {
                return ResourceManager.GetString("RenderingResource_StarwarsTaste", resourceCulture);
            }
        }

        /// <summary>
        /// The final property. Its key is used as it stands.
        /// </summary>
        internal static string RenderingResource_TerminatorTaste {
            get {
                return ResourceManager.GetString("RenderingResource_TerminatorTaste", resourceCulture);
            }
        }
    }
}
