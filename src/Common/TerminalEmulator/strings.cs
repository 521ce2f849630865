using System;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Diagnostics;

namespace Common.TerminalEmulator {
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute]
internal class strings {

		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal strings() {
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Common.TerminalEmulator.strings", typeof(strings).GetTypeInfo().Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
			[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
			internal static System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
	
		internal static string Caption_ConnectionCommandTarget_DuringPaste {
			get {
				return ResourceManager.GetString("Caption.ConnectionCommandTarget.DuringPaste", resourceCulture);
			}
		}

	
		internal static string Caption_CurrentShellScheme {
			get {
				return ResourceManager.GetString("Caption.CurrentShellScheme", resourceCulture);
			}
		}

		internal static string Caption_SelectPasteFile {
			get {
				return ResourceManager.GetString("Caption.SelectPasteFile", resourceCulture);
			}
		}

		internal static string Command_AreYouThere {
			get {
				return ResourceManager.GetString("Command.AreYouThere", resourceCulture);
			}
		}

		internal static string Command_ClearBuffer {
			get {
				return ResourceManager.GetString("Command.ClearBuffer", resourceCulture);
			}
		}

		internal static string Command_ClearScreen {
			get {
				return ResourceManager.GetString("Command.ClearScreen", resourceCulture);
			}
		}

		internal static string Command_CopyAsLook {
			get {
				return ResourceManager.GetString("Command.CopyAsLook", resourceCulture);
			}
		}

		internal static string Command_CopyToFile {
			get {
				return ResourceManager.GetString("Command.CopyToFile", resourceCulture);
			}
		}

		internal static string Command_IntelliSense {
			get {
				return ResourceManager.GetString("Command.IntelliSense", resourceCulture);
			}
		}

		internal static string Command_PasteFromFile {
			get {
				return ResourceManager.GetString("Command.PasteFromFile", resourceCulture);
			}
		}

		internal static string Command_ReceiveLineBreak {
			get {
				return ResourceManager.GetString("Command.ReceiveLineBreak", resourceCulture);
			}
		}

		internal static string Command_ResetTerminal {
			get {
				return ResourceManager.GetString("Command.ResetTerminal", resourceCulture);
			}
		}

		internal static string Command_SelectAll {
			get {
				return ResourceManager.GetString("Command.SelectAll", resourceCulture);
			}
		}
		
		internal static string Command_SendBreak {
			get {
				return ResourceManager.GetString("Command.SendBreak", resourceCulture);
			}
		}

		internal static string Command_ToggleCharTriggerIntelliSense {
			get {
				return ResourceManager.GetString("Command.ToggleCharTriggerIntelliSense", resourceCulture);
			}
		}

		internal static string Command_ToggleLocalEcho {
			get {
				return ResourceManager.GetString("Command.ToggleLocalEcho", resourceCulture);
			}
		}
		
		internal static string CommandCategory_Terminal {
			get {
				return ResourceManager.GetString("CommandCategory.Terminal", resourceCulture);
			}
		}
		
		internal static string CommandCategory_TerminalEdit {
			get {
				return ResourceManager.GetString("CommandCategory.TerminalEdit", resourceCulture);
			}
		}
		
		internal static string Common_Cancel {
			get {
				return ResourceManager.GetString("Common.Cancel", resourceCulture);
			}
		}
		
		internal static string Common_MessageBoxTitle {
			get {
				return ResourceManager.GetString("Common.MessageBoxTitle", resourceCulture);
			}
		}
		
		internal static string Common_OK {
			get {
				return ResourceManager.GetString("Common.OK", resourceCulture);
			}
		}
		
		internal static string Enum_AltKeyAction_ESC {
			get {
				return ResourceManager.GetString("Enum.AltKeyAction.ESC", resourceCulture);
			}
		}
		
		internal static string Enum_AltKeyAction_Menu {
			get {
				return ResourceManager.GetString("Enum.AltKeyAction.Menu", resourceCulture);
			}
		}

		internal static string Enum_AltKeyAction_Meta {
			get {
				return ResourceManager.GetString("Enum.AltKeyAction.Meta", resourceCulture);
			}
		}
		
		internal static string Enum_AuthType_KeyboardInteractive {
			get {
				return ResourceManager.GetString("Enum.AuthType.KeyboardInteractive", resourceCulture);
			}
		}

		internal static string Enum_AuthType_Password {
			get {
				return ResourceManager.GetString("Enum.AuthType.Password", resourceCulture);
			}
		}

		internal static string Enum_AuthType_PublicKey {
			get {
				return ResourceManager.GetString("Enum.AuthType.PublicKey", resourceCulture);
			}
		}

		internal static string Enum_DisconnectNotification_MessageBox {
			get {
				return ResourceManager.GetString("Enum.DisconnectNotification.MessageBox", resourceCulture);
			}
		}
		
		internal static string Enum_DisconnectNotification_StatusBar {
			get {
				return ResourceManager.GetString("Enum.DisconnectNotification.StatusBar", resourceCulture);
			}
		}

		internal static string Enum_EncodingType_EUC_JP {
			get {
				return ResourceManager.GetString("Enum.EncodingType.EUC_JP", resourceCulture);
			}
		}
		
		internal static string Enum_EncodingType_ISO8859_1 {
			get {
				return ResourceManager.GetString("Enum.EncodingType.ISO8859_1", resourceCulture);
			}
		}

		internal static string Enum_EncodingType_SHIFT_JIS {
			get {
				return ResourceManager.GetString("Enum.EncodingType.SHIFT_JIS", resourceCulture);
			}
		}
		
		internal static string Enum_EncodingType_UTF8 {
			get {
				return ResourceManager.GetString("Enum.EncodingType.UTF8", resourceCulture);
			}
		}
		
		internal static string Enum_KeyboardStyle_Default {
			get {
				return ResourceManager.GetString("Enum.KeyboardStyle.Default", resourceCulture);
			}
		}
		
		internal static string Enum_KeyboardStyle_Japanese {
			get {
				return ResourceManager.GetString("Enum.KeyboardStyle.Japanese", resourceCulture);
			}
		}
		
		internal static string Enum_KeyboardStyle_None {
			get {
				return ResourceManager.GetString("Enum.KeyboardStyle.None", resourceCulture);
			}
		}
		
		internal static string Enum_LogType_Binary {
			get {
				return ResourceManager.GetString("Enum.LogType.Binary", resourceCulture);
			}
		}

		internal static string Enum_LogType_Default {
			get {
				return ResourceManager.GetString("Enum.LogType.Default", resourceCulture);
			}
		}

		internal static string Enum_LogType_None {
			get {
				return ResourceManager.GetString("Enum.LogType.None", resourceCulture);
			}
		}
		
		internal static string Enum_LogType_Xml {
			get {
				return ResourceManager.GetString("Enum.LogType.Xml", resourceCulture);
			}
		}

		internal static string Enum_MouseButtonAction_ContextMenu {
			get {
				return ResourceManager.GetString("Enum.MouseButtonAction.ContextMenu", resourceCulture);
			}
		}
		
		internal static string Enum_MouseButtonAction_None {
			get {
				return ResourceManager.GetString("Enum.MouseButtonAction.None", resourceCulture);
			}
		}

		internal static string Enum_MouseButtonAction_Paste {
			get {
				return ResourceManager.GetString("Enum.MouseButtonAction.Paste", resourceCulture);
			}
		}

		internal static string Enum_NewLine_CR {
			get {
				return ResourceManager.GetString("Enum.NewLine.CR", resourceCulture);
			}
		}

		internal static string Enum_NewLine_CRLF {
			get {
				return ResourceManager.GetString("Enum.NewLine.CRLF", resourceCulture);
			}
		}
		
		internal static string Enum_NewLine_LF {
			get {
				return ResourceManager.GetString("Enum.NewLine.LF", resourceCulture);
			}
		}
		
		internal static string Enum_TerminalType_KTerm {
			get {
				return ResourceManager.GetString("Enum.TerminalType.KTerm", resourceCulture);
			}
		}
		
		internal static string Enum_TerminalType_VT100 {
			get {
				return ResourceManager.GetString("Enum.TerminalType.VT100", resourceCulture);
			}
		}
		
		internal static string Enum_TerminalType_XTerm {
			get {
				return ResourceManager.GetString("Enum.TerminalType.XTerm", resourceCulture);
			}
		}
		
		internal static string Enum_WarningOption_Ignore {
			get {
				return ResourceManager.GetString("Enum.WarningOption.Ignore", resourceCulture);
			}
		}

		internal static string Enum_WarningOption_MessageBox {
			get {
				return ResourceManager.GetString("Enum.WarningOption.MessageBox", resourceCulture);
			}
		}
		
		internal static string Enum_WarningOption_StatusBar {
			get {
				return ResourceManager.GetString("Enum.WarningOption.StatusBar", resourceCulture);
			}
		}

		internal static string Form_ToolBar__encodingLabel {
			get {
				return ResourceManager.GetString("Form.ToolBar._encodingLabel", resourceCulture);
			}
		}
		
		internal static string Form_ToolBar__newLineLabel {
			get {
				return ResourceManager.GetString("Form.ToolBar._newLineLabel", resourceCulture);
			}
		}
		
		internal static string Form_WarningWithDisableOption__disableCheckBox {
			get {
				return ResourceManager.GetString("Form.WarningWithDisableOption._disableCheckBox", resourceCulture);
			}
		}
		
		internal static string Form_WarningWithDisableOption_Text {
			get {
				return ResourceManager.GetString("Form.WarningWithDisableOption.Text", resourceCulture);
			}
		}
		
		internal static string Menu_AreYouThere {
			get {
				return ResourceManager.GetString("Menu.AreYouThere", resourceCulture);
			}
		}
		
		internal static string Menu_ChangeLog {
			get {
				return ResourceManager.GetString("Menu.ChangeLog", resourceCulture);
			}
		}
		
		internal static string Menu_ClearBuffer {
			get {
				return ResourceManager.GetString("Menu.ClearBuffer", resourceCulture);
			}
		}
		
		internal static string Menu_ClearScreen {
			get {
				return ResourceManager.GetString("Menu.ClearScreen", resourceCulture);
			}
		}
		
		internal static string Menu_CommentLog {
			get {
				return ResourceManager.GetString("Menu.CommentLog", resourceCulture);
			}
		}
		
		internal static string Menu_Copy {
			get {
				return ResourceManager.GetString("Menu.Copy", resourceCulture);
			}
		}
		
		internal static string Menu_CopyAsLook {
			get {
				return ResourceManager.GetString("Menu.CopyAsLook", resourceCulture);
			}
		}
		
		internal static string Menu_CopyCommandResult {
			get {
				return ResourceManager.GetString("Menu.CopyCommandResult", resourceCulture);
			}
		}
		
		internal static string Menu_CopyToFile {
			get {
				return ResourceManager.GetString("Menu.CopyToFile", resourceCulture);
			}
		}
		
		internal static string Menu_DocumentClose {
			get {
				return ResourceManager.GetString("Menu.DocumentClose", resourceCulture);
			}
		}
		
		internal static string Menu_Encoding {
			get {
				return ResourceManager.GetString("Menu.Encoding", resourceCulture);
			}
		}
		
		internal static string Menu_LineFeedRule {
			get {
				return ResourceManager.GetString("Menu.LineFeedRule", resourceCulture);
			}
		}
		
		internal static string Menu_LocalEcho {
			get {
				return ResourceManager.GetString("Menu.LocalEcho", resourceCulture);
			}
		}
		
		internal static string Menu_NewLine {
			get {
				return ResourceManager.GetString("Menu.NewLine", resourceCulture);
			}
		}
		
		internal static string Menu_Paste {
			get {
				return ResourceManager.GetString("Menu.Paste", resourceCulture);
			}
		}
		
		internal static string Menu_PasteFromFile {
			get {
				return ResourceManager.GetString("Menu.PasteFromFile", resourceCulture);
			}
		}
		
		internal static string Menu_PopupCommandResult {
			get {
				return ResourceManager.GetString("Menu.PopupCommandResult", resourceCulture);
			}
		}
		
		internal static string Menu_ResetTerminal {
			get {
				return ResourceManager.GetString("Menu.ResetTerminal", resourceCulture);
			}
		}
		
		internal static string Menu_SelectAll {
			get {
				return ResourceManager.GetString("Menu.SelectAll", resourceCulture);
			}
		}
		
		internal static string Menu_SelectIntelliSenseScheme {
			get {
				return ResourceManager.GetString("Menu.SelectIntelliSenseScheme", resourceCulture);
			}
		}
		
		internal static string Menu_SendBreak {
			get {
				return ResourceManager.GetString("Menu.SendBreak", resourceCulture);
			}
		}
		
		internal static string Menu_SendSpecial {
			get {
				return ResourceManager.GetString("Menu.SendSpecial", resourceCulture);
			}
		}
		
		internal static string Menu_SerialConfig {
			get {
				return ResourceManager.GetString("Menu.SerialConfig", resourceCulture);
			}
		}
		
		internal static string Menu_ServerInfo {
			get {
				return ResourceManager.GetString("Menu.ServerInfo", resourceCulture);
			}
		}
		
		internal static string Menu_SuspendLog {
			get {
				return ResourceManager.GetString("Menu.SuspendLog", resourceCulture);
			}
		}
		
		internal static string Menu_ToggleCharTriggerIntelliSense {
			get {
				return ResourceManager.GetString("Menu.ToggleCharTriggerIntelliSense", resourceCulture);
			}
		}
		
		internal static string Mesage_SSHTerminalParam_MethodSetError {
			get {
				return ResourceManager.GetString("Mesage.SSHTerminalParam.MethodSetError", resourceCulture);
			}
		}
		
		internal static string Message_AbstractTerminal_UnexpectedChar {
			get {
				return ResourceManager.GetString("Message.AbstractTerminal.UnexpectedChar", resourceCulture);
			}
		}
		
		internal static string Message_AbstractTerminal_UnsupportedCharSet {
			get {
				return ResourceManager.GetString("Message.AbstractTerminal.UnsupportedCharSet", resourceCulture);
			}
		}
		
		internal static string Message_CheckLogFileName_AlreadyExist {
			get {
				return ResourceManager.GetString("Message.CheckLogFileName.AlreadyExist", resourceCulture);
			}
		}
		
		internal static string Message_CheckLogFileName_BadPathName {
			get {
				return ResourceManager.GetString("Message.CheckLogFileName.BadPathName", resourceCulture);
			}
		}
		
		internal static string Message_CheckLogFileName_EmptyPath {
			get {
				return ResourceManager.GetString("Message.CheckLogFileName.EmptyPath", resourceCulture);
			}
		}
		
		internal static string Message_CheckLogFileName_NotWritable {
			get {
				return ResourceManager.GetString("Message.CheckLogFileName.NotWritable", resourceCulture);
			}
		}
		
		internal static string Message_ConnectionCommandTarget_AreYouThereCondition {
			get {
				return ResourceManager.GetString("Message.ConnectionCommandTarget.AreYouThereCondition", resourceCulture);
			}
		}
		
		internal static string Message_ConnectionCommandTarget_BreakCondition {
			get {
				return ResourceManager.GetString("Message.ConnectionCommandTarget.BreakCondition", resourceCulture);
			}
		}
		
		internal static string Message_ConnectionCommandTarget_CloseError {
			get {
				return ResourceManager.GetString("Message.ConnectionCommandTarget.CloseError", resourceCulture);
			}
		}
		
		internal static string Message_ConnectionCommandTarget_SendError {
			get {
				return ResourceManager.GetString("Message.ConnectionCommandTarget.SendError", resourceCulture);
			}
		}

		internal static string Message_EscapesequenceTerminal_UnsupportedSequence {
			get {
				return ResourceManager.GetString("Message.EscapesequenceTerminal.UnsupportedSequence", resourceCulture);
			}
		}
		
		internal static string Message_GUtil_InternalError {
			get {
				return ResourceManager.GetString("Message.GUtil.InternalError", resourceCulture);
			}
		}

		internal static string Message_TCPTerminalParam_PropCannotBeSet {
			get {
				return ResourceManager.GetString("Message.TCPTerminalParam.PropCannotBeSet", resourceCulture);
			}
		}

		internal static string Message_TerminalControl_FailedToSend {
			get {
				return ResourceManager.GetString("Message.TerminalControl.FailedToSend", resourceCulture);
			}
		}

		internal static string Util_CheckLogFileName_Append {
			get {
				return ResourceManager.GetString("Util.CheckLogFileName.Append", resourceCulture);
			}
		}
		
		internal static string Util_CheckLogFileName_Cancel {
			get {
				return ResourceManager.GetString("Util.CheckLogFileName.Cancel", resourceCulture);
			}
		}
		
		internal static string Util_CheckLogFileName_Caption {
			get {
				return ResourceManager.GetString("Util.CheckLogFileName.Caption", resourceCulture);
			}
		}

		internal static string Util_CheckLogFileName_OverWrite {
			get {
				return ResourceManager.GetString("Util.CheckLogFileName.OverWrite", resourceCulture);
			}
		}
	}
}
