// Stands in for the Android host (support drawables and notifications): plain state, not the real thing.
using System.Collections.Concurrent;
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
    /// <summary>A notification: what it was built with.</summary>
    public partial class Notification : Java.Lang.Object
    {
        public string ChannelId, ContentTitle, ContentText;
        public int SmallIcon, Visibility;
        public bool Ongoing;
    }
}

namespace Android.Support.V4.App
{
    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int VisibilityPublic = 1;
        public partial class Builder : Java.Lang.Object
        {
            readonly Android.App.Notification n = new Android.App.Notification();
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetOngoing(bool ongoing) { n.Ongoing = ongoing; return this; }
            public Builder SetVisibility(int visibility) { n.Visibility = visibility; return this; }
            public Android.App.Notification Build() => n;
        }
    }

    /// <summary>Keeps the notifications posted, by id.</summary>
    public partial class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly NotificationManagerCompat instance = new NotificationManagerCompat();
        public static NotificationManagerCompat From(Context context) => instance;
        public ConcurrentDictionary<int, Android.App.Notification> Posted { get; } = new();
        public void Notify(int id, Android.App.Notification notification) => Posted[id] = notification;
        public void CancelAll() => Posted.Clear();
    }
}
