/*
 * Holds a caret's integer cell coordinates and a separate pair of float drawing coordinates; the
 * two pairs are set independently, and nothing here keeps them in step.
 */
namespace Selvotia.TerminalEmulator {
    /// <summary>
    /// カーソルの位置を保持するオブジェクトです
    /// </summary>
    public class CaretPos {
        /// <summary>
        /// Column and row of the caret's cell; the setters accept any value, including negatives,
        /// without clamping.
        /// </summary>
        private int _x;
        private int _y;
        /// <summary>
        /// Drawing position kept as float, apart from the cell pair; no conversion between the two
        /// happens here.
        /// </summary>
        private float _renderingX;
        private float _renderingY;

        /// <summary>
        /// デフォルトのコンストラクタです。
        /// </summary>
        public CaretPos() {
        }

        public int X {
            get {
                return this._x;
            }
            set {
                this._x = value;
            }
        }

        public int Y {
            get {
                return this._y;
            }
            set {
                this._y = value;
            }
        }

        public float RenderingX {
            get {
                return this._renderingX;
            }
            set {
                this._renderingX = value;
            }
        }

        public float RenderingY {
            get {
                return this._renderingY;
            }
            set {
                this._renderingY = value;
            }
        }

        /// <summary>
        /// Leaves all four coordinates unchanged, because it only calls DisposePen, whose body is
        /// empty.
        /// </summary>
        public void Reset() {
            DisposePen();
        }

        /// <summary>
        /// Like Reset, this only calls the empty DisposePen.
        /// </summary>
        internal void Dispose() {
            DisposePen();
        }

        private void DisposePen() {
        }
    }
}
