/*
 * Defines how terminal text is placed and coloured on an OpenGL surface. RenderProfile holds the
 * colours, an eight-entry escape-sequence palette, the background image, the font bitmap with its
 * cell pitch, the caret and transition choices, and a texture cache for non-ASCII glyphs. It maps
 * a character cell to a four-corner GL quad, applies the opening, closing and app enter/exit
 * effects, and round-trips its settings through JSON. StarWarsRenderProfile instead lays rows on a
 * receding, perspective-narrowed plane that scrolls in as connection time grows. BackgroundImage
 * loads its texture on first render, and RenderingPerformance derives frames per second from
 * recent timestamps.
 */
using System;
using System.Collections.Generic;
using Travis.IO;
using Selvotia.Core;
using System.Text;
using System.IO;
namespace Selvotia.TerminalEmulator {

    /// <summary>
    /// Provides the most important set of parameters for rendering the terminal text.
    /// </summary>
    public class RenderProfile {
        protected RenderProfile.EscapesequenceColorSet _esColorSet;

        protected Color _forecolor, _bgcolor;
        protected BackgroundImage _background;

        /// <summary>
        /// Cell size in pixels, copied from the font bitmap in each constructor.
        /// </summary>
        protected Size _pitch;
        protected AbstractFontBitmap _fontBitmap;
        protected NonAsciiCharacterTextureCache _nonAsciiCharacterTextureCache;

        protected AbstractCaretProfile _caretProfile;

        protected string _transitionName;
        protected CharacterTransitions.F _transitionDelegate;
        protected JSONObject _caretParemeter;
        protected object _internalCaretParameter; //implementation-dependent data
        protected SizeI _initialTerminalSize;

        /// <summary>
        /// Pixel margin added before the first column and row in CharPositionToGLRect.
        /// </summary>
        public const int PaddingX = 2;
        public const int PaddingY = 2;

        #region Effects
        protected double _openingEffectDuration;
        protected double _closingEffectDuration;
        #endregion Effects

        #region constructor
        /// <summary>
        /// Copy constructor. The palette, background settings and caret parameter are duplicated,
        /// while the font bitmap, texture cache and caret profile are shared with the source.
        /// ResetEffectDuration is virtual, so a subclass override already applies here.
        /// </summary>
        public RenderProfile(RenderProfile src) {
            ResetEffectDuration();
            _esColorSet = (EscapesequenceColorSet)src._esColorSet.Clone();
            _forecolor = src._forecolor; //in case of not-immutable, this is a shallow copy
            _bgcolor = src._bgcolor;  //in case of not-immutable, this is a shallow copy
            _background = src._background == null ? null : src._background.Clone();
            _fontBitmap = src._fontBitmap;
            _pitch = _fontBitmap.Pitch;
            _nonAsciiCharacterTextureCache = src._nonAsciiCharacterTextureCache;
            _caretProfile = src._caretProfile;
            _caretParemeter = src._caretParemeter == null ? null : new JSONObject(src._caretParemeter);
            // The caret parameter is parsed again rather than copied, so the copy gets its own
            // parsed data.
            _internalCaretParameter = _caretProfile.ParseParameter(_caretParemeter);
            _transitionName = src._transitionName;
            _transitionDelegate = src._transitionDelegate;
            _initialTerminalSize = src._initialTerminalSize;
        }

        /// <summary>
        /// Builds a white-on-black profile with the default palette and an empty background for the
        /// given font and caret. No transition is set.
        /// </summary>
        public RenderProfile(FontKey fontKey, string caretName) {
            ResetEffectDuration();
            _esColorSet = new EscapesequenceColorSet();
            _forecolor = Colors.White;
            _bgcolor = Colors.Black;
            _background = new BackgroundImage();
            _fontBitmap = GEnv.Platform.CreateFontBitmap(fontKey, false);
            _pitch = _fontBitmap.Pitch;
            _caretProfile = GEnv.Platform.CreateCaretProfile(caretName);
            // _caretParemeter is never assigned in this constructor, so ParseParameter receives
            // null.
            _internalCaretParameter = _caretProfile.ParseParameter(_caretParemeter);
            _nonAsciiCharacterTextureCache = GEnv.Platform.CreateCharacterTextureCache(String.Empty, _pitch);


        }

        /// <summary>
        /// Reads the keys written by WriteTOJSONWriter_Content. The foreground falls back to white
        /// when missing or unparsable, and the background colour is always black. font is read with
        /// getJSONObject, while every other key uses an opt accessor. A missing background gives an
        /// empty BackgroundImage.
        /// </summary>
        public RenderProfile(JSONObject obj) {
            ResetEffectDuration();
            _esColorSet = new EscapesequenceColorSet();
            _forecolor = Color.TryParseHexColor(obj.optString("foreColor"), Colors.White);
            _bgcolor = Colors.Black;

            _background = BackgroundImage.Deserialize(obj.optJSONObject("background"));
            _fontBitmap = GEnv.Platform.CreateFontBitmap(FontKey.Deserialize(obj.getJSONObject("font")), false);
            _pitch = _fontBitmap.Pitch;
            _caretParemeter = obj.optJSONObject("caretParameter");
            _caretProfile = GEnv.Platform.CreateCaretProfile(obj.optString("caret"));
            // A null caret profile leaves the parsed caret parameter null.
            _internalCaretParameter = _caretProfile == null ? null : _caretProfile.ParseParameter(_caretParemeter);
            _transitionName = obj.optString("transition");
            _transitionDelegate = CharacterTransitions.Create(_transitionName);
            _nonAsciiCharacterTextureCache = GEnv.Platform.CreateCharacterTextureCache(String.Empty, _pitch);
        }

        public virtual RenderProfile Clone() {
            return new RenderProfile(this);
        }
        #endregion

        /// <summary>
        /// Disposes the old glyph cache, deleting its textures, and creates a new one at the
        /// current pitch, so glyphs are rebuilt on next use.
        /// </summary>
        public void ReloadPreference() {
            if (_nonAsciiCharacterTextureCache != null)
                _nonAsciiCharacterTextureCache.Dispose();

            _nonAsciiCharacterTextureCache = GEnv.Platform.CreateCharacterTextureCache(String.Empty, _pitch);
            _caretProfile.ReloadPreference();
        }
        /// <summary>
        /// Opening and closing effects default to 0.5 each. The StarWars profile overrides both to
        /// 0.
        /// </summary>
        protected virtual void ResetEffectDuration() {
            _openingEffectDuration = 0.5;
            _closingEffectDuration = 0.5;
        }

        //properties
        public AbstractFontBitmap FontBitmap {
            get {
                return _fontBitmap;
            }
        }
        public BackgroundImage Background {
            get {
                return _background;
            }
        }
        public EscapesequenceColorSet ESColorSet {
            get {
                return _esColorSet;
            }
            set {
                _esColorSet = value;
            }
        }

        public AbstractCaretProfile CaretProfile {
            get {
                return _caretProfile;
            }
        }

        public string TransitionName {
            get { return _transitionName; }
            // Setting the name also rebuilds the delegate, keeping the two in step.
            set {
                _transitionName = value;
                _transitionDelegate = CharacterTransitions.Create(value);
            }
        }
        public CharacterTransitions.F CharacterTransition {
            get {
                return _transitionDelegate;
            }
        }
        public double OpeningEffectDuration {
            get { return _openingEffectDuration; }
        }
        public double ClosingEffectDuration {
            get { return _closingEffectDuration; }
        }
        public NonAsciiCharacterTextureCache NonAsciiCharacterTextureCache {
            get { return _nonAsciiCharacterTextureCache; }
        }
        public Size Pitch {
            get { return _pitch; }
        }

        public virtual bool TextSelectionAllowd {
            get { return true; }
        }

        /// <summary>
        /// Initial size in characters
        /// </summary>
        public SizeI InitialTerminalSize {
            get { return _initialTerminalSize; }
            set { _initialTerminalSize = value; }
        }

        /// <summary>
        /// A null decoration means plain text in the default foreground. DefaultBack and
        /// DefaultText resolve to the profile's own colours, so text can be drawn in the background
        /// colour. Any other colour type throws.
        /// </summary>
        public virtual Color CalcTextColor(TextDecoration dec) {
            if (dec == null)
                return _forecolor;

            switch (dec.TextColorType) {
                case ColorType.Custom:
                    return dec.TextColor;
                case ColorType.DefaultBack:
                    return _bgcolor;
                case ColorType.DefaultText:
                    return _forecolor;
                default:
                    throw new Exception("Unexpected decoration object");
            }
        }
        /// <summary>
        /// Mirror of CalcTextColor for the cell background. A null decoration gives the default
        /// background colour.
        /// </summary>
        public virtual Color CalcBackColor(TextDecoration dec) {
            if (dec == null)
                return _bgcolor;

            switch (dec.BackColorType) {
                case ColorType.Custom:
                    return dec.BackColor;
                case ColorType.DefaultBack:
                    return _bgcolor;
                case ColorType.DefaultText:
                    return _forecolor;
                default:
                    throw new Exception("Unexpected decoration object");
            }
        }

        public void WriteToJSONWriter(JSONWriter jw) {
            jw.beginObject();
            WriteTOJSONWriter_Content(jw);
            jw.endObject();
        }
        /// <summary>
        /// Writes foreColor, background, font, caret, transition and, when set, caretParameter.
        /// Subclasses add their keys after calling this.
        /// </summary>
        protected virtual void WriteTOJSONWriter_Content(JSONWriter jw) {
            jw.key("foreColor").value(_forecolor.ToString());
            if (_background != null) {
                jw.key("background");
                _background.WriteToJSONWriter(jw);
            }
            jw.key("font");
            _fontBitmap.Key.WriteToJSONWriter(jw);
            jw.key("caret").value(_caretProfile.ID);
            jw.key("transition").value(_transitionName);
            if (_caretParemeter != null)
                jw.key("caretParameter").value(_caretParemeter);
        }
        public string ToJSONString() {
            StringWriter sw = new StringWriter();
            JSONWriter jw = new JSONWriter(sw);
            WriteToJSONWriter(jw);
            // StringWriter keeps its buffer after Close, so ToString still returns the written
            // JSON.
            sw.Close();
            return sw.ToString();
        }

        /// <summary>
        /// Palette of the eight basic escape-sequence colours. _isDefault lets Format write an
        /// empty string instead of the full list while the palette is unchanged.
        /// </summary>
        public class EscapesequenceColorSet{
            private bool _isDefault;
            private Color[] _colors;

            public EscapesequenceColorSet() {
                _colors = new Color[8];
                SetDefault();
            }
            public bool IsDefault {
                get { return _isDefault; }
            }
            /// <summary>
            /// Copies each colour over the new set's defaults and carries the default flag across.
            /// </summary>
            public object Clone() {
                EscapesequenceColorSet e = new EscapesequenceColorSet();
                for (int i = 0; i < _colors.Length; i++) {
                    e._colors [i] = _colors [i];
                }
                e._isDefault = _isDefault;
                return e;
            }

            public Color this[int index] {
                get {
                    return _colors[index];
                }
                // The flag can only go from true to false here. Writing a non-default colour
                // clears it, and restoring the default value later does not set it again; only
                // SetDefault does.
                set {
                    _colors[index] = value;
                    if (_isDefault)
                        _isDefault = GetDefaultColor(index) == value;
                }
            }
            public void SetDefault() {
                for (int i = 0; i < _colors.Length; i++)
                    _colors[i] = GetDefaultColor(i);
                _isDefault = true;
            }
            /// <summary>
            /// Returns eight comma-separated colour strings, or an empty string for an unchanged
            /// palette.
            /// </summary>
            public string Format() {
                if (_isDefault)
                    return String.Empty;
                StringBuilder bld = new StringBuilder();
                for(int i=0; i<_colors.Length; i++) {
                    if (i > 0)
                        bld.Append(',');
                    bld.Append(_colors[i].ToString());
                }
                return bld.ToString();
            }
            /// <summary>
            /// Inverse of Format. Null, or fewer than eight comma-separated parts, restores the
            /// defaults, so the empty output of Format for an unchanged palette loads back as the
            /// default set. Otherwise the first eight parts are parsed, each falling back to its
            /// default colour if unparsable, and any extra parts are ignored. The set is then
            /// marked non-default even if every value equals its default.
            /// </summary>
            public void Load(string value) {
                if (value == null)
                    SetDefault();
                else {
                    string[] p = value.Split(',');
                    if (p.Length < _colors.Length)
                        SetDefault();
                    else {
                        for (int i = 0; i < _colors.Length; i++)
                            _colors[i] = Color.TryParseHexColor(p[i], GetDefaultColor(i));
                        _isDefault = false;
                    }
                }
            }
            public static EscapesequenceColorSet Parse(string s) {
                EscapesequenceColorSet e = new EscapesequenceColorSet();
                e.Load(s);
                return e;
            }

            /// <summary>
            /// Indices 0 to 7 give black, red, green, yellow, blue, magenta, cyan and white, with
            /// blue given explicitly as RGB (0, 32, 255). Any other index returns a newly
            /// constructed Color.
            /// </summary>
            public static Color GetDefaultColor(int index) {
                switch (index) {
                    case 0:
                        return Colors.Black;
                    case 1:
                        return Colors.Red;
                    case 2:
                        return Colors.Green;
                    case 3:
                        return Colors.Yellow;
                    case 4:
                        return Color.FromIntRGB(0, 32, 255);
                    case 5:
                        return Colors.Magenta;
                    case 6:
                        return Colors.Cyan;
                    case 7:
                        return Colors.White;
                    default:
                        return new Color();
                }
            }
        }

        /// <summary>
        /// Treats pt[0].X and pt[1].X as the left and right ends of the quad, writing pt[0] and
        /// pt[3] on the left and pt[1] and pt[2] on the right. During an app enter or exit effect,
        /// vx is |2p − 1| for progress p. The quad therefore shrinks horizontally about its centre:
        /// full width at p = 0, half at 0.25, zero at 0.5, and full again at 1. Otherwise the quad
        /// moves in Y by (vy − 1) × 0.1, so an opening effect starts 0.1 lower and settles at 0
        /// when complete.
        /// </summary>
        private PointF[] ApplyOpeningOrClosingEffectRect(RenderingEffectInfo rei, PointF[] pt) {
            PointF[] ret = new PointF[pt.Length];

            if (rei.useEnterAppEffect || rei.useExitAppEffect) {
                float vx = rei.currentEnterOrExitAppProgress < 0.5f ? -2.0f * rei.currentEnterOrExitAppProgress + 1.0f : 2.0f * rei.currentEnterOrExitAppProgress - 1.0f;

                float center = (pt[0].X + pt[1].X) * 0.5f;
                float size = (pt[1].X - pt[0].X) * vx * 0.5f;
                ret[0] = new PointF(center - size, pt[0].Y);
                ret[1] = new PointF(center + size, pt[1].Y);
                ret[2] = new PointF(center + size, pt[2].Y);
                ret[3] = new PointF(center - size, pt[3].Y);
            }
            else {
                float vy = rei.useOpeningEffect ? rei.currentOpenOrCloseProgress : rei.useClosingEffect ? 1.0f - rei.currentOpenOrCloseProgress : 1.0f;
                for (int i = 0; i < pt.Length; i++)
                    ret[i] = new PointF(pt[i].X, pt[i].Y + (vy - 1.0f) * 0.1f);
            }

            return ret;
        }

        /// <summary>
        /// Sets the frame's overall alpha using the same curves. For app enter/exit, alpha dips to
        /// 0 at half progress and returns to 1. Opening fades in with progress, closing fades out,
        /// and with no effect alpha is 1.
        /// </summary>
        public void ApplyScreenEffect(RenderingEffectInfo rei) {
            if (rei.useEnterAppEffect || rei.useExitAppEffect) {
                float vx = rei.currentEnterOrExitAppProgress < 0.5f ? -2.0f * rei.currentEnterOrExitAppProgress + 1.0f : 2.0f * rei.currentEnterOrExitAppProgress - 1.0f;

                rei.alpha = vx;
            }
            else {
                rei.alpha = rei.useOpeningEffect ? rei.currentOpenOrCloseProgress : rei.useClosingEffect ? 1.0f - rei.currentOpenOrCloseProgress : 1.0f;
            }
        }

        /// <summary>
        /// Converts cell (x, y), in columns and rows, to a pixel rectangle offset by the 2-pixel
        /// padding and sized by pitch times charwidth and charheight. With an 8×16 pitch, cell (3,
        /// 2) starts at pixel (26, 34). The effect transform runs only when rei is given and
        /// reports an active effect.
        /// </summary>
        public virtual CharacterRenderingDestination CharPositionToGLRect(SelvotiaGraphics g, float x, float y, float charwidth, float charheight, RenderingEffectInfo rei) {
            PointF[] ret = GLUtil.WindowToGLRect(g.surfaceWidth, g.surfaceHeight, PaddingX + x * _pitch.Width, PaddingY + y * _pitch.Height, _pitch.Width * charwidth, _pitch.Height * charheight);
            if (rei != null) {
                if (rei.UseAnyEffect)
                    ret = ApplyOpeningOrClosingEffectRect(rei, ret);
            }
            return new CharacterRenderingDestination(ret);
        }
        /// <summary>
        /// Integer division drops partial cells: 645×480 pixels with an 8×16 pitch gives 80 columns
        /// and 30 rows.
        /// </summary>
        public virtual SizeI CalcTerminalSize(int width, int height) {
            int x = width / _pitch.Width;
            int y = height / _pitch.Height;
            return new SizeI(x, y);
        }
    }

    // the resulting coordinates for the rectangle
    public class CharacterRenderingDestination {
        /// <summary>
        /// The four corners in GL coordinates, in the order the profile produced them.
        /// </summary>
        public PointF[] position; 
        public float alpha;
        /// <summary>
        /// Set by the StarWars profile when the quad's top lies below the bottom of the surface.
        /// </summary>
        public bool invalid;

        public CharacterRenderingDestination(PointF[] d) {
            position = d;
            alpha = 1f;
        }
    }

    /// <summary>
    /// Represents an image used as background of terminal. It is optional functionality.
    /// </summary>
    public class BackgroundImage {
        public string name;
        public ImageStyle imageStyle;
        public bool loaded;
        public SelvotiaBitmap image;
        public int textureID;
        public float alpha = 1.0f;

        /// <summary>
        /// Runs at most once, because loaded is set before the attempt, so Load never retries a
        /// failed load. With no name, nothing is loaded and textureID stays 0.
        /// </summary>
        public void Load() {
            if (!loaded) {
                loaded = true;
                if (!String.IsNullOrEmpty(name)) {
                    image = GEnv.Platform.LoadBitmap(name);
                    textureID = GEnv.Platform.GL.CreateTexture(image);
                }
            }
        }

        /// <summary>
        /// Clearing the name makes Render return early from then on. loaded is left unchanged.
        /// </summary>
        public void Clear() {
            if (textureID != 0)
            {
                GEnv.Platform.GL.DeleteTexture(textureID);
            }
            textureID = 0;
            name = String.Empty;
            image = null;
        }

        /// <summary>
        /// Any exception during loading clears the image, so an unreadable file disables the
        /// background instead of failing the render.
        /// </summary>
        public void SafeLoad() {
            try {
                Load();
            }
            catch (Exception) {
                Clear();
            }
        }

        /// <summary>
        /// Copies only the settings. The clone loads its own bitmap and texture when first
        /// rendered.
        /// </summary>
        public BackgroundImage Clone() {
            return new BackgroundImage { name = name, alpha = alpha, imageStyle = imageStyle };
        }

        /// <summary>
        /// Draws with the image alpha scaled by the effect alpha. Scaled stretches the image over
        /// the whole surface. Center fits it inside the surface while keeping its aspect ratio. The
        /// corner styles draw it at its pixel size, anchored to that corner.
        /// </summary>
        public void Render(SelvotiaGraphics g, float effect_alpha) {
            if (String.IsNullOrEmpty(name))
                return;
            if (textureID == 0)
                SafeLoad();
            if (image == null)
                return;

            IOpenTK gl = GEnv.Platform.GL;

            gl.Color4(1, 1, 1, alpha * effect_alpha);
            if (imageStyle == ImageStyle.Scaled)
                gl.DrawTexture(textureID, GLUtil.FullTextureRect(), GLUtil.FullSurfaceRect());
            else if (imageStyle == ImageStyle.Center) {
                // Compares aspect ratios as height over width. For an 800×600 surface (wr 0.75)
                // and a 400×200 image (br 0.5), br < wr, so the image spans the full width with
                // height 2 × 0.5 / 0.75 ≈ 1.33 and its top at 0.67. Otherwise it spans the full
                // height with width 2 × wr / br.
                float wr = (float)g.surfaceHeight / (float)g.surfaceWidth;
                float br = (float)image.Height / (float)image.Width;
                if (br < wr)
                    gl.DrawTexture(textureID, GLUtil.FullTextureRect(), GLUtil.VertexArrayFromRect(-1, br / wr, 2, br / wr * 2));
                else
                    gl.DrawTexture(textureID, GLUtil.FullTextureRect(), GLUtil.VertexArrayFromRect(-wr / br, 1, wr / br * 2, 2));
            }
            else {
                // Converts pixel size to GL units, where the surface spans 2 in each direction. A
                // 200-pixel-wide image on an 800-pixel surface is 0.5 wide, so TopRight starts at
                // x = 0.5.
                float width = (float)image.Width / (float)g.surfaceWidth * 2;
                float height = (float)image.Height / (float)g.surfaceHeight * 2;
                float topx = (imageStyle == ImageStyle.TopLeft || imageStyle == ImageStyle.BottomLeft) ? -1.0f : 1.0f - width;
                float topy = (imageStyle == ImageStyle.TopLeft || imageStyle == ImageStyle.TopRight) ? +1f : -1f + height;
                gl.DrawTexture(textureID, GLUtil.FullTextureRect(), GLUtil.VertexArrayFromRect(topx, topy, width, height));
            }
        }
        public void WriteToJSONWriter(JSONWriter wr) {
            wr.beginObject();
            wr.key("name").value(name);
            wr.key("alpha").value(alpha);
            wr.key("style").value(imageStyle.ToString());
            wr.endObject();
        }
        /// <summary>
        /// A null object gives an empty background with alpha 1. Scaled is the fallback style
        /// passed to ParseEnum.
        /// </summary>
        public static BackgroundImage Deserialize(JSONObject obj) {
            BackgroundImage i = new BackgroundImage();
            if (obj != null) {
                i.name = obj.optString("name");
                i.alpha = (float)obj.optDouble("alpha", 1.0);
                i.imageStyle = ParseUtil.ParseEnum<ImageStyle>(obj.optString("style"), ImageStyle.Scaled);
            }
            return i;
        }
    }

    /// <summary>
    /// Represents a specific example of RenderProfile. Terminal text will be literary "starwars" style.
    /// </summary>
    public class StarWarsRenderProfile : RenderProfile {
        /// <summary>
        /// The gold foreground replaces any foreColor the JSON held. The copy constructor keeps the
        /// source's colour.
        /// </summary>
        public StarWarsRenderProfile(JSONObject obj) : base(obj) {
            _forecolor = new Color(0.882f, 0.749f, 0.243f);
        }
        public StarWarsRenderProfile(FontKey fontKey, string caret) : base(fontKey, caret) {
            _forecolor = new Color(0.882f, 0.749f, 0.243f);
        }
        public StarWarsRenderProfile(StarWarsRenderProfile src) : base(src) {
        }

        public override RenderProfile Clone() {
            return new StarWarsRenderProfile(this);
        }

        public override CharacterRenderingDestination CharPositionToGLRect(SelvotiaGraphics g, float x, float y, float charwidth, float charheight, RenderingEffectInfo rei) {
            return CharPositionToGLRect_StarWars(g, x, y, charwidth, charheight, rei);
        }

        #region StarWars

        /// <summary>
        /// Cumulative row heights for the receding plane, built on first use. Each step is 0.9
        /// times the previous one, so the table runs 0, 1, 1.9, 2.71 and approaches 10. Each row
        /// further from the bottom is therefore 0.9 times as tall as the one below it.
        /// </summary>
        private float[] starwars_char_height_data = null;
        private CharacterRenderingDestination CharPositionToGLRect_StarWars(SelvotiaGraphics g, float x, float y, float charwidth, float charheight, RenderingEffectInfo rei) {
            //initialize
            if (starwars_char_height_data == null) {
                starwars_char_height_data = new float[80];
                float t = 1;
                starwars_char_height_data[0] = 0;
                for (int i = 1; i < starwars_char_height_data.Length; i++) {
                    starwars_char_height_data[i] = starwars_char_height_data[i - 1] + t;
                    t *= 0.9f;
                }
            }

            // Scroll-in: rows start pushed down by the initial terminal height and rise one row
            // per unit of connectionTime until the offset reaches 0. With a height of 24 and
            // connectionTime 10, every row is drawn 14 rows lower.
            double ct = _initialTerminalSize.Height - (rei == null ? 0 : rei.connectionTime) * 1.0;
            ct = Math.Max(0, ct);
            y += (float)ct;

            // Scales heights so that row 0 lands 1.9 × charheight above the bottom edge. Terminals
            // taller than 79 rows use the last table entry.
            float zoomky = charheight * (1.9f / starwars_char_height_data[Math.Min(starwars_char_height_data.Length - 1, g.terminalHeight)]);
            float charpitch_x = 2.0f / g.terminalWidth;

            // Y positions grow upward from −1 at the bottom. The mag factors pull x toward the
            // centre as rows rise: 1.0 at the bottom edge and 0.43 at 0.9. Because the top and
            // bottom edges get separate factors, each glyph becomes a trapezoid.
            float toppos = -1 + Starwars_CalcY(g, y) * zoomky;
            float bottompos = -1 + Starwars_CalcY(g, y + 1) * zoomky;
            float mag_y = -0.3f * toppos + 0.7f;
            float mag_bottom = -0.3f * bottompos + 0.7f;


            // Create the rectangle
            PointF[] pt = new PointF[4];
            pt[0] = new PointF((-1 + x * charpitch_x) * mag_y, toppos);
            pt[1] = new PointF((-1 + (x + charwidth) * charpitch_x) * mag_y, toppos);
            pt[2] = new PointF((-1 + (x + charwidth) * charpitch_x) * mag_bottom, bottompos);
            pt[3] = new PointF((-1 + x * charpitch_x) * mag_bottom, bottompos);



            CharacterRenderingDestination crd = new CharacterRenderingDestination(pt);
            // Rows still below the bottom edge during scroll-in are flagged invalid.
            if (toppos < -1)
                crd.invalid = true;

            // Upper rows fade, with alpha 0.2 at y = 0 rising by 0.05 per row to 0.95 at y = 15.
            // Here y already includes the scroll-in offset.
            if (y < 16)
                crd.alpha = 0.2f + 0.05f * y;
            return crd;
        }
        /// <summary>
        /// Maps a row to its height above the bottom, in table units, by linear interpolation. With
        /// terminalHeight 24 and y = 22.5, v1 is 1.5, the index is 1, and the result is 1 + (1.9 −
        /// 1) × 0.5 = 1.45. The index is clamped to 0..78 so that the lookup at _l + 1 stays in
        /// range.
        /// </summary>
        private float Starwars_CalcY(SelvotiaGraphics g, float y) {
            float v1 = g.terminalHeight - y;
            int _l = Math.Min(starwars_char_height_data.Length - 2, Math.Max(0, (int)Math.Floor(v1) ));
            float a = starwars_char_height_data[_l];
            float _r = starwars_char_height_data[_l + 1];
            return a + (_r - a) * (v1 - _l);
        }

        #endregion


        /// <summary>
        /// Adds a special marker after the base keys.
        /// </summary>
        protected override void WriteTOJSONWriter_Content(JSONWriter jw) {
            base.WriteTOJSONWriter_Content(jw);
            jw.key("special").value("StarWars");
        }

        /// <summary>
        /// The base constructors call this through virtual dispatch, so StarWars profiles have no
        /// opening or closing effect from construction on.
        /// </summary>
        protected override void ResetEffectDuration() {
            _openingEffectDuration = 0;
            _closingEffectDuration = 0;
        }

        /// <summary>
        /// The plane shows fewer columns and more rows than the pixel size suggests. 800×600 with
        /// an 8×16 pitch becomes 320 / 8 = 40 columns and 720 / 16 = 45 rows.
        /// </summary>
        public override SizeI CalcTerminalSize(int width, int height) {
            width = (int)(width * 0.4);
            height = (int)(height * 1.2);
            return base.CalcTerminalSize(width, height);
        }

        public override bool TextSelectionAllowd {
            get { return false; }
        }
    }

    /// <summary>
    /// Rendering performance monitor (for experimental purpose)
    /// </summary>
    public class RenderingPerformance {
        /// <summary>
        /// Counts every Check call, while _data keeps only the most recent 100 timestamps.
        /// </summary>
        private int _totalCount;
        private LinkedList<DateTime> _data;
        public RenderingPerformance() {
            _data = new LinkedList<DateTime>();
        }

        public void Check(DateTime tm) {
            _data.AddLast(tm);
            _totalCount++;
            while (_data.Count > 100)
                _data.RemoveFirst();
        }

        public int TotalCount {
            get { return _totalCount; }
        }

        /// <summary>
        /// Frames per second over the retained window: 100 timestamps spanning 3.3 seconds give 99
        /// / 3.3 = 30. Zero or one sample gives 0.
        /// </summary>
        public double CurrentFPS {
            get {
                if (_data.Count <= 1)
                    return 0;
                return (_data.Count - 1) / (_data.Last.Value.Subtract(_data.First.Value).TotalSeconds);
            }
        }
    }


    public class InvalidOptionException : Exception {
        public InvalidOptionException(string msg)
            : base(msg) {
        }
    }
}
