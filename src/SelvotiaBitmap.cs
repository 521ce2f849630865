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

        /// <summary>
        /// BGRA pixels, Width*Height*4 bytes; null for a bitmap that keeps none
        /// </summary>
        public virtual byte[] PixelBuf { get { return null; } }

    }
}
