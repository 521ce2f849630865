using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppKit;
using Foundation;
using Selvotia.OSX;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// The licence dialogs, feedback and the crash report as a user meets them (issue 14). The licence service
	// (userservice.example) cannot be reached from here: every request takes the code's own error path.
	[Collection("Program")]
	public class LicenceTests {
		// Runs the program; a failure inside still quits it, and is raised after.
		private static void Start(ProgramRun run, Action<MainWindow> action) {
			Exception error = null;
			run.Run(window => {
				try {
					action(window);
				}
				catch (Exception e) {
					error = e;
				}
			});
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		private static StartMenu OpenStartMenu(MainWindow window) {
			OnMain(() => ((NSView)window.StartButton).MouseDown(new NSEvent()));
			return StartMenu.instance;
		}

		private static string[] Alerts(ProgramRun run) {
			return Array.FindAll(run.Messages.Split('\n'), l => l.StartsWith("alert: "));
		}

		// J6: Start menu > Trial: the licence form; Apply sends the application, Register asks the service about the key. The
		// service is out of reach: both answer with their error box, no licence file is written and the user stays anonymous.
		[Fact]
		public void LicenceFormCannotReachTheServiceAndTheUserStaysAnonymous() {
			ProgramRun run = new ProgramRun();
			string amount = null;
			Stopwatch watch = new Stopwatch();
			Start(run, window => {
				StartMenu menu = OpenStartMenu(window);
				using (ModalUser user = new ModalUser(SR.RegisterLicense_Title, w => {
					watch.Start();
					Outlet<NSComboBox>(w, "_licenseCountBox").ChooseItem(12);
					amount = Outlet<NSTextField>(w, "_amountValue").StringValue;
					Outlet<NSTextField>(w, "_nameBox").StringValue = "someone";
					Outlet<NSButton>(w, "_applyButton").PerformClick(null);
					Outlet<NSTextField>(w, "_userNameBox").StringValue = "someone";
					Outlet<NSSecureTextField>(w, "_licenseKeyBox").StringValue = "0123-4567";
					Outlet<NSButton>(w, "_inputLicenseButton").PerformClick(null);
					watch.Stop();
				})) {
					OnMain(() => Outlet<SelvotiaButton>(menu, "_licenseButton").MouseDown(new NSEvent()));
					Assert.Equal(1, user.Answered);
				}
				Assert.True(SelvotiaRoot.Preferences.UserInfo.IsAnonymous);
			});
			Assert.Equal("38232 " + SR.Common_JPY, amount); // 12 licences: 10 % off the two above ten
			string[] alerts = Alerts(run);
			Assert.Equal(2, alerts.Length);
			Assert.Equal("alert: " + SR.RegisterLicense_MsgApplyError + "CannotReachServer", alerts[0]);
			Assert.Equal("alert: " + SR.RegisterLicense_MsgRegisterError, alerts[1]);
			Assert.False(File.Exists(Path.Combine(run.ConfigHome, "Selvotia", "selvotialicense.json")));
			Assert.True(watch.ElapsedMilliseconds < 5000, "the unreachable service took " + watch.ElapsedMilliseconds + " ms");
		}

		// J7: Start menu > Feedback: without a contact the dialog asks for one; sent, the service cannot be reached and the
		// code's error shows; the dialog stays open.
		[Fact]
		public void FeedbackIsSentAndTheUnreachableServiceShowsTheError() {
			ProgramRun run = new ProgramRun();
			Start(run, window => {
				StartMenu menu = OpenStartMenu(window);
				OnMain(() => Outlet<SelvotiaButton>(menu, "_feedbackButton").MouseDown(new NSEvent()));
				SendFeedbackDialog dlg = SendFeedbackDialog.instance;
				Assert.NotNull(dlg);
				OnMain(() => {
					Outlet<NSTextField>(dlg, "_body").StringValue = "the cursor blinks too fast";
					Outlet<NSButton>(dlg, "_okButton").PerformClick(null);
					Outlet<NSTextField>(dlg, "_contactIDBox").StringValue = "me@example.com";
					Outlet<NSButton>(dlg, "_okButton").PerformClick(null);
				});
				Assert.False(dlg.Terminated);
				OnMain(() => Outlet<NSButton>(dlg, "_cancelButton").PerformClick(null));
			});
			string[] alerts = Alerts(run);
			Assert.Equal(2, alerts.Length);
			Assert.Equal("alert: " + SR.SendFeedbackDialog_EmptyContactID, alerts[0]);
			Assert.Equal("alert: " + SR.SendFeedbackDialog_SendError + "CannotReachServer", alerts[1]);
		}

		// J8: an exception reported through the OS service shows the crash report with its message and stack; Send posts it
		// (unreachable here) and the program quits by itself.
		[Fact]
		public void CrashReportShowsTheErrorSendsAndQuits() {
			ProgramRun run = new ProgramRun();
			string detail = null;
			bool quit = false;
			Start(run, window => {
				Exception error;
				try {
					throw new InvalidOperationException("broken on purpose");
				}
				catch (Exception e) {
					error = e;
				}
				using (ModalUser user = new ModalUser(SR.CrashReportDialog_Title, w => {
					detail = Outlet<NSTextField>(w, "_detailedInfo").StringValue;
					Outlet<NSButton>(w, "_okButton").PerformClick(null);
				})) {
					OnMain(() => GEnv.Platform.OS.CrashReport(error, String.Empty));
					Assert.Equal(1, user.Answered);
				}
				for (int i = 0; i < 100 && NSApplication.SharedApplication.Running; i++)
					Thread.Sleep(50);
				quit = !NSApplication.SharedApplication.Running;
			});
			Assert.True(quit, "the program did not quit after the crash report");
			Assert.StartsWith("broken on purpose\n", detail);
			Assert.Contains(nameof(CrashReportShowsTheErrorSendsAndQuits), detail);
		}

		// J5: the buy prompt of an anonymous user, shown as MainWindow shows it at the eighth count; "show licence form" closes
		// it and opens the licence form. (Here the internet check fails, so at that count the offline quit comes first.)
		[Fact]
		public void BuyPromptOpensTheLicenceForm() {
			ProgramRun run = new ProgramRun();
			Start(run, window => {
				using (ModalUser form = new ModalUser(SR.RegisterLicense_Title, w => { }))
				using (ModalUser prompt = new ModalUser(SR.PromptBuyLicenseDialog_Title, w => Outlet<NSButton>(w, "_showLicenseInfoButton").PerformClick(null))) {
					OnMain(() => new PromptBuyLicenseDialogController().Window.ShowDialog());
					Assert.Equal(1, prompt.Answered);
					Assert.Equal(1, form.Answered);
				}
			});
		}
	}
}
