/*
 * Maps each user-interface text key to a localized string through one shared static
 * ResourceManager. Initialize must run first: it reads the current thread's culture name and binds
 * _rm to one of two embedded resource sets. Culture names starting with "ja" get the set whose
 * base name ends in ja-jp, and every other culture gets the default set. Every static property
 * then passes a fixed key, spelled like the property's own name, to _rm.GetString, so all text
 * comes from whichever set Initialize chose. The class keeps no other state and caches nothing
 * itself.
 */
namespace Selvotia.OSX {
    public class SR {
        /// <summary>
        /// Shared by every getter and written only by Initialize. It stays null until Initialize
        /// runs, so reading any property before then throws NullReferenceException. Its base name
        /// fixes which embedded resource set all lookups use. A later call to Initialize replaces
        /// it for every caller at once.
        /// </summary>
        private static System.Resources.ResourceManager _rm;
        
        /// <summary>
        /// Creating an instance does nothing. All state and members are static, so callers reach
        /// the properties through the type name and never need an object.
        /// </summary>
        public SR() {
        }
        
        /// <summary>
        /// Picks the resource set once from the calling thread's culture and stores it in _rm for
        /// all later lookups. It must be called before the first property read. Changing the thread
        /// culture afterwards does not switch sets until Initialize is called again. The
        /// ResourceManager constructor does not open the resources yet, so a base name with no
        /// matching embedded .resources file only fails later, with
        /// MissingManifestResourceException on the first GetString.
        /// </summary>
        public static void Initialize() {
            // This reads CurrentCulture, the formatting culture, not CurrentUICulture. GetString
            // later uses the UI culture for its own per-call lookup, so the culture that chose the
            // set and the culture used inside it can differ. Name is a culture name such as
            // "ja-JP" or "en-US".
            string str = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            // Example: "ja-JP" starts with "ja", so the Japanese set is chosen, while "en-US" or
            // "de-DE" fall to the default set. Only the first two characters matter, so any
            // culture name beginning with these letters takes this branch. StartsWith with a
            // single string argument compares under the current culture's rules.
            if (str.StartsWith("ja")) {
                // Resources are looked up in the assembly that contains SR, not in the caller's,
                // so SR and the embedded .resources files must ship in the same assembly. This
                // base name is a resource set of its own, not a culture variant of the default one
                // below. A key missing here therefore does not fall back to the default set's
                // text.
                SR._rm = new System.Resources.ResourceManager("Selvotia.PropertiesB.SR.ja-jp", typeof(SR).Assembly);
            }
            else {
                // Every culture name that does not start with "ja" ends up here. Both base names
                // must exist as embedded resources. Each set answers only from its own entries, so
                // every key read by the properties below should be present in both.
                SR._rm = new System.Resources.ResourceManager("Selvotia.PropertiesB.SR", typeof(SR).Assembly);
            }
        }

        /// <summary>
        /// Every getter works the same way: it passes its literal key to _rm.GetString. GetString
        /// searches the set chosen in Initialize, first for the current UI culture, then its parent
        /// cultures, ending at that set's neutral entries. A key with no entry anywhere in that
        /// chain yields null rather than an exception, so a misspelled key shows up as missing
        /// text, not as a crash. Matching is exact and case-sensitive, because this ResourceManager
        /// keeps IgnoreCase at false.
        /// </summary>
        public static string MainTitle {
            get {
                // Nothing is cached in this class, and each read repeats the lookup. The
                // ResourceManager keeps the resource sets it has already loaded, so repeated reads
                // do not reload the embedded file.
                return SR._rm.GetString("MainTitle");
            }
        }

        /// <summary>
        /// Each key string is written out by hand and is not derived from the property name.
        /// Renaming a property therefore leaves its lookup intact. Editing the literal instead
        /// requires the matching entry to be renamed in both resource sets.
        /// </summary>
        public static string Common_All {
            get {
                return SR._rm.GetString("Common_All");
            }
        }

        /// <summary>
        /// Common_ keys are linked to other keys by name only. Any caller may read them, and
        /// nothing ties them to the dialog-specific keys that may hold similar text.
        /// </summary>
        public static string Common_Cancel {
            get {
                return SR._rm.GetString("Common_Cancel");
            }
        }

        /// <summary>
        /// Like every getter, this returns the stored text as it is. No formatting, trimming or
        /// substitution happens here, so any placeholders the text may contain must be filled by
        /// the caller.
        /// </summary>
        public static string Common_JPY {
            get {
                return SR._rm.GetString("Common_JPY");
            }
        }

        /// <summary>
        /// The next five getters share one dialog prefix and follow the same pattern. A new string
        /// for that dialog needs a property here plus an entry under the same key in both the
        /// default and the ja-jp resource sets.
        /// </summary>
        public static string AWSEC2InstanceListDialog_Title {
            get {
                return SR._rm.GetString("AWSEC2InstanceListDialog_Title");
            }
        }

        public static string AWSEC2InstanceListDialog_RegionLabel {
            get {
                return SR._rm.GetString("AWSEC2InstanceListDialog_RegionLabel");
            }
        }

        public static string AWSEC2InstanceListDialog_SecurityGroupLabel {
            get {
                return SR._rm.GetString("AWSEC2InstanceListDialog_SecurityGroupLabel");
            }
        }

        public static string AWSEC2InstanceListDialog_ConfigButton {
            get {
                return SR._rm.GetString("AWSEC2InstanceListDialog_ConfigButton");
            }
        }

        /// <summary>
        /// If the value stored under a key is not a string, GetString throws
        /// InvalidOperationException instead of returning it. Every entry these getters read must
        /// therefore be a string resource.
        /// </summary>
        public static string AWSEC2InstanceListDialog_EC2InstanceNotFound {
            get {
                return SR._rm.GetString("AWSEC2InstanceListDialog_EC2InstanceNotFound");
            }
        }

        /// <summary>
        /// Seven keys for one setup dialog start here. The result of each depends on the UI culture
        /// of whichever thread reads it, at the time of the read, not on the thread that ran
        /// Initialize.
        /// </summary>
        public static string AWSSetupDialog_Title {
            get {
                return SR._rm.GetString("AWSSetupDialog_Title");
            }
        }

        public static string AWSSetupDialog_Explanation {
            get {
                return SR._rm.GetString("AWSSetupDialog_Explanation");
            }
        }

        public static string AWSSetupDialog_AccessKeyLabel {
            get {
                return SR._rm.GetString("AWSSetupDialog_AccessKeyLabel");
            }
        }

        public static string AWSSetupDialog_SecretKeyLabel {
            get {
                return SR._rm.GetString("AWSSetupDialog_SecretKeyLabel");
            }
        }

        public static string AWSSetupDialog_RegionListLabel {
            get {
                return SR._rm.GetString("AWSSetupDialog_RegionListLabel");
            }
        }

        /// <summary>
        /// Getters whose names carry Msg read the same kind of entry as the labels do. The class
        /// draws no distinction between them, and how the text is shown is left to the caller.
        /// </summary>
        public static string AWSSetupDialog_MsgSelectRegion {
            get {
                return SR._rm.GetString("AWSSetupDialog_MsgSelectRegion");
            }
        }

        public static string AWSSetupDialog_MsgLoginError {
            get {
                return SR._rm.GetString("AWSSetupDialog_MsgLoginError");
            }
        }

        /// <summary>
        /// Keys for the crash report dialog. Because every getter dereferences _rm, these also
        /// throw NullReferenceException when read before Initialize. That matters for any code path
        /// that can run before Initialize has been called.
        /// </summary>
        public static string CrashReportDialog_Title {
            get {
                return SR._rm.GetString("CrashReportDialog_Title");
            }
        }

        public static string CrashReportDialog_Message {
            get {
                return SR._rm.GetString("CrashReportDialog_Message");
            }
        }

        public static string CrashReportDialog_SendButton {
            get {
                return SR._rm.GetString("CrashReportDialog_SendButton");
            }
        }

        public static string CrashReportDialog_DontSendButton {
            get {
                return SR._rm.GetString("CrashReportDialog_DontSendButton");
            }
        }

        /// <summary>
        /// Seventeen getters for the key generation dialog follow. Their number and order mean
        /// nothing to the lookup, since each key is resolved on its own.
        /// </summary>
        public static string GenerateKeyDialog_Title {
            get {
                return SR._rm.GetString("GenerateKeyDialog_Title");
            }
        }

        public static string GenerateKeyDialog_AlgorithmLabel {
            get {
                return SR._rm.GetString("GenerateKeyDialog_AlgorithmLabel");
            }
        }

        public static string GenerateKeyDialog_BitCountLabel {
            get {
                return SR._rm.GetString("GenerateKeyDialog_BitCountLabel");
            }
        }

        public static string GenerateKeyDialog_PassphraseLabel {
            get {
                return SR._rm.GetString("GenerateKeyDialog_PassphraseLabel");
            }
        }

        public static string GenerateKeyDialog_ConfirmLabel {
            get {
                return SR._rm.GetString("GenerateKeyDialog_ConfirmLabel");
            }
        }

        public static string GenerateKeyDialog_StartGenerateButton {
            get {
                return SR._rm.GetString("GenerateKeyDialog_StartGenerateButton");
            }
        }

        public static string GenerateKeyDialog_MessageLabel {
            get {
                return SR._rm.GetString("GenerateKeyDialog_MessageLabel");
            }
        }

        /// <summary>
        /// The three Save getters return label text only. Nothing in this class acts on which
        /// option a caller picks.
        /// </summary>
        public static string GenerateKeyDialog_SavePrivateKey {
            get {
                return SR._rm.GetString("GenerateKeyDialog_SavePrivateKey");
            }
        }

        public static string GenerateKeyDialog_SavePublicKeyOpenSSH {
            get {
                return SR._rm.GetString("GenerateKeyDialog_SavePublicKeyOpenSSH");
            }
        }

        public static string GenerateKeyDialog_SavePublicKeySECSH {
            get {
                return SR._rm.GetString("GenerateKeyDialog_SavePublicKeySECSH");
            }
        }

        public static string GenerateKeyDialog_MsgPassphraseMismatch {
            get {
                return SR._rm.GetString("GenerateKeyDialog_MsgPassphraseMismatch");
            }
        }

        public static string GenerateKeyDialog_MsgEmptyPassphrase {
            get {
                return SR._rm.GetString("GenerateKeyDialog_MsgEmptyPassphrase");
            }
        }

        public static string GenerateKeyDialog_SavePrivateKeyDialogTitle {
            get {
                return SR._rm.GetString("GenerateKeyDialog_SavePrivateKeyDialogTitle");
            }
        }

        public static string GenerateKeyDialog_SavePublicKeySECSHDialogTitle {
            get {
                return SR._rm.GetString("GenerateKeyDialog_SavePublicKeySECSHDialogTitle");
            }
        }

        public static string GenerateKeyDialog_SavePublicKeyOpenSSHDialogTitle {
            get {
                return SR._rm.GetString("GenerateKeyDialog_SavePublicKeyOpenSSHDialogTitle");
            }
        }

        public static string GenerateKeyDialog_MsgComplete {
            get {
                return SR._rm.GetString("GenerateKeyDialog_MsgComplete");
            }
        }

        public static string GenerateKeyDialog_MsgPleaseWait {
            get {
                return SR._rm.GetString("GenerateKeyDialog_MsgPleaseWait");
            }
        }

        /// <summary>
        /// A single key with its own prefix. A lone prefix like this is resolved exactly as the
        /// grouped ones are, so it needs the same entry in both sets.
        /// </summary>
        public static string IMEAlternative_Send {
            get {
                return SR._rm.GetString("IMEAlternative_Send");
            }
        }

        /// <summary>
        /// Fourteen getters for the passphrase input dialog begin here.
        /// InputPassphraseDialog_PassphraseLabel and GenerateKeyDialog_PassphraseLabel are separate
        /// entries, so changing one text never touches the other, even if the two read alike.
        /// </summary>
        public static string InputPassphraseDialog_Title {
            get {
                return SR._rm.GetString("InputPassphraseDialog_Title");
            }
        }

        public static string InputPassphraseDialog_FileNameLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_FileNameLabel");
            }
        }

        public static string InputPassphraseDialog_FormatLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_FormatLabel");
            }
        }

        public static string InputPassphraseDialog_PassphraseLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_PassphraseLabel");
            }
        }

        public static string InputPassphraseDialog_RetainPassphraseLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_RetainPassphraseLabel");
            }
        }

        public static string InputPassphraseDialog_DontRetain {
            get {
                return SR._rm.GetString("InputPassphraseDialog_DontRetain");
            }
        }

        /// <summary>
        /// The three Retain getters supply option text only. No duration or retention rule is
        /// computed or stored in this class.
        /// </summary>
        public static string InputPassphraseDialog_Retain1H {
            get {
                return SR._rm.GetString("InputPassphraseDialog_Retain1H");
            }
        }

        public static string InputPassphraseDialog_RetainUntilQuit {
            get {
                return SR._rm.GetString("InputPassphraseDialog_RetainUntilQuit");
            }
        }

        public static string InputPassphraseDialog_SSHLoginPassword {
            get {
                return SR._rm.GetString("InputPassphraseDialog_SSHLoginPassword");
            }
        }

        public static string InputPassphraseDialog_HostNameLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_HostNameLabel");
            }
        }

        public static string InputPassphraseDialog_AccountLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_AccountLabel");
            }
        }

        public static string InputPassphraseDialog_PasswordLabel {
            get {
                return SR._rm.GetString("InputPassphraseDialog_PasswordLabel");
            }
        }

        public static string InputPassphraseDialog_RetainPassword {
            get {
                return SR._rm.GetString("InputPassphraseDialog_RetainPassword");
            }
        }

        public static string InputPassphraseDialog_MsgBadPassphrase {
            get {
                return SR._rm.GetString("InputPassphraseDialog_MsgBadPassphrase");
            }
        }

        /// <summary>
        /// Two keys for the interrupt dialog. InterruptConnectionDialog_CancelButton is its own
        /// entry, independent of Common_Cancel, so editing one text leaves the other unchanged.
        /// </summary>
        public static string InterruptConnectionDialog_Message {
            get {
                return SR._rm.GetString("InterruptConnectionDialog_Message");
            }
        }

        public static string InterruptConnectionDialog_CancelButton {
            get {
                return SR._rm.GetString("InterruptConnectionDialog_CancelButton");
            }
        }

        /// <summary>
        /// Four keys with the MainWindow_ prefix. MainWindow_LogType and
        /// TerminalSettingsEditor_LogType are distinct keys read by distinct getters, so each needs
        /// its own entry.
        /// </summary>
        public static string MainWindow_EncodingBox {
            get {
                return SR._rm.GetString("MainWindow_EncodingBox");
            }
        }

        public static string MainWindow_LogType {
            get {
                return SR._rm.GetString("MainWindow_LogType");
            }
        }

        public static string MainWindow_ShellAssist {
            get {
                return SR._rm.GetString("MainWindow_ShellAssist");
            }
        }

        public static string MainWindow_Settings {
            get {
                return SR._rm.GetString("MainWindow_Settings");
            }
        }

        /// <summary>
        /// Four keys with the MRUWindow_ prefix, each looked up independently of the others.
        /// </summary>
        public static string MRUWindow_Title {
            get {
                return SR._rm.GetString("MRUWindow_Title");
            }
        }

        public static string MRUWindow_Sort {
            get {
                return SR._rm.GetString("MRUWindow_Sort");
            }
        }

        public static string MRUWindow_UseTime {
            get {
                return SR._rm.GetString("MRUWindow_UseTime");
            }
        }

        public static string MRUWindow_Name {
            get {
                return SR._rm.GetString("MRUWindow_Name");
            }
        }

        /// <summary>
        /// Twenty-nine getters for the new connection dialog start here. They are plain lookups, so
        /// adding one means a new property with its key literal and the matching resource entries,
        /// and nothing else in this class.
        /// </summary>
        public static string NewConnectionDialog_Title {
            get {
                return SR._rm.GetString("NewConnectionDialog_Title");
            }
        }

        public static string NewConnectionDialog_ConnectButton {
            get {
                return SR._rm.GetString("NewConnectionDialog_ConnectButton");
            }
        }

        public static string NewConnectionDialog_HostNameLabel {
            get {
                return SR._rm.GetString("NewConnectionDialog_HostNameLabel");
            }
        }

        public static string NewConnectionDialog_PortSpecifyBox {
            get {
                return SR._rm.GetString("NewConnectionDialog_PortSpecifyBox");
            }
        }

        public static string NewConnectionDialog_AccountLabel {
            get {
                return SR._rm.GetString("NewConnectionDialog_AccountLabel");
            }
        }

        public static string NewConnectionDialog_AuthType {
            get {
                return SR._rm.GetString("NewConnectionDialog_AuthType");
            }
        }

        public static string NewConnectionDialog_UsePrivateKey {
            get {
                return SR._rm.GetString("NewConnectionDialog_UsePrivateKey");
            }
        }

        public static string NewConnectionDialog_PassphraseOK {
            get {
                return SR._rm.GetString("NewConnectionDialog_PassphraseOK");
            }
        }

        public static string NewConnectionDialog_UsePassword {
            get {
                return SR._rm.GetString("NewConnectionDialog_UsePassword");
            }
        }

        public static string NewConnectionDialog_ViaHopping {
            get {
                return SR._rm.GetString("NewConnectionDialog_ViaHopping");
            }
        }

        /// <summary>
        /// HoppingExpr1 through HoppingExpr4 are four unrelated keys as far as this class goes.
        /// There is no indexed accessor, so code that wants them by number must name each property
        /// itself, and a fifth would need a new property and new entries.
        /// </summary>
        public static string NewConnectionDialog_HoppingExpr1 {
            get {
                return SR._rm.GetString("NewConnectionDialog_HoppingExpr1");
            }
        }

        public static string NewConnectionDialog_HoppingExpr2 {
            get {
                return SR._rm.GetString("NewConnectionDialog_HoppingExpr2");
            }
        }

        public static string NewConnectionDialog_HoppingExpr3 {
            get {
                return SR._rm.GetString("NewConnectionDialog_HoppingExpr3");
            }
        }

        public static string NewConnectionDialog_HoppingExpr4 {
            get {
                return SR._rm.GetString("NewConnectionDialog_HoppingExpr4");
            }
        }

        public static string NewConnectionDialog_StarwarsEffect {
            get {
                return SR._rm.GetString("NewConnectionDialog_StarwarsEffect");
            }
        }

        public static string NewConnectionDialog_EditRenderProfile {
            get {
                return SR._rm.GetString("NewConnectionDialog_EditRenderProfile");
            }
        }

        public static string NewConnectionDialog_EditTerminalSettings {
            get {
                return SR._rm.GetString("NewConnectionDialog_EditTerminalSettings");
            }
        }

        public static string NewConnectionDialog_TelnetTitle {
            get {
                return SR._rm.GetString("NewConnectionDialog_TelnetTitle");
            }
        }

        public static string NewConnectionDialog_SSHTitle {
            get {
                return SR._rm.GetString("NewConnectionDialog_SSHTitle");
            }
        }

        public static string NewConnectionDialog_SelectFile {
            get {
                return SR._rm.GetString("NewConnectionDialog_SelectFile");
            }
        }

        public static string NewConnectionDialog_CommandOnHopServer {
            get {
                return SR._rm.GetString("NewConnectionDialog_CommandOnHopServer");
            }
        }

        public static string NewConnectionDialog_HopTitle {
            get {
                return SR._rm.GetString("NewConnectionDialog_HopTitle");
            }
        }

        public static string NewConnectionDialog_AddHopServer {
            get {
                return SR._rm.GetString("NewConnectionDialog_AddHopServer");
            }
        }

        /// <summary>
        /// The IsEmpty and MsgBad getters, like all others, return null rather than failing when
        /// their entry is absent. A validation message can therefore come back null if its key is
        /// missing from the chosen set.
        /// </summary>
        public static string NewConnectionDialog_MsgHostIsEmpty {
            get {
                return SR._rm.GetString("NewConnectionDialog_MsgHostIsEmpty");
            }
        }

        public static string NewConnectionDialog_MsgAccountIsEmpty {
            get {
                return SR._rm.GetString("NewConnectionDialog_MsgAccountIsEmpty");
            }
        }

        public static string NewConnectionDialog_MsgKeyIsEmpty {
            get {
                return SR._rm.GetString("NewConnectionDialog_MsgKeyIsEmpty");
            }
        }

        public static string NewConnectionDialog_MsgPassphraseError {
            get {
                return SR._rm.GetString("NewConnectionDialog_MsgPassphraseError");
            }
        }

        public static string NewConnectionDialog_MsgBadPort {
            get {
                return SR._rm.GetString("NewConnectionDialog_MsgBadPort");
            }
        }

        public static string NewConnectionDialog_MsgAuthIsEmpty {
            get {
                return SR._rm.GetString("NewConnectionDialog_MsgAuthIsEmpty");
            }
        }

        /// <summary>
        /// Fifty-six getters for the preferences editor run from here to
        /// PreferenceEditor_MsgTrialUse, the largest block in the class.
        /// </summary>
        public static string PreferenceEditor_Title {
            get {
                return SR._rm.GetString("PreferenceEditor_Title");
            }
        }

        public static string PreferenceEditor_InitialRenderProfileLabel {
            get {
                return SR._rm.GetString("PreferenceEditor_InitialRenderProfileLabel");
            }
        }

        public static string PreferenceEditor_TerminalLabel {
            get {
                return SR._rm.GetString("PreferenceEditor_TerminalLabel");
            }
        }

        public static string PreferenceEditor_NetworkLabel {
            get {
                return SR._rm.GetString("PreferenceEditor_NetworkLabel");
            }
        }

        public static string PreferenceEditor_HistoryLabel {
            get {
                return SR._rm.GetString("PreferenceEditor_HistoryLabel");
            }
        }

        public static string PreferenceEditor_AboutLabel {
            get {
                return SR._rm.GetString("PreferenceEditor_AboutLabel");
            }
        }

        public static string PreferenceEditor_InitialRenderProfileExplanation {
            get {
                return SR._rm.GetString("PreferenceEditor_InitialRenderProfileExplanation");
            }
        }

        /// <summary>
        /// Getters ending in Button differ from the label getters only in their key. The class
        /// attaches no behavior to a button's text.
        /// </summary>
        public static string PreferenceEditor_ApplyRenderProfileButton {
            get {
                return SR._rm.GetString("PreferenceEditor_ApplyRenderProfileButton");
            }
        }

        public static string PreferenceEditor_NonAsciiCharacterFont {
            get {
                return SR._rm.GetString("PreferenceEditor_NonAsciiCharacterFont");
            }
        }

        public static string PreferenceEditor_LogDirectory {
            get {
                return SR._rm.GetString("PreferenceEditor_LogDirectory");
            }
        }

        public static string PreferenceEditor_UseAppModeEffectBox {
            get {
                return SR._rm.GetString("PreferenceEditor_UseAppModeEffectBox");
            }
        }

        public static string PreferenceEditor_SaveSessionBox {
            get {
                return SR._rm.GetString("PreferenceEditor_SaveSessionBox");
            }
        }

        public static string PreferenceEditor_WheelAmountLabel {
            get {
                return SR._rm.GetString("PreferenceEditor_WheelAmountLabel");
            }
        }

        public static string PreferenceEditor_IMEBoxKey {
            get {
                return SR._rm.GetString("PreferenceEditor_IMEBoxKey");
            }
        }

        public static string PreferenceEditor_EnableShellAssist {
            get {
                return SR._rm.GetString("PreferenceEditor_EnableShellAssist");
            }
        }

        public static string PreferenceEditor_CaretIntervalBox {
            get {
                return SR._rm.GetString("PreferenceEditor_CaretIntervalBox");
            }
        }

        public static string PreferenceEditor_LineFeedEffectIntervalBox {
            get {
                return SR._rm.GetString("PreferenceEditor_LineFeedEffectIntervalBox");
            }
        }

        public static string PreferenceEditor_IPVersionPriorityBox {
            get {
                return SR._rm.GetString("PreferenceEditor_IPVersionPriorityBox");
            }
        }

        /// <summary>
        /// The five Socks getters read five separate keys, none built from another, so each proxy
        /// label can be changed on its own.
        /// </summary>
        public static string PreferenceEditor_UseSocks {
            get {
                return SR._rm.GetString("PreferenceEditor_UseSocks");
            }
        }

        public static string PreferenceEditor_ProxyType {
            get {
                return SR._rm.GetString("PreferenceEditor_ProxyType");
            }
        }

        public static string PreferenceEditor_SocksServer {
            get {
                return SR._rm.GetString("PreferenceEditor_SocksServer");
            }
        }

        public static string PreferenceEditor_SocksPort {
            get {
                return SR._rm.GetString("PreferenceEditor_SocksPort");
            }
        }

        public static string PreferenceEditor_SocksAccount {
            get {
                return SR._rm.GetString("PreferenceEditor_SocksAccount");
            }
        }

        public static string PreferenceEditor_SocksPassword {
            get {
                return SR._rm.GetString("PreferenceEditor_SocksPassword");
            }
        }

        public static string PreferenceEditor_SocksNANetwork {
            get {
                return SR._rm.GetString("PreferenceEditor_SocksNANetwork");
            }
        }

        public static string PreferenceEditor_KeepAliveIntervalBox {
            get {
                return SR._rm.GetString("PreferenceEditor_KeepAliveIntervalBox");
            }
        }

        public static string PreferenceEditor_ShowKnownHostMessageBox {
            get {
                return SR._rm.GetString("PreferenceEditor_ShowKnownHostMessageBox");
            }
        }

        public static string PreferenceEditor_EnableECDH {
            get {
                return SR._rm.GetString("PreferenceEditor_EnableECDH");
            }
        }

        public static string PreferenceEditor_GenerateKeyBox {
            get {
                return SR._rm.GetString("PreferenceEditor_GenerateKeyBox");
            }
        }

        /// <summary>
        /// PreferenceEditor_MRUMaxSize and _MRUStartMenuSize return label text, not sizes. No
        /// numeric setting is read or stored in this class.
        /// </summary>
        public static string PreferenceEditor_MRUMaxSize {
            get {
                return SR._rm.GetString("PreferenceEditor_MRUMaxSize");
            }
        }

        public static string PreferenceEditor_MRUStartMenuSize {
            get {
                return SR._rm.GetString("PreferenceEditor_MRUStartMenuSize");
            }
        }

        public static string PreferenceEditor_PrivateKeyRetainCountBox {
            get {
                return SR._rm.GetString("PreferenceEditor_PrivateKeyRetainCountBox");
            }
        }

        public static string PreferenceEditor_ClearMRUButton {
            get {
                return SR._rm.GetString("PreferenceEditor_ClearMRUButton");
            }
        }

        public static string PreferenceEditor_ClearPrivateKeyButton {
            get {
                return SR._rm.GetString("PreferenceEditor_ClearPrivateKeyButton");
            }
        }

        public static string PreferenceEditor_ClearBackgroundImageButton {
            get {
                return SR._rm.GetString("PreferenceEditor_ClearBackgroundImageButton");
            }
        }

        /// <summary>
        /// PreferenceEditor_Version, _Copyright and _CopyrightValue are read from resources like
        /// any label. Their text therefore depends on the selected set and the UI culture at read
        /// time, not on the assembly's metadata.
        /// </summary>
        public static string PreferenceEditor_Version {
            get {
                return SR._rm.GetString("PreferenceEditor_Version");
            }
        }

        public static string PreferenceEditor_Copyright {
            get {
                return SR._rm.GetString("PreferenceEditor_Copyright");
            }
        }

        public static string PreferenceEditor_CopyrightValue {
            get {
                return SR._rm.GetString("PreferenceEditor_CopyrightValue");
            }
        }

        public static string PreferenceEditor_License {
            get {
                return SR._rm.GetString("PreferenceEditor_License");
            }
        }

        public static string PreferenceEditor_Library {
            get {
                return SR._rm.GetString("PreferenceEditor_Library");
            }
        }

        public static string PreferenceEditor_WebSite {
            get {
                return SR._rm.GetString("PreferenceEditor_WebSite");
            }
        }

        public static string PreferenceEditor_Meiryo {
            get {
                return SR._rm.GetString("PreferenceEditor_Meiryo");
            }
        }

        public static string PreferenceEditor_MSGothic {
            get {
                return SR._rm.GetString("PreferenceEditor_MSGothic");
            }
        }

        /// <summary>
        /// PreferenceEditor_IPV4V6, _V4Only and _V6Only are display strings only. Nothing in this
        /// class maps them to a setting value.
        /// </summary>
        public static string PreferenceEditor_IPV4V6 {
            get {
                return SR._rm.GetString("PreferenceEditor_IPV4V6");
            }
        }

        public static string PreferenceEditor_V4Only {
            get {
                return SR._rm.GetString("PreferenceEditor_V4Only");
            }
        }

        public static string PreferenceEditor_V6Only {
            get {
                return SR._rm.GetString("PreferenceEditor_V6Only");
            }
        }

        public static string PreferenceEditor_TimeToDisplayConnectionDelayWarning {
            get {
                return SR._rm.GetString("PreferenceEditor_TimeToDisplayConnectionDelayWarning");
            }
        }

        /// <summary>
        /// The three clear-message getters return text only. Any confirmation or clearing is
        /// carried out by their callers.
        /// </summary>
        public static string PreferenceEditor_MsgClearMRU {
            get {
                return SR._rm.GetString("PreferenceEditor_MsgClearMRU");
            }
        }

        public static string PreferenceEditor_MsgClearPrivateKeyHistory {
            get {
                return SR._rm.GetString("PreferenceEditor_MsgClearPrivateKeyHistory");
            }
        }

        public static string PreferenceEditor_MsgClearBGImageHistory {
            get {
                return SR._rm.GetString("PreferenceEditor_MsgClearBGImageHistory");
            }
        }

        public static string PreferenceEditor_LibraryContent {
            get {
                return SR._rm.GetString("PreferenceEditor_LibraryContent");
            }
        }

        public static string PreferenceEditor_MsgLogDirNotFound {
            get {
                return SR._rm.GetString("PreferenceEditor_MsgLogDirNotFound");
            }
        }

        public static string PreferenceEditor_MsgIMEKeyCombination {
            get {
                return SR._rm.GetString("PreferenceEditor_MsgIMEKeyCombination");
            }
        }

        public static string PreferenceEditor_LicenseCount {
            get {
                return SR._rm.GetString("PreferenceEditor_LicenseCount");
            }
        }

        public static string PreferenceEditor_ExpireDate {
            get {
                return SR._rm.GetString("PreferenceEditor_ExpireDate");
            }
        }

        public static string PreferenceEditor_MsgTrialUse {
            get {
                return SR._rm.GetString("PreferenceEditor_MsgTrialUse");
            }
        }

        /// <summary>
        /// Twenty-two getters for license registration start here, each tied to exactly one
        /// resource key.
        /// </summary>
        public static string RegisterLicense_Title {
            get {
                return SR._rm.GetString("RegisterLicense_Title");
            }
        }

        public static string RegisterLicense_Step1 {
            get {
                return SR._rm.GetString("RegisterLicense_Step1");
            }
        }

        public static string RegisterLicense_StepText {
            get {
                return SR._rm.GetString("RegisterLicense_StepText");
            }
        }

        public static string RegisterLicense_UserIDBox1 {
            get {
                return SR._rm.GetString("RegisterLicense_UserIDBox1");
            }
        }

        public static string RegisterLicense_NameBox {
            get {
                return SR._rm.GetString("RegisterLicense_NameBox");
            }
        }

        public static string RegisterLicense_LicenseCountBox {
            get {
                return SR._rm.GetString("RegisterLicense_LicenseCountBox");
            }
        }

        /// <summary>
        /// RegisterLicense_TotalPrice returns stored text only. No price is computed or formatted
        /// in this class, so any amount shown with it is combined by the caller.
        /// </summary>
        public static string RegisterLicense_TotalPrice {
            get {
                return SR._rm.GetString("RegisterLicense_TotalPrice");
            }
        }

        public static string RegisterLicense_LicenseCountExplanation {
            get {
                return SR._rm.GetString("RegisterLicense_LicenseCountExplanation");
            }
        }

        public static string RegisterLicense_Affiliator {
            get {
                return SR._rm.GetString("RegisterLicense_Affiliator");
            }
        }

        public static string RegisterLicense_AffiliatorExplanation {
            get {
                return SR._rm.GetString("RegisterLicense_AffiliatorExplanation");
            }
        }

        public static string RegisterLicense_ApplyButton {
            get {
                return SR._rm.GetString("RegisterLicense_ApplyButton");
            }
        }

        public static string RegisterLicense_Step2 {
            get {
                return SR._rm.GetString("RegisterLicense_Step2");
            }
        }

        public static string RegisterLicense_Step2Text {
            get {
                return SR._rm.GetString("RegisterLicense_Step2Text");
            }
        }

        public static string RegisterLicense_UserIDBox2 {
            get {
                return SR._rm.GetString("RegisterLicense_UserIDBox2");
            }
        }

        public static string RegisterLicense_LicenseKeyBox {
            get {
                return SR._rm.GetString("RegisterLicense_LicenseKeyBox");
            }
        }

        public static string RegisterLicense_RegisterButton {
            get {
                return SR._rm.GetString("RegisterLicense_RegisterButton");
            }
        }

        public static string RegisterLicense_SelectCount {
            get {
                return SR._rm.GetString("RegisterLicense_SelectCount");
            }
        }

        public static string RegisterLicense_MsgSelectCount {
            get {
                return SR._rm.GetString("RegisterLicense_MsgSelectCount");
            }
        }

        public static string RegisterLicense_MsgApply {
            get {
                return SR._rm.GetString("RegisterLicense_MsgApply");
            }
        }

        public static string RegisterLicense_MsgApplyError {
            get {
                return SR._rm.GetString("RegisterLicense_MsgApplyError");
            }
        }

        public static string RegisterLicense_MsgRegister {
            get {
                return SR._rm.GetString("RegisterLicense_MsgRegister");
            }
        }

        public static string RegisterLicense_MsgRegisterError {
            get {
                return SR._rm.GetString("RegisterLicense_MsgRegisterError");
            }
        }

        /// <summary>
        /// A one-key group, resolved like every other key.
        /// </summary>
        public static string RenderProfileGallery_Title {
            get {
                return SR._rm.GetString("RenderProfileGallery_Title");
            }
        }

        /// <summary>
        /// Seven keys for the font selection dialog. SelectFontDialog_Preview and
        /// RenderProfileEditor_Preview are separate keys, and each needs its own entry in both
        /// sets.
        /// </summary>
        public static string SelectFontDialog_Title {
            get {
                return SR._rm.GetString("SelectFontDialog_Title");
            }
        }

        public static string SelectFontDialog_FontName {
            get {
                return SR._rm.GetString("SelectFontDialog_FontName");
            }
        }

        public static string SelectFontDialog_FontSize {
            get {
                return SR._rm.GetString("SelectFontDialog_FontSize");
            }
        }

        public static string SelectFontDialog_AntiAlias {
            get {
                return SR._rm.GetString("SelectFontDialog_AntiAlias");
            }
        }

        public static string SelectFontDialog_YenMark {
            get {
                return SR._rm.GetString("SelectFontDialog_YenMark");
            }
        }

        public static string SelectFontDialog_Preview {
            get {
                return SR._rm.GetString("SelectFontDialog_Preview");
            }
        }

        public static string SelectFontDialog_MsgFillFont {
            get {
                return SR._rm.GetString("SelectFontDialog_MsgFillFont");
            }
        }

        /// <summary>
        /// Twelve getters for the feedback dialog. SendFeedbackDialog_SendOK and _SendError are
        /// plain text lookups, and this class reports no outcome of its own.
        /// </summary>
        public static string SendFeedbackDialog_Title {
            get {
                return SR._rm.GetString("SendFeedbackDialog_Title");
            }
        }

        public static string SendFeedbackDialog_ContactMethod {
            get {
                return SR._rm.GetString("SendFeedbackDialog_ContactMethod");
            }
        }

        public static string SendFeedbackDialog_Mail {
            get {
                return SR._rm.GetString("SendFeedbackDialog_Mail");
            }
        }

        public static string SendFeedbackDialog_NoneContact {
            get {
                return SR._rm.GetString("SendFeedbackDialog_NoneContact");
            }
        }

        public static string SendFeedbackDialog_Body {
            get {
                return SR._rm.GetString("SendFeedbackDialog_Body");
            }
        }

        public static string SendFeedbackDialog_Explanation {
            get {
                return SR._rm.GetString("SendFeedbackDialog_Explanation");
            }
        }

        public static string SendFeedbackDialog_MailAddress {
            get {
                return SR._rm.GetString("SendFeedbackDialog_MailAddress");
            }
        }

        public static string SendFeedbackDialog_Account {
            get {
                return SR._rm.GetString("SendFeedbackDialog_Account");
            }
        }

        public static string SendFeedbackDialog_EmptyContactID {
            get {
                return SR._rm.GetString("SendFeedbackDialog_EmptyContactID");
            }
        }

        public static string SendFeedbackDialog_Send {
            get {
                return SR._rm.GetString("SendFeedbackDialog_Send");
            }
        }

        public static string SendFeedbackDialog_SendOK {
            get {
                return SR._rm.GetString("SendFeedbackDialog_SendOK");
            }
        }

        public static string SendFeedbackDialog_SendError {
            get {
                return SR._rm.GetString("SendFeedbackDialog_SendError");
            }
        }

        /// <summary>
        /// Thirteen start menu keys follow, all resolved through the same shared _rm.
        /// </summary>
        public static string StartMenu_NewConnection {
            get {
                return SR._rm.GetString("StartMenu_NewConnection");
            }
        }

        public static string StartMenu_ConnectionFromHistory {
            get {
                return SR._rm.GetString("StartMenu_ConnectionFromHistory");
            }
        }

        public static string StartMenu_Information {
            get {
                return SR._rm.GetString("StartMenu_Information");
            }
        }

        public static string StartMenu_AWSEC2 {
            get {
                return SR._rm.GetString("StartMenu_AWSEC2");
            }
        }

        public static string StartMenu_MoreHistory {
            get {
                return SR._rm.GetString("StartMenu_MoreHistory");
            }
        }

        public static string StartMenu_PreferenceDialog {
            get {
                return SR._rm.GetString("StartMenu_PreferenceDialog");
            }
        }

        public static string StartMenu_Feedback {
            get {
                return SR._rm.GetString("StartMenu_Feedback");
            }
        }

        public static string StartMenu_BuyLicense {
            get {
                return SR._rm.GetString("StartMenu_BuyLicense");
            }
        }

        public static string StartMenu_Trial {
            get {
                return SR._rm.GetString("StartMenu_Trial");
            }
        }

        /// <summary>
        /// StartMenu_ExpireDate is a plain lookup that takes no date. Any date shown with it is
        /// supplied by the caller.
        /// </summary>
        public static string StartMenu_ExpireDate {
            get {
                return SR._rm.GetString("StartMenu_ExpireDate");
            }
        }

        public static string StartMenu_Connecting {
            get {
                return SR._rm.GetString("StartMenu_Connecting");
            }
        }

        public static string StartMenu_NewVersionAvailable {
            get {
                return SR._rm.GetString("StartMenu_NewVersionAvailable");
            }
        }

        public static string StartMenu_DownloadOK {
            get {
                return SR._rm.GetString("StartMenu_DownloadOK");
            }
        }

        /// <summary>
        /// Twenty-four keys for the terminal settings editor. Option words such as
        /// TerminalSettingsEditor_None, _Do and _Dont are keys of their own, separate from
        /// OpenSerialPortDialog_None and RenderingResource_None. The same word can therefore read
        /// differently on each screen.
        /// </summary>
        public static string TerminalSettingsEditor_Title {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Title");
            }
        }

        public static string TerminalSettingsEditor_CaptionBox {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_CaptionBox");
            }
        }

        public static string TerminalSettingsEditor_Encoding {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Encoding");
            }
        }

        public static string TerminalSettingsEditor_LogType {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_LogType");
            }
        }

        public static string TerminalSettingsEditor_LocalEcho {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_LocalEcho");
            }
        }

        public static string TerminalSettingsEditor_EnterKey {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_EnterKey");
            }
        }

        public static string TerminalSettingsEditor_LineFeedRule {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_LineFeedRule");
            }
        }

        public static string TerminalSettingsEditor_LeftAlt {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_LeftAlt");
            }
        }

        public static string TerminalSettingsEditor_RightAlt {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_RightAlt");
            }
        }

        public static string TerminalSettingsEditor_ConnectSound {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_ConnectSound");
            }
        }

        public static string TerminalSettingsEditor_BellSound {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_BellSound");
            }
        }

        public static string TerminalSettingsEditor_None {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_None");
            }
        }

        public static string TerminalSettingsEditor_Text {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Text");
            }
        }

        public static string TerminalSettingsEditor_Binary {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Binary");
            }
        }

        public static string TerminalSettingsEditor_Dont {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Dont");
            }
        }

        public static string TerminalSettingsEditor_Do {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Do");
            }
        }

        public static string TerminalSettingsEditor_Standard {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_Standard");
            }
        }

        public static string TerminalSettingsEditor_LFOnly {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_LFOnly");
            }
        }

        public static string TerminalSettingsEditor_CROnly {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_CROnly");
            }
        }

        public static string TerminalSettingsEditor_SelvotiaKey {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_SelvotiaKey");
            }
        }

        public static string TerminalSettingsEditor_ESCKey {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_ESCKey");
            }
        }

        public static string TerminalSettingsEditor_MetaKey {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_MetaKey");
            }
        }

        public static string TerminalSettingsEditor_SelectFile {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_SelectFile");
            }
        }

        public static string TerminalSettingsEditor_EnableShellAssist {
            get {
                return SR._rm.GetString("TerminalSettingsEditor_EnableShellAssist");
            }
        }

        /// <summary>
        /// WelcomeDialog_Text, _Text1 and _Text2 are three independent entries. This class neither
        /// joins them nor fixes their order.
        /// </summary>
        public static string WelcomeDialog_Text {
            get {
                return SR._rm.GetString("WelcomeDialog_Text");
            }
        }

        public static string WelcomeDialog_Text1 {
            get {
                return SR._rm.GetString("WelcomeDialog_Text1");
            }
        }

        public static string WelcomeDialog_Text2 {
            get {
                return SR._rm.GetString("WelcomeDialog_Text2");
            }
        }

        public static string WelcomeDialog_Next {
            get {
                return SR._rm.GetString("WelcomeDialog_Next");
            }
        }

        public static string WelcomeDialog_Start {
            get {
                return SR._rm.GetString("WelcomeDialog_Start");
            }
        }

        /// <summary>
        /// Five window menu keys, each read independently of the others.
        /// </summary>
        public static string WindowMenu_Split {
            get {
                return SR._rm.GetString("WindowMenu_Split");
            }
        }

        public static string WindowMenu_Window {
            get {
                return SR._rm.GetString("WindowMenu_Window");
            }
        }

        public static string WindowMenu_NewWindow {
            get {
                return SR._rm.GetString("WindowMenu_NewWindow");
            }
        }

        public static string WindowMenu_DisconnectAll {
            get {
                return SR._rm.GetString("WindowMenu_DisconnectAll");
            }
        }

        public static string WindowMenu_CloseAll {
            get {
                return SR._rm.GetString("WindowMenu_CloseAll");
            }
        }

        /// <summary>
        /// Nine context menu keys begin here. TotalLength, NoText, OmitLines and OmitLongText come
        /// back as plain stored text. No getter takes an argument, so any count or length shown
        /// with them is added by the caller.
        /// </summary>
        public static string TerminalContextMenu_Paste {
            get {
                return SR._rm.GetString("TerminalContextMenu_Paste");
            }
        }

        public static string TerminalContextMenu_IME {
            get {
                return SR._rm.GetString("TerminalContextMenu_IME");
            }
        }

        public static string TerminalContextMenu_EditRenderProfile {
            get {
                return SR._rm.GetString("TerminalContextMenu_EditRenderProfile");
            }
        }

        public static string TerminalContextMenu_EditTerminalSetting {
            get {
                return SR._rm.GetString("TerminalContextMenu_EditTerminalSetting");
            }
        }

        public static string TerminalContextMenu_CloneConnection {
            get {
                return SR._rm.GetString("TerminalContextMenu_CloneConnection");
            }
        }

        public static string TerminalContextMenu_TotalLength {
            get {
                return SR._rm.GetString("TerminalContextMenu_TotalLength");
            }
        }

        public static string TerminalContextMenu_NoText {
            get {
                return SR._rm.GetString("TerminalContextMenu_NoText");
            }
        }

        public static string TerminalContextMenu_OmitLines {
            get {
                return SR._rm.GetString("TerminalContextMenu_OmitLines");
            }
        }

        public static string TerminalContextMenu_OmitLongText {
            get {
                return SR._rm.GetString("TerminalContextMenu_OmitLongText");
            }
        }

        /// <summary>
        /// Eighteen render profile editor keys, each looked up in whichever set Initialize chose.
        /// </summary>
        public static string RenderProfileEditor_Font {
            get {
                return SR._rm.GetString("RenderProfileEditor_Font");
            }
        }

        public static string RenderProfileEditor_Caret {
            get {
                return SR._rm.GetString("RenderProfileEditor_Caret");
            }
        }

        public static string RenderProfileEditor_Transition {
            get {
                return SR._rm.GetString("RenderProfileEditor_Transition");
            }
        }

        public static string RenderProfileEditor_Background {
            get {
                return SR._rm.GetString("RenderProfileEditor_Background");
            }
        }

        public static string RenderProfileEditor_BackgroundLocation {
            get {
                return SR._rm.GetString("RenderProfileEditor_BackgroundLocation");
            }
        }

        public static string RenderProfileEditor_BackgroundAlpha {
            get {
                return SR._rm.GetString("RenderProfileEditor_BackgroundAlpha");
            }
        }

        public static string RenderProfileEditor_ResetToSimple {
            get {
                return SR._rm.GetString("RenderProfileEditor_ResetToSimple");
            }
        }

        public static string RenderProfileEditor_Preview {
            get {
                return SR._rm.GetString("RenderProfileEditor_Preview");
            }
        }

        public static string RenderProfileEditor_Scale {
            get {
                return SR._rm.GetString("RenderProfileEditor_Scale");
            }
        }

        public static string RenderProfileEditor_Aspect {
            get {
                return SR._rm.GetString("RenderProfileEditor_Aspect");
            }
        }

        /// <summary>
        /// The four corner getters are labels only. Their order here implies nothing about how a
        /// caller lists them.
        /// </summary>
        public static string RenderProfileEditor_TopLeft {
            get {
                return SR._rm.GetString("RenderProfileEditor_TopLeft");
            }
        }

        public static string RenderProfileEditor_TopRight {
            get {
                return SR._rm.GetString("RenderProfileEditor_TopRight");
            }
        }

        public static string RenderProfileEditor_BottomLeft {
            get {
                return SR._rm.GetString("RenderProfileEditor_BottomLeft");
            }
        }

        public static string RenderProfileEditor_BottomRight {
            get {
                return SR._rm.GetString("RenderProfileEditor_BottomRight");
            }
        }

        public static string RenderProfileEditor_SelectFont {
            get {
                return SR._rm.GetString("RenderProfileEditor_SelectFont");
            }
        }

        public static string RenderProfileEditor_SelectFile {
            get {
                return SR._rm.GetString("RenderProfileEditor_SelectFile");
            }
        }

        public static string RenderProfileEditor_FailedToLoad {
            get {
                return SR._rm.GetString("RenderProfileEditor_FailedToLoad");
            }
        }

        public static string RenderProfileEditor_BuiltIn {
            get {
                return SR._rm.GetString("RenderProfileEditor_BuiltIn");
            }
        }

        /// <summary>
        /// SelvotiaApp_ keys appear in three places in this class: here, at SelvotiaApp_DNSFailed
        /// and at SelvotiaApp_Quit_If_Internet_Not_Available. Where they sit in the file has no
        /// effect, since lookup goes by key alone.
        /// </summary>
        public static string SelvotiaApp_AlreadyExist {
            get {
                return SR._rm.GetString("SelvotiaApp_AlreadyExist");
            }
        }

        public static string SelvotiaApp_FileWriteError {
            get {
                return SR._rm.GetString("SelvotiaApp_FileWriteError");
            }
        }

        /// <summary>
        /// MRUItemPanel_JustNow, _Minutes, _Hours and _Date take no arguments and do no time
        /// arithmetic. Any elapsed time or date placed into this text is computed and inserted by
        /// the caller.
        /// </summary>
        public static string MRUItemPanel_JustNow {
            get {
                return SR._rm.GetString("MRUItemPanel_JustNow");
            }
        }

        public static string MRUItemPanel_Minutes {
            get {
                return SR._rm.GetString("MRUItemPanel_Minutes");
            }
        }

        public static string MRUItemPanel_Hours {
            get {
                return SR._rm.GetString("MRUItemPanel_Hours");
            }
        }

        public static string MRUItemPanel_Date {
            get {
                return SR._rm.GetString("MRUItemPanel_Date");
            }
        }

        public static string SelvotiaApp_DNSFailed {
            get {
                return SR._rm.GetString("SelvotiaApp_DNSFailed");
            }
        }

        public static string SelvotiaApp_ClipboardWriteError {
            get {
                return SR._rm.GetString("SelvotiaApp_ClipboardWriteError");
            }
        }

        /// <summary>
        /// Fourteen serial port dialog keys. _None, _Odd, _Even and _Hardware are display strings
        /// only, and nothing here ties them to port settings.
        /// </summary>
        public static string OpenSerialPortDialog_Title {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Title");
            }
        }

        public static string OpenSerialPortDialog_Port {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Port");
            }
        }

        public static string OpenSerialPortDialog_BaudRate {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_BaudRate");
            }
        }

        public static string OpenSerialPortDialog_Data {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Data");
            }
        }

        public static string OpenSerialPortDialog_Parity {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Parity");
            }
        }

        public static string OpenSerialPortDialog_StopBit {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_StopBit");
            }
        }

        public static string OpenSerialPortDialog_FlowControl {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_FlowControl");
            }
        }

        public static string OpenSerialPortDialog_RenderProfileEditor {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_RenderProfileEditor");
            }
        }

        public static string OpenSerialPortDialog_TerminalSettingsEditor {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_TerminalSettingsEditor");
            }
        }

        public static string OpenSerialPortDialog_None {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_None");
            }
        }

        public static string OpenSerialPortDialog_Odd {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Odd");
            }
        }

        public static string OpenSerialPortDialog_Even {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Even");
            }
        }

        public static string OpenSerialPortDialog_Hardware {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Hardware");
            }
        }

        public static string OpenSerialPortDialog_Bit {
            get {
                return SR._rm.GetString("OpenSerialPortDialog_Bit");
            }
        }

        /// <summary>
        /// Twenty-seven consecutive rendering resource getters start here, with two more at the end
        /// of the class. They return display names only, and nothing in this class connects them to
        /// any drawing code.
        /// </summary>
        public static string RenderingResource_RectSmoothBlink {
            get {
                return SR._rm.GetString("RenderingResource_RectSmoothBlink");
            }
        }

        public static string RenderingResource_RectBlink {
            get {
                return SR._rm.GetString("RenderingResource_RectBlink");
            }
        }

        public static string RenderingResource_RectHalfAlpha {
            get {
                return SR._rm.GetString("RenderingResource_RectHalfAlpha");
            }
        }

        public static string RenderingResource_Lightning {
            get {
                return SR._rm.GetString("RenderingResource_Lightning");
            }
        }

        public static string RenderingResource_IceA {
            get {
                return SR._rm.GetString("RenderingResource_IceA");
            }
        }

        public static string RenderingResource_IceB {
            get {
                return SR._rm.GetString("RenderingResource_IceB");
            }
        }

        public static string RenderingResource_Fire {
            get {
                return SR._rm.GetString("RenderingResource_Fire");
            }
        }

        public static string RenderingResource_UnderscoreSmoothBlink {
            get {
                return SR._rm.GetString("RenderingResource_UnderscoreSmoothBlink");
            }
        }

        public static string RenderingResource_UnderscoreBlink {
            get {
                return SR._rm.GetString("RenderingResource_UnderscoreBlink");
            }
        }

        public static string RenderingResource_None {
            get {
                return SR._rm.GetString("RenderingResource_None");
            }
        }

        public static string RenderingResource_Starwars {
            get {
                return SR._rm.GetString("RenderingResource_Starwars");
            }
        }

        public static string RenderingResource_DataCenter1 {
            get {
                return SR._rm.GetString("RenderingResource_DataCenter1");
            }
        }

        public static string RenderingResource_DataCenter2 {
            get {
                return SR._rm.GetString("RenderingResource_DataCenter2");
            }
        }

        public static string RenderingResource_Processor {
            get {
                return SR._rm.GetString("RenderingResource_Processor");
            }
        }

        public static string RenderingResource_Cyber {
            get {
                return SR._rm.GetString("RenderingResource_Cyber");
            }
        }

        public static string RenderingResource_Star {
            get {
                return SR._rm.GetString("RenderingResource_Star");
            }
        }

        public static string RenderingResource_Beach {
            get {
                return SR._rm.GetString("RenderingResource_Beach");
            }
        }

        public static string RenderingResource_Mountain {
            get {
                return SR._rm.GetString("RenderingResource_Mountain");
            }
        }

        public static string RenderingResource_Cat {
            get {
                return SR._rm.GetString("RenderingResource_Cat");
            }
        }

        public static string RenderingResource_Carrier {
            get {
                return SR._rm.GetString("RenderingResource_Carrier");
            }
        }

        public static string RenderingResource_FadeInOut {
            get {
                return SR._rm.GetString("RenderingResource_FadeInOut");
            }
        }

        public static string RenderingResource_FadeInOutStrong {
            get {
                return SR._rm.GetString("RenderingResource_FadeInOutStrong");
            }
        }

        public static string RenderingResource_FadeInOutScale {
            get {
                return SR._rm.GetString("RenderingResource_FadeInOutScale");
            }
        }

        public static string RenderingResource_FadeInOutScaleStrong {
            get {
                return SR._rm.GetString("RenderingResource_FadeInOutScaleStrong");
            }
        }

        public static string RenderingResource_Bell1 {
            get {
                return SR._rm.GetString("RenderingResource_Bell1");
            }
        }

        public static string RenderingResource_Bell2 {
            get {
                return SR._rm.GetString("RenderingResource_Bell2");
            }
        }

        public static string RenderingResource_LightSaber {
            get {
                return SR._rm.GetString("RenderingResource_LightSaber");
            }
        }

        /// <summary>
        /// Four keys for the license prompt dialog, looked up the same way as the registration keys
        /// above.
        /// </summary>
        public static string PromptBuyLicenseDialog_Title {
            get {
                return SR._rm.GetString("PromptBuyLicenseDialog_Title");
            }
        }

        public static string PromptBuyLicenseDialog_Text {
            get {
                return SR._rm.GetString("PromptBuyLicenseDialog_Text");
            }
        }

        public static string PromptBuyLicenseDialog_Continue {
            get {
                return SR._rm.GetString("PromptBuyLicenseDialog_Continue");
            }
        }

        public static string PromptBuyLicenseDialog_ShowLicenseForm {
            get {
                return SR._rm.GetString("PromptBuyLicenseDialog_ShowLicenseForm");
            }
        }

        /// <summary>
        /// The length of this key name has no effect, because ResourceManager keys are plain
        /// strings matched exactly.
        /// </summary>
        public static string SelvotiaApp_Quit_If_Internet_Not_Available {
            get {
                return SR._rm.GetString("SelvotiaApp_Quit_If_Internet_Not_Available");
            }
        }

        /// <summary>
        /// The last two rendering resource keys sit apart from their block above. Lookup does not
        /// depend on where a getter appears, only on its key literal.
        /// </summary>
        public static string RenderingResource_StarwarsTaste {
            get {
                return SR._rm.GetString("RenderingResource_StarwarsTaste");
            }
        }

        /// <summary>
        /// The final getter keeps the same contract as all the others. It returns null when the
        /// entry is missing from the chosen set and its culture chain. It throws
        /// InvalidOperationException when the entry is not a string. It throws
        /// NullReferenceException if Initialize has not run.
        /// </summary>
        public static string RenderingResource_TerminatorTaste {
            get {
                return SR._rm.GetString("RenderingResource_TerminatorTaste");
            }
        }
    }
}
