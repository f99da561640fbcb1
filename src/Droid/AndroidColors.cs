/*
 * Holds the Android colour palette as static fields built from RGB or ARGB components. Several
 * entries reuse the base 159,57,43 or 66,59,59 triple with a different alpha, the first argument
 * of Argb, to get tinted or translucent variants of one colour.
 */
using Android.Graphics;

namespace RalreLor.Droid
{
	public class AndroidColors
    {
        public AndroidColors()
        { }

        public static Color SELBERIOColorDarkBlue = Color.Rgb(127,20,20);
        public static Color SELBERIOColorLightBlue = Color.Rgb(159,57,43);
        /// <summary>
        /// Same colour as SELBERIOColorLightBlue at about 50% opacity (129/255).
        /// </summary>
        public static Color SELBERIOColorAlphaLightBlue = Color.Argb(129, 159, 57, 43);
        /// <summary>
        /// Alpha 10 of 255 makes this about 4% opaque, a faint wash of the same colour.
        /// </summary>
        public static Color SELBERIOColorTrasnparentLightBlue = Color.Argb(10, 159, 57, 43);
        public static Color SELBERIOColorBackground = Color.Rgb(255,247,247);
        /// <summary>
        /// Alpha 180 of 255, about 71% opaque.
        /// </summary>
        public static Color SELBERIOColorPlaceholder = Color.Argb(180,159,57,43);
        /// <summary>
        /// SELBERIOBlueText and SELBERIOColorBlueText hold the same value. Change both together to
        /// keep them in step.
        /// </summary>
        public static Color SELBERIOBlueText = Color.Rgb(255,98,73);
        public static Color SELBERIOColorBlueText = Color.Rgb(255,98,73);
        public static Color SELBERIOColorWhite = Color.Rgb(255,255,255);
        /// <summary>
        /// White at alpha 240 of 255, about 94% opaque.
        /// </summary>
        public static Color SELBERIOColorLoginTextbox = Color.Argb(240,255,255,255);
        public static Color SELBERIOColorAlphaWhite = Color.Argb(128,255,255,255);
        public static Color SELBERIOColorBlack = Color.Rgb(0,0,0);
        /// <summary>
        /// Black at alpha 150 of 255, about 59% opaque.
        /// </summary>
        public static Color SELBERIOColorOvershadow = Color.Argb(150, 0, 0, 0);
        public static Color SELBERIOColorContentTitle = Color.Rgb(33, 33, 33);
        /// <summary>
        /// DisabledMenu and SELBERIOColorDisabledMenu hold the same value.
        /// </summary>
        public static Color DisabledMenu = Color.Rgb(178, 188, 198);
        public static Color SELBERIOColorDisabledMenu = Color.Rgb(178, 188, 198);
        /// <summary>
        /// Same RGB as SELBERIOColorPlayerBG and SELBERIONavBG at alpha 128, about half opaque.
        /// </summary>
        public static Color SELBERIOColorShadow = Color.Argb(128, 66, 59, 59);
        public static Color SELBERIOColorPlayerBG = Color.Rgb(66, 59, 59);
        public static Color SELBERIOEmptyViewIcon = Color.Rgb(235, 235, 235);
        public static Color SELBERIONavBG = Color.Rgb(66, 59, 59);
    }
}
