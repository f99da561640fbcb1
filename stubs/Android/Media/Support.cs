// Stands in for the Android host (support drawables and notifications): plain state, not the real thing.
using Android.Content;

namespace Android.Support.V4.Graphics.Drawable
{
    public partial class RoundedBitmapDrawable : global::Android.Graphics.Drawables.PlainDrawable
    {
        internal RoundedBitmapDrawable(global::Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }
        public global::Android.Graphics.Bitmap Bitmap { get; }
        public float CornerRadius { get; set; }
        public override string ToString() => Bitmap?.ToString();
    }

    public static partial class RoundedBitmapDrawableFactory
    {
        public static RoundedBitmapDrawable Create(global::Android.Content.Res.Resources res, global::Android.Graphics.Bitmap bitmap) => new RoundedBitmapDrawable(bitmap);
    }
}

namespace Android.App
{
    public partial class Notification : Java.Lang.Object { }
}

namespace Android.Support.V4.App
{
    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int VisibilityPublic = 1;
        public partial class Builder : Java.Lang.Object
        {
            readonly Android.App.Notification n = new Android.App.Notification();
            /// <summary>
            /// The constructor and every setter ignore their arguments, and Build returns the same
            /// empty Notification each time, unlike the support library, which builds a new
            /// notification from them.
            /// </summary>
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string title) => this;
            public Builder SetContentText(string text) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetVisibility(int visibility) => this;
            public Android.App.Notification Build() => n;
        }
    }

    public partial class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly NotificationManagerCompat instance = new NotificationManagerCompat();
        public static NotificationManagerCompat From(Context context) => instance;
        public void Notify(int id, Android.App.Notification notification) { }
        public void CancelAll() { }
    }
}
