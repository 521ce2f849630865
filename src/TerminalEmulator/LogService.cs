/*
 * Writes a session's traffic to a log file in one of three formats chosen by the terminal
 * settings: raw bytes, plain text, or an XML document with escaped characters and timestamps.
 * Reset closes any open file and builds a new, unused file name from the connection destination
 * and the current date. It then opens either a binary stream or a UTF-8 text writer. The write
 * methods check which writer is open and which LogType is set before writing anything. In the XML
 * format, Reset writes the opening log element and InternalClose writes the closing one, so each
 * Reset or Close ends the previous document.
 */
using System.Linq;
using System.Text;
using System.IO;
using System;

using Selvotia.Protocols;

namespace Selvotia.TerminalEmulator {
    /// <summary>
    /// Provides logging service backs the log operations on the sessions
    /// </summary>
    /// <exclude/>
    public class LogService {
        /// <summary>
        /// Settings of the file currently open. The write and close methods read it to decide the
        /// format, so it must describe the writer that is actually open.
        /// </summary>
        private SimpleLogSettings _logSettings;

        /// <summary>
        /// At most one of the two writers is non-null after Reset, matching the log type. Both are
        /// null when no file is open or opening failed.
        /// </summary>
        private Stream _binaryLogger = null;
        private StreamWriter _charLogger = null;

        /// <summary>
        /// A null parameter leaves the service with no open file and no settings. Every log method
        /// then does nothing, because both writers are null.
        /// </summary>
        public LogService(ConnectionParameter param, TerminalSettings settings) {
            if (param == null)
                return; //break if no param
            Reset(param, settings);
        }

        public void Reset(ConnectionParameter param, TerminalSettings settings) {
            // This runs before _logSettings is replaced, so the closing XML tag is written
            // according to the type of the file being closed.
            InternalClose(); //close tentatively.

            SimpleLogSettings sl = new SimpleLogSettings(settings.LogType, CreateLogFileName(param, settings));
            _logSettings = sl;

            try {
                if (sl.LogType == LogType.Binary)
                    ApplyBinaryLogSettings(sl);
                else if (sl.LogType == LogType.Char)
                    ApplyCharLogSettings(sl);
                else if (sl.LogType == LogType.XML) {
                    // An XML log is a text log with a document header. The null check skips the
                    // header when opening failed, since ApplyCharLogSettings reports its own
                    // errors and leaves the writer null.
                    ApplyCharLogSettings(sl);
                    if (_charLogger != null)
                        _charLogger.Write("<?xml version=\"1.1\" encoding=\"utf-8\" ?>\r\n<log>");
                }
            }
            catch (IOException ex) {
                // An I/O failure here, such as while writing the header, is shown to the user and
                // the writer is closed, so later log calls do nothing.
                GEnv.Platform.MessageBox.ShowWarningMessageBox("Failed to open " + sl.LogPath + "\n" + ex.Message);
                InternalClose();
            }
        }

        /// <summary>
        /// Only XML logs get timestamps. Each is an empty element with two-digit month, day, hour,
        /// minute and second plus three-digit milliseconds, all in local time.
        /// </summary>
        public void TimeStamp() {
            if (_charLogger != null && _logSettings.LogType == LogType.XML) {
                DateTime now = DateTime.Now;
                _charLogger.Write("<timestamp value=\"{0:D2}/{1:D2} {2:D2}:{3:D2}:{4:D2}.{5:D3}\"/>", now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
            }
        }
        /// <summary>
        /// Copies the fragment's bytes unchanged. Only a binary log has _binaryLogger set, so the
        /// other formats ignore this call.
        /// </summary>
        public void LogBinary(ByteDataFragment d) {
            if (_binaryLogger != null)
                _binaryLogger.Write(d.Buffer, d.Offset, d.Length);
        }
        /// <summary>
        /// Escapes one character for the XML log. NUL is dropped, and CR, LF and tab pass through.
        /// Other controls below 0x20, the range 0x7F to 0xFF, and &amp;, &lt; and &gt; become
        /// hexadecimal character references, so ESC (0x1B) becomes &amp;#x1B; and '&amp;' becomes
        /// &amp;#x26;. Characters from 0x100 up are written unchanged.
        /// </summary>
        public void LogChar(char ch) {
            if (_charLogger != null && _logSettings.LogType == LogType.XML) {
                if (ch == 0)
                    return;
                else if (ch < 0x20 || ch >= 0x7f && ch < 0x100 || ch == '&' || ch == '<' || ch == '>') {
                    if (ch == 0x0d || ch == 0x0a || ch == 0x09)
                        _charLogger.Write(ch);
                    else {
                        _charLogger.Write("&#x");
                        _charLogger.Write(((int)ch).ToString("X2"));
                        _charLogger.Write(";");
                    }
                }
                else
                    _charLogger.Write(ch);
            }
        }
        /// <summary>
        /// Plain-text logging. CR is dropped and each LF becomes CRLF, so both \n and \r\n line
        /// endings come out as CRLF. Other characters below 32 are discarded.
        /// </summary>
        public void LogNotEscapingChar(char ch) {
            if (_charLogger != null && _logSettings.LogType == LogType.Char) {
                if (ch == '\r')
                    return;
                else if (ch == '\n')
                    _charLogger.Write("\r\n");
                else if (ch >= 32)
                    _charLogger.Write(ch);
            }
        }

        public void Flush() {
            if (_charLogger != null)
                _charLogger.Flush();
            if (_binaryLogger != null)
                _binaryLogger.Flush();
        }

        public void Close() {
            InternalClose();
        }
        /// <summary>
        /// Reset calls this as well as Close, so it must leave both writers null. The XML end tag
        /// is written before closing to match the header written in Reset.
        /// </summary>
        private void InternalClose() {
            if (_charLogger != null) {
                if (_logSettings.LogType == LogType.XML)
                    _charLogger.Write("</log>\r\n");
                _charLogger.Close();
                _charLogger = null;
            }
            if (_binaryLogger != null) {
                _binaryLogger.Close();
                _binaryLogger = null;
            }
        }
        public void Comment(string comment) {
        }
        private void ApplyCharLogSettings(SimpleLogSettings sl) {
            try {
                // LogAppend chooses between appending and overwriting. Any failure is shown to the
                // user and leaves _charLogger null instead of propagating.
                FileStream fs = new FileStream(sl.LogPath, sl.LogAppend ? FileMode.Append : FileMode.Create, FileAccess.Write);
                _charLogger = new StreamWriter(fs, Encoding.UTF8);
            }
            catch (Exception ex) {
                GEnv.Platform.MessageBox.ShowWarningMessageBox(ex.Message);
            }
        }
        private void ApplyBinaryLogSettings(SimpleLogSettings sl) {
            try {
                _binaryLogger = new FileStream(sl.LogPath, sl.LogAppend ? FileMode.Append : FileMode.Create, FileAccess.Write);
            }
            catch (Exception ex) {
                GEnv.Platform.MessageBox.ShowWarningMessageBox(ex.Message);
            }
        }
        /// <summary>
        /// Builds LogDirectory/destination_YYYYMMDD.ext, with month and day zero-padded to two
        /// digits. If that name exists on disk it tries _2, _3 and so on until a free name is
        /// found. For destination host:22 and an XML log, the first try is host_22_YYYYMMDD.xml and
        /// the next is host_22_YYYYMMDD_2.xml.
        /// </summary>
        private static string CreateLogFileName(ConnectionParameter param, TerminalSettings settings) {
            DateTime now = DateTime.Now;
            string lead = String.Format("{0}{1}{2}_{3}{4,2:D2}{5,2:D2}", GEnv.Platform.Preferences.Terminal.LogDirectory, '/', ReplaceCharForLogFile(param.Destination), now.Year, now.Month, now.Day);
            string ext = settings.LogType == LogType.XML ? "xml" : settings.LogType == LogType.Binary ? "bin" : "log";
            int serial = 1;
            while (true) {
                string file;
                if (serial == 1)
                    file = String.Format("{0}.{1}", lead, ext);
                else
                    file = String.Format("{0}_{1}.{2}", lead, serial, ext);
                if (!File.Exists(file))
                    return file;
                serial++;
            }
        }
        private static string ReplaceCharForLogFile(string src) {
            StringBuilder bld = new StringBuilder();
            foreach (char ch in src) {
                // Characters reserved in file names, plus ';' and ',', become underscores.
                if (ch == '\\' || ch == '/' || ch == ':' || ch == ';' || ch == ',' || ch == '*' || ch == '?' || ch == '"' || ch == '<' || ch == '>' || ch == '|')
                    bld.Append('_');
                else
                    bld.Append(ch);
            }
            return bld.ToString();
        }
    }

}
