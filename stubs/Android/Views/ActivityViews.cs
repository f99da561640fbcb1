// Stands in for the Android host (the view side of Android.App.Activity): window, content view, inflater, options menu.
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        Window window;
        public Window Window => window ??= new Window(this);
        public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);
        public IWindowManager WindowManager => Display.Instance;
    }
}
