/*
 * Names icon glyphs by their FontAwesome code points, as enum values or chars.
 */
namespace RalreLor.Droid
{
    /// <summary>FontAwesome code points, drawn as text in a FontAwesome typeface.</summary>
    public enum BaseIconFont { IconBack = 0xF053, IconPlaylist = 0xF03A }

    /// <summary>
    /// Same code point as BaseIconFont.IconBack, held here as a char instead of an int enum value.
    /// </summary>
    public static class FontAwesomeIcon { public const char FA_CHEVRONLEFT = '\uF053'; }

    public static class FontAwesome5Icon { public const char UserCircle = '\uF2BD'; }

    public static class FontAwesomeIcons { public const char trash_alt = '\uF2ED'; }

    public static class FontAwesome_5_Regular { public const char check = '\uF00C', angle_left = '\uF104'; }
}
