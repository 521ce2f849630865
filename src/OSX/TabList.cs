/*
 * Keeps one TabButton per session of the owning window, in tab order, and lays them out left to
 * right. Refresh reuses existing buttons, removes extras and adds missing ones, then sets every
 * button's content before asking for layout. Layout places the buttons at their desired sizes with
 * 2-point gaps. Buttons send presses back through OnTabButtonMouseDown, where left activates the
 * session and middle terminates it.
 */
using Selvotia.TerminalEmulator;
using AppKit;
using System;

namespace Selvotia.OSX {
    public class TabList : NSView {
        private MainWindow _window;
        public TabList(MainWindow w) {
            _window = w;
        }
        public void Refresh() {
            System.Collections.Generic.List<Selvotia.Core.ISession> list = GEnv.SessionManager.GetSessionListByTabOrder(_window.SelvotiaWindowNumber);
            NSView[] tabs = this.Subviews;
            //余っているものは隠す
            for(int i = list.Count; i < tabs.Length; i++) {
                tabs[i].RemoveFromSuperview();
            }
            //足りないものは新規に作る
            for(int i = Math.Max(0, list.Count - tabs.Length); i > 0; i--) {
                TabButton button = CreateTabButton();
                AddSubview(button);
            }
            //あらゆるボタンにコンテンツをセットする
            tabs = Subviews;
            for(int i = 0; i < list.Count; i++) {
                TabButton b = (TabButton)tabs[i];
                TerminalSession session = list[i] as TerminalSession;
                b.SetContent(i, session);
                b.Tag = session;
            }
            NeedsLayout = true;
            NeedsDisplay = true;
        }
        public override void Layout() {
            // Buttons start at x=2 with 2 points between them, all at y=2. Widths of 98 and 80
            // place the second button at x=102.
            nfloat x = 2;
            foreach(TabButton tb in Subviews) {
                CoreGraphics.CGSize size = tb.DesiredSize;
                tb.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(x, 2), size);
                x += size.Width + 2;
            }
        }
        public void OnTabButtonMouseDown(TabButton button, Selvotia.TerminalEmulator.MouseButtons mouse) {
            TerminalSession session = button.Tag;
            // Right presses and any other button are ignored here, and a left press also schedules
            // a preferences save.
            if(mouse == Selvotia.TerminalEmulator.MouseButtons.Left) {
                _window.Command.ActivateSession(session);
                SelvotiaRoot.Preferences.ReserveSavePreference();
            } else if(mouse == Selvotia.TerminalEmulator.MouseButtons.Middle) {
                _window.Command.TerminateSession(session);
            }
        }
        private TabButton CreateTabButton() {
            return new TabButton(_window, this);
        }
    }
}
