/*
 * Stores shell command history as a word tree: each path from the empty-word root spells a command
 * word by word, and WordTreeTerminator nodes mark where a recorded command ends and keep the times
 * it was run. WordTree owns the root plus a newest-first list of (time, terminator) pairs that
 * ConstructTimeTagArray rebuilds, for example after Deserialize. Nodes write themselves to a
 * bracketed or tab/newline text form and are read back with terminators restored from their
 * timestamp block. Completion finds the typed prefix, sorts children by latest use and returns
 * width-trimmed AssistCandidate entries; CalcSimilarity gives an edit distance between two command
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Selvotia.ShellAssist {
    //CommandHistoryのための単語ツリー
    public class WordTreeNode {
        private String _word;
        private WordTreeNode _parent;
        /// <summary>
        /// Created on the first AppendChild; null and empty both mean a tail node.
        /// </summary>
        private LinkedList<WordTreeNode> _children;

        //ノードのもつタイムスタンプの内最新のもの。CommandHistoryのソート用
        protected DateTime _latestTimeStamp;

        /// <summary>
        /// A non-null parent gets this node appended to the end of its child list, so construction
        /// alone links the tree; a null parent makes a root.
        /// </summary>
        public WordTreeNode(String word, WordTreeNode parent) {
            _word = word;

            _parent = parent;
            if (_parent != null) {
                _parent.AppendChild(this); //自動的に親の子供になる
            }
        }
        public WordTreeNode Parent {
            get {
                return _parent;
            }
        }
        /// <summary>
        /// The ancestor directly under the root, i.e. the first word of the command: for the -a
        /// node under ls it is ls, for ls itself it is ls, and the root yields null.
        /// </summary>
        public WordTreeNode HeadNode {
            get {
                if (IsRoot) {
                    return null;
                }
                else {
                    WordTreeNode p = this;
                    while (!p.Parent.IsRoot) {
                        p = p.Parent;
                    }
                    return p;
                }
            }
        }
        public String Word {
            get {
                return _word;
            }
        }
        public bool IsRoot {
            get {
                return _parent == null;
            }
        }
        public int ChildCount {
            get {
                return _children == null ? 0 : _children.Count;
            }
        }
        public IEnumerable<WordTreeNode> Children {
            get {
                return _children;
            }
        }
        public int Depth {
            get {
                // Root is 0 and a first word is 1; each call walks all ancestors.
                return IsRoot ? 0 : 1 + _parent.Depth;
            }
        }
        //木の末端かどうか
        public bool IsTail {
            get {
                return _children == null || _children.Count == 0;
            }
        }
        //末端の数をカウントする
        public int TotalChildCount {
            // Counts leaves beneath this node, a leaf counting itself as 1; a terminator that
            // still has children adds only its descendants' leaves.
            get {
                int child_count = 0;
                if (IsTail) {
                    return 1;
                }
                else {
                    foreach (WordTreeNode n in _children) {
                        child_count += n.TotalChildCount;
                    }
                    return child_count;
                }
            }
        }

        //配列化
        public string[] ToWordArray() {
            // The array length is Depth, so the root's word is left out; slots fill from the end,
            // e.g. the start node under sudo, service, tomcat7 gives [sudo, service, tomcat7,
            // start].
            string[] result = new string[this.Depth];
            WordTreeNode elem = this;
            for (int i = result.Length - 1; i >= 0; i--) {
                result[i] = elem.Word;
                elem = elem.Parent;
            }
            return result;
        }

        public List<string> ChildWords() {
            List<string> result = new List<string>();
            if (_children != null)
                foreach (var c in _children)
                    result.Add(c._word);
            return result;
        }

        //最新のタイムスタンプを再帰的に更新する
        public virtual void MarkLatestTimeStamp() {
            // Reset first, then take the newest value among the children, so a plain node ends
            // with its newest descendant terminator time, or MinValue when none lies below.
            _latestTimeStamp = DateTime.MinValue;
            if (_children != null) {
                foreach (WordTreeNode n in _children) {
                    n.MarkLatestTimeStamp();
                    if (n._latestTimeStamp > _latestTimeStamp) //DateTime.MinValueはCompareToできないので >で比較する
                        _latestTimeStamp = n._latestTimeStamp;
                }
            }
        }
        //最新のタイムスタンプ順でソートする
        public void SortByLatestTimeStamp() {
            // Recomputes each child's latest time and reorders only this level, newest first;
            // Array.Sort is not stable, so children with equal times may swap.
            if (_children != null) {
                foreach (WordTreeNode n in _children) {
                    n.MarkLatestTimeStamp();
                }
                //ソートして再構築
                WordTreeNode[] copy = this._children.ToArray();
                Array.Sort(copy, delegate(WordTreeNode n1, WordTreeNode n2) {
                    return n2._latestTimeStamp.CompareTo(n1._latestTimeStamp);
                });
                // The sorted order is written back into the same LinkedList, so anything already
                // holding Children sees the new order.
                _children.Clear();
                foreach (WordTreeNode n in copy)
                    _children.AddLast(n);
            }
        }

        //文字列にフォーマットする
        public string Format() {
            StringBuilder bld = new StringBuilder();
            this.Format(bld, ' ');
            return bld.ToString();

        }

        /// <summary>
        /// Ancestors are written first by recursion and the root's empty word is written too, so
        /// the -a node under ls with a space delimiter gives " ls -a" with a leading space.
        /// </summary>
        public void Format(StringBuilder bld, char delimiter) {
            if (_parent != null) { //not root
                _parent.Format(bld, delimiter);
                bld.Append(delimiter);
            }
            bld.Append(_word);
        }


        /// <summary>
        /// Walks elements from index, creating any missing plain nodes, and returns the node for
        /// the last element as a terminator; no timestamp is added here. Example: adding [ls] after
        /// [ls, -a] turns the existing ls node into a terminator that keeps -a as a child. elements
        /// must hold an entry at index.
        /// </summary>
        public WordTreeNode FindOrUpdate(string[] elements, int index) {
            string elem = elements[index];
            WordTreeNode child = FindChild(elem);
            if (index == elements.Length - 1) {
                if (child == null) {
                    child = new WordTreeTerminator(elem, this); //終端はTerminatorノード
                }
                else if (!(child is WordTreeTerminator)) {
                    // ReplaceByTerminator returns a new object that takes the old node's place;
                    // the old instance is no longer in the tree.
                    child = child.ReplaceByTerminator(); //より長いコマンドの途中だったノードも終端にする
                }
                return child;
            }
            else {
                if (child == null) {
                    child = new WordTreeNode(elem, this);
                }
                return child.FindOrUpdate(elements, index + 1);
            }
        }

        //見つからなかったときはnull
        public WordTreeNode Find(string[] elements, int index) {
            // Returns the node for the full path, which need not be a terminator, or null at the
            // first word that has no matching child.
            string elem = elements[index];
            WordTreeNode child = FindChild(elem);
            if (child == null) {
                return null;
            }
            else if (elements.Length - 1 == index) {
                return child;
            }
            else {
                return child.Find(elements, index + 1);
            }
        }

        //ノードのサーチ
        public List<WordTreeNode> ListHead(string head) {
            // Looks only at direct children and leaves out an exact match, so head "l" lists "ls"
            // but head "ls" does not; StartsWith here uses the current culture's comparison.
            List<WordTreeNode> result = new List<WordTreeNode>();
            if (_children != null) {
                foreach (WordTreeNode n in _children) {
                    if (n.Word.StartsWith(head) && n.Word != head) {
                        result.Add(n);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Linear scan with ordinal string equality; if a word appears twice, the first child in
        /// list order wins.
        /// </summary>
        public WordTreeNode FindChild(string word) {
            if (_children == null) {
                return null;
            }
            foreach (WordTreeNode n in _children) {
                if (n.Word == word) {
                    return n;
                }
            }
            return null;
        }

        public void AppendChild(WordTreeNode n) {
            if (_children == null) {
                _children = new LinkedList<WordTreeNode>();
            }
            _children.AddLast(n);

        }

        //子供を引き継いだTerminatorノードに同じ位置で置き換える
        private WordTreeTerminator ReplaceByTerminator() {
            // Built with a null parent so the base constructor does not append it; it then takes
            // over the old node's parent, its slot in the parent's list, its child list and its
            // children's parent links. The node replaced must not be the root, since _parent is
            // dereferenced.
            WordTreeTerminator t = new WordTreeTerminator(_word, null);
            t._parent = _parent;
            // LinkedList.Find uses the default equality, which is reference identity because these
            // classes do not override Equals.
            _parent._children.Find(this).Value = t;
            t._children = _children;
            if (_children != null) {
                foreach (WordTreeNode n in _children) {
                    n._parent = t;
                }
            }
            return t;
        }

        /// <summary>
        /// Compares words and child lists recursively, in order; node type and timestamps are not
        /// compared.
        /// </summary>
        public bool EqualsContents(WordTreeNode n) {
            if (_word != n._word) {
                return false;
            }
            if (this.ChildCount != n.ChildCount) {
                return false;
            }
            if (this.ChildCount == 0) {
                return true;
            }
            LinkedList<WordTreeNode>.Enumerator enum1 = _children.GetEnumerator();
            LinkedList<WordTreeNode>.Enumerator enum2 = n._children.GetEnumerator();
            while (enum1.MoveNext()) {
                enum2.MoveNext();
                if (!enum1.Current.EqualsContents(enum2.Current)) {
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Writes the word, an open marker, each child subtree and a close marker; Compact uses [
        /// and ], the other mode tab and newline. Example in Compact: root with ls whose child is
        /// -a gives "[ls[-a[]]]".
        /// </summary>
        public void Serialize(TextWriter writer, SerializeMode mode) {
            writer.Write(_word);
            this.SerializeContent(writer, mode);
        }
        protected virtual void SerializeContent(TextWriter writer, SerializeMode mode) {
            writer.Write(mode == SerializeMode.Compact ? '[' : '\t');
            if (_children != null) {
                foreach (WordTreeNode t in _children) {
                    t.Serialize(writer, mode);
                }
            }
            writer.Write(mode == SerializeMode.Compact ? ']' : '\n');
        }


        public static WordTreeNode Deserialize(TextReader reader, SerializeMode mode) {
            StringBuilder bld = new StringBuilder();
            return Deserialize(reader, mode, bld, null);
        }
        /// <summary>
        /// Reads a word, then child subtrees until the close marker or end of input, and consumes
        /// that marker. If an open marker follows at once it is a timestamp block: the node is
        /// swapped for a terminator and each comma-separated tick count becomes one MarkTime entry.
        /// bld is shared scratch space across all levels of recursion.
        /// </summary>
        private static WordTreeNode Deserialize(TextReader reader, SerializeMode mode, StringBuilder bld, WordTreeNode parent) {
            WordTreeNode result = new WordTreeNode(ReadWord(reader, mode, bld), parent);

            int c = reader.Peek();
            while (c != (mode == SerializeMode.Compact ? ']' : '\n') && c != -1) {
                Deserialize(reader, mode, bld, result); //コンストラクタで親に追加される

                c = reader.Peek();
            }
            reader.Read(); //']', '\n'を食う

            //Terminatorノードはタイムスタンプのブロックが続く
            if (reader.Peek() == (mode == SerializeMode.Compact ? '[' : '\t')) {
                reader.Read();
                WordTreeTerminator t = result.ReplaceByTerminator();
                // The shared buffer still holds the last word read, so it is cleared before
                // collecting the tick list.
                bld.Remove(0, bld.Length);
                for (c = reader.Read(); c != (mode == SerializeMode.Compact ? ']' : '\n') && c != -1; c = reader.Read()) {
                    bld.Append((char)c);
                }
                // The trailing comma leaves an empty last piece, which RemoveEmptyEntries drops:
                // "5,7," gives 5 and 7.
                foreach (string ticks in bld.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries)) {
                    t.MarkTime(new DateTime(long.Parse(ticks)));
                }
                result = t;
            }

            return result;
        }
        /// <summary>
        /// Collects characters up to the open marker or end of input and then consumes that marker.
        /// </summary>
        private static string ReadWord(TextReader reader, SerializeMode mode, StringBuilder bld) {
            bld.Remove(0, bld.Length);
            int c = reader.Peek();
            while (c != (mode == SerializeMode.Compact ? '[' : '\t') && c != -1) {
                bld.Append((char)c);
                reader.Read();
                c = reader.Peek();
            }
            reader.Read(); //'[', '\t'を食う
            return bld.ToString();
        }


        //ツリー編集演算
        public struct SimilarityWork {
            /// <summary>
            /// A window on one path: the length words that end at node, counted upward. HeadNode is
            /// the window's first word; CutTail drops the last word by stepping to the parent,
            /// CutHead drops the first word by shrinking length.
            /// </summary>
            public WordTreeNode node;
            public int length;
            public SimilarityWork(WordTreeNode n) {
                node = n;
                length = n.Depth;
            }
            public SimilarityWork(WordTreeNode n, int len) {
                node = n;
                length = len;
            }
            public WordTreeNode HeadNode {
                get {
                    WordTreeNode result = node;
                    for (int i = 0; i < length - 1; i++) {
                        result = result.Parent;
                    }
                    return result;
                }
            }
            public SimilarityWork CutTail() {
                return new SimilarityWork(this.node._parent, length - 1);
            }
            public SimilarityWork CutHead() {
                return new SimilarityWork(this.node, length - 1);
            }
        }

        /// <summary>
        /// Edit distance in words between two paths, trimming matching first or last words before
        /// branching. Example: ls -a against ls /var drops the shared ls, then -a against /var
        /// differs, giving 1.
        /// </summary>
        public static int CalcSimilarity(WordTreeNode n1, WordTreeNode n2) {
            return CalcSimilarity(new SimilarityWork(n1), new SimilarityWork(n2));
        }
        private static int CalcSimilarity(SimilarityWork n1, SimilarityWork n2) {
            if (n1.length == 0 || n2.length == 0) {
                return Math.Max(n1.length, n2.length);
            }
            else if (n1.length == 1 && n2.length == 1) {
                return n1.node.Word == n2.node.Word ? 0 : 1;
            }
            else {
                string a1 = n1.HeadNode.Word;
                string a2 = n2.HeadNode.Word;
                if (a1 == a2) {
                    return CalcSimilarity(n1.CutHead(), n2.CutHead());
                }
                else {
                    string o1 = n1.node.Word;
                    string o2 = n2.node.Word;
                    if (o1 == o2) {
                        return CalcSimilarity(n1.CutTail(), n2.CutTail());
                    }
                    else {
                        int s1 = CalcSimilarity(n1, n2.CutHead());
                        int s2 = CalcSimilarity(n1.CutHead(), n2);
                        int s3 = CalcSimilarity(n1.CutHead(), n2.CutHead());
                        // Neither end matches: take the cheapest of dropping n2's first word,
                        // dropping n1's first word, or dropping both as a substitution, plus 1 for
                        // that step.
                        return Math.Min(Math.Min(s1, s2), s3) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Both nodes must be below the root, since HeadNode of the root is null. Different first
        /// words give the fixed value 100; otherwise the edit distance.
        /// </summary>
        public static int CalcShellCommandSimilarity(WordTreeNode n1, WordTreeNode n2) {
            if (n1.HeadNode.Word != n2.HeadNode.Word)
                return 100;

            return CalcSimilarity(n1, n2);
        }

        //テスト
        public static WordTreeNode CreateTestData() {
            // Builds a small fixed tree of plain nodes only, so it has no terminators or
            // timestamps.
            WordTreeNode root = new WordTreeNode(String.Empty, null);
            WordTreeNode ls = new WordTreeNode("ls", root);
            WordTreeNode var = new WordTreeNode("/var", ls);
            WordTreeNode option1 = new WordTreeNode("-a", ls);
            WordTreeNode sudo = new WordTreeNode("sudo", root);
            WordTreeNode service = new WordTreeNode("service", sudo);
            WordTreeNode tomcat = new WordTreeNode("tomcat7", service);
            WordTreeNode restart = new WordTreeNode("start", tomcat);

            return root;
        }

    }

    public class WordTreeTerminator : WordTreeNode {
        /// <summary>
        /// Kept in call order; LastTime is the newest time only if MarkTime is called in ascending
        /// time order.
        /// </summary>
        private List<DateTime> _timestamps;

        public WordTreeTerminator(String word, WordTreeNode parent) : base(word, parent) {
            _timestamps = new List<DateTime>(5);
        }
        public void MarkTime(DateTime tm) {
            _timestamps.Add(tm);
        }
        public DateTime LastTime {
            get {
                // Throws when no time has been marked yet; MarkLatestTimeStamp checks Count before
                // using it.
                return _timestamps[_timestamps.Count - 1];
            }
        }
        public IEnumerable<DateTime> TimeList {
            get {
                return _timestamps;
            }
        }

        protected override void SerializeContent(TextWriter writer, SerializeMode mode) {
            base.SerializeContent(writer, mode);
            writer.Write(mode == SerializeMode.Compact ? '[' : '\t');
            if (_timestamps != null) {
                foreach (DateTime tm in _timestamps) {
                    writer.Write(tm.Ticks);
                    writer.Write(','); //区切り
                }
            }
            writer.Write(mode == SerializeMode.Compact ? ']' : '\n');
        }


        //コマンドライン補完の候補として有効かどうか
        public bool Match(string[] elements) {
            // Collects the path from this node up to the root, then compares from the first word:
            // every element but the last must equal its path word and the last needs only be a
            // prefix. Example: the path git commit matches [git, co] but not [gi, commit]; more
            // elements than path words fail, and an empty array matches.
            List<WordTreeNode> l = new List<WordTreeNode>();
            WordTreeNode p = this;
            while (!p.IsRoot) {
                l.Add(p);
                p = p.Parent;
            }
            if (elements.Length > l.Count) { //木の深さを超えた
                return false;
            }
            for (int i = 0; i < elements.Length; i++) {
                p = l[l.Count - 1 - i];
                string pword = p.Word;

                bool b = i == elements.Length - 1 ? pword.StartsWith(elements[i]) : pword == elements[i];
                if (!b) {
                    return false;
                }
            }
            return true;
        }

        public override void MarkLatestTimeStamp() {
            base.MarkLatestTimeStamp(); //子供のタイムスタンプも見る
            // A terminator that has children takes the later of its descendants' newest time and
            // its own last time.
            if (_timestamps.Count > 0 && this.LastTime > _latestTimeStamp)
                _latestTimeStamp = this.LastTime;
        }
    }

    public class WordTree {
        private WordTreeNode _root;
        /// <summary>
        /// One entry per recorded run, newest first, filled only by ConstructTimeTagArray;
        /// FindOrUpdate and MarkTime do not touch it, so it must be rebuilt after changes.
        /// </summary>
        private List<TimeTag> _timeTagArray;

        public WordTree() {
            _root = new WordTreeNode(String.Empty, null);
            _timeTagArray = new List<TimeTag>();
        }

        public WordTreeNode Root {
            get {
                return _root;
            }
        }
        public int TimeTagCount {
            get {
                return _timeTagArray.Count;
            }
        }

        /// <summary>
        /// index 0 is the most recent run.
        /// </summary>
        public WordTreeTerminator GetCommandOfTimeOrder(int index) {
            return _timeTagArray[index].element;
        }

        /// <summary>
        /// Null or empty input returns null without touching the tree; otherwise returns the
        /// terminator for the whole command.
        /// </summary>
        public WordTreeNode FindOrUpdate(String[] elements) {
            if (elements == null || elements.Length == 0)
                return null;
            return _root.FindOrUpdate(elements, 0);
        }
        public WordTreeNode Find(String[] elements) {
            // elements must hold at least one word, since the search starts at elements[0].
            return _root.Find(elements, 0);
        }


        public void ConstructTimeTagArray() {
            if (_root == null) {
                return;
            }
            _timeTagArray.Clear();
            ConstructTimeTagArray(_root);
            // Sorted by time descending; List.Sort is not stable, so entries with equal times may
            // reorder.
            _timeTagArray.Sort(delegate(TimeTag t1, TimeTag t2) {
                return t2.time.CompareTo(t1.time);
            });
        }

        private void ConstructTimeTagArray(WordTreeNode node) {
            if (node is WordTreeTerminator) { //子供のあるTerminatorノードもタイムスタンプを持つ
                WordTreeTerminator tag = node as WordTreeTerminator;
                if (tag != null) {
                    foreach (DateTime t in tag.TimeList) {
                        _timeTagArray.Add(new TimeTag(t, tag));
                    }
                }
            }
            if (node.ChildCount > 0) {
                foreach (WordTreeNode n in node.Children) {
                    ConstructTimeTagArray(n);
                }
            }
        }

        public int SearchByTime(DateTime tm) {
            return SearchByTime(0, _timeTagArray.Count, tm);
        }
        /// <summary>
        /// Binary search over [begin, end) of the newest-first list: an exact hit returns its
        /// index, otherwise the range narrows to one slot whose start is returned. Example with
        /// times 9, 7, 5, 3 and tm 6: mid 2 holds 5, older, so search [0,2); mid 1 holds 7, newer,
        /// so [1,2) returns 1, the oldest entry newer than 6. An empty list returns 0.
        /// </summary>
        private int SearchByTime(int begin, int end, DateTime tm) {
            if (end - begin <= 1) return begin; //不一致検索

            int i = (begin + end) / 2;
            int r = _timeTagArray[i].time.CompareTo(tm);
            if (r == 0) return i;
            else if (r > 0) { //新しい順なので、より古いものは後半にある
                return SearchByTime(i, end, tm);
            }
            else {
                return SearchByTime(begin, i, tm);
            }
        }





        public void Serialize(TextWriter writer, SerializeMode mode) {
            _root.Serialize(writer, mode);
        }

        /// <summary>
        /// The time list is rebuilt from the restored tree, so GetCommandOfTimeOrder works right
        /// after loading.
        /// </summary>
        public static WordTree Deserialize(TextReader reader, SerializeMode mode) {
            WordTree result = new WordTree();
            result._root = WordTreeNode.Deserialize(reader, mode);
            result.ConstructTimeTagArray();
            return result;
        }


        private class TimeTag {
            public DateTime time;
            public WordTreeTerminator element;
            public TimeTag(DateTime tm, WordTreeTerminator e) {
                time = tm;
                element = e;
            }
        }


        /// <summary>
        /// Splits the typed words into the finished prefix and the word being typed. If the typed
        /// word matches a node exactly, candidates are its children with a leading space, as a new
        /// word, plus chains down to terminators; otherwise they are children of the prefix that
        /// extend the typed word, with inputLen set to its length. An empty input gives no
        /// candidates.
        /// </summary>
        public List<AssistCandidate> SelectWordTreeList(int terminal_width, string[] current_cmd) {
            List<AssistCandidate> list;
            if (current_cmd.Length == 0) {
                list = new List<AssistCandidate>(0);
            }
            else {
                string current_word = current_cmd[current_cmd.Length - 1];
                string[] previous_word = new string[current_cmd.Length - 1];
                Array.Copy(current_cmd, previous_word, previous_word.Length);

                // With only one word typed, the prefix is empty and the search starts from the
                // root.
                WordTreeNode found = previous_word.Length == 0 ? this._root : this.Find(previous_word);
                WordTreeNode exact_found = found == null ? null : found.FindChild(current_word);

                if (found != null) {
                    // Sorting reorders the stored tree itself, so the new order persists for later
                    // calls and for serialisation.
                    found.SortByLatestTimeStamp(); //最初でマークすれば良さげ
                }
                if (exact_found != null) {
                    exact_found.SortByLatestTimeStamp(); //最初でマークすれば良さげ
                }

                if (exact_found != null) {
                    list = ExtractStringAndAppendTerminator(exact_found.Children, " ", 0);
                }
                else if (found != null) {
                    list = ExtractStringAndAppendTerminator(found.ListHead(current_word), string.Empty, current_word.Length);
                }
                else {
                    list = new List<AssistCandidate>(0);
                }
            }

            // Fits candidates into terminal_width - 1 columns at text length plus 3 each, cutting
            // at the first that does not fit. Example width 20: rest 19; "ls" fits, leaving 14;
            // "sudo" fits, leaving 7; "service" needs 10, so it and every later entry are removed.
            int rest_width = terminal_width - 1;
            for (int i = 0; i < list.Count; i++) {
                if (rest_width <= 3 + list[i].text.Length) {
                    list.RemoveRange(i, list.Count - i);
                    break;
                }
                else {
                    rest_width -= list[i].text.Length;
                    rest_width -= 3;
                }
            }
            return list;
        }

        /// <summary>
        /// First lists every node's own word with the text prefix, then, for each plain node,
        /// descends to the first terminators below and lists their full multi-word text.
        /// </summary>
        private List<AssistCandidate> ExtractStringAndAppendTerminator(IEnumerable<WordTreeNode> coll, string text, int inputLen) {
            List<AssistCandidate> result = new List<AssistCandidate>();
            if (coll != null) {
                foreach (WordTreeNode n in coll) {
                    result.Add(new AssistCandidate(text + n.Word, inputLen));
                }
                //再帰的にWordTreeTerminatorを探す
                foreach (WordTreeNode n in coll) {
                    if (n is WordTreeTerminator)
                        continue;
                    CollectWordTreeTerminator(n, text, result, inputLen);
                }
            }
            return result;
        }

        private void CollectWordTreeTerminator(WordTreeNode tn, string text, List<AssistCandidate> result, int inputLen) {
            // A lone space prefix is kept as is so words are not double-spaced; other non-empty
            // text gets a separating space. Example: " " then service then tomcat7 gives " service
            // tomcat7"; an empty prefix gives "service tomcat7".
            if (text.Length > 0 && text != " ")
                text = text + " ";
            text = text + tn.Word;

            // Descent stops at the first terminator on each branch, so longer commands beneath it
            // are not listed.
            if (tn is WordTreeTerminator) { //found
                result.Add(new AssistCandidate(text, inputLen));
            }
            else if (tn.ChildCount > 0) { //再帰検索
                foreach (WordTreeNode child in tn.Children) {
                    CollectWordTreeTerminator(child, text, result, inputLen);
                }
            }
        }

    }

    /// <summary>
    /// One completion entry: the text to show and inputLen, the number of characters of it already
    /// typed.
    /// </summary>
    public class AssistCandidate {
        public string text;
        public int inputLen;
        public AssistCandidate(string t, int i) {
            this.text = t;
            this.inputLen = i;
        }
    }
}
