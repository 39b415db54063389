/*
 * Names the local sound effects and music tracks; each list counts up from zero, has a -1 sentinel
 * before it and ends with a TOTAL member.
 */
using UnityEngine;

namespace LocalAudio
{
    public enum eLSFX
    {
        ELSFX_NULL = -1,

        ELSFX_RIGHT_ANSWER = 0,
        ELSFX_WRONG_ANSWER,
        ELSFX_TIMER_START,
        ELSFX_TIMER_END,

        ELSFX_BUTTON_LAND,
        ELSFX_BUTTON_PRESS_MAIN_MENU,
        ELSFX_BUTTON_PRESS_MAIN_MENU_BACK,
        ELSFX_BUTTON_PRESS_GAME,
        ELSFX_BUTTON_PRESS_ELIMINATOR,
        ELSFX_BUTTON_PRESS_ELIMINATOR_BACK,

        ELSFX_DROPSCREEN_SWOOP_IN,
        ELSFX_DROPSCREEN_SWOOP_OUT,

        /// <summary>
        /// ELSFX_TOTAL works out to 12, the number of real effects above it.
        /// </summary>
        ELSFX_TOTAL
    };

    public enum eLMusic
    {
        ELMUSIC_OFF = -1,
        ELMUSIC_INTRO,
        ELMUSIC_MILD_BED,
        ELMUSIC_TENSE_BED,
        ELMUSIC_ANSWER_BUILDUP,
		/// <summary>
		/// ELMUSIC_TOTAL works out to 4, after INTRO at zero.
		/// </summary>
		ELMUSIC_TOTAL
    };
}
