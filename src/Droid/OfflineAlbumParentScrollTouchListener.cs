/*
 * On every touch of its view, lets the target web view's ancestors intercept touches again. It
 * then returns false so normal handling goes on.
 */
namespace RalreLor.Droid
{
	public class OfflineAlbumParentScrollTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
	{
		private Android.Webkit.WebView targetWebView;
		public OfflineAlbumParentScrollTouchListener(Android.Webkit.WebView _targetWebView)
		{
			targetWebView = _targetWebView;
		}

		public bool OnTouch(Android.Views.View v, Android.Views.MotionEvent e)
		{
			targetWebView.RequestDisallowInterceptTouchEvent(false);
			return false;
		}
	}
}
