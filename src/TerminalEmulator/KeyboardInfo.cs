/*
 * Maps a key to the character a terminal sends for it. Escape, Tab, Back and Delete give the ASCII
 * control codes ESC, HT, BS and DEL. Every other key is looked up by its numeric value in one of
 * two 256-entry tables, chosen by the shift state.
 */
namespace Selvotia.TerminalEmulator
{
    /// <summary>
    /// キーボード情報
    /// </summary>
    /// <exclude/>
    internal class KeyboardInfo
    {
        public static char[] _defaultGroup;
        public static char[] _shiftGroup;
       
        public static void Init()
        {
            _defaultGroup = new char[256];
            _shiftGroup = new char[256];
        }

        public static char Scan(Key body, bool shift)
        {
            // The tables are allocated on first use, so callers need not call Init first. Init
            // leaves every entry as '\0'.
            if (_defaultGroup == null)
            {
                Init();
            }
            
            if (body == Key.Escape)
            {
                return (char)0x1b;
            }
            if (body == Key.Tab)
            {
                return (char)0x09;
            }
            if (body == Key.Back)
            {
                return (char)0x08;
            }
            if (body == Key.Delete)
            {
                return (char)0x7f;
            }
            if (shift)
            {
                return _shiftGroup[(int) body];
            }
            else
            {
                return _defaultGroup[(int) body];
            }
        }
    }

}
