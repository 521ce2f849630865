/*
 * Holds static switches that turn on debug behaviour per area, such as macros, sockets, SSH and
 * view management. All start off, and because they are mutable static fields, a change takes
 * effect process-wide at once.
 */
namespace Selvotia {
    /// <summary>
    /// <speirv>デバッグ用オプション</speirv>
    /// <speirv lang="en">Options for debugging </speirv>
    /// </summary>
    public static class DebugOpt {
        public static bool Macro = false;
        public static bool CommandPopup = false;
        public static bool PromptRecog = false;
        public static bool Socket = false;
        public static bool SSH = false;
        public static bool ViewManagement = false;
        public static bool MRU = false;
        public static bool IntelliSense = false;
        public static bool DumpDocumentRelation = false;
        public static bool LogViewer = false;
        public static bool WebBrowser = false;
        public static bool IntelliSenseMenu = false;
        public static bool BuildToolBar = false;
    }
}
