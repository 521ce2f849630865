/*
 * Edits a terminal's settings in a sheet. It fills combo boxes from the given settings, and on OK
 * writes each choice back into _resultTerminalSettings before ending the dialog. Several boxes map
 * an item index straight to an enum value, so their item order must follow the enum. The two sound
 * boxes share one list of recent files and built-in sounds, and each ends with a choose-file item.
 * They stay in step when a new file is picked, and _blockUI keeps their handlers from reacting to
 * changes made by code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using Selvotia.OSX;
using Selvotia.Application;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Tag = Selvotia.OSX.RenderingResource.Tag;
using Kind = Selvotia.OSX.RenderingResource.Kind;

namespace Selvotia{
	[Register ("TerminalSettingsEditor")]
	public partial class TerminalSettingsEditor : SelvotiaDialog, ISelvotiaTerminalSettingsDialog{
	
		private TerminalSettings _resultTerminalSettings;
		private List<Tag> _soundFileList;
		/// <summary>
		/// True while the boxes are being filled or a sound file is being added, so
		/// OnSoundBoxChanged ignores selection changes made by code.
		/// </summary>
		private bool _blockUI;
		
		public TerminalSettingsEditor (IntPtr handle) : base (handle){
			// Only this constructor sets Sheet, which makes ShowDialog run the window in a modal
			// session.
			_dialogStyle = Style.Sheet;
		}
		
		[Export ("initWithCoder:")]
		public TerminalSettingsEditor (NSCoder coder) : base (coder){
		}

		public override void AwakeFromNib(){
			base.AwakeFromNib ();
			
			TerminalSettingsEditorController c = (TerminalSettingsEditorController)WindowController;
			Construct(c.ArgConnectionParameter, c.ArgTerminalSettings);
			
			ApplyText();
		}
		
		private void ApplyText() {
			Title = SR.TerminalSettingsEditor_Title;
			_cancelButton.Title = SR.Common_Cancel;
			_captionLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_CaptionBox);
			_encodingLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_Encoding);
			_logTypeLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_LogType);
			_localEchoLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_LocalEcho);
			_transmitNLLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_EnterKey);
			_lineFeedRuleLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_LineFeedRule);
			_leftAltKeyLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_LeftAlt);
			_connectSoundLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_ConnectSound);
			_bellSoundLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_BellSound);
			_enableShellAssist.Title = OSXUtil.WPFLabelTextToOSX(SR.TerminalSettingsEditor_EnableShellAssist);
		}
		
		private static NSString ns(string v) {
			return new NSString(v);
		}
		

		public void Construct(ConnectionParameter cp, TerminalSettings settings){
			try{
				_blockUI = true;
				_resultTerminalSettings = settings;
				_soundFileList = CreateSoundList();
				
				//caption
				if(settings.Caption!=null && settings.Caption.Length>0)
					_captionBox.StringValue = settings.Caption;
			
				//encoding
				for(int i=0;i<EncodingUtil.ENCODING_DESCRIPTIONS.Length;i++) {
					_encodingBox.Add(ns(EncodingUtil.ENCODING_DESCRIPTIONS[i]));
					// ENCODING_DESCRIPTIONS and ENCODNG_TYPES are read with the same index. If no
					// type matches, nothing is selected and OnOK falls back to index 0.
					if(settings.Encoding==EncodingUtil.ENCODNG_TYPES[i]) 
						_encodingBox.SelectItem(i);
				}
			
				_logTypeBox.Add(ns(SR.TerminalSettingsEditor_None));
				_logTypeBox.Add(ns(SR.TerminalSettingsEditor_Text));
				_logTypeBox.Add(ns(SR.TerminalSettingsEditor_Binary));
				_logTypeBox.Add(ns("XML"));
				// The item index is the enum's numeric value, so these four items must stay in the
				// enum's order; the same holds for the next two boxes.
				_logTypeBox.SelectItem((int)settings.LogType);
			
				_localEchoBox.Add(ns(SR.TerminalSettingsEditor_Dont));
				_localEchoBox.Add(ns(SR.TerminalSettingsEditor_Do));
				_localEchoBox.SelectItem(settings.LocalEcho? 1 : 0);

				_transmitNLBox.Add(ns("CR"));
				_transmitNLBox.Add(ns("LF"));
				_transmitNLBox.Add(ns("CR+LF"));
				_transmitNLBox.SelectItem((int)settings.TransmitNL);
			
				_lineFeedRuleBox.Add(ns(SR.TerminalSettingsEditor_Standard));
				_lineFeedRuleBox.Add(ns(SR.TerminalSettingsEditor_LFOnly));
				_lineFeedRuleBox.Add(ns(SR.TerminalSettingsEditor_CROnly));
				_lineFeedRuleBox.SelectItem((int)settings.LineFeedRule);
			
				NSComboBox[] tmpcomboboxes = {_leftAltKeyBox};
				foreach(var c in tmpcomboboxes) {
					c.Add(ns(SR.TerminalSettingsEditor_ESCKey));
					c.Add(ns(SR.TerminalSettingsEditor_MetaKey));
				}
				// OnOK converts back as index plus one; for example, index 1 becomes
				// (AltKeyAction)2.
				_leftAltKeyBox.SelectItem(settings.LeftAltKey==AltKeyAction.ESC? 0 : 1);
			
				NSComboBox[] soundcomboboxes = {_connectSoundBox, _bellSoundBox};
				foreach(var c in soundcomboboxes) {
					// Each box lists every sound's description followed by one choose-file item,
					// so its last index never maps into _soundFileList.
					foreach(var tag in _soundFileList) c.Add(ns(tag.description));
					c.Add(ns(SR.TerminalSettingsEditor_SelectFile));
				}
				_connectSoundBox.SelectionChanged += OnConnectSoundBoxChanged;
				_bellSoundBox.SelectionChanged += OnBellSoundBoxChanged;
			
				_connectSoundBox.SelectItem(FindSoundFileListIndex(settings.ConnectSound));
				_bellSoundBox.SelectItem(FindSoundFileListIndex(settings.BellSound));
	
				_enableShellAssist.Enabled = cp==null || cp.ShellAssistConfigurable;
				// The box is forced off when the connection does not allow shell assist.
				_enableShellAssist.State = (_enableShellAssist.Enabled && settings.EnableShellAssist)? NSCellStateValue.On : NSCellStateValue.Off;
			
				_okButton.Activated += OnOK;
				// Cancel ends the dialog without setting _dialogResult, which stays false.
				_cancelButton.Activated += delegate(object sender, EventArgs args) {
					TerminateModal();
				};

				_blockUI = false;

			}
			catch(Exception exc) {
				RuntimeUtil.ReportException(exc);
			}
		}

		public TerminalSettings ResultTerminalSettings {
			get {
				return _resultTerminalSettings;
			}
		}


		private void OnOK(object sender, EventArgs args) {
			int encIndex = (int)_encodingBox.SelectedIndex;
			if(encIndex==-1) encIndex = 0;
			_resultTerminalSettings.Encoding = EncodingUtil.ENCODNG_TYPES[encIndex];
			_resultTerminalSettings.LocalEcho = _localEchoBox.SelectedIndex==1; 
		
			_resultTerminalSettings.TransmitNL = (NewLine)(int)_transmitNLBox.SelectedIndex;
			_resultTerminalSettings.LineFeedRule = (LineFeedRule)(int)_lineFeedRuleBox.SelectedIndex;
			_resultTerminalSettings.LogType = (LogType)(int)_logTypeBox.SelectedIndex;
			_resultTerminalSettings.LeftAltKey = (AltKeyAction)((int)_leftAltKeyBox.SelectedIndex+1);
		
			_resultTerminalSettings.ConnectSound = ToSoundFileOrResource(_connectSoundBox);
			_resultTerminalSettings.BellSound = ToSoundFileOrResource(_bellSoundBox);
		
			_resultTerminalSettings.Caption = _captionBox.StringValue;
			_resultTerminalSettings.EnableShellAssist = _enableShellAssist.State==NSCellStateValue.On;

			// This is set before TerminateModal because ShowDialog reads it once the modal session
			// stops.
			_dialogResult = true;
			TerminateModal();
		}
		
		/// <summary>
		/// Matches on id, which is the path for history files; null is treated as empty, and no
		/// match selects item 0.
		/// </summary>
		private int FindSoundFileListIndex(string v) {
			if(v==null) v = string.Empty;
			for(int i=0;i<_soundFileList.Count;i++) {
				if(v==_soundFileList[i].id) return i;
			}
			return 0;	//default
		}
		
		private string ToSoundFileOrResource(NSComboBox cb) {
			// The trailing choose-file item has index Count, so it yields an empty string; with
			// three sounds, index 3 gives "".
			return cb.SelectedIndex < _soundFileList.Count? _soundFileList[(int)cb.SelectedIndex].id : string.Empty;
		}

		private List<Tag> CreateSoundList() {
			List<Tag> r = new List<Tag>();
			// History files come first, with the file name as description, so /a/b/ding.mp3 shows
			// as ding.mp3; built-in sound resources follow.
			foreach(var file in SelvotiaRoot.Preferences.soundFileHistory) {
				Tag t = new Tag();
				t.id = file;
				t.description = Path.GetFileName(file);
				r.Add(t);
			}
			r.AddRange(SelvotiaRoot.RenderingResource.CollectionOf(Kind.Sound));
			return r;
		}
		
		private void OnConnectSoundBoxChanged(object sender, EventArgs args) {
			OnSoundBoxChanged(_connectSoundBox);
		}
		
		private void OnBellSoundBoxChanged(object sender, EventArgs args) {
			OnSoundBoxChanged(_bellSoundBox);
		}
		
		private void OnSoundBoxChanged(NSComboBox cb) {
			if(_blockUI) return;
			_blockUI = true;
			try {
				// Only the trailing choose-file item opens the file panel; other picks are read
				// later by OnOK.
				if(cb.SelectedIndex==cb.Count-1) {
					NSOpenPanel p = new NSOpenPanel();
					p.AllowedFileTypes = new string[]{"mp3"};
					// If the panel is cancelled, the box stays on the choose-file item, which OnOK
					// saves as an empty sound; the finally block still clears _blockUI.
					if(p.RunModal()==(int)NSPanelButtonType.Ok)
						AddSelectedNewSoundFile(cb, p.Filename);
					else
						return;
				}
			} 
			finally {
				_blockUI = false;
			}
		}
		
		private void AddSelectedNewSoundFile(NSComboBox cb, string path) {
			Tag t = new Tag();
			t.id = path;
			t.description = Path.GetFileName(path);
			
			// A path already in the list is only selected, and nothing is added to the boxes or
			// the history.
			int fi = RenderingResource.IndexOfID(_soundFileList, t.id);
			if(fi!=-1) {
				cb.SelectItem(fi);
				return;
			}
			
			//combobox
			_soundFileList.Insert(0, t);
			// Both the list and the box insert at 0, so box index still equals list index.
			cb.Insert(ns(t.description), 0);
			cb.SelectItem(0);
			
			//他のcombobox
			NSComboBox[] soundcomboboxes = {_connectSoundBox, _bellSoundBox};
			foreach(var c in soundcomboboxes) {
				if(c==cb) continue;
				// The other box is rebuilt from the new list, and its old choice is found again by
				// description because every index has shifted by one.
				string old = (string)(NSString)c.SelectedValue;
				c.RemoveAll();
				foreach(var tag in _soundFileList) c.Add(new NSString(tag.description));
				c.Add(ns(SR.TerminalSettingsEditor_SelectFile));
				c.SelectItem(RenderingResource.IndexOfDescription(_soundFileList, old));
			}
			
			//preferenceに保存してsaveする
			SelvotiaRoot.Preferences.soundFileHistory.Insert(0, path);
			SelvotiaRoot.Preferences.ReserveSavePreference();
		}
	}
}
