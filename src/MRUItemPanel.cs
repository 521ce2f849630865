/*
 * Shows one most-recently-used connection entry as a clickable button, with an index label, a
 * title built from the connection's destination, and a relative last-use time. AdjustCaption must
 * be called first: it fills the three cached label strings from an MRUItem. DrawRect only paints
 * those strings, using the two static font attribute dictionaries. MouseDown raises MRUOpenEvent
 * after the base handler runs. The title may start with a hop server found in the preference MRU
 * list, and it leaves out the account when that account matches the hop's.
 */
using System;
using System.Text;

using AppKit;
using Foundation;
using CoreGraphics;

using Selvotia;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Protocols;

using SR = Selvotia.OSX.SR;

namespace Selvotia
{
    [Register("MRUItemPanel")]
    public class MRUItemPanel : Selvotia.OSX.SelvotiaButton
    {
        /// <summary>
        /// Font and color attribute sets shared by every instance and built once in the static
        /// constructor: 14pt Helvetica for the title, and 11pt for the index and time labels.
        /// </summary>
        static NSDictionary _titleDrawTextDic;
        static NSDictionary _smallDrawTextDic;

        public MRUItemPanel(IntPtr handle) : base(handle) {}
        [Export("initWithCoder:")]
        public MRUItemPanel(NSCoder coder) : base(coder) {}

        static MRUItemPanel() {
            _titleDrawTextDic = NSDictionary.FromObjectsAndKeys(new NSObject[]{NSFont.FromFontName("Helvetica", 14), NSColor.Black}, new NSObject[]{NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor});
            _smallDrawTextDic = NSDictionary.FromObjectsAndKeys(new NSObject[]{NSFont.FromFontName("Helvetica", 11), NSColor.Black}, new NSObject[]{NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor});
        }
        
        public MRUItemPanel() {}

        string _indexLabelText;
        string _titleLabelText;
        string _timeLabelText;
        
        MRUItem _mruItem;
        public MRUItem MRUItem {
            get {
                return _mruItem;
            }
        }

        /// <summary>
        /// r is a zero-based row, so r = 2 gives the label "3:". A null item, or one without
        /// connection parameters, sets _enable false and clears the title and time, leaving only
        /// the index.
        /// </summary>
        public void AdjustCaption(int r, MRUItem mru) {
            _mruItem = mru;

            _indexLabelText = String.Format("{0}:", r + 1);

            ConnectionParameter cp = mru == null ? null : mru.connectionParameter;
            if(cp == null) {
                _enable = false;
                _titleLabelText = String.Empty;
                _timeLabelText = String.Empty;
            }
            else {
                _enable = true;
                SSHLoginParameter sp = cp as SSHLoginParameter;
                TelnetLoginParameter tlp = cp as TelnetLoginParameter;
                SerialConnectionParam scp = cp as SerialConnectionParam;

                StringBuilder bld = new StringBuilder();

                // The window caption wraps the destination in parentheses only when it is
                // non-empty and differs from the destination. For example, caption "web" with
                // destination "host" gives "web(host)".
                bool useWindowName = mru != null && mru.terminalSettings.Caption != null && mru.terminalSettings.Caption != cp.Destination && mru.terminalSettings.Caption != String.Empty;
                if(useWindowName)
                    bld.Append(mru.terminalSettings.Caption).Append('(');
                bool same_account = false;
                if(cp.HopServer != null && cp.HopServer != String.Empty) {
                    // This runs before the account is appended so the hop prefix comes first, and
                    // so same_account can suppress a repeated account.
                    AppendHopServer(bld, cp, out same_account);
                }

                // The port is shown only when it differs from the protocol default: account "a",
                // destination "h" and port 2222 give "a@h:2222". Serial connections show only the
                // port name, and any other parameter type adds nothing beyond the optional
                // caption.
                if(sp != null) {
                    if(!same_account)
                        bld.Append(sp.Account).Append('@');
                    bld.Append(sp.Destination);
                    if(sp.Port != sp.DefaultPort)
                        bld.Append(':').Append(sp.Port);
                }
                else if(tlp != null) {
                    bld.Append(tlp.Destination);
                    if(tlp.Port != tlp.DefaultPort)
                        bld.Append(':').Append(tlp.Port);
                }
                else if(scp != null) {
                    bld.Append(scp.PortName);
                }
                if(useWindowName)
                    bld.Append(')');
                _titleLabelText = bld.ToString();
                _timeLabelText = FormatLastUseTimeString(cp.LastUseTime);
            }
        }
        /// <summary>
        /// DateTime.MinValue means the entry was never used and yields an empty string, which
        /// DrawRect then skips.
        /// </summary>
        static string FormatLastUseTimeString(DateTime last_use) {
            if(last_use == DateTime.MinValue)
                return String.Empty;

            TimeSpan s = DateTime.Now.Subtract(last_use);
            // Under one day, the hour and minute components pick the text: 0h 0m gives the
            // just-now text, 0h 25m the minutes form, and 3h 10m the hours form with both values.
            // One day or more shows the calendar date of last_use.
            if(s.TotalDays < 1) {
                if(s.Hours == 0) {
                    if(s.Minutes == 0)
                        return SR.MRUItemPanel_JustNow;
                    else
                        return String.Format(SR.MRUItemPanel_Minutes, s.Minutes);
                }
                else {
                    return String.Format(SR.MRUItemPanel_Hours, s.Hours, s.Minutes);
                }
            }
            else {
                return String.Format(SR.MRUItemPanel_Date, last_use.Year, last_use.Month, last_use.Day);
            }
        }

        /// <summary>
        /// Returns ":port", or an empty string when the port equals the default. For example, 8080
        /// against 80 gives ":8080".
        /// </summary>
        static string PortDescription(int port, int defaultport) {
            if(port == defaultport)
                return String.Empty;
            else
                return String.Format(":{0}", port);
        }
        /// <summary>
        /// Looks up the hop server's own MRU entry by destination, and only an SSH entry adds
        /// "account@destination→". same_account becomes true only when the current connection is
        /// also SSH with the same account, so the caller omits that account, for example
        /// "u@gw→target".
        /// </summary>
        static void AppendHopServer(StringBuilder bld, ConnectionParameter cp, out bool same_account) {
            same_account = false;
            MRUItem found = SelvotiaRoot.Preferences.MRU.FindByDestination(cp.HopServer);
            if(found != null) {
                SSHLoginParameter sp0 = found.connectionParameter as SSHLoginParameter;
                if(sp0 != null) {
                    bld.Append(sp0.Account).Append('@').Append(sp0.Destination).Append("→");
                    SSHLoginParameter sp1 = cp as SSHLoginParameter;

                    same_account = sp1 != null && sp1.Account == sp0.Account;
                }
            }
        }

        /// <summary>
        /// The index sits in a 16-wide column and is centred vertically. The time gets the band
        /// from y 0 to 20, and the title fills the rest of the width above it.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect) {
            float indexWidth = 16;
            float titleY = 20;

            CGSize size = this.Bounds.Size;
            CGContext context = NSGraphicsContext.CurrentContext.CGContext;

            // The background is drawn first so the text is painted over it.
            DrawRectBackground(context);

            float indexHeight = (float)NSStringDrawing.StringSize(_indexLabelText, _smallDrawTextDic).Height;
            NSStringDrawing.DrawInRect(this._indexLabelText, new CGRect(0, (size.Height - indexHeight)/2, indexWidth, indexHeight), _smallDrawTextDic);
            if(!String.IsNullOrEmpty(_titleLabelText))
                NSStringDrawing.DrawInRect(this._titleLabelText, new CGRect(indexWidth, titleY, size.Width-indexWidth, size.Height - titleY), _titleDrawTextDic);
            if(!String.IsNullOrEmpty(_timeLabelText))
                NSStringDrawing.DrawInRect(this._timeLabelText, new CGRect(indexWidth, 0, size.Width-indexWidth, titleY), _smallDrawTextDic);
        }

        public EventHandler MRUOpenEvent;

        /// <summary>
        /// Base handling runs first, then any listener is notified with null event arguments.
        /// </summary>
        public override void MouseDown(NSEvent theEvent) {
            base.MouseDown(theEvent);
            if(MRUOpenEvent != null)
                MRUOpenEvent(this, null);
        }
    } //MRUItemPanel
}
