/*
 * The log type and file path LogService opens. A new file is created each time, since the path
 * chosen by LogService never names an existing file.
 */
namespace Selvotia.TerminalEmulator {
    public class SimpleLogSettings {
        private LogType _logType;
        private string _logPath;
        private bool _logAppend;

        public SimpleLogSettings(LogType logtype, string path) {
            _logType = logtype;
            _logPath = path;
            _logAppend = false;
        }

        public LogType LogType {
            get { return _logType; }
        }

        public string LogPath {
            get { return _logPath; }
        }

        public bool LogAppend {
            get { return _logAppend; }
        }
    }
}
