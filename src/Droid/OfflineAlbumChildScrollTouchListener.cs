/*
 * Lets a web view inside a scroll view keep its own drags. On a move over the target web view, the
 * parent scroll view is told not to intercept touches. On a down, the parent may intercept again.
 * An up that follows a down with no move in between becomes a click on the web view.
 */
namespace RalreLor.Droid
{
	public class OfflineAlbumChildScrollTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
	{
		private Android.Webkit.WebView targetWebView;
		private Android.Widget.ScrollView parentScrollView;
		private bool DownEnterEvent;
		public OfflineAlbumChildScrollTouchListener(Android.Webkit.WebView _targetWebView, Android.Widget.ScrollView _parentScrollView)
		{
			targetWebView = _targetWebView;
			parentScrollView = _parentScrollView;
		}

		public bool OnTouch(Android.Views.View v, Android.Views.MotionEvent e)
		{
			if (v.GetType() == typeof(Android.Webkit.WebView) && v == targetWebView && e.Action == Android.Views.MotionEventActions.Move)
			{
				parentScrollView.RequestDisallowInterceptTouchEvent(true);
				DownEnterEvent = false;
			}
			else if (v.GetType() == typeof(Android.Webkit.WebView) && v == targetWebView && e.Action == Android.Views.MotionEventActions.Down)
			{
				DownEnterEvent = true;
				parentScrollView.RequestDisallowInterceptTouchEvent(false);
			}
			else if (v.GetType() == typeof(Android.Webkit.WebView) && v == targetWebView && e.Action == Android.Views.MotionEventActions.Up && DownEnterEvent == true)
			{
				targetWebView.CallOnClick();
				DownEnterEvent = false;
				parentScrollView.RequestDisallowInterceptTouchEvent(false);
			}
			// Returning false in every case leaves the event to the view's own handling.
			return false;
		}
	}
}
