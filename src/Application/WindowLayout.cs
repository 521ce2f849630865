/*
 * Saves and restores each main window's position, state and split-pane sizes as JSON, and builds a
 * default single-window layout. WindowLayout keeps a list of WindowInfo records. Each record holds
 * thirteen SplitInfo layouts: nine plain grids from 1x1 to 3x3, then four 2x2 "T" layouts. Each
 * SplitInfo holds one RowInfo per row, giving pixel heights and widths. FillBy snapshots the live
 * windows by deep-cloning their LocalWindowInfo, and WriteTo/Load go through the same nested
 * WriteTo/Load chain down to RowInfo. FillBy and WriteTo lock on the instance; the other list
 * methods do not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Travis.IO;

namespace Selvotia.Application {
    public class WindowLayout {
        public const int MAX_ROW = 3;
        public const int MAX_COL = 3;

        /// <summary>
        /// Its underlying values matter: ToSplitInfoIndex(T_SplitStyle) subtracts 1 from the value,
        /// so Top through Right map to indexes 9 through 12, and None must stay first.
        /// </summary>
        public enum T_SplitStyle {
            None,
            Top,
            Bottom,
            Left,
            Right,
            NotSplit = None
        }

        //個々のウィンドウを復元するための情報の一まとまり

        public class RowInfo {
            /// <summary>
            /// Serialized as the first element of the row's array, ahead of the widths.
            /// </summary>
            public int height; //px
            /// <summary>
            /// The length is fixed by the constructor's column count, and Load fills exactly that
            /// many entries rather than resizing from the JSON.
            /// </summary>
            public int[] widths; //px

            //serialize用
            private RowInfo() { }

            public RowInfo(int column_count) {
                widths = new int[column_count];
            }

            /// <summary>
            /// Writes a flat array [height, w0, w1, ...]; for example height 277 with widths 230,
            /// 230, 230 gives [277,230,230,230].
            /// </summary>
            public void WriteTo(JSONWriter jw) {
                jw.array();

                jw.value(height);
                foreach (int x in widths) {
                    jw.value(x);
                }

                jw.endArray();
            }
            /// <summary>
            /// Reads index 0 as the height and index i+1 as widths[i], the inverse of WriteTo, so
            /// the JSON must have at least widths.Length + 1 entries.
            /// </summary>
            public void Load(JSONArray ja) {
                height = ja.getInt(0);
                for (int i = 0; i < widths.Length; i++) {
                    widths[i] = ja.getInt(i + 1);
                }
            }

            /// <summary>
            /// Copies the widths array so a clone's widths can change without touching the source
            /// row.
            /// </summary>
            public RowInfo Clone() {
                return new RowInfo() {
                    height = this.height,
                    widths = (int[])this.widths.Clone()
                };
            }
        }

        public class SplitInfo {
            public RowInfo[] rows;
            public T_SplitStyle T_Split;

            //serialize用
            private SplitInfo() { }

            /// <summary>
            /// Builds row_count rows of column_count widths each; ts marks the T variants, whose
            /// size is still given as 2x2.
            /// </summary>
            public SplitInfo(int row_count, int column_count, T_SplitStyle ts = T_SplitStyle.None) {
                rows = new RowInfo[row_count];
                for (int i = 0; i < row_count; i++) {
                    rows[i] = new RowInfo(column_count);
                }
                this.T_Split = ts;
            }

            /// <summary>
            /// Writes one nested array per row and appends the style name as a trailing string only
            /// for T layouts, so plain grids serialize as rows alone.
            /// </summary>
            public void WriteTo(JSONWriter jw) {
                jw.array();
                foreach (RowInfo r in rows) {
                    r.WriteTo(jw);
                }
                if (T_Split != T_SplitStyle.None) {
                    jw.value(this.T_Split.ToString());
                }
                jw.endArray();
            }

            /// <summary>
            /// Reads the trailing style from the position just past the rows, with None passed to
            /// ParseEnum as the fallback.
            /// </summary>
            public void Load(JSONArray ja) {
                for (int i = 0; i < rows.Length; i++) {
                    rows[i].Load(ja.getJSONArray(i));
                }

                this.T_Split = ParseUtil.ParseEnum(ja.optString(rows.Length), T_SplitStyle.None);
            }

            /// <summary>
            /// Deep copy: every RowInfo is cloned, so edits to the copy never reach the source.
            /// </summary>
            public SplitInfo Clone() {
                SplitInfo si = new SplitInfo();
                si.rows = new RowInfo[rows.Length];
                for (int i = 0; i < rows.Length; i++) {
                    si.rows[i] = rows[i].Clone();
                }
                si.T_Split = T_Split;
                return si;
            }
        }

        public class WindowInfo {
            /// <summary>
            /// Key that ResetWindowNumbers renumbers and FindByWindowNumber and RemoveByWindowNumber match on.
            /// </summary>
            public int windowNumber;

            //位置情報
            public RectD rect;
            public SelvotiaWindowState windowState;
            /// <summary>
            /// Stored, cloned and serialized here only; nothing in this class reads it to select a
            /// layout.
            /// </summary>
            public int currentSplit;
            /// <summary>
            /// Indexes 0..8 are the grids found via ToSplitInfoIndex(rows, cols); indexes 9..12 are
            /// the Top, Bottom, Left and Right T layouts.
            /// </summary>
            public SplitInfo[] splitInfo;

            public bool dirtyFlag;

            public WindowInfo() {
                // Nine slots hold the MAX_ROW x MAX_COL grid combinations, and four more hold the
                // T styles.
                splitInfo = new SplitInfo[9 + 4];
                for (int i = 1; i <= MAX_ROW; i++) {
                    for (int j = 1; j <= MAX_COL; j++) {
                        splitInfo[ToSplitInfoIndex(i, j)] = new SplitInfo(i, j);
                    }
                }

                // Fills the T slots in enum order, so slot 9 + (style - 1) matches
                // ToSplitInfoIndex(ts).
                int index = 9;
                splitInfo[index++] = new SplitInfo(2, 2, T_SplitStyle.Top);
                splitInfo[index++] = new SplitInfo(2, 2, T_SplitStyle.Bottom);
                splitInfo[index++] = new SplitInfo(2, 2, T_SplitStyle.Left);
                splitInfo[index++] = new SplitInfo(2, 2, T_SplitStyle.Right);

                windowState = SelvotiaWindowState.Normal;
                currentSplit = 0;
            }

            /// <summary>
            /// Builds a fresh WindowInfo, then replaces its default split layouts with clones of
            /// this one's. The copy shares no arrays with the source.
            /// </summary>
            public WindowInfo Clone() {
                WindowInfo w = new WindowInfo();
                w.windowNumber = windowNumber;
                w.rect = rect;
                w.windowState = windowState;
                w.currentSplit = currentSplit;
                w.splitInfo = new SplitInfo[splitInfo.Length];
                for (int i = 0; i < splitInfo.Length; i++) {
                    w.splitInfo[i] = splitInfo[i].Clone();
                }
                return w;
            }

            /// <summary>
            /// Row-major index: for 2 rows and 3 columns, (2-1)*3 + (3-1) = 5.
            /// </summary>
            public int ToSplitInfoIndex(int row_count, int col_count) {
                return (row_count - 1) * MAX_COL + (col_count - 1);
            }
            /// <summary>
            /// For Top (value 1) this gives 9 + 1 - 1 = 9, and for Right (value 4) it gives 12.
            /// Passing None would give 8, which is the 3x3 grid slot.
            /// </summary>
            public int ToSplitInfoIndex(T_SplitStyle ts) {
                return MAX_ROW * MAX_COL + ((int)ts) - 1;
            }

            /// <summary>
            /// Compares only the rect and the window state; the number and the split sizes are
            /// ignored.
            /// </summary>
            public bool EqualsWindowStatus(ISelvotiaMainWindow w) {
                return rect.Equals(w.LocalWindowInfo.rect) && w.LocalWindowInfo.windowState == windowState;
            }

            /// <summary>
            /// Writes an object whose splitInfo member has keys r11 through r33 for the grids,
            /// where the digits are row and column counts, plus T_Top, T_Bottom, T_Left and
            /// T_Right.
            /// </summary>
            public void WriteTo(JSONWriter jw) {
                jw.beginObject();

                jw.key("number").value(windowNumber);
                jw.key("windowState").value(windowState.ToString());
                jw.key("rect").value(rect.ToString());
                jw.key("currentSplit").value(currentSplit);
                jw.key("splitInfo").beginObject();
                for (int i = 1; i <= MAX_ROW; i++) {
                    for (int j = 1; j <= MAX_COL; j++) {
                        jw.key(string.Format("r{0}{1}", i, j));
                        splitInfo[ToSplitInfoIndex(i, j)].WriteTo(jw);
                    }
                }
                // Writes slots 9 to 12 in the same Top, Bottom, Left, Right order the constructor
                // used to fill them.
                int index = 9;
                jw.key("T_" + T_SplitStyle.Top.ToString());
                splitInfo[index++].WriteTo(jw);
                jw.key("T_" + T_SplitStyle.Bottom.ToString());
                splitInfo[index++].WriteTo(jw);
                jw.key("T_" + T_SplitStyle.Left.ToString());
                splitInfo[index++].WriteTo(jw);
                jw.key("T_" + T_SplitStyle.Right.ToString());
                splitInfo[index++].WriteTo(jw);
                jw.endObject();

                jw.endObject();
            }

            /// <summary>
            /// The rect is stored as its ToString text and parsed back with ParseUtil.ParseRect.
            /// The grid and T layouts are read by the same r{row}{col} and T_ keys WriteTo produced.
            /// </summary>
            public void Load(JSONObject jo) {
                this.windowNumber = jo.getInt("number");
                this.windowState = ParseUtil.ParseEnum<SelvotiaWindowState>(jo.getString("windowState"), SelvotiaWindowState.Normal);
                this.rect = ParseUtil.ParseRect(jo.getString("rect"));
                this.currentSplit = jo.getInt("currentSplit");
                JSONObject arr = jo.getJSONObject("splitInfo");
                for (int i = 1; i <= MAX_ROW; i++) {
                    for (int j = 1; j <= MAX_COL; j++) {
                        JSONArray split = arr.getJSONArray(string.Format("r{0}{1}", i, j));
                        this.splitInfo[this.ToSplitInfoIndex(i, j)].Load(split);
                    }
                }
                for (T_SplitStyle ts = T_SplitStyle.Top; ts <= T_SplitStyle.Right; ts++) {
                    this.splitInfo[this.ToSplitInfoIndex(ts)].Load(arr.getJSONArray("T_" + ts.ToString()));
                }
            }
        }


        //シリアライズすべきもの、
        private List<WindowInfo> _windows; //保存／復元の対象となる状態

        /// <summary>
        /// Starts empty; a layout comes from Load, FillBy or ResetForSingleWindow.
        /// </summary>
        public WindowLayout() {
            _windows = new List<WindowInfo>();
        }

        /// <summary>
        /// Exposes the live list with no copy, so it must not be enumerated while another thread
        /// runs FillBy or Load.
        /// </summary>
        public IEnumerable<WindowInfo> Windows {
            get {
                return _windows;
            }
        }

        /// <summary>
        /// Replaces the whole list with clones of each window's LocalWindowInfo, so later changes
        /// to the live windows do not alter this snapshot.
        /// </summary>
        public void FillBy(ISelvotiaMainWindow[] windows) {
            lock (this) {
                _windows.Clear();
                foreach (ISelvotiaMainWindow window in windows) {
                    _windows.Add(window.LocalWindowInfo.Clone());
                }
            }
        }

        /// <summary>
        /// ウィンドウの番号を順序数に再計算する
        /// </summary>
        public Dictionary<int, int> ResetWindowNumbers() {
            // Maps each stored number to its position in list order and renumbers the records to it.
            // For windows numbered 5, 2 and 9 the map is {5:0, 2:1, 9:2}; if a number repeats, its
            // later position wins.
            int id = 0;
            Dictionary<int, int> ret = new Dictionary<int, int>();
            foreach (WindowInfo w in _windows) {
                var next = id++;
                ret[w.windowNumber] = next;
                w.windowNumber = next;
            }
            return ret;
        }

        /// <summary>
        /// Returns the first match, or null when no window has that number.
        /// </summary>
        public WindowInfo FindByWindowNumber(int num) {
            foreach (WindowInfo w in _windows) {
                if (w.windowNumber == num) {
                    return w;
                }
            }
            return null;
        }
        /// <summary>
        /// Removes only the first window with that number, and does nothing if none matches.
        /// </summary>
        public void RemoveByWindowNumber(int num) {
            for (int i = 0; i < _windows.Count; i++) {
                WindowInfo w = _windows[i];
                if (w.windowNumber == num) {
                    _windows.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Writes one object per window and a line break after each, inside the same lock FillBy
        /// uses.
        /// </summary>
        public void WriteTo(JSONWriter jw) {
            lock (this) {
                jw.array();

                foreach (WindowInfo w in _windows) {
                    w.WriteTo(jw);
                    jw.ln();
                }

                jw.endArray();
            }
        }

        /// <summary>
        /// Clears the current list first, so what is left is exactly the windows in the array.
        /// </summary>
        public void Load(JSONArray ja) {
            _windows.Clear();

            for (int i = 0; i < ja.length(); i++) {
                WindowInfo w = new WindowInfo();
                w.Load(ja.getJSONObject(i));
                _windows.Add(w);
            }
        }

        /// <summary>
        /// Centres one window covering 70% of each screen dimension and fills every grid layout
        /// with equal cells. Each gap between panes is 5 px.
        /// </summary>
        public void ResetForSingleWindow(double total_screen_width, double total_screen_height) {
            _windows.Clear();

            WindowInfo w = new WindowInfo();
            _windows.Add(w);

            double width;
            double height;
            width = total_screen_width * 0.7;
            height = total_screen_height * 0.7;
            // For a 1000x800 screen the window is 700x560 at (150, 120).
            w.rect = new RectD(
                (total_screen_width - width) / 2,
                (total_screen_height - height) / 2,
                width,
                height);

            for (int row = 1; row <= MAX_ROW; row++) {
                for (int col = 1; col <= MAX_COL; col++) {
                    SplitInfo si = w.splitInfo[w.ToSplitInfoIndex(row, col)];
                    for (int j = 0; j < si.rows.Length; j++) {
                        RowInfo r = si.rows[j];
                        // Subtracts one 5 px gap between each pair of rows, then truncates. For 2
                        // rows in a 560 px window, (560 - 5) / 2 = 277.5 becomes 277.
                        r.height = (int)((height - (row - 1) * 5) / row);
                        // For 3 columns in a 700 px window, (700 - 10) / 3 = 230 per column. The T
                        // layouts are left at their zero defaults.
                        int cw = (int)((width - (col - 1) * 5) / col);
                        for (int i = 0; i < r.widths.Length; i++) {
                            r.widths[i] = cw;
                        }
                    }
                }
            }
        }
    }

}
