/*
 * Turns each terminal update into a snapshot of the visible rows plus 30 rows of margin above and
 * below, then compares it with an earlier snapshot. The comparison labels every character as
 * stable, appearing or disappearing, and records the cell it should move from. A TransientDocument
 * is filled by FillSingle, then CompareAndBuildAnimation chooses one of three plans: a
 * whole-screen scroll, a line-feed animation with per-line timings, or a row-by-row text
 * comparison. TransientDocumentList keeps the recent snapshots, picks the frame to compare against
 * while folding skipped frames' update notes together, and answers per-cell drawing queries by
 * turning elapsed time into progress and interpolated positions.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Selvotia.Core;

namespace Selvotia.TerminalEmulator {
    public class TransientDocument {
        /// <summary>
        /// When true, CalcTotalAnimationTime ignores the runtime option and allows 300 ms per fed
        /// line, so 4 lines take 1200 ms.
        /// </summary>
        private static bool SLOW_ANIMATION = false;

        /// <summary>
        /// Stable is the zero value, so a freshly created CH counts as stable until one of the Mark
        /// methods changes it.
        /// </summary>
        public enum Effect {
            Stable,
            Appear, //+
            Disappear,  //-
        }

        /// <summary>
        /// One cell of a snapshot. sourceX and sourceY give the cell, in row coordinates relative
        /// to the screen top, that the character animates from; when they equal its own position,
        /// no movement is drawn.
        /// </summary>
        public class CH {
            public char value;
            public Effect effect;
            public TextDecoration decoration;

            public char sourceValue;//値がEffect.Disappearのときのみ意味を持つ
            public int sourceX;     //エフェクト元の位置
            public int sourceY;
        }

        /// <summary>
        /// One row of a snapshot. length is the used prefix of chars; chars only grows, so entries
        /// at and after length may hold values from an earlier fill and must be ignored.
        /// </summary>
        public class Line {
            public List<CH> chars;
            public uint hash;
            /// <summary>
            /// Row relative to the screen's top line, negative for margin rows above it; the Mark
            /// methods copy it into sourceY.
            /// </summary>
            public int y;   //inner use;
            public int length;
            public LineFeedAnimationEffect lineFeedEffect;

            public Line() {
                this.chars = new List<CH>(80);
            }

            /// <summary>
            /// Grows chars with fresh cells up to at least v entries but never shrinks it, so
            /// shortening a line keeps its old CH objects for reuse.
            /// </summary>
            public void SetLength(int v) {
                this.length = v;
                while (v > this.chars.Count)
                    this.chars.Add(new CH());
            }

            /// <summary>
            /// Finds the end of the line up to its last character that is not fading out, so a
            /// Disappear tail left by an earlier truncation is skipped. With length 5 and cells 3
            /// and 4 marked Disappear, the result is 3; an all-Disappear line gives 0.
            /// </summary>
            public int stableOrAppearCharLength() {
                for (int i = length - 1; i >= 0; i--) {
                    Effect e = chars[i].effect;
                    if (e == Effect.Stable || e == Effect.Appear)
                        return i + 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Per-row timing for line-feed and scroll animations, in the same milliseconds as
        /// ElapsedMilliSeconds; wait times are subtracted from the elapsed time during drawing.
        /// </summary>
        public class LineFeedAnimationEffect {
            public float alphaWaitTime;
            public float alphaAnimationTime;
            public float yMoveWaitTime;
            public float yMoveAnimationTime;
            public int scrollAmount;    //positive for down
        }

        //元データを参照フィールドとして持つ
        private int _yMargin;
        private DateTime _timeStamp;
        private int _terminalHeight;
        private int _caretX;
        /// <summary>
        /// Together with _terminalHeight, this decides how far the previous screen had to scroll to
        /// fit the line feeds below its caret.
        /// </summary>
        private int _caretY;
        private bool _isAppMode;
        /// <summary>
        /// Set by the caller; drawing subtracts each row's wait time from it and divides by the
        /// animation time to get progress.
        /// </summary>
        private float _elapsedMilliSeconds;

        //最初尻尾まで30行あるので、底は30-1、左は0、右はlength-1
        private List<Line> _data = new List<Line>();

        //プロンプトと候補
        private PromptRecognition _prompt;
        private WordTreeRenderer _commandCandidates;

        //アニメーション用のパラメータ
        private float _lineFeedAnimationTotalTime;

        //デバッグ用
        private int _frameID;

        //このフレームを描画した後、次のフレームが来るまでの所要時間
        private double _elapsedSecondsFromNextFrame;

        /// <summary>
        /// Dispose clears this so a snapshot no longer keeps its predecessor, and through it every
        /// older frame, reachable.
        /// </summary>
        private TransientDocument _compareTarget;

        private DocumentUpdateNote _updateNote;

        public TransientDocument() {
            // The 30-row margin lets scrollback rows above the screen and rows below it take part
            // in comparisons, so a line can move in from off screen.
            this._yMargin = 30;
        }

        /// <summary>
        /// Adds the margin to reach _data, so row 0 is index 30 and row -30 is index 0; rows
        /// outside the filled range give null rather than throwing.
        /// </summary>
        public Line LineAt(int y) {
            int index = y + this._yMargin;
            if (index < 0 || index >= this._data.Count)
                return null;
            return this._data[index];
        }

        public DateTime TimeStamp {
            get { return this._timeStamp; }
            set { this._timeStamp = value; }
        }
        public double ElapsedSecondsFromNextFrame {
            get { return this._elapsedSecondsFromNextFrame; }
            set { this._elapsedSecondsFromNextFrame = value; }
        }
        public float ElapsedMilliSeconds {
            get { return this._elapsedMilliSeconds; }
            set { this._elapsedMilliSeconds = value; }
        }
        public int FrameID {
            get { return this._frameID; }
            set { this._frameID = value; }
        }
        public DocumentUpdateNote UpdateNote {
            get { return this._updateNote; }
            set { this._updateNote = value; }
        }
        public bool IsAppMode {
            get { return this._isAppMode; }
            set { this._isAppMode = value; }
        }
        public TransientDocument ComparedTarget {
            get { return this._compareTarget; }
        }
        public float LineFeedAnimationTotalTime {
            get { return this._lineFeedAnimationTotalTime; }
        }
        public int CaretY {
            get { return this._caretY; }
        }
        public PromptRecognition PromptRecognition {
            get { return this._prompt; }
            set { this._prompt = value; }
        }
        public WordTreeRenderer CommandCandidates {
            get { return this._commandCandidates; }
            set { this._commandCandidates = value; }
        }

        /// <summary>
        /// Returns null both for rows outside the snapshot and for columns at or beyond the row's
        /// used length; drawing treats either as an empty cell.
        /// </summary>
        public CH CharAtOrNull(int x, int y) {
            Line l = LineAt(y);
            if (l == null)
                return null;
            if (x < 0 || x >= l.length)
                return null;
            return l.chars[x];
        }

        public void Dispose() {
            this._compareTarget = null;
        }

        /// <summary>
        /// Copies the terminal around TopLine: index 30 receives the top line, the 30 entries
        /// before it walk PrevLine upward, and the later entries walk NextLine downward. With
        /// height 24 the list needs 84 entries, covering rows -30 through 53. Once a neighbour is
        /// null, every further row in that direction is filled as empty.
        /// </summary>
        public void FillSingle(TerminalDocument doc, int height) {
            this._caretX = doc.CaretColumn;
            // Caret row relative to the visible top line, the same coordinate system as Line.y.
            this._caretY = doc.CurrentLineNumber - doc.TopLineNumber;
            this._terminalHeight = doc.TerminalHeight;

            int full_length = height + this._yMargin * 2;
            // Line objects are only added here, never removed; FillLine overwrites the contents of
            // existing ones.
            while (this._data.Count < full_length)
                this._data.Add(new Line());

            //画面分をコピー

            GLine line;
            line = doc.TopLine;
            this.FillLine(this._yMargin, 0, line);

            //キャレットより上
            for (int y = 1; y <= this._yMargin; y++) {
                line = line == null ? null : line.PrevLine;
                this.FillLine(this._yMargin - y, -y, line);
            }

            //キャレットより下
            line = doc.TopLine;
            // Starts at 1 because row 0 was filled above, and runs to row height + 29, mirroring
            // the 30 margin rows above.
            for (int y = 1; y < height + this._yMargin; y++) {
                line = line == null ? null : line.NextLine;
                this.FillLine(this._yMargin + y, y, line);
            }
        }

        /// <summary>
        /// Copies one GLine's text and decorations into the Line at array_index and computes the
        /// hash that later comparisons use to treat two lines as holding the same text.
        /// </summary>
        private void FillLine(int array_index, int y, GLine line) {
            Line l = this._data[array_index];
            l.y = y;
            if (line == null) {
                //空行
                l.length = 0; //length
                return;
            }

            while (l.chars.Count < line.Length)
                l.chars.Add(new CH());
            int x = 0;   //terminalx
            uint hash = 0;
            GWord word = line.FirstWord;
            int nextoffset = line.WordNextOffset(word);
            // Decorations are cloned once per word and the clone is shared by every cell of that
            // word, so changing one cell's decoration object changes the whole word.
            TextDecoration decoration = word.Decoration.Clone();
            while (x < line.Length) {
                char ch = line.Text[x];
                if (ch == 0)//一度\0が出たら終わり
                    break;

                CH dch = l.chars[x];
                dch.value = ch;
                // When x reaches the end offset of the current word, the next word's decoration
                // applies from this cell on; after the last word the decoration becomes null.
                if (x == nextoffset) {
                    word = word.Next;
                    nextoffset = line.WordNextOffset(word);
                    decoration = word == null ? null : word.Decoration.Clone();
                }
                dch.decoration = decoration;
                
                // Position-weighted sum of character codes, so identical text gives the same hash
                // and reordered text usually differs. For example, 'a' (97) at x = 0 adds 12 * 37
                // * 97 = 43068. In the default unchecked context, overflow wraps the unsigned sum.
                hash += (uint)((x + 12) * 37 * ch);

                x++;
            }
            // Length stops at the first '\0', so trailing NULs in the terminal buffer are not part
            // of the line.
            l.SetLength(x);
            l.hash = hash;
        }

        //romeでトランジションが起こっている間のある時点でこのフレームを描画することになったとき、この時点の画面からロメへ向かうトランジションを再開する
        public void CompareAndBuildAnimation(TransientDocument prev_frame, DocumentUpdateNote merged_note) {
            // Keeps the frame this one is compared with, read back through ComparedTarget. The
            // total time is reset so that only the scroll and line-feed branches leave a non-zero
            // value.
            this._compareTarget = prev_frame;
            this._lineFeedAnimationTotalTime = 0;

            // Branch order matters: entering app mode or clearing the screen always takes the
            // row-by-row comparison, even when the note also reports scrolling or line feeds.
            if (merged_note.ContainsEnterAppMode ||
                merged_note.ContainsClearScreen) {
                this.CompareAndBuildAnimation_SimpleCompare(prev_frame);
            }
            else if (merged_note.FullScrollAmount != 0) {
                // Every row moves by the same amount. For a scroll of 3, the total time is the
                // 3-line value and row 0's characters start at row 3 of the previous frame.
                this._lineFeedAnimationTotalTime = CalcTotalAnimationTime(Math.Abs(merged_note.FullScrollAmount));
                for (int y = 0; y < this._data.Count; y++)
                    this.BuildLineScrollEffect(y - this._yMargin, merged_note.FullScrollAmount, this._lineFeedAnimationTotalTime);
            }
            else if (LinesAreEqual(prev_frame, 0, this, this._caretY - merged_note.LineFeedCount - prev_frame._caretY, prev_frame._caretY))
            {
                // The line-feed path handles only 1 to 30 feeds; zero, negative or larger counts
                // fall back to the row-by-row comparison.
                if (merged_note.LineFeedCount <= 0 || merged_note.LineFeedCount > this._yMargin) {
                    this.CompareAndBuildAnimation_SimpleCompare(prev_frame);
                }
                else {  //ライン送りアニメーションを適用できる場合
                    // Scroll the previous screen needed to fit the feeds below its caret. With a
                    // 24-row screen, caret at row 20 and 5 feeds, there are 3 free rows, so the
                    // scroll is 2; with the caret at row 10 the result is 0 and nothing moves.
                    int require_initial_scroll = Math.Max(0, merged_note.LineFeedCount - (prev_frame._terminalHeight - 1 - prev_frame._caretY));
                    this._lineFeedAnimationTotalTime = CalcTotalAnimationTime(merged_note.LineFeedCount);
                    // Each fed line gets an equal slice, so 4 feeds with a total of 1.5 units give
                    // 0.375 units per line.
                    float unit_time = this._lineFeedAnimationTotalTime / merged_note.LineFeedCount;
                    for (int y = 0; y < this._data.Count; y++) {
                        this.BuildLineFeedEffect(y - this._yMargin, prev_frame, merged_note, require_initial_scroll, unit_time);
                    }
                }
            }
            else {
                this.CompareAndBuildAnimation_SimpleCompare(prev_frame);
            }
            //まわりを0埋めしてもう一度整形する必要はない。StdGraphicsのRenderingLoopで処理する
        }

        private static float CalcTotalAnimationTime(int linefeed_count) {
            if (SLOW_ANIMATION)
                return ((float)linefeed_count) * 300;

            if (linefeed_count <= 3) //3行送りまでは急激に進行度合いが大きくなるように感じるように
                return SelvotiaRuntimeOpts.LINEFEED_ANIMATION_UNIT_TIME * (0.8f + linefeed_count * 0.2f);
            else if (linefeed_count <= 7)
                return SelvotiaRuntimeOpts.LINEFEED_ANIMATION_UNIT_TIME * (1.1f + linefeed_count * 0.1f);
            else
                return SelvotiaRuntimeOpts.LINEFEED_ANIMATION_UNIT_TIME * (1.8f);
        }

        /// <summary>
        /// Rows not produced by the feeds only move from prev_y. Rows matching the fed lines also
        /// fade in, staggered so that all of them finish together at LineFeedCount * unit_time.
        /// </summary>
        private void BuildLineFeedEffect(int y, TransientDocument prev_frame, DocumentUpdateNote note, int scroll_amount, float unit_time) {
            int prev_y = y + scroll_amount;
            Line l = this.LineAt(y);
            LineFeedAnimationEffect e = new LineFeedAnimationEffect();
            l.lineFeedEffect = e;
            e.scrollAmount = scroll_amount;

            // With no scroll every character stays in place; otherwise each character starts on
            // row y + scroll_amount of the previous frame.
            if (scroll_amount != 0)
                this.MarkYMove(l, prev_y);
            else
                this.MarkStable(l, 0, l.length);

            // Rows whose previous-frame position falls in the LineFeedCount rows just below the
            // previous caret are the newly fed lines. With the previous caret at 20, 3 feeds and
            // scroll 2, rows 19 to 21 qualify, since their prev_y is 21 to 23.
            if (prev_y > prev_frame._caretY && prev_y <= prev_frame._caretY + note.LineFeedCount) {
                for (int x = 0; x < l.length; x++) {
                    CH ch = l.chars[x];
                    ch.effect = TransientDocument.Effect.Appear;
                }

                // align_to is 0 for the first new line below the old caret and LineFeedCount - 1
                // for the last; wait plus fade time always adds up to LineFeedCount * unit_time.
                int align_to = prev_y - prev_frame._caretY - 1;
                //yは尻尾の方が小さい、前フレームより下にあるほど非表示区間が短い
                //下に行くほど時間が長い
                //例) n=4
                //y=0  alpha-wait=t*0 alpha-anim-time=t*4  y-wait=0 y-anim-time=t*4
                //y=1  alpha-wait=t*1 alpha-anim-time=t*3  y-wait=0 y-anim-time=t*4
                //y=2  alpha-wait=t*2 alpha-anim-time=t*2  y-wait=0 y-anim-time=t*4
                //y=3  alpha-wait=t*3 alpha-anim-time=t*1  y-wait=0 y-anim-time=t*4
                e.yMoveWaitTime = 0;
                e.yMoveAnimationTime = unit_time * (note.LineFeedCount);
                e.alphaWaitTime = unit_time * align_to;
                e.alphaAnimationTime = unit_time * (note.LineFeedCount - align_to);
            }
            else {
                // Rows that already existed get zero waits, so during drawing their movement runs
                // over the frame's whole LineFeedAnimationTotalTime.
                e.yMoveWaitTime = 0;
                e.yMoveAnimationTime = 0;
                e.alphaWaitTime = 0;
                e.alphaAnimationTime = 0;
            }
        }

        /// <summary>
        /// Moves every character of row y from row y + scroll_amount over animation_time, with no
        /// fade.
        /// </summary>
        private void BuildLineScrollEffect(int y, int scroll_amount, float animation_time) {
            int prev_y = y + scroll_amount;
            Line l = this.LineAt(y);
            LineFeedAnimationEffect e = new LineFeedAnimationEffect();
            l.lineFeedEffect = e;
            e.scrollAmount = scroll_amount;

            this.MarkYMove(l, prev_y);

            e.yMoveWaitTime = 0;
            e.yMoveAnimationTime = animation_time;
            e.alphaWaitTime = 0;
            e.alphaAnimationTime = 0;
        }

        /// <summary>
        /// A row identical to a not yet matched row of prev_frame, at the same index or up to five
        /// below, moves from there. Any other row is compared with the row at the same index of
        /// prev_frame and takes one pattern: appended text, inserted middle, truncated text,
        /// removed middle, or else all stable.
        /// Clearing lineFeedEffect makes drawing use the default character animation time.
        /// </summary>
        private void CompareAndBuildAnimation_SimpleCompare(TransientDocument prev_frame) {
            int faded = 0; //for stat

            int marked_prev_frame_y = 0; //これ以下のy(prev_frame)は既に比較済なので含めない
            for (int cur_index = 0; cur_index < this._data.Count; cur_index++) {
                Line l = this._data[cur_index];
                l.lineFeedEffect = null;

                //yの移動を探す。単に行数をアニメーションしても相対的な変化は伝わらない
                int prev_y;
                if (this.FindYMove(l, cur_index, prev_frame, marked_prev_frame_y, out prev_y)) {
                    this.MarkYMove(l, prev_y);
                    marked_prev_frame_y = prev_y + this._yMargin;
                    continue;
                }

                // When the previous frame has fewer rows, an empty row stands in; a non-empty
                // current row then matches no pattern and is shown stable rather than faded in.
                Line prev = cur_index >= prev_frame._data.Count ? new Line() : prev_frame._data[cur_index];
                int fw_identical_length = this.CalcForwardIdenticalLength(l, prev);
                int bw_identical_length = this.CalcBackwardIdenticalLength(l, prev);
                if (prev.length < l.length) {
                    // Appended text example: "ls" to "ls -l" gives fw 2, equal to the previous
                    // length, so cells 0 and 1 stay and cells 2 to 4 fade in.
                    if (fw_identical_length == prev.length && prev.length > 0) { //"abc" -> "abcde"
                        this.MarkStable(l, 0, fw_identical_length);
                        this.MarkFadeIn(l, fw_identical_length, l.length);
                        faded++;
                    }
                    else if (bw_identical_length > 0 && fw_identical_length + bw_identical_length == prev.length && l.length - fw_identical_length - bw_identical_length < l.length / 2) { //"abc" -> "12abc34"
                        // Middle insertion example: "abcd" to "abXcd" gives fw 2 and bw 2, and the
                        // one inserted cell is under half of 5. So "ab" stays, 'X' fades in, and
                        // "cd" slides right from previous x 2 and 3. A larger insertion leaves the
                        // whole row stable.
                        this.MarkStable(l, 0, fw_identical_length);
                        this.MarkFadeIn(l, fw_identical_length, l.length - bw_identical_length);
                        this.MarkXMove(l, l.length - bw_identical_length, l.length, prev.length - bw_identical_length);
                        faded++;
                    }
                    else {
                        this.MarkStable(l, 0, l.length);
                    }
                }
                else if (prev.length > l.length) {
                    if (fw_identical_length == l.length && l.length > 0) { //"abcde" -> "abc"
                        // Truncation example: "ls -la" to "ls" gives fw 2. The row is lengthened
                        // back to the previous frame's non-fading length, 6, so cells 2 to 5 can
                        // fade out. If this frame is compared later, stableOrAppearCharLength
                        // skips that fading tail.
                        this.MarkStable(l, 0, fw_identical_length);
                        int end = prev.stableOrAppearCharLength();
                        l.SetLength(end);
                        this.MarkFadeOut(l, fw_identical_length, end, prev);
                        faded++;
                    }
                    else if (bw_identical_length > 0 && fw_identical_length + bw_identical_length == l.length && prev.length - fw_identical_length - bw_identical_length < prev.length / 2) { //"12abc34" -> "abc"
                        // Middle removal example: "abXcd" to "abcd" gives fw 2 and bw 2, so "ab"
                        // stays and "cd" slides left from previous x 3 and 4. The removed part
                        // must be under half the previous length.
                        this.MarkStable(l, 0, fw_identical_length);
                        this.MarkXMove(l, l.length - bw_identical_length, l.length, prev.length - bw_identical_length);
                        faded++;
                    }
                    else {
                        this.MarkStable(l, 0, l.length);
                    }
                }

                marked_prev_frame_y = cur_index;
            }
        }

        private bool FindYMove(Line l, int index, TransientDocument prev_frame, int marked_prev_frame_y, out int result) {
            if (!this.FindIdenticalLine(l, index, prev_frame, out result) || result + this._yMargin < marked_prev_frame_y) {
                result = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches the previous frame for a row with the same hash, first at the same index and
        /// then up to 5 indices further down, which is a line that moved up by at most five rows.
        /// </summary>
        private bool FindIdenticalLine(Line l, int index, TransientDocument prev_frame, out int result) {
            if (this.CompareLine(l, index, prev_frame, out result))
                return true;
            for (int i = 1; i <= 5; i++) {
                if (this.CompareLine(l, index + i, prev_frame, out result)) {
                    return true;
                }
            }
            result = -1;
            return false;
        }

        /// <summary>
        /// Matches by hash only and returns the match as a screen row, so index 35 gives row 5 with
        /// the 30-row margin.
        /// </summary>
        private bool CompareLine(Line l, int i, TransientDocument prev_frame, out int result) {
            result = -1;
            if (i >= 0 && i < prev_frame._data.Count) {
                Line pel = prev_frame._data[i];
                if (l.hash == pel.hash) {
                    result = i - this._yMargin;
                    return true;
                }
            }
            return false;
        }

        //operation
        private int CalcForwardIdenticalLength(Line l, Line p) {
            // Counts matching characters from the start, stopping at the shorter length or the
            // first difference; "abcd" against "abXcd" gives 2.
            int i = 0;
            for (; i < l.length && i < p.length; i++) {
                char cc = l.chars[i].value;
                char pc = p.chars[i].value;
                if (cc != pc)
                    break;
            }
            return i;
        }

        /// <summary>
        /// Counts matching characters from the ends, aligning the previous line at its last
        /// non-fading character so a fading tail is not compared; "abcd" against "abXcd" gives 2.
        /// </summary>
        private int CalcBackwardIdenticalLength(Line l, Line p) {
            int i = 0;
            int newend = p.stableOrAppearCharLength();
            for (; i < l.length && i < newend; i++) {
                char cc = l.chars[l.length - 1 - i].value;
                char pc = p.chars[newend - 1 - i].value;
                if (cc != pc)
                    break;
            }
            return i;
        }

        /// <summary>
        /// Each Mark method clamps end to chars.Count, so a range past the allocated cells is cut
        /// short rather than throwing. MarkStable and MarkFadeIn record each cell's own position as
        /// its source, so no movement is drawn.
        /// </summary>
        private void MarkStable(Line l, int start, int end) {
            end = Math.Min(end, l.chars.Count);
            for (int i = start; i < end; i++) {
                CH ch = l.chars[i];
                ch.effect = Effect.Stable;
                ch.sourceX = i;
                ch.sourceY = l.y;
            }
        }
        private void MarkFadeIn(Line l, int start, int end) {
            end = Math.Min(end, l.chars.Count);
            for (int i = start; i < end; i++) {
                CH ch = l.chars[i];
                ch.effect = Effect.Appear;
                ch.sourceX = i;
                ch.sourceY = l.y;
            }
        }
        /// <summary>
        /// Keeps the previous frame's character in sourceValue, which drawing shows instead of
        /// value while the cell fades out. p must have at least end cells, which the caller ensures
        /// by taking end from p's non-fading length.
        /// </summary>
        private void MarkFadeOut(Line l, int start, int end, Line p) {
            end = Math.Min(end, l.chars.Count);
            for (int i = start; i < end; i++) {
                CH ch = l.chars[i];
                ch.effect = Effect.Disappear;
                CH pch = p.chars[i];
                //save to sourceValue
                ch.sourceValue = pch.value;
                ch.sourceX = i;
                ch.sourceY = l.y;
            }
        }
        /// <summary>
        /// Maps the range onto consecutive previous columns: with start 3 and x_in_prev_frame 2,
        /// cell 3 comes from column 2 and cell 4 from column 3.
        /// </summary>
        private void MarkXMove(Line l, int start, int end, int x_in_prev_frame) {
            end = Math.Min(end, l.chars.Count);
            for (int i = start; i < end; i++) {
                CH ch = l.chars[i];
                ch.sourceY = l.y;
                ch.sourceX = i - start + x_in_prev_frame;
            }
        }
        /// <summary>
        /// Each character keeps its column and starts on row y_in_prv_frame.
        /// </summary>
        private void MarkYMove(Line l, int y_in_prv_frame) {
            for (int i = 0; i < l.length; i++) {
                CH ch = l.chars[i];
                ch.sourceX = i;
                ch.sourceY = y_in_prv_frame;
            }
        }

        //debug
        public void DumpTo(TextWriter wr) {
            // The header shows the frame id, timestamp, the compared frame's id (-1 if none) and
            // the note's log text; each row follows as its text, a '|', and one EffectChar code
            // per cell.
            int comp_id = this._compareTarget == null ? -1 : this._compareTarget._frameID;
            wr.WriteLine(String.Format("--TD #{0},{1},comp={2},text={3}", 
                this._frameID, RuntimeUtil.HHMMSSMMM(this._timeStamp), comp_id,
                this._updateNote == null ? String.Empty : this._updateNote.LogText));

            int y = -this._yMargin;
            int x = 0;
            // Any exception while writing is swallowed, and the writer is still flushed afterward.
            try {
                foreach (Line l in this._data) {
                    x = 0;
                    while (x < l.length) {
                        wr.Write(l.chars[x].value);
                        x++;
                    }
                    wr.Write('|');
                    x = 0;
                    while (x < l.length) {
                        wr.Write(EffectChar(x, y, l.chars[x]));
                        x++;
                    }
                    wr.WriteLine();
                    y++;
                }
            }
            catch (Exception) {
            }
            wr.Flush();
        }

        /// <summary>
        /// Horizontal movement is checked before vertical, so a cell that moved both ways shows
        /// '&gt;' or '&lt;'.
        /// </summary>
        private static char EffectChar(int x, int y, CH ch) {
            switch (ch.effect) {
                case Effect.Stable:
                    if (ch.sourceX != x || ch.sourceY != y) { //char movement
                        if (x > ch.sourceX) //x++
                            return '>';
                        else if (x < ch.sourceX) //x--
                            return '<';
                        else if (y > ch.sourceY) //desend y
                            return 'D';
                        else if (y < ch.sourceY) //ascend y
                            return 'U';
                        else
                            return 'M';
                    }
                    else
                        return ' ';
                case Effect.Appear:
                    return '+';
                case Effect.Disappear:
                    return '-';
                default:
                    return '?';
            }
        }

        /// <summary>
        /// Compares length rows pairwise by hash, starting at ys and yt. A pair where either row is
        /// outside its snapshot counts as equal, so length 0 or a fully off-range window returns
        /// true.
        /// </summary>
        private static bool LinesAreEqual(TransientDocument s, int ys, TransientDocument t, int yt, int length) {
            for (int i = 0; i < length; i++) {
                Line sl = s.LineAt(ys + i);
                Line tl = t.LineAt(yt + i);
                if (sl != null && tl != null && sl.hash != tl.hash)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Snapshots are ordered oldest to newest. The list also keeps the snapshots taken just before
    /// entering and leaving app mode, which GetCharacterRenderingInfo shows for the first half of
    /// those transitions.
    /// </summary>
    public class TransientDocumentList {
        private LinkedList<TransientDocument> _java_semantics_list;

        private TransientDocument _beforeEnterAppModeDoc;
        private TransientDocument _beforeExitAppModeDoc;
        private DateTime _beforeEnterAppModeTime;
        private DateTime _beforeExitAppModeTime;

        private StreamWriter _dumpStream;

        /// <summary>
        /// Scales DEFAULT_CHARACTER_ANIMATION_TIME for rows without a line-feed effect; 2.0 makes
        /// fades take twice as long.
        /// </summary>
        private float _characterAnimationTimeMultiplier;

        public TransientDocumentList() {
            _java_semantics_list = new LinkedList<TransientDocument>();
            _beforeEnterAppModeTime = DateTime.MinValue;
            _beforeExitAppModeTime = DateTime.MinValue;
            _characterAnimationTimeMultiplier = 1.0f;
        }

        public void Clear() {
            _java_semantics_list.Clear();
        }
        public TransientDocument LastDocument {
            get {
                // Shares the lock on this list object with AppendFrame.
                lock (this) {
                    LinkedListNode<TransientDocument> node = _java_semantics_list.Last;
                    return node == null ? null : node.Value;
                }
            }
        }

        public int Count {
            get { return this._java_semantics_list.Count; }
        }

        public DateTime EnterAppTime {
            get { return _beforeEnterAppModeTime; }
        }
        public DateTime ExitAppTime {
            get { return _beforeExitAppModeTime; }
        }

        public StreamWriter DumpStream {
            get { return this._dumpStream; }
            set { this._dumpStream = value; }
        }

        public float CharacterAnimationTimeMultiplier {
            get {
                return this._characterAnimationTimeMultiplier;
            }
            set {
                this._characterAnimationTimeMultiplier = value;
            }
        }

        public void MarkEnterAppMode(TransientDocument doc, DateTime time) {
            this._beforeEnterAppModeDoc = doc;
            this._beforeEnterAppModeTime = time;
        }
        public void MarkExitAppMode(TransientDocument doc, DateTime time) {
            this._beforeExitAppModeDoc = doc;
            this._beforeExitAppModeTime = time;
        }

        /// <summary>
        /// Walks from newest to oldest and returns the first snapshot that stayed on screen at
        /// least 10 ms before its successor and is at least minimum_ms older than now. Each
        /// rejected snapshot's update note is merged into merged_note, so the caller gets the
        /// combined changes since the returned snapshot. A null result means none qualified and
        /// every note was merged.
        /// </summary>
        public TransientDocument FindLastValidDocument(DateTime now, double minimum_ms, DocumentUpdateNote merged_note) {
            for (LinkedListNode<TransientDocument> node = _java_semantics_list.Last; 
                node != null; 
                node = node.Previous) {
                TransientDocument doc = node.Value;
                if (doc.ElapsedSecondsFromNextFrame >= 0.010) { //実機10msぐらいで複数のフレームが到着するので
                    double elapsed_time_between_frames = now.Subtract(doc.TimeStamp).TotalMilliseconds;
                    if (elapsed_time_between_frames >= minimum_ms) {
                        return doc;
                    }
                }
                merged_note.MergeBefore(doc.UpdateNote);
            }
            return null;
        }
        /// <summary>
        /// Trims from the front while more than 30 snapshots remain, disposing each one, then
        /// appends, so the list holds at most 31 snapshots after the call.
        /// </summary>
        public void AppendFrame(TransientDocument doc)
        {
            lock (this) {
                for (LinkedListNode<TransientDocument> node = _java_semantics_list.First; 
                    node != null && _java_semantics_list.Count > 30;
                    node = _java_semantics_list.First) {
                    node.Value.Dispose();
                    _java_semantics_list.RemoveFirst();
                }
                _java_semantics_list.AddLast(doc);
            }
        }

        /// <summary>
        /// No per-character animation runs during app-mode transitions. Below 0.5 progress the
        /// snapshot saved before the switch is shown, and from 0.5 on the latest one; with no saved
        /// snapshot, the latest is shown throughout.
        /// </summary>
        public void GetCharacterRenderingInfo(TransientDocument last_doc, int x, int y, RenderingEffectInfo ei, CharacterRenderingInfo ri) {
            if (ei.useEnterAppEffect) {
                if (ei.currentEnterOrExitAppProgress < 0.5f && this._beforeEnterAppModeDoc != null) { //とりあえず50%でappmodedocに切り替え
                    GetCharacterRenderingInfo_Stable(this._beforeEnterAppModeDoc, x, y, ri);
                }
                else {
                    GetCharacterRenderingInfo_Stable(last_doc, x, y, ri);
                }
            }
            else if (ei.useExitAppEffect) {
                if (ei.currentEnterOrExitAppProgress < 0.5f && this._beforeExitAppModeDoc != null) { //とりあえず50%でappmodedocに切り替え
                    GetCharacterRenderingInfo_Stable(this._beforeExitAppModeDoc, x, y, ri);
                }
                else {
                    GetCharacterRenderingInfo_Stable(last_doc, x, y, ri);
                }
            }
            else {
                GetCharacterRenderingInfo_LastDocument(last_doc, x, y, ri);
            }
        }

        /// <summary>
        /// Turns elapsed time into progress. Without a line-feed effect, the fade runs from time 0
        /// over the default character time times the multiplier; with one, it runs over the frame's
        /// total line-feed time after the row's wait. For example, elapsed 150 ms, wait 50 and time
        /// 200 give a rate of 0.5, clamped to 0..1.
        /// </summary>
        private void GetCharacterRenderingInfo_LastDocument(TransientDocument latest_doc, int x, int y, CharacterRenderingInfo ri) {
            TransientDocument.Line l = latest_doc.LineAt(y);
            TransientDocument.CH ch = latest_doc.CharAtOrNull(x, y);
            if (ch == null) { //まだ未定義
                ri.character = '\0';
                ri.effect = TransientDocument.Effect.Stable;
                return;
            }

            ri.effect = ch.effect;
            ri.character = ch.value;
            ri.alpha = 1.0f;
            ri.transitionProgress = 0;

            TransientDocument.LineFeedAnimationEffect e = l.lineFeedEffect;
            float t = SelvotiaRuntimeOpts.DEFAULT_CHARACTER_ANIMATION_TIME * this._characterAnimationTimeMultiplier;
            float animation_time = (e == null) ? t : latest_doc.LineFeedAnimationTotalTime;

            float alpha_wait_time = (e == null) ? 0 : e.alphaWaitTime;
            float alpha_rate = Math.Max(0, Math.Min(1, (latest_doc.ElapsedMilliSeconds - alpha_wait_time) / animation_time));
            float move_wait_time = (e == null) ? 0 : e.yMoveWaitTime;
            float move_rate = Math.Max(0, Math.Min(1, (latest_doc.ElapsedMilliSeconds - move_wait_time) / animation_time));
            if (ch.effect == TransientDocument.Effect.Appear) {
                ri.transitionProgress = alpha_rate;
                ri.decoration = ch.decoration;
            }
            else if (ch.effect == TransientDocument.Effect.Disappear) {
                TransientDocument prev = latest_doc.ComparedTarget;
                TransientDocument.Line sl = prev.LineAt(y);
                TransientDocument.CH src_ch = (sl == null) ? null : sl.chars[x];
                if (src_ch == null)
                    src_ch = ch;
                // A fading-out cell shows the previous character kept in sourceValue, and its
                // progress uses the same rate as a fade-in.
                ri.transitionProgress = alpha_rate;
                ri.character = ch.sourceValue;
                ri.decoration = ch.decoration;
            }
            else { //STABLE
                ri.alpha = 1.0f;
            }

            // Movement is interpolated only for rows with a line-feed or scroll effect; sourceY 3,
            // y 1 and rate 0.25 place the character at row 2.5.
            if (e != null && (ch.sourceX != x || ch.sourceY != y)) {
                ri.moveX = ch.sourceX + move_rate * (x - ch.sourceX);
                ri.moveY = ch.sourceY + move_rate * (y - ch.sourceY);
                ri.decoration = ch.decoration;
            }
            else {
                ri.decoration = ch.decoration;
                ri.moveX = x;
                ri.moveY = y;
            }
        }

        /// <summary>
        /// Shows the snapshot's character as it is, with no fade or movement; cells outside the
        /// snapshot become '\0'.
        /// </summary>
        private void GetCharacterRenderingInfo_Stable(TransientDocument doc, int x, int y, CharacterRenderingInfo ri) {
            TransientDocument.CH src_ch = doc.CharAtOrNull(x, y);
            ri.effect = TransientDocument.Effect.Stable;
            ri.alpha = 1.0f;
            if (src_ch == null) { //空白
                ri.character = '\0';
            }
            else {
                ri.character = src_ch.value;
                ri.decoration = src_ch.decoration;
            }
        }
    }

    /// <summary>
    /// Drawing parameters for one cell. moveX and moveY are fractional cell coordinates during
    /// movement, and transitionProgress runs from 0 to 1 during fades.
    /// </summary>
    public class CharacterRenderingInfo {
        public char character;
        public float alpha;
        public float transitionProgress;
        public TransientDocument.Effect effect;
        public TextDecoration decoration;
        
        public float moveX;
        public float moveY;
    }
}
