/*
 * Runs a two-step license dialog: step one sends a license application to the user service, and
 * step two registers a user ID and license key. AwakeFromNib localizes every label, fills the
 * license-count combo box with a placeholder followed by counts 1 to 20, and wires the combo box
 * and both buttons. Changing the count shows the price from CalcPrice, and OnApply posts the
 * application as JSON. OnOK checks the entered key through UserInfoPreference; on success it
 * stores the result as the current user info and saves it. The controller loads the nib named
 * RegisterLicenseDialog.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;

using Selvotia.OSX;
using Selvotia.Application;
using Selvotia.Core;
using Selvotia.TerminalEmulator;

namespace Selvotia {
    [Register("RegisterLicenseDialog")]
    public class RegisterLicenseDialog : SelvotiaDialog {
        /// <summary>
        /// Instances created from a native handle are shown as a sheet.
        /// </summary>
        public RegisterLicenseDialog(IntPtr handle) : base (handle) {
            _dialogStyle = Style.Sheet;
        }

        [Export("initWithCoder:")]
        public RegisterLicenseDialog(NSCoder coder) : base (coder) {
        }

        [Outlet]
        NSTextField _step1Label { get; set; }
        
        [Outlet]
        NSTextField _explanationLabel { get; set; }
        
        [Outlet]
        NSTextField _nameLabel { get; set; }
        
        [Outlet]
        NSTextField _nameBox { get; set; }
        
        [Outlet]
        NSTextField _companyLabel { get; set; }
        
        [Outlet]
        NSTextField _companyBox { get; set; }

        [Outlet]
        NSTextField _licenseCountLabel { get; set; }

        [Outlet]
        NSComboBox _licenseCountBox { get; set; }
        
        [Outlet]
        NSTextField _amountLabel { get; set; }
        
        [Outlet]
        NSTextField _amountValue { get; set; }

        [Outlet]
        NSTextField _licenseCountExplanation { get; set; }

        [Outlet]
        NSTextField _affiliatorLabel { get; set; }

        [Outlet]
        NSTextField _affiliatorBox { get; set; }

        [Outlet]
        NSTextField _affiliatorExplanation { get; set; }

        [Outlet]
        NSButton _applyButton { get; set; }

        [Outlet]
        NSTextField _step2Label { get; set; }
        
        [Outlet]
        NSTextField _licenseKeyExplanation { get; set; }
        
        [Outlet]
        NSTextField _userNameLabel { get; set; }
        
        [Outlet]
        NSTextField _userNameBox { get; set; }
        
        [Outlet]
        NSTextField _licenseKeyLabel { get; set; }
        
        [Outlet]
        NSButton _inputLicenseButton { get; set; }

        /// <summary>
        /// A secure field, so the typed key is masked on screen.
        /// </summary>
        [Outlet]
        NSSecureTextField _licenseKeyBox { get; set; }

        public override void AwakeFromNib() {
            base.AwakeFromNib();
            ApplyText();

            // The placeholder sits at index 0 and counts 1 to 20 follow, so SelectedIndex equals
            // the chosen count and 0 means nothing is chosen.
            _licenseCountBox.Add(new NSString(SR.RegisterLicense_SelectCount));
            for (int i = 1; i <= 20; i++) {
                _licenseCountBox.Add(new NSString(i.ToString()));
            }
            _licenseCountBox.SelectItem(0);
            _licenseCountBox.SelectionChanged += OnLicenseCountChanged;

            _applyButton.Activated += OnApply;
            _inputLicenseButton.Activated += OnOK;
        }

        /// <summary>
        /// Label texts pass through WPFLabelTextToOSX before display; the step-two user name label
        /// reuses the same resource string as the step-one name label.
        /// </summary>
        void ApplyText() {
            Title = SR.RegisterLicense_Title;
            _step1Label.StringValue = SR.RegisterLicense_Step1;
            _explanationLabel.StringValue = SR.RegisterLicense_StepText;
            _nameLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.RegisterLicense_UserIDBox1);
            _companyLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.RegisterLicense_NameBox);
            _licenseCountLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.RegisterLicense_LicenseCountBox);
            _amountLabel.StringValue = SR.RegisterLicense_TotalPrice;
            _licenseCountExplanation.StringValue = SR.RegisterLicense_LicenseCountExplanation;
            _affiliatorLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.RegisterLicense_Affiliator);
            _affiliatorExplanation.StringValue = SR.RegisterLicense_AffiliatorExplanation;
            _applyButton.Title = SR.RegisterLicense_ApplyButton;

            _step2Label.StringValue = SR.RegisterLicense_Step2;
            _licenseKeyExplanation.StringValue = SR.RegisterLicense_Step2Text;
            _userNameLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.RegisterLicense_UserIDBox1);
            _licenseKeyLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.RegisterLicense_LicenseKeyBox);
            _inputLicenseButton.Title = SR.RegisterLicense_RegisterButton;
        }

        /// <summary>
        /// Clears the amount while the placeholder is selected. Otherwise it shows the price
        /// followed by the yen text, and adds an approximate dollar amount with two decimals when
        /// rateUSDJPY is nonzero; the zero check keeps the conversion from dividing by zero.
        /// Choosing 5 shows 16200 before any conversion.
        /// </summary>
        private void OnLicenseCountChanged(object sender, EventArgs ars) {
            int count = (int)(_licenseCountBox.SelectedIndex);
            if (count == 0) {
                _amountValue.StringValue = string.Empty;
                return;
            }
            else {
                int amount = CalcPrice((int)_licenseCountBox.SelectedIndex);
                string txt = string.Format("{0} {1}", amount, SR.Common_JPY);
                if (SelvotiaRoot.Preferences.UserInfo.rateUSDJPY != 0) {
                    txt += string.Format("(Approx. {0:F2} USD)", amount / SelvotiaRoot.Preferences.UserInfo.rateUSDJPY);
                }
                _amountValue.StringValue = txt;
            }
        }

        /// <summary>
        /// Charges 3240 per license up to 10; each license beyond 10 takes a tenth of 3240 off, in
        /// integer arithmetic evaluated left to right. For 12: 38880 minus (2*3240)/10 = 648 gives
        /// 38232; for 20: 64800 - 3240 = 61560.
        /// </summary>
        private int CalcPrice(int c) {
            if (c <= 10)
                return c * 3240;
            else
                return c * 3240 - (c - 10) * 3240 / 10;
        }

        /// <summary>
        /// Warns and stops when no count is chosen. Otherwise it builds a JSON request from the
        /// name, company and affiliator boxes, a fixed OSX edition, the computed price, the count,
        /// the language preference and the local UTC offset, and posts it as ApplyLicense. A
        /// non-null reply shows a confirmation and ends the modal session. A null reply shows the
        /// warning text followed by the message returned through msg.
        /// </summary>
        private void OnApply(object sender, EventArgs args) {
            try {
                int count = (int)(_licenseCountBox.SelectedIndex);
                if (count == 0) {
                    GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.RegisterLicense_MsgSelectCount);
                    return;
                }

                var j = new Travis.IO.JSONObject();
                j.put("userid", _nameBox.StringValue);
                j.put("edition", "OSX");
                j.put("name", _companyBox.StringValue);
                j.put("priceCent", this.CalcPrice(count));
                j.put("licenseCount", count);
                j.put("affiliator", _affiliatorBox.StringValue);
                j.put("lang", SelvotiaRoot.Preferences.Lang);
                // The cast truncates the offset toward zero to whole hours, so +5.5 becomes 5 and
                // -3.5 becomes -3.
                int tz = (int)(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours);
                j.put("timeZoneOffset", tz);

                string msg;
                var json = SelvotiaUserService.Post("ApplyLicense", j, out msg);
                if (json != null) {
                    GEnv.Platform.MessageBox.ShowInformationMessageBox(SR.RegisterLicense_MsgApply);
                    TerminateModal();
                }
                else {
                    GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.RegisterLicense_MsgApplyError + msg);
                }
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }

        /// <summary>
        /// Does nothing when the user ID or the key is empty. Otherwise LoadLicenseInfo checks the
        /// pair. Only when ServerResponseOK is set does the new info replace the stored preference
        /// and get saved to UserInfoFilePath, after the modal session ends. A failed check leaves
        /// the existing preference untouched.
        /// </summary>
        private void OnOK(object sender, EventArgs args) {
            try {
                UserInfoPreference info = new UserInfoPreference();
                info.ID = _userNameBox.StringValue;
                info.LicenseKey = _licenseKeyBox.StringValue;
                if (string.IsNullOrEmpty(info.ID) || string.IsNullOrEmpty(info.LicenseKey)) {
                    return;
                }

                info.LoadLicenseInfo();
                if (info.ServerResponseOK) {
                    GEnv.Platform.MessageBox.ShowInformationMessageBox(SR.RegisterLicense_MsgRegister);
                    TerminateModal();
                    SelvotiaRoot.Preferences.UserInfo = info;
                    info.Save(SelvotiaRoot.UserInfoFilePath);
                }
                else {
                    GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.RegisterLicense_MsgRegisterError);
                }
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }

        /// <summary>
        /// Disposes each outlet and sets it to null, so a repeated call skips those already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets() {
            if (_step1Label != null) {
                _step1Label.Dispose();
                _step1Label = null;
            }
            if (_explanationLabel != null) {
                _explanationLabel.Dispose();
                _explanationLabel = null;
            }
            if (_nameLabel != null) {
                _nameLabel.Dispose();
                _nameLabel = null;
            }
            if (_nameBox != null) {
                _nameBox.Dispose();
                _nameBox = null;
            }
            if (_companyLabel != null) {
                _companyLabel.Dispose();
                _companyLabel = null;
            }
            if (_companyBox != null) {
                _companyBox.Dispose();
                _companyBox = null;
            }
            if (_licenseCountLabel != null) {
                _licenseCountLabel.Dispose();
                _licenseCountLabel = null;
            }
            if (_licenseCountBox != null) {
                _licenseCountBox.Dispose();
                _licenseCountBox = null;
            }
            if (_amountLabel != null) {
                _amountLabel.Dispose();
                _amountLabel = null;
            }
            if (_amountValue != null) {
                _amountValue.Dispose();
                _amountValue = null;
            }
            if (_licenseCountExplanation != null) {
                _licenseCountExplanation.Dispose();
                _licenseCountExplanation = null;
            }
            if (_affiliatorLabel != null) {
                _affiliatorLabel.Dispose();
                _affiliatorLabel = null;
            }
            if (_affiliatorBox != null) {
                _affiliatorBox.Dispose();
                _affiliatorBox = null;
            }
            if (_affiliatorExplanation != null) {
                _affiliatorExplanation.Dispose();
                _affiliatorExplanation = null;
            }
            if (_applyButton != null) {
                _applyButton.Dispose();
                _applyButton = null;
            }
            if (_step2Label != null) {
                _step2Label.Dispose();
                _step2Label = null;
            }
            if (_licenseKeyExplanation != null) {
                _licenseKeyExplanation.Dispose();
                _licenseKeyExplanation = null;
            }
            if (_userNameLabel != null) {
                _userNameLabel.Dispose();
                _userNameLabel = null;
            }
            if (_userNameBox != null) {
                _userNameBox.Dispose();
                _userNameBox = null;
            }
            if (_licenseKeyLabel != null) {
                _licenseKeyLabel.Dispose();
                _licenseKeyLabel = null;
            }
            if (_inputLicenseButton != null) {
                _inputLicenseButton.Dispose();
                _inputLicenseButton = null;
            }
            if (_licenseKeyBox != null) {
                _licenseKeyBox.Dispose();
                _licenseKeyBox = null;
            }
        }
    }

    [Register("RegisterLicenseDialogController")]
    public class RegisterLicenseDialogController : SelvotiaWindowController {
        public RegisterLicenseDialogController (IntPtr handle)	: base (handle) {
        }

        [Export("initWithCoder:")]
        public RegisterLicenseDialogController (NSCoder coder)	: base(coder) {
        }

        public RegisterLicenseDialogController()	: base ("RegisterLicenseDialog") {
        }

        public override void AwakeFromNib () {
            base.AwakeFromNib ();
        }

        /// <summary>
        /// The cast holds only when the window loaded from the nib is a RegisterLicenseDialog.
        /// </summary>
        public new RegisterLicenseDialog Window {
            get { return (RegisterLicenseDialog)base.Window; }
        }
    }
}
