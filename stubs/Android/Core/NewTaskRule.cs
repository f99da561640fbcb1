// Stands in for the Android host (API 28's rule on starting an activity from a context that is not an activity): not the real thing.
using Android.Content;

namespace Android.App
{
    public partial class Application
    {
        public override void StartActivity(Intent intent)
        {
            if (!intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            base.StartActivity(intent);
        }
    }
}

namespace Java.Lang
{
    public partial class RuntimeException : Exception { public RuntimeException(string m = null) : base(m) { } }
}

namespace Android.Util
{
    public partial class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string m) : base(m) { } }
}
