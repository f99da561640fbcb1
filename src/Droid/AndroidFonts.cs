/*
 * Maps a font family, weight and optional style to an Android Typeface, either a built-in system
 * typeface or a font file loaded from the app's asset folder. Callers pick a family method and
 * pass SELBERIOFontWeight and SELBERIOFontStyle values, and each method switches on them and
 * returns at once, so no state is shared and no call order is needed. Every asset-based path calls
 * Typeface.CreateFromAsset with the application context's assets on each call, with no caching in
 * this class. The asset paths are relative to the assets folder and must match the packaged file
 * names exactly.
 */
using System;
using RalreLor.Droid;
namespace RalreLor.Droid
{
	/// <summary>
	/// All members are static factory methods, so the class is used without creating an instance.
	/// </summary>
	public   class AndroidFonts
    {
        /// <summary>
        /// Uses only Android's default typefaces and collapses the weight scale into two groups:
        /// Black, Bold, ExtraBold and SemiBold count as bold, and every other weight, including
        /// Medium, counts as regular.
        /// </summary>
        public static Android.Graphics.Typeface SystemFont(SELBERIOFontWeight weight = SELBERIOFontWeight.Regular, SELBERIOFontStyle style = SELBERIOFontStyle.Normal)
        {
            // Italic is checked first; any other style value takes the upright branch below.
            if (style == SELBERIOFontStyle.Italic)
            {
                // Bold-group weights in italic give BoldItalic, e.g. SemiBold plus Italic returns
                // the default bold italic face.
                if (weight==SELBERIOFontWeight.Black || weight == SELBERIOFontWeight.Bold || weight == SELBERIOFontWeight.ExtraBold || weight == SELBERIOFontWeight.SemiBold)
                {
                    return Android.Graphics.Typeface.DefaultFromStyle(Android.Graphics.TypefaceStyle.BoldItalic);
                }
                else
                {
                    return Android.Graphics.Typeface.DefaultFromStyle(Android.Graphics.TypefaceStyle.Italic);
                }
            }
            else
            {
                // Same bold grouping as the italic branch, so a change to one list should be
                // mirrored in the other to keep italic and upright results consistent.
                if (weight == SELBERIOFontWeight.Black || weight == SELBERIOFontWeight.Bold || weight == SELBERIOFontWeight.ExtraBold || weight == SELBERIOFontWeight.SemiBold)
                {
                    return Android.Graphics.Typeface.DefaultBold;
                }
                else
                {
                    return Android.Graphics.Typeface.Default;
                }
            }
        }

        /// <summary>
        /// Each named weight has its own Fira Sans file; Regular and any value not listed fall to
        /// the default case and load the regular file.
        /// </summary>
        public static Android.Graphics.Typeface FiraSans(SELBERIOFontWeight weight = SELBERIOFontWeight.Regular)
        {
            switch(weight)
            {
	            case SELBERIOFontWeight.Black:
                    {
                        return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets,"fonts/firasans/firasans_black.ttf");
					}
                case SELBERIOFontWeight.Bold:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_bold.ttf");
					}
                case SELBERIOFontWeight.ExtraBold:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_extrabold.ttf");
					}
                case SELBERIOFontWeight.ExtraLight:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_extralight.ttf");
					}
                case SELBERIOFontWeight.Light:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_light.ttf");
					}
                case SELBERIOFontWeight.Medium:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_medium.ttf");
					}
                case SELBERIOFontWeight.SemiBold:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_semibold.ttf");
					}
                case SELBERIOFontWeight.Thin:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_thin.ttf");
					}
                default:
                    {
						return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/firasans/firasans_regular.ttf");
					}
            }
		}

        /// <summary>
        /// Open Sans has fewer files than there are weights, so nearby weights share a file: Black
        /// and ExtraBold load extrabold, Thin, ExtraLight and Light load light, Medium and SemiBold
        /// load semibold, Bold loads bold, and the rest load regular.
        /// </summary>
        public static Android.Graphics.Typeface OpenSans(SELBERIOFontWeight weight = SELBERIOFontWeight.Regular, SELBERIOFontStyle style = SELBERIOFontStyle.Normal)
        {
            // Only Normal takes the upright table; Italic and any other style value go to the
            // default branch and get the italic files.
            switch (style)
            {
	            case SELBERIOFontStyle.Normal:
                    {
                        switch (weight)
                        {
                            // Black has no file of its own and reuses extrabold.
                            case SELBERIOFontWeight.Black:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_extrabold.ttf");
                                }
                            case SELBERIOFontWeight.Bold:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_bold.ttf");
                                }
                            case SELBERIOFontWeight.ExtraBold:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_extrabold.ttf");
                                }
                            case SELBERIOFontWeight.ExtraLight:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_light.ttf");
                                }
                            case SELBERIOFontWeight.Light:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_light.ttf");
                                }
                            // Medium is rounded up to semibold, e.g. a Medium label renders the
                            // same as a SemiBold one.
                            case SELBERIOFontWeight.Medium:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_semibold.ttf");
                                }
                            case SELBERIOFontWeight.SemiBold:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_semibold.ttf");
                                }
                            case SELBERIOFontWeight.Thin:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_light.ttf");
                                }
                            default:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_regular.ttf");
                                }
                        }
                    }
                // The italic table mirrors the upright one weight for weight, using the italic
                // counterpart of each file; Regular and unlisted weights load plain italic.
                default:
                    {
                        switch (weight)
                        {
                            case SELBERIOFontWeight.Black:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_extrabolditalic.ttf");
                                }
                            case SELBERIOFontWeight.Bold:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_bolditalic.ttf");
                                }
                            case SELBERIOFontWeight.ExtraBold:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_extrabolditalic.ttf");
                                }
                            case SELBERIOFontWeight.ExtraLight:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_lightitalic.ttf");
                                }
                            case SELBERIOFontWeight.Light:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_lightitalic.ttf");
                                }
                            case SELBERIOFontWeight.Medium:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_semibolditalic.ttf");
                                }
                            case SELBERIOFontWeight.SemiBold:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_semibolditalic.ttf");
                                }
                            case SELBERIOFontWeight.Thin:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_lightitalic.ttf");
                                }
                            default:
                                {
                                    return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/opensans/opensans_italic.ttf");
                                }
                        }
                    }
            }
        }

        /// <summary>
        /// Font Awesome 5 comes as three icon styles chosen by weight: heavy weights give solid,
        /// Medium and SemiBold give regular, and everything else gives light.
        /// </summary>
        public static Android.Graphics.Typeface FontAwesome5(SELBERIOFontWeight weight = SELBERIOFontWeight.Regular)
        {
            switch (weight)
            {
                // All three heavy weights share the solid file through fall-through case labels.
                case SELBERIOFontWeight.Black:
                case SELBERIOFontWeight.Bold:
                case SELBERIOFontWeight.ExtraBold:
                    {
                        return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/fontawesome5/font_awesome_5_solid.otf");
                    }
                // Medium and SemiBold both map to the regular file.
                case SELBERIOFontWeight.Medium:
                case SELBERIOFontWeight.SemiBold:
                    {
                        return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/fontawesome5/font_awesome_5_regular.otf");
                    }
                // Because Regular falls here, calling FontAwesome5() with no argument loads the
                // light style, not the regular one.
                default:
                    {
                        return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/fontawesome5/font_awesome_5_light.otf");
                    }
            }
        }

        /// <summary>
        /// Loads a single Font Awesome file with no weight choice; its path sits directly under
        /// fonts, not in the fontawesome5 folder.
        /// </summary>
        public static Android.Graphics.Typeface FontAwesome()
        {
            return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/font_awesome.otf");
        }

        /// <summary>
        /// Returns the icon font stored as selberio_icons.otf in the fonts asset folder.
        /// </summary>
        public static Android.Graphics.Typeface AppleFont(SELBERIOFontWeight weight = SELBERIOFontWeight.Regular)
        {
            try
            {
                return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/selberio_icons.otf");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/selberio_icons.otf");
            }
        }

    }
}
