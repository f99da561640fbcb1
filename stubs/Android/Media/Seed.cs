// Stands in for the Android host (graphics and media): not the real thing.
namespace Android.Graphics
{
    public partial class Bitmap : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object { }
}

namespace Android.Media
{
    public partial class MediaPlayer : Java.Lang.Object { }
}
