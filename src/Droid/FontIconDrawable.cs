/*
 * Draws one text glyph as an Android drawable, centred in its bounds and scaled so the text size
 * equals the bounds height. Both constructors build a single TextPaint. Every later call writes
 * into that paint: the size, alpha and color setters, SetAlpha, the color filter methods and
 * SetState. Draw reads it. The base alpha is kept apart in _alpha, so SetState can halve it for a
 * disabled state and restore it when enabled without losing the base value.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using static Android.Graphics.PorterDuff;

namespace RalreLor.Droid
{
    public class FontIconDrawable : Android.Graphics.Drawables.Drawable
    {
        Context context;
        String icon;

        /// <summary>
        /// Shared by drawing and every state change; each setter changes this paint instead of
        /// building a new one.
        /// </summary>
        TextPaint paint;
        /// <summary>
        /// Reported as both intrinsic width and height. The constructors set bounds from fontsize
        /// but leave this at 40 until the size property is assigned.
        /// </summary>
        int _size = 40;
        /// <summary>
        /// Base alpha, 0 to 255. SetState derives the painted alpha from this value, not from
        /// paint.Alpha, so repeated disabled states do not keep halving it.
        /// </summary>
        int _alpha = 255;

        Android.Graphics.Color _color;
        public int size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                // Keeps the drawable square; Draw then scales the text to the new height.
                SetBounds(0, 0, _size, _size);
            }
        }

        public int alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
                // SetAlpha also stores _alpha, so the value is written twice and then pushed into
                // the paint.
                SetAlpha(value);
            }
        }

        public Android.Graphics.Color color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                // Paint.Color carries an alpha channel, so this also replaces the paint's current
                // alpha with the color's, including any halving done by SetState.
                paint.Color = _color;
            }
        }

        /// <summary>
        /// Minus three is PixelFormat.TRANSLUCENT.
        /// </summary>
        public override int Opacity { get { return (int)Android.Graphics.Format.Translucent; } }

        public FontIconDrawable(Context _context, String _text, int fontsize)
        {
            context = _context;
            icon = _text;
            // Uses the regular system typeface and white, so the glyph is whatever character _text
            // starts with in that face.
            Typeface font = AndroidFonts.SystemFont(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);

            paint = new TextPaint();
            paint.SetTypeface(font);
            paint.SetStyle(Android.Graphics.Paint.Style.Fill);
            paint.TextAlign = Android.Graphics.Paint.Align.Center;
            paint.UnderlineText = false;
            paint.Color = AndroidColors.SELBERIOColorWhite;
            paint.AntiAlias = true;
            // alpha reads _alpha, which is still its default of 255 here.
            paint.Alpha = alpha;

            // Bounds start at the origin and are fontsize square; Draw takes its text size from
            // this height.
            SetBounds(0, 0, fontsize, fontsize);
        }

        public FontIconDrawable(Context _context, String _icon, Android.Graphics.Color fontcolor, int fontsize, SELBERIOFontWeight fontweight = SELBERIOFontWeight.Light)
        {
            context = _context;
            icon = _icon;
            // Same setup as the other constructor but with the FontAwesome5 typeface at the given
            // weight, Light by default, and the caller's color.
            Typeface font = AndroidFonts.FontAwesome5(fontweight);

            paint = new TextPaint();
            paint.SetTypeface(font);
            paint.SetStyle(Android.Graphics.Paint.Style.Fill);
            paint.TextAlign = Android.Graphics.Paint.Align.Center;
            paint.UnderlineText = false;
            paint.Color = fontcolor;
            // The Alpha assignment that follows overwrites the alpha channel written here with
            // _alpha, so a translucent fontcolor is drawn at 255 unless alpha is set later.
            paint.SetARGB((int)fontcolor.A, (int)fontcolor.R, (int)fontcolor.G, (int)fontcolor.B);
            paint.AntiAlias = true;
            paint.Alpha = alpha;

            SetBounds(0, 0, fontsize, fontsize);
        }

        /// <summary>
        /// Both intrinsic dimensions come from _size, so layouts measure the drawable as a square.
        /// </summary>
        public override int IntrinsicHeight
        {
            get
            {
                return _size;
            }
        }

        public override int IntrinsicWidth
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// Centres the glyph vertically from the ink bounds of the first character only, so icon
        /// must hold at least one character. Example: bounds height 40 and a glyph measured from
        /// top -30 to bottom 2 (height 32) give y = (40 - 32) / 2 + 32 - 2 = 34. The glyph's top
        /// then sits at 4 and its bottom at 36.
        /// </summary>
        public override void Draw(Android.Graphics.Canvas canvas)
        {
            paint.TextSize = (float)Bounds.Height();
            Android.Graphics.Rect bounds = new Android.Graphics.Rect();
            var text = icon;
            paint.GetTextBounds(text, 0, 1, bounds);
            float y = ((Bounds.Height() - bounds.Height()) / 2f) + bounds.Height() - bounds.Bottom;
            // With TextAlign Center, x is the horizontal middle measured from the canvas origin,
            // which matches bounds that start at 0 as set by the constructors and size.
            canvas.DrawText(text, Bounds.Width() / 2f, y, paint);
        }

        public override bool IsStateful
        {
            get
            {
                // Returning true makes the framework pass view state sets to SetState.
                return true;
            }
        }

        /// <summary>
        /// Picks full or half of _alpha from the enabled flag and returns whether the painted alpha
        /// changed, which tells the caller whether a redraw is needed. Example: _alpha 255 with no
        /// enabled entry gives 255 / 2 = 127 by integer division.
        /// </summary>
        public override bool SetState(int[] stateSet)
        {
            int oldAlpha = paint.Alpha;
            int newAlpha = isEnabled(stateSet) ? _alpha : _alpha / 2;
            paint.Alpha = (newAlpha);
            return oldAlpha != newAlpha;
        }


        /// <summary>
        /// Looks only for the enabled attribute; an empty set, or one listing only other states,
        /// counts as disabled.
        /// </summary>
        public static bool isEnabled(int[] stateSet)
        {
            foreach (int state in stateSet)
            {
                if (state == Android.Resource.Attribute.StateEnabled)
                {
                    return true;
                }
            }
            return false;
        }

        public override void SetAlpha(int alpha)
        {
            // Stores the base value too, so a later SetState scales from this new alpha.
            _alpha = alpha;
            paint.Alpha = alpha;
        }

        public override void SetColorFilter(Android.Graphics.ColorFilter colorFilter)
        {
            // The filter sits on the shared paint and applies to every later Draw until
            // ClearColorFilter removes it.
            paint.SetColorFilter(colorFilter);
        }

        public override void ClearColorFilter()
        {
            paint.SetColorFilter(null);
        }

        public void SetStyle(Android.Graphics.Paint.Style _style)
        {
            // Changes the fill or stroke style of the shared paint for every later Draw.
            paint.SetStyle(_style);

        }
    }
}
