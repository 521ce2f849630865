/*
 * Holds fixed catalogs of selectable rendering options: fonts, carets, backgrounds, transitions
 * and sounds. Each catalog is a list of Tag pairs, an internal id and a display text. The
 * constructor fills every list once from parallel arrays, so ids and descriptions are matched by
 * position, and CollectionOf hands out the live list. Static helpers find a list index by id or by
 * description and create a render profile from JSON, choosing the Star Wars variant when asked.
 */
using System.Collections.Generic;
using Travis.IO;
using Selvotia.TerminalEmulator;

namespace Selvotia.OSX
{
    /// <summary>
    /// Rendering Resouces are exposed to Config UI
    /// </summary>
    public class RenderingResource
    {
        /// <summary>
        /// Use this enum at CollectionOf method
        /// </summary>
        public enum Kind
        {
            Font,
            Background,
            Caret,
            Transition,
            Sound
        }
        
        /// <summary>
        /// Help us identify several types of resources especially fonts and backgrounds
        /// </summary>
        public class Tag
        {
            /// <summary>
            /// internal expression
            /// </summary>
            public string id;
            
            /// <summary>
            /// text shown in application
            /// </summary>
            public string description;
        }

        /// <summary>
        /// Each list is created and filled in the constructor and never replaced. CollectionOf
        /// therefore returns the same list object on every call, and a change one caller makes to
        /// it is seen by all later callers.
        /// </summary>
        private List<Tag> _fonts;
        private List<Tag> _backgrounds;
        private List<Tag> _carets;
        private List<Tag> _transitions;
        private List<Tag> _sounds;

        public RenderingResource()
        {
            _fonts = new List<Tag>();
            _backgrounds = new List<Tag>();
            _carets = new List<Tag>();
            _transitions = new List<Tag>();
            _sounds = new List<Tag>();

            // Ids and descriptions pair up by position: the seventh id, Font_starwars, gets the
            // seventh description.
            FillTag(_fonts,
                new string[]{"Font_inconsolata_S", "Font_inconsolata_M", "Font_inconsolata_L", "Font_consolas_S", "Font_consolas_M", "Font_consolas_L", "Font_starwars", "Font_terminator"},
                new string[]{"Inconsolata(S)", "Inconsolata(M)", "Inconsolata(L)", "Consolas(S)", "Consolas(M)", "Consolas(L)", SR.RenderingResource_StarwarsTaste, SR.RenderingResource_TerminatorTaste});

            FillTag(_carets,
                new string[]{"rect-smoothBlink", "rect-blink", "rect-halfAlpha", "lightning", "ice", "ice2", "fire", "underscore-smoothBlink", "underscore-blink"},
                new string[]{SR.RenderingResource_RectSmoothBlink, SR.RenderingResource_RectBlink, SR.RenderingResource_RectHalfAlpha, SR.RenderingResource_Lightning, SR.RenderingResource_IceA, SR.RenderingResource_IceB, SR.RenderingResource_Fire, SR.RenderingResource_UnderscoreSmoothBlink, SR.RenderingResource_UnderscoreBlink});
            
            // Background ids that name built-in images carry a builtin: prefix, while sound ids
            // below use res: instead.
            FillTag(_backgrounds,
                new string[]{"", "builtin:bg_starwars", "builtin:bg_datacenter1", "builtin:bg_datacenter2", "builtin:bg_processor", "builtin:bg_cyber", "builtin:bg_star", "builtin:bg_beach", "builtin:bg_mountain","builtin:bg_cat", "builtin:bg_carrier"},
                new string[]{SR.RenderingResource_None, SR.RenderingResource_Starwars, SR.RenderingResource_DataCenter1, SR.RenderingResource_DataCenter2, SR.RenderingResource_Processor, SR.RenderingResource_Cyber, SR.RenderingResource_Star, SR.RenderingResource_Beach, SR.RenderingResource_Mountain, SR.RenderingResource_Cat, SR.RenderingResource_Carrier});

            FillTag(_transitions,
                new string[]{"", "FadeInOut", "FadeInOut+Strong", "FadeInOut+Scale", "FadeInOut+Scale+Strong"},
                new string[]{SR.RenderingResource_None, SR.RenderingResource_FadeInOut, SR.RenderingResource_FadeInOutStrong, SR.RenderingResource_FadeInOutScale, SR.RenderingResource_FadeInOutScaleStrong});

            FillTag(_sounds,
                new string[]{"", "res:bell1", "res:bell2", "res:light_saber"},
                new string[]{SR.RenderingResource_None, SR.RenderingResource_Bell1, SR.RenderingResource_Bell2, SR.RenderingResource_LightSaber});
        }
        /// <summary>
        /// The loop runs over ids only, so descriptions needs at least as many entries. A shorter
        /// array throws IndexOutOfRangeException partway and leaves the tags already added in the
        /// list, and extra descriptions are ignored.
        /// </summary>
        private void FillTag(List<Tag> list, string[] ids, string[] descriptions)
        {
            for(int i=0; i<ids.Length; i++) {
                Tag tag = new Tag();
                tag.id = ids[i];
                tag.description = descriptions[i];
                list.Add(tag);
            }
        }

        /// <summary>
        /// Return collection of Tags specified by kind param
        /// </summary>
        public List<Tag> CollectionOf(Kind kind)
        {
            // Font, Caret, Transition and Sound are tested in turn. Background, and any other
            // value such as an undefined integer cast to Kind, falls to the last branch and gets
            // the background list.
            if(kind==Kind.Font)
                return _fonts;
            else if(kind==Kind.Caret)
                return _carets;
            else if(kind==Kind.Transition)
                return _transitions;
            else if(kind==Kind.Sound)
                return _sounds;
            else
                return _backgrounds;
        }

        /// <summary>
        /// Get ID from specified collection
        /// </summary>
        public string GetID(Kind kind, int index) {
            // There is no range check, so an index outside the chosen list throws
            // ArgumentOutOfRangeException from the List indexer. Kind Caret with index 1 returns
            // "rect-blink".
            return CollectionOf(kind)[index].id;
        }

        /// <summary>
        /// RenderProfile factory method
        /// </summary>
        public static RenderProfile CreateRenderProfile(JSONObject src)
        {
            RenderProfile r = null;
            // Only an exact "StarWars" result selects StarWarsRenderProfile. Every other result
            // gives a plain RenderProfile built from the same object.
            string special = src.optString("special");
            if(special=="StarWars")
                r = new StarWarsRenderProfile(src);
            else
                r = new RenderProfile(src);
            return r;
        }

        /// <summary>
        /// see whether a specified "id" exists in a collection or not. If not, -1 is returned
        /// </summary>
        public static int IndexOfID(List<Tag> tags, string id)
        {
            // Linear search with ordinal string equality where the first match wins, so a
            // duplicated id returns its lower index. Searching the caret list for "ice" gives 4.
            for(int i=0; i<tags.Count; i++)
                if(tags[i].id==id)
                    return i;
            return -1;
        }

        /// <summary>
        /// see whether a specified "description" exists in a collection or not. If not, -1 is returned
        /// </summary>
        public static int IndexOfDescription(List<Tag> tags, string description)
        {
            // The same first-match search, run on the display text. Searching the font list for
            // "Consolas(M)" gives 4.
            for(int i=0; i<tags.Count; i++)
                if(tags[i].description==description)
                    return i;
            return -1;
        }
    }
}
