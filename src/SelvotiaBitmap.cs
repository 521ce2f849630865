namespace Selvotia {
    /// <summary>
    /// バックエンド非依存なビットマップ
    /// </summary>
    public abstract class SelvotiaBitmap {

        /// <summary>
        /// ビットマップの幅
        /// </summary>
        public abstract int Width { get; }

        /// <summary>
        /// ビットマップの高さ
        /// </summary>
        public abstract int Height { get; }


        /// <summary>
        /// このビットマップをOpenGLに送り、そのテクチャIDを得る
        /// </summary>
        /// <returns>テクスチャID</returns>
        public abstract int ToGLTexture();

    }
}
