/*
 * Translates macOS hardware key codes and modifier flags into the application's own Key and
 * ModifierKeys values. It also tells whether a key code is a digit key on the main row or on the
 * numeric keypad. Every function is a plain lookup with no state that changes, so they can be
 * called in any order.
 */
using AppKit;

namespace Selvotia.OSX {
    public static class KeyboardSupport {
        //ISession.ProcessShortcutKeyでKeyが渡るのでSelvotiaのものに変換
        //XmlBasedKeyBindingsのParseKeyが参考になる
        public static Key OSXKeyCodeToSelvotiaKey(ushort v) {
            // Codes below 0x24 return None before any other test. Any code not listed below also
            // falls through to None, so only the named keys are recognized.
            if(v < 0x24) 
                return Key.None;
            if(v == 0x24) 
                return Key.Enter;
            if(v == 0x35) 
                return Key.Escape;
            if(v == 0x75) 
                return Key.Back;
            if(v == 0x7b) 
                return Key.Left;
            if(v == 0x7c) 
                return Key.Right;
            if(v == 0x7d) 
                return Key.Down;
            if(v == 0x7e) 
                return Key.Up;
            if(v == 0x33) 
                return Key.Delete;
            if(v == 0x73) 
                return Key.Home;
            if(v == 0x77) 
                return Key.End;
            if(v == 0x74) 
                return Key.PageUp;
            if(v == 0x79) 
                return Key.PageDown;
            if(v == 0x7A)
                return Key.F1;
            if(v == 0x78)
                return Key.F2;
            if(v == 0x63) 
                return Key.F3;
            if(v == 0x76)
                return Key.F4;
            if(v == 0x60)
                return Key.F5;
            if(v == 0x61)
                return Key.F6;
            if(v == 0x62)
                return Key.F7;
            if(v == 0x64)
                return Key.F8;
            if(v == 0x65)
                return Key.F9;
            if(v == 0x6D)
                return Key.F10;
            if(v == 0x67)
                return Key.F11;
            if(v == 0x6f)
                return Key.F12;
            return Key.None;
        }

        /// <summary>
        /// Only Shift, Control and Alt carry over, and any other flag in the mask is dropped. Shift
        /// plus Control gives Shift | Control, and a mask with none of the three gives 0.
        /// </summary>
        public static ModifierKeys ToSelvotiaModifier(NSEventModifierMask m) {
            ModifierKeys mk = 0;
            if((m & NSEventModifierMask.ShiftKeyMask) != 0)
                mk |= ModifierKeys.Shift;
            if((m & NSEventModifierMask.ControlKeyMask) != 0)
                mk |= ModifierKeys.Control;
            if((m & NSEventModifierMask.AlternateKeyMask) != 0)
                mk |= ModifierKeys.Alt;
            return mk;
        }

        /// <summary>
        /// index is the digit the key stands for, taken from its position in the table, so a match
        /// on the third entry of either table gives 2. The main-row table is searched first. With
        /// no match, index stays -1 and false is returned.
        /// </summary>
        public static bool IsNumericKey(ushort kc, out int index) {
            index = -1;
            for(int i = 0; i < numeric_keys.Length; i++) {
                if(numeric_keys[i] == kc) {
                    index = i;
                    return true;
                }
            }
            for(int i = 0; i < ten_keys.Length; i++) {
                if(ten_keys[i] == kc) {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        //0-9
        private static ushort[] numeric_keys =
        {
            0x1D,
            0x12,
            0x13,
            0x14,
            0x15,
            0x17,
            0x16,
            0x1A,
            0x1C,
            0x19
        };

        //テンキー0-9
        private static ushort[] ten_keys =
        {
            0x52,
            0x53,
            0x54,
            0x55,
            0x56,
            0x57,
            0x58,
            0x59,
            0x5B,
            0x5C
        };
    }
}
