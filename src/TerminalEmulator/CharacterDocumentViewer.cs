/*
 * Draws one terminal document per frame through an OpenGL wrapper: background first, then every
 * visible character with its colours, bold, underline and selection highlight, and last the caret
 * on top. Each frame reads timestamps from the session and its transient document list and packs
 * them into a RenderingEffectInfo. That object tells the render profile and the per-character code
 * how far the opening, closing and app enter or exit animations have run. Character positions and
 * decorations come from the transient document list, which may shift rows during line-feed
 * animation, so the caret is corrected to follow shifted rows.
 */
using Selvotia.Document;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Selvotia.Protocols;
using Selvotia.Core;






namespace Selvotia.TerminalEmulator {
    /// <summary>
    /// <para>{@link GLDocumentViewer GLDocumentViewer}の文字列描画に特化したもの。ビジュアルメントはまだ分からないけど。</para>
    /// </summary>
    public class CharacterDocumentViewer : ISelvotiaControl, ISelvotiaView, ICommandTarget {
        /// <summary>上下左右の境界スペース</summary>
        public const int BORDER = 2; //上と左の境界は2ピクセルずつ取っている

        /// <summary>
        /// Returned as-is by AsControl; its focus flag chooses between the full caret and the
        /// outline caret.
        /// </summary>
        private IPlatformTerminalControl _container;

        /// <summary>このViewerが扱うコンテンツ</summary>
        private TerminalDocument _document;

        private TextSelection _textSelection; //選択領域

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it when drawing.
        /// </summary>
        private bool _enabledEx;

        /// <summary>キャレットの位置（ターミナル座標）</summary>
        protected CaretPos _caret;

        //RenderProfile
        private RenderProfile _privateRenderProfile;

        /// <summary>
        /// The selection is created with this viewer as its owner, so it exists even before
        /// SetContent supplies a document.
        /// </summary>
        public CharacterDocumentViewer(IPlatformTerminalControl container) {
            _container = container;
            _caret = new CaretPos();
            _textSelection = new TextSelection(this);
        }

        public void Initialize() {
        }

        public TerminalDocument TerminalDocument {
            get {
                return _document;
            }
        }
        ISelvotiaDocument ISelvotiaView.Document {
            get {
                return _document;
            }
        }
        public TextSelection TextSelection {
            get { return _textSelection; }
        }
        public CaretPos Caret {
            get {
                return _caret;
            }
        }

        public bool EnabledEx {
            get { return _enabledEx; }
            set { _enabledEx = value; }
        }

        public virtual void SetContent(TerminalDocument doc) {
            _document = doc;
        }

        public void SetPrivateRenderProfile(RenderProfile prof) {
            _privateRenderProfile = prof;
        }

        /// <summary>
        /// Render and RenderCharacter use the result without a null check, so a profile must be set
        /// before the first frame.
        /// </summary>
        public virtual RenderProfile GetRenderProfile() {
            return _privateRenderProfile;
        }



        //GUIに描画する
        public void Render(SelvotiaGraphics g) {
            // Any exception thrown while drawing is reported through RuntimeUtil and swallowed, so
            // a bad frame never escapes to the caller.
            try {
                TerminalDocument doc = _document;
                if (doc == null)
                    return;
                int top_line_no = doc.TopLineNumber;
                int curr_line_no = doc.CurrentLineNumber;
                // A value of -1 from either line number means there is nothing to draw yet, so the
                // frame is skipped.
                if (top_line_no == -1 || curr_line_no == -1)
                    return;

                TerminalSession session = (TerminalSession)_document.OwnerSession;
                TransientDocumentList doc_list = session.TransientDocumentList;
                TransientDocument tdoc = doc_list.LastDocument;
                if (tdoc == null)
                    return; //まだ何も描くものがない

                RenderProfile rp = GetRenderProfile();


                // Seconds since the newest transient document was stamped; also stored on it in
                // milliseconds, so 0.25 s becomes 250.
                double elapsed = (g.now - tdoc.TimeStamp).TotalSeconds;
                tdoc.ElapsedMilliSeconds = (float)(elapsed * 1000);

                DateTime time_stamp = g.now;

                //接続時のエフェクト. 値が負の場合は、まだ接続されていない場合と終了した接続の2通り
                double conn_stage2 = (time_stamp - session.StatusInfo.connectionOpeningStage2StartTime).TotalSeconds;

                // The font bitmap is loaded before any glyph texture is requested below.
                rp.FontBitmap.Load(); //lazy load

                //エフェクトの適用
                RenderingEffectInfo rinfo = new RenderingEffectInfo(elapsed);
                // The opening effect is always filled first. The closing effect runs only once the
                // end time has passed, and then overrides it.
                rinfo.FillOpenEffect(conn_stage2, rp.OpeningEffectDuration);
                {
                    double conn_end = (time_stamp - session.StatusInfo.connectionEndTime).TotalSeconds;
                    if (conn_end >= 0)
                        rinfo.FillCloseEffect(conn_end, rp.ClosingEffectDuration);
                }
                // The switch time is scaled by 1e-3 to match the seconds used for the two
                // intervals.
                rinfo.FillEnterOrExitAppEffect((time_stamp - doc_list.EnterAppTime).TotalSeconds, (time_stamp - doc_list.ExitAppTime).TotalSeconds, SelvotiaRuntimeOpts.APP_MODE_SWITCH_TIME * 1.0E-3);

                rp.ApplyScreenEffect(rinfo);


                // The background is drawn first so characters and caret are painted over it.
                RenderBackground(g, rp, rinfo);

                // The full animated caret is drawn in preview mode or when the control has focus;
                // otherwise only an outline is drawn.
                bool full_caret = session.IsPreviewMode || _container.Selvotia_IsFocused;

                RenderLines(g, rinfo, tdoc);

                //キャレット
                _caret.X = doc.CaretColumn;
                _caret.Y = curr_line_no - top_line_no; //最新コンテンツから見た位置. TerminalDocumentの表示位置を考慮に入れた。
                if (_caret.Y < doc.TerminalHeight) {
                    //エフェクト中の行の場合はキャレットにもエフェクトが適用されるよう補正を加える
                    TransientDocument.Line line = tdoc.LineAt(_caret.Y);
                    TransientDocument.LineFeedAnimationEffect effect = line.lineFeedEffect;
                    // Only a row that is scrolling needs its caret row recomputed from the
                    // animated position of its characters.
                    if (effect != null && effect.scrollAmount != 0) {
                        CharacterRenderingInfo dmy = new CharacterRenderingInfo();

                        //長さゼロの行が挿入されていると、上の行から補間してキャレットの表示位置を算出する
                        int distance = FindNonZeroLengthLine_Distance(tdoc, _caret.Y);
                        // -1 means no non-empty row was found at or above the caret. The caret
                        // then stays on its grid row.
                        if (distance == -1) {
                            _caret.RenderingY = _caret.Y;
                        }
                        else {
                            // Column 0 of the nearest non-empty row gives the animated Y. The
                            // distance back down is then added, e.g. moveY 17.4 plus distance 2
                            // gives 19.4.
                            doc_list.GetCharacterRenderingInfo(tdoc, 0, _caret.Y - distance, rinfo, dmy);
                            _caret.RenderingY = dmy.moveY + distance;
                        }
                    }
                    else
                        _caret.RenderingY = _caret.Y;

                    _caret.RenderingX = _caret.X;
                    if (full_caret)
                        rp.CaretProfile.DrawCaret(g, rp, _caret, (g.now - session.StatusInfo.lastUserInputTime).TotalSeconds, rinfo);
                    else
                        DrawHalfCaret(g, rp, _caret, rinfo);

                    //コンテンツ補完の表示
                    if (tdoc.CommandCandidates != null && !SelvotiaRuntimeOpts.TouchBarAvailable)
                        tdoc.CommandCandidates.Render(g, 0, _caret, rp);
                }
            }
            catch (Exception e) {
                RuntimeUtil.ReportException(e);
            }
        }

        //長さゼロでない行までの距離を求める
        private int FindNonZeroLengthLine_Distance(TransientDocument d, int y) {
            // Counts how many rows above y must be passed to reach a row with non-zero length. If
            // rows 5 and 4 are empty and row 3 is not, y=5 returns 2. If row 0 is reached while
            // still empty, it returns -1.
            TransientDocument.Line l = d.LineAt(y);
            int a = 0;
            while (l.length == 0) {
                if (y-- == 0)
                    return -1; //まさかのとき

                l = d.LineAt(y);
                a++;
            }
            return a;
        }

        //行の描画。単なる文字列描画のみ
        private void RenderLines(SelvotiaGraphics g, RenderingEffectInfo effect_info, TransientDocument last_doc) {
            // One CharacterRenderingInfo is reused for every cell, so each fill overwrites the
            // previous cell's values.
            CharacterRenderingInfo ri = new CharacterRenderingInfo();

            TerminalSession session = (TerminalSession)_document.OwnerSession;
            //上下30行の猶予を見る
            for (int i = -29; i < _document.TerminalHeight + 30; i++) {
                // Rows from -29 up to TerminalHeight+29 are visited so rows moving in from off
                // screen are drawn. Rows the transient document does not hold come back null and
                // are skipped.
                TransientDocument.Line line = last_doc.LineAt(i);
                if (line == null)
                    continue;
                for (int j = 0; j < _document.TerminalWidth; j++) {
                    session.TransientDocumentList.GetCharacterRenderingInfo(last_doc, j, i, effect_info, ri);
                    // Cells holding character 0 or the right half of a wide character are not
                    // drawn at all.
                    if (ri.character != 0 && ri.character != GLine.WIDECHAR_PAD) {
                        // Selection is tested in document coordinates, TopLineNumber plus the
                        // screen row. The decoration is cloned first so the shared or default
                        // decoration is not changed.
                        if (_textSelection.Contains(_document.TopLineNumber + i, j)) {
                            ri.decoration = ri.decoration == null ? TextDecoration.ClonedDefault() : ri.decoration.Clone();
                            // The highlight grey is a saw value of the elapsed time, scaled by 0.2
                            // and offset by 0.4; a saw value of 0.5 gives grey 0.5.
                            float w = RuntimeUtil.SawEdgedValue(effect_info.elapsedTime, 1f) * 0.2f + 0.4f;
                            ri.decoration.BackColor = new Color(w, w, w, 1f);
                        }
                        RenderCharacter(ri, g, j, i, effect_info);
                    }
                }
            }
        }



        //１つの文字を表示
        private void RenderCharacter(CharacterRenderingInfo ri, SelvotiaGraphics g, int ch_x, int ch_y, RenderingEffectInfo effect_info) {
            IOpenTK GL = GEnv.Platform.GL;
            RenderProfile rp = GetRenderProfile();
            float rx, ry;
            // A non-zero animation offset replaces the grid position outright. Only when both
            // offsets are zero is the cell's column and row used.
            if (ri.moveX != 0 || ri.moveY != 0) {
                rx = ri.moveX; ry = ri.moveY;
            }
            else {
                rx = ch_x; ry = ch_y;
            }
            char c = ri.character;
            CharGroup cg = Unicode.GetCharGroup(c);
            int cols = CharGroupUtil.GetColumnsPerCharacter(cg);
            // The width in columns comes from the character's Unicode group, so wide characters
            // get a wider quad.
            CharacterRenderingDestination dest = rp.CharPositionToGLRect(g, rx, ry, cols, 1f, effect_info);
            if (dest.invalid)
                return;

            // Set when a background quad was drawn; in that case the bold double draw is skipped
            // further down.
            bool drawn_back = false;
            if (ri.decoration != null) {
                if (ri.decoration.BackColorType == ColorType.Custom || ri.decoration.BackColorType == ColorType.DefaultText) {
                    ApplyBackColor(GL, dest, ri);
                    GL.DrawQuads(dest.position);
                    //背景色を描いた場合は太字の重ね描きをしない
                    drawn_back = true;
                }
            }
            // Only characters from '!' to 126, or 129 and above, get a glyph. Space, control
            // codes, 127 and 128 leave at most their background.
            if ((c >= '!' && c < 127) || c >= 129) {
                PointF[] tex = GLUtil.FullTextureRect();
                rp.CharacterTransition.Invoke(dest, ri);
                ApplyTextColor(GL, ri, dest, effect_info);
                PointF[] rect = dest.position;
                PointF[] xrect = rect;

                // When the font does not map the yen sign to backslash, '\' is drawn as the '/'
                // glyph mirrored horizontally.
                if (c == '\\' && !rp.FontBitmap.Key.yenMarkAsBackslash) {
                    c = '/'; //AAで\の位置までは考えない。Windowsでは/と同じだから強いて\で出す意味はない
                    xrect = GLUtil.MirrorX(xrect);
                }

                int t; //テクスチャ
                if (ri.decoration != null && ri.decoration.Bold && !drawn_back) {
                    //１番目に太くする。Meiryo等OpenGLが対応してくれない等、プラットフォーム依存の事情に対応
                    if (rp.FontBitmap.Key.fontType == FontKey.FontType.ASCII) {
                        t = c < 128 ? rp.FontBitmap.TextureAt(c, out tex) : rp.NonAsciiCharacterTextureCache.Get(c, cg, g.now);
                        // The glyph is drawn twice, the second copy shifted left by two pixels in
                        // surface units; for a surface 800 wide that shift is 0.0025.
                        float deltax = 2 * (1.0f / g.surfaceWidth);//少しずらしてもう１つ重ねる
                        GL.DrawTexture(t, tex, GLUtil.MovePointFArray(xrect, -deltax, 0));
                        GL.DrawTexture(t, tex, xrect);
                    }
                    else { //１文字単位でBoldをサポート
                        // Fonts that are not ASCII type use a separate bold texture from the cache
                        // and are drawn only once.
                        t = rp.NonAsciiCharacterTextureCache.GetBoldFont(c, rp.FontBitmap.Key, g.now);
                        GL.DrawTexture(t, tex, xrect);
                    }
                }
                else {
                    t = c < 128 ? rp.FontBitmap.TextureAt(c, out tex) : rp.NonAsciiCharacterTextureCache.Get(c, cg, g.now);
                    GL.DrawTexture(t, tex, xrect);
                }
                // The underline is built from the undisplaced grid quad, not the mirrored one, so
                // it never flips.
                if (ri.decoration != null && ri.decoration.Underline) {
                    PointF[] underline = CharQuadToUnderLineQuad(rect);
                    GL.DrawQuads(underline);
                }
            }
        }

        private void ApplyTextColor(IOpenTK tk, CharacterRenderingInfo ri, CharacterRenderingDestination dest, RenderingEffectInfo rei) {
            Color c = _privateRenderProfile.CalcTextColor(ri.decoration);

            // Alpha multiplies step by step: destination alpha 1, low intensity 0.7, effect alpha
            // 0.5 gives 0.35.
            bool low = ri.decoration != null && ri.decoration.LowIntensity;
            float a = dest.alpha;
            if (low)
                a *= 0.7f;
            a *= rei.alpha;
            tk.Color4(c.r, c.g, c.b, a);
        }
        private void ApplyBackColor(IOpenTK tk, CharacterRenderingDestination dest, CharacterRenderingInfo ri) {
            Color c = _privateRenderProfile.CalcBackColor(ri.decoration);
            // Background alpha is the colour's own alpha times the cell's alpha and the
            // destination alpha.
            tk.Color4(c.r, c.g, c.b, c.a * ri.alpha * dest.alpha);
        }
        private void DrawHalfCaret(SelvotiaGraphics g, RenderProfile rp, CaretPos caret, RenderingEffectInfo rei) {
            IOpenTK tk = GEnv.Platform.GL;

            tk.Color4(1f, 1f, 1f, 1f);
            // A one-column quad at the caret's rendering position is drawn as a white line loop,
            // an unfilled box.
            CharacterRenderingDestination dest = rp.CharPositionToGLRect(g, caret.RenderingX, caret.RenderingY, 1f, 1f, rei);
            if (dest.invalid)
                return;
            tk.DrawLineLoop(dest.position);
        }

        /// <summary>
        /// The background is optional; with none set only characters and caret are drawn.
        /// </summary>
        private void RenderBackground(SelvotiaGraphics g, RenderProfile rp, RenderingEffectInfo rei) {
            if (rp.Background != null)
                rp.Background.Render(g, rei.alpha);
        }


        //文字1文字で使う矩形を下線の座標に変換
        private PointF[] CharQuadToUnderLineQuad(PointF[] t) {
            // The underline height is 5% of the character quad height, measured between corners 1
            // and 2.
            float CharUnderlineAdjust = (t[1].Y - t[2].Y) * 0.05f;
            PointF[] s = new PointF[4];
            // Corners 3 and 2 form one edge of the quad; the same edge shifted by the adjustment
            // forms the other, giving a thin strip.
            s[0] = new PointF(t[3].X, t[3].Y + CharUnderlineAdjust);
            s[1] = new PointF(t[2].X, t[2].Y + CharUnderlineAdjust);
            s[2] = t[2];
            s[3] = t[3];
            return s;
        }



        /// <summary>
        /// Hands back the container passed to the constructor.
        /// </summary>
        public IPlatformTerminalControl AsControl() {
            return _container;
        }
    }

    //エフェクト用の情報を集めたクラス
    public class RenderingEffectInfo {
        /// <summary>
        /// Seconds since the newest transient document was stamped, used to drive the selection
        /// highlight.
        /// </summary>
        public double elapsedTime;

        public double connectionTime; //接続して時間の経過がどのくらいか
        public bool useOpeningEffect; //接続して最初のエフェクトか
        public bool useClosingEffect; //切断時のエフェクトか
        public bool useEnterAppEffect; //メインGUIへのエフェクトか
        public bool useExitAppEffect; //アプリケーションを閉じるエフェクトか

        /// <summary>
        /// Shared by the opening and closing effects; when both are active, the closing value
        /// overwrites the opening one.
        /// </summary>
        public float currentOpenOrCloseProgress; //０～１が○％終了したかの数字
        public float currentEnterOrExitAppProgress; //０～１が○％終了したかの数字

        /// <summary>
        /// Read by the text and background code as a multiplier, but no Fill method here sets it.
        /// </summary>
        public float alpha; //文字に対して１次効果で乗算される透明度

        public RenderingEffectInfo(double e) {
            this.elapsedTime = e;
        }

        public void FillOpenEffect(double connectionTime_, double opening_effect_time) {
            // With a 0.5 s duration, 0.25 s after stage 2 starts gives useOpeningEffect true and
            // progress 0.5. At 0.5 s or later the effect is off and progress stays at 1.
            useOpeningEffect = connectionTime_ < opening_effect_time;


            connectionTime = connectionTime_;
            // A zero duration gives progress 1 and avoids dividing by zero.
            currentOpenOrCloseProgress = opening_effect_time == 0 ? 1 : (float)Math.Min(1.0, connectionTime_ / opening_effect_time);
        }

        /// <summary>
        /// Progress is only updated while the closing effect is active; otherwise the opening value
        /// is kept.
        /// </summary>
        public void FillCloseEffect(double interval_of_close, double closing_effect_time) {
            useClosingEffect = interval_of_close < closing_effect_time;
            if (useClosingEffect) {
                useOpeningEffect = false;
                currentOpenOrCloseProgress = closing_effect_time == 0 ? 1 : (float)Math.Min(1.0, interval_of_close / closing_effect_time);
            }
        }
        /// <summary>
        /// Enter and exit are judged on the same duration. If both are active, exit wins and
        /// overwrites the progress.
        /// </summary>
        public void FillEnterOrExitAppEffect(double interval_of_enter_app, double interval_of_exit_app, double effect_time) {
            useEnterAppEffect = interval_of_enter_app < effect_time;
            if (useEnterAppEffect) {
                currentEnterOrExitAppProgress = effect_time == 0 ? 1 : (float)Math.Min(1.0, interval_of_enter_app / effect_time);
            }
            useExitAppEffect = interval_of_exit_app < effect_time;
            if (useExitAppEffect) {
                useEnterAppEffect = false;
                currentEnterOrExitAppProgress = effect_time == 0 ? 1 : (float)Math.Min(1.0, interval_of_exit_app / effect_time);
            }
        }

        /// <summary>
        /// True while any of the four animations is still inside its duration.
        /// </summary>
        public bool UseAnyEffect {
            get {
                return useOpeningEffect || useClosingEffect || useEnterAppEffect || useExitAppEffect;
            }
        }


    }



}
