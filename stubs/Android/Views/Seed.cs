// Stands in for the Android host (Mono.Android views and widgets): not the real thing.
// The central view types, declared partial so that each part of the stand-in adds its members in its own files.
namespace Android.Views
{
    public partial class ContextThemeWrapper : Android.Content.ContextWrapper { }
    public partial class View : Java.Lang.Object { }
    public abstract partial class ViewGroup : View { }
}

namespace Android.Widget
{
    public partial class FrameLayout : Android.Views.ViewGroup { }
    public partial class LinearLayout : Android.Views.ViewGroup { }
    public partial class RelativeLayout : Android.Views.ViewGroup { }
    public partial class TextView : Android.Views.View { }
    public partial class Button : TextView { }
    public partial class EditText : TextView { }
    public partial class ImageView : Android.Views.View { }
}
