// Stands in for the Android host: a dialog or pop-up shows only while its activity is the one on top, as its window belongs to that activity; not the real thing.
namespace Android.StandIn
{
    public static partial class Device
    {
        /// <summary>True when the overlay belongs to the activity on top (or to no activity).</summary>
        public static bool OnTop(Android.Views.View overlay) => overlay.Context is not Android.App.Activity a || a == CurrentActivity;
    }
}
