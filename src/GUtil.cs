/*
 * Small shared helpers: UTF-8 conversion between strings and byte arrays, the assembly that holds
 * these types, cutting the directory from a backslash path, and a test for the four arrow keys.
 */
using System;
using System.Reflection;
using System.Text;

namespace Selvotia {
    internal static class GUtil {
        public static string BA2S(byte[] s) {
            return Encoding.UTF8.GetString(s, 0, s.Length);
        }
        public static string BA2S(byte[] s, int o, int l) {
            return Encoding.UTF8.GetString(s, o, l);
        }
        public static byte[] S2BA(string s) {
            return Encoding.UTF8.GetBytes(s);
        }

        public static Assembly CurrentAssembly {
            get {
                return typeof(GUtil).Assembly;
            }
        }

        /// <summary>
        /// Cuts at the last backslash only, so "C:\logs\a.txt" gives "C:\logs"; a name without a
        /// backslash throws FormatException.
        /// </summary>
        public static string FileToDir(string filename) {
            int index = filename.LastIndexOf('\\');
            if (index == -1)
                throw new FormatException("filename does not include \\");
            return filename.Substring(0, index);
        }

        public static bool IsCursorKey(Key key) {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
        }
    }
}
