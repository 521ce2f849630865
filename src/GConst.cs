/*
 * Fixed application-wide constants: title, version and edition strings, the delay in milliseconds
 * before preferences are saved, a minimum display time and a vertical pixel margin.
 */
namespace Selvotia {
    /// <summary>
    /// No translation-target constant
    /// </summary>
    public class GConst {
        public const string MainTitle = "Selvotia Terminal";
        public const string VersionString = "5.4.1";
        public const string VersionDate = "2017/06/02";
        public const string SelvotiaEdition = "OSX";

        public const int SAVE_PREFERENCE_DELAY_TIME = 1000; //ms
        public const double MINIMUM_DISPLAY_TIME_MS_TO_VALID = 30;

        public const int TRANSIENT_DOCUMENT_Y_MARGIN = 30; //px
    }
}
