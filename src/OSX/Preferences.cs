/*
 * Holds the main macOS preferences, loads them from a JSON object and writes them back, and delays
 * saves so that bursts of changes end in one file write. Load resets to first-launch defaults when
 * the window layout is missing or anything throws. SystemPreference gathers machine-level values
 * when it is built, including a DNS reachability check. The three caret profiles draw the text
 * cursor through GL: a rectangle, an underline and a texture animation taken from a bundled PNG
 * strip, all timed from the elapsed time passed in.
 */
using Selvotia.Application;
using System.Collections.Generic;
using Selvotia.Core;
using System.IO;
using Travis.IO;
using Selvotia.TerminalEmulator;
using AppKit;
using System;
using System.Globalization;
using System.Text;
using System.Net;
using CoreGraphics;

namespace Selvotia.OSX
{
    /// <summary>
    /// メインプレファレンス
    /// </summary>
    public class Preferences : PreferenceBase
    {
        /// <summary>
        /// Static, so the open-failure warning shows at most once per process, shared by every
        /// instance.
        /// </summary>
        private static bool _prefFileOpenErrorDisplayed = false;

        private WindowLayout _windowLayout;
        /// <summary>
        /// Created in the constructor, and its constructor runs DNS lookups, so building
        /// Preferences waits on name resolution.
        /// </summary>
        public SystemPreference Fixed;

        private DelayedEventTask _savePreferenceTask;

        public Preferences()
        {
            _windowLayout = new WindowLayout();
            _savePreferenceTask = new DelayedEventTask();


            Fixed = new SystemPreference();
        }



        public WindowLayout WindowLayout { get { return _windowLayout; } }

        public override string StorageID
        {
            get
            {
                return Fixed.volumeID;
            }
        }
        public override string UserInfoFilePath
        {
            get
            {
                return SelvotiaRoot.UserInfoFilePath;
            }
        }
        public override string PreferenceFileDir
        {
            get
            {
                return SelvotiaRoot.PreferenceFileDir;
            }
        }
        public override string PreferenceFilePath
        {
            get
            {
                return SelvotiaRoot.PreferenceFilePath;
            }
        }


        /// <summary>
        /// Steps run in this order: window layout, base settings, private keys, runtime copies,
        /// launch count. Returns false after a reset, true on success.
        /// </summary>
        public override bool Load(JSONObject jo)
        {
            try
            {
                JSONArray jawl = jo.optJSONArray("windowLayout");
                // An absent or empty windowLayout array counts as a first launch.
                if (jawl == null || jawl.length() == 0)
                {
                    ResetForFirstLaunch();
                    return false;
                }

                _windowLayout.Load(jawl);
                base.Load(jo);

                //PrivateKey
                JSONArray japk = jo.optJSONArray("privatekeys");
                // The privatekeys key is optional; when it is absent, the collection is left as it
                // was.
                if (japk != null)
                    GEnv.PrivateKeyCollection.Fill(japk);

                //いろんなところから参照されるほどよく使うこのみの設定はパフォーマンス改善の意味もあって静的変数に
                //わざわざ全体を置いているのは設定画面でのキャンセルを実現するため
                CopyToRuntimeOpts();

                //ダイアログになんらかの値を使っているなら、Cancel時の動作を丁寧に実装すること
                launchCount = jo.optInt("launchCount", 0);
                // The stored count is read and then raised for this run, so a file holding 4 gives
                // 5.
                launchCount++;

                return true;
            }
            catch (Exception) {
                // Any exception, even one thrown after some sections have loaded, ends in
                // first-launch defaults.
                ResetForFirstLaunch();
                return false;
            }
        }

        /// <summary>
        /// Sizes a single window to the main screen frame, then applies the base defaults, then
        /// refreshes the runtime copies so they match.
        /// </summary>
        public override void ResetForFirstLaunch()
        {
                CGSize screenSize = NSScreen.MainScreen.Frame.Size;
                _windowLayout.ResetForSingleWindow((double)screenSize.Width, (double)screenSize.Height);

            base.ResetForFirstLaunch();
            CopyToRuntimeOpts();
        }


        public void CopyToRuntimeOpts()
        {
            Effects.CopyToRuntimeOpts();
            Terminal.CopyToRuntimeOpts();
            SSH.CopyToRuntimeOpts();
            Network.CopyToRuntimeOpts();
        }

        //名称変更不許可 selvotia.pref内で使われる
        public override void WriteTo(JSONWriter jw)
        {
            // The base keys are written first, then windowLayout and privatekeys, all in one
            // object; Load needs windowLayout to be present or it resets.
            jw.beginObject();
            jw.ln();
            base.WriteTo(jw);

            jw.key("windowLayout");
            _windowLayout.WriteTo(jw);
            jw.ln();

            //Private Key
            jw.key("privatekeys");
            GEnv.PrivateKeyCollection.WriteToJSONWriter(jw, SelvotiaRuntimeOpts.PRIVATE_KEY_RETAIN_COUNT);

            jw.endObject();
        }

        public override void ReserveSavePreference()
        {
            ReserveSavePreference(SelvotiaRoot.PreferenceFilePath);
        }
        public void ReserveSavePreference(string path)
        {
            // Each call cancels any pending save and reserves a new one after
            // GConst.SAVE_PREFERENCE_DELAY_TIME; the closure keeps the path given to this call.
            _savePreferenceTask.CancelPreviousAndReserve(GConst.SAVE_PREFERENCE_DELAY_TIME, delegate()
                {
                    try
                    {
                        SavePreference(path);
                    }
                    catch (IOException ) {
                        // Reached when an IOException is thrown while writing; an open failure is
                        // handled inside SavePreference.
                        GEnv.Platform.MessageBox.ShowWarningMessageBox(string.Format("{0}", path));
                    }
                    catch (Exception ex) {
                        RuntimeUtil.ReportException(ex);
                    }
                }
            );
        }

        public void SavePreference(string path)
        {
            StreamWriter sw;
            try
            {
                // Passing false for append replaces the whole file, encoded as UTF-8.
                sw = new StreamWriter(path, false, Encoding.UTF8);
            }
            catch (IOException )
            {
                if (!_prefFileOpenErrorDisplayed)
                {
                    _prefFileOpenErrorDisplayed = true;
                    GEnv.Platform.MessageBox.ShowWarningMessageBox(string.Format("Failed to write preference file {0}. Check file permission and disk capacity.", path));
                }
                // Returns without writing; later failures give no further warning.
                return;
            }

            try
            {
                JSONWriter jw = new JSONWriter(sw);
                WriteTo(jw);
            }
            finally
            {
                // Closes the writer even when WriteTo throws; the exception still passes on to the
                // caller.
                sw.Close();
            }
        }

        public void FlushSavePreferenceEvent(bool flush_reservede_tasks)
        {
            _savePreferenceTask.ShutDown(flush_reservede_tasks);
        }

        protected override
        System.Collections.Generic.Dictionary<int, int> GetWindowMap()
        {
            // The base class gets the window-number map that ResetWindowNumbers returns.
            return _windowLayout.ResetWindowNumbers();
        }


    }


    /// <summary>
    /// Values for this machine and session; Preferences.WriteTo does not write them out.
    /// </summary>
    public class SystemPreference
    {
        public double dpiXRatio;    //現在のモニタの設定における実際の解像度/標準解像度 倍率設定の時に使われる
        public double dpiYRatio;    //現在のモニタの設定における実際の解像度/標準解像度 倍率設定の時に使われる
        public string volumeID;
        public double windowBorderLR; //左右のウィンドウ枠外幅
        public double windowBorderTB; //上下のウィンドウ枠外幅

        public bool successfulLoadedFromPreferenceFile;
        public bool internetAvailable;
        public bool TouchBarEnabled = false;

        public CultureInfo OSCulture;
        public string OSLang;


        public SystemPreference()
        {
                dpiXRatio = 1.0;
                dpiYRatio = dpiXRatio;

            // Checks the first host, then the second only if the first fails, so internetAvailable
            // is true when either one resolves to an address.
            internetAvailable = DnsCheck("status.server.example"); //Selvotiaサーバが使用可能か？
            if (!internetAvailable)
            { //現状の片方だけダウンの場合に早く問い合わせを成功させるための処理
                internetAvailable = DnsCheck("www.google.com");
            }

            //VolumeIDの初期化
            try
            {
                this.volumeID = "macos";
            }
            catch (Exception)
            {
                this.volumeID = "error"; //エラーは別のエラーで表示されるはずなので、ここでは無視
            }
        }


        public void SetCulture(CultureInfo ci)
        {
            OSCulture = ci;
            // Ordinal, case-sensitive prefix test: "ja-JP" gives "ja", and "fr-FR" or any other
            // name gives "en".
            OSLang = ci.Name.StartsWith("ja", StringComparison.Ordinal) ? "ja" : "en";
        }

        /// <summary>
        /// Returns false on any exception and on a null or empty address array.
        /// </summary>
        private static bool DnsCheck(string h)
        {
            try
            {
                IPAddress[] addr = GEnv.Platform.OS.ResolveDns(h);
                return addr != null && addr.Length >= 1;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

    public class RectCaret : AbstractCaretProfile
    {
        public enum Kind
        {
            Blink = 0,
            SmoothBlink = 1,
            HalfAlpha = 2
        }


        private Kind _kind;

        private double _visibleTime;
        private double _invisibleTime;
        private double _spikeTime;

        public RectCaret(string name)
        : base()
        {
            // "halfAlpha" maps to HalfAlpha, "smoothBlink" to SmoothBlink, and any other name to
            // Blink; ID becomes the enum name, such as "HalfAlpha".
            _kind = name == "halfAlpha" ? Kind.HalfAlpha : (name == "smoothBlink" ? Kind.SmoothBlink : Kind.Blink);
            this.useTexture = false;
            this.ID = _kind.ToString();
            ReloadPreference();
        }


        public override void ReloadPreference()
        {
            // With CaretIntervalSec 1.0 the values are 0.5 visible, 0.5 invisible and 0.2 fade.
            _visibleTime = SelvotiaRuntimeOpts.CaretIntervalSec * 0.5;
            _invisibleTime = SelvotiaRuntimeOpts.CaretIntervalSec * 0.5;
            _spikeTime = SelvotiaRuntimeOpts.CaretIntervalSec * 0.2;
        }

        public override void DrawCaret(SelvotiaGraphics g, RenderProfile rp, CaretPos caret, double elapsed_time, RenderingEffectInfo rei)
        {
                IOpenTK GL = GEnv.Platform.GL;

            double wholetime = _visibleTime + _invisibleTime;
            elapsed_time += _spikeTime; //値をスタートから動かしておく
            // Position within the cycle. With interval 1.0: elapsed 0 becomes 0.2, giving alpha 1;
            // elapsed 0.15 becomes 0.35, giving (0.5-0.35)/0.2 = 0.75; elapsed 0.3 becomes 0.5,
            // hidden.
            double current_cycle_time = elapsed_time - Math.Floor(elapsed_time / wholetime) * wholetime;

            // HalfAlpha is drawn all the time at alpha 0.5 and never blinks.
            bool visible = _kind == Kind.HalfAlpha || current_cycle_time < _visibleTime;

            if (visible)
            {
                float a = 1.0f;
                if (_kind == Kind.SmoothBlink)
                {
                    // Fades in over the first spikeTime of the visible part and out over its last
                    // spikeTime.
                    if (current_cycle_time < _spikeTime)
                        a = (float)(current_cycle_time / _spikeTime);
                    else if (current_cycle_time > _visibleTime - _spikeTime)
                        a = (float)((_visibleTime - current_cycle_time) / _spikeTime);
                    else
                        a = 1.0f;
                }
                else if (_kind == Kind.HalfAlpha)
                    a = 0.5f;
                // Keeps alpha within 0 to 1 whatever the ratios give.
                a = Math.Max(Math.Min(a, 1f), 0f);

                GL.Color4(1.0f, 1.0f, 1.0f, a);
                CharacterRenderingDestination rq = rp.CharPositionToGLRect(g, caret.RenderingX, caret.RenderingY, 1f, 1f, rei);
                // An invalid cell rectangle draws nothing, though the color has already been set.
                if (rq.invalid)
                    return;

                GL.DrawQuads(rq.position);
            }
        }

        public override object ParseParameter(JSONObject jo)
        {
            // These carets take no parameters, so parsing and serializing give null.
            return null;
        }

        public override JSONObject SerializeParameter(object po)
        {
            return null;
        }

    }


    public class UnderlineCaret : AbstractCaretProfile
    {

        public enum Kind
        {
            Blink = 0,
            SmoothBlink = 1,
        }


        private Kind _kind;


        private double _visibleTime;
        private double _invisibleTime;
        private double _spikeTime;

        public UnderlineCaret(string name)
        : base()
        {
            // "smoothBlink" maps to SmoothBlink; any other name maps to Blink.
            _kind = name == "smoothBlink" ? Kind.SmoothBlink : Kind.Blink;
            this.useTexture = false;
            this.ID = _kind.ToString();
            ReloadPreference();
        }


        public override void ReloadPreference()
        {
            _visibleTime = SelvotiaRuntimeOpts.CaretIntervalSec * 0.5;
            _invisibleTime = SelvotiaRuntimeOpts.CaretIntervalSec * 0.5;
            _spikeTime = SelvotiaRuntimeOpts.CaretIntervalSec * 0.2;
        }

        public override void DrawCaret(SelvotiaGraphics g, RenderProfile rp, CaretPos caret, double elapsed_time, RenderingEffectInfo rei)
        {
                IOpenTK GL = GEnv.Platform.GL;


            double wholetime = _visibleTime + _invisibleTime;
            elapsed_time += _spikeTime; //値をスタートから動かしておく
            double current_cycle_time = elapsed_time - Math.Floor(elapsed_time / wholetime) * wholetime;

            // Same timing as RectCaret, but there is no always-visible kind.
            bool visible = current_cycle_time < _visibleTime;

            if (visible)
            {
                float a = 1.0f;
                if (_kind == Kind.SmoothBlink)
                {
                    if (current_cycle_time < _spikeTime)
                        a = (float)(current_cycle_time / _spikeTime);
                    else if (current_cycle_time > _visibleTime - _spikeTime)
                        a = (float)((_visibleTime - current_cycle_time) / _spikeTime);
                    else
                        a = 1.0f;
                }
                a = Math.Max(Math.Min(a, 1f), 0f);

                GL.Color4(1.0f, 1.0f, 1.0f, a);
                CharacterRenderingDestination rq = rp.CharPositionToGLRect(g, caret.RenderingX, caret.RenderingY, 1f, 1f, rei);
                if (rq.invalid)
                    return;
                //上下をちょっと削る
                float clip = ((rq.position[0].Y - rq.position[3].Y)) * 0.05f;
                float y = rq.position[2].Y + clip;
                rq.position[0].Y = y;
                rq.position[1].Y = y;
                GL.DrawQuads(rq.position);
            }
        }

        public override object ParseParameter(JSONObject jo)
        {
            return null;
        }

        public override JSONObject SerializeParameter(object po)
        {
            return null;
        }

    }


    public class BuiltInAnimationCaret : AbstractCaretProfile
    {
        /// <summary>
        /// The four resource names this caret accepts.
        /// </summary>
        public static List<string> NAMES;
        private NSImage _bitmap;

        static BuiltInAnimationCaret()
        {
            NAMES = new List<string>();
            NAMES.Add("lightning");
            NAMES.Add("ice");
            NAMES.Add("ice2");
            NAMES.Add("fire");
        }

        public BuiltInAnimationCaret(string resourceName) {
            // Any name not listed, "fire" among them, loads firecaret1.
            string filename = resourceName == "lightning" ? "lightning1" :
                    (resourceName == "ice" ? "icecaret1" :
                    (resourceName == "ice2" ? "icecaret2" : "firecaret1"));

            this.ID = resourceName;

            _bitmap = new NSImage(Foundation.NSBundle.MainBundle.PathForResource($"Rendering/caret/{filename}", "png"));
            // Uses the first image representation; its pixel width decides the frame count.
            var imgRep = _bitmap.Representations()[0];

            this.useTexture = true;
            this.basicPitch = new Size(32, 64);
            // Frames are 32 pixels wide and integer division drops a partial frame, so a 512-pixel
            // strip gives 16 frames.
            this.frameCount = (int)imgRep.PixelsWide / basicPitch.Width; //コンテンツ自体が正方形であることを期待してよかろう

            if (resourceName != "lightning")
                invisibleFrameCount = frameCount / 3;

            if (resourceName == "fire") {
                _caretXScale = 1.2f;
                _caretYScale = 2.5f;
            }
            else {
                _caretXScale = 1.2f;
                _caretYScale = 1.2f;
            }
        }



        private void CreateTexture()
        {
                int textureId = OpenTKWrapper.CGImageToTexture(_bitmap.CGImage);
                OpenTKWrapper.AdjustTextureAttributes();
                this.textureID = textureId;
        }

        public override void ReloadPreference()
        {
            //なにもすることはない
        }

        public override object ParseParameter(JSONObject jo)
        {
            return null;
        }

        public override JSONObject SerializeParameter(object po)
        {
            return null;
        }


        private float _caretXScale;
        private float _caretYScale;

        public override void DrawCaret(SelvotiaGraphics g, RenderProfile rp, CaretPos caret, double elapsed_time, RenderingEffectInfo rei)
        {
                IOpenTK GL = GEnv.Platform.GL;

            // The texture is built on the first draw, with textureID 0 marking that none exists
            // yet.
            if (this.textureID == 0) //初回レンダリング
                CreateTexture();

            double frame_seconds = 0.03;
            // Each frame lasts 0.03 s. With 16 drawn and 5 hidden frames, a cycle is 21 frames
            // (0.63 s); elapsed 0.3 s draws frame 10, and 0.5 s falls on hidden frame 16.
            int current_frame = (int)Math.Floor(elapsed_time / frame_seconds) % (frameCount + invisibleFrameCount);

            if (current_frame < frameCount) {
                GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
                Size pitch = rp.Pitch;
                float cx = pitch.Width * caret.RenderingX + pitch.Width / 2 + 2.0f, cy = pitch.Height * caret.RenderingY + pitch.Height / 2 + 2.0f;
                // Scales the drawn area around the cell center by _caretXScale and _caretYScale,
                // so fire comes out 2.5 cells tall.
                PointF[] destRect = GLUtil.WindowToGLPointFromCenterAndSize(g.surfaceWidth, g.surfaceHeight, cx, cy, pitch.Width * this._caretXScale, pitch.Height * this._caretYScale); //文字の中心座標から拡大したエリアを計算
                GL.DrawTexture(textureID, SourceUVRectAt(current_frame), destRect);
            }
        }


    }
}
