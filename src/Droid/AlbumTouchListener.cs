/*
 * Coordinates touch scrolling between a WebView and an enclosing ScrollView. The parent listener
 * lets the WebView's ancestors intercept again on any touch. The child listener, on the WebView,
 * blocks the ScrollView from intercepting while a finger moves, and turns a Down followed by Up
 * with no Move between into a click.
 */
using System;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;

namespace RalreLor.Droid
{
	public class AlbumParentScrollTouchListener : Java.Lang.Object, View.IOnTouchListener
	{
		WebView targetWebView;

		public AlbumParentScrollTouchListener(WebView _targetWebView)
		{
			targetWebView = _targetWebView;
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			try
			{
				targetWebView.RequestDisallowInterceptTouchEvent(false);
			}
			catch (System.Exception error)
			{
				Console.WriteLine(error.Message);
			}
			return false;
		}
	}
	public class AlbumChildScrollTouchListener : Java.Lang.Object, View.IOnTouchListener
	{
		WebView targetWebView;
		ScrollView parentScrollView;
		/// <summary>
		/// True only between a Down and the next Move or Up, marking a pending tap.
		/// </summary>
		bool DownEnterEvent;

		public AlbumChildScrollTouchListener(WebView _targetWebView, ScrollView _parentScrollView)
		{
			targetWebView = _targetWebView;
			parentScrollView = _parentScrollView;
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			try
			{
				// A Move cancels the pending tap.
				if (v.GetType() == typeof(WebView) && v == targetWebView && e.Action == MotionEventActions.Move)
				{
					parentScrollView.RequestDisallowInterceptTouchEvent(true);
					DownEnterEvent = false;
				}
				else if (v.GetType() == typeof(WebView) && v == targetWebView && e.Action == MotionEventActions.Down)
				{
					DownEnterEvent = true;
					parentScrollView.RequestDisallowInterceptTouchEvent(false);
				}
				else if (v.GetType() == typeof(WebView) && v == targetWebView && e.Action == MotionEventActions.Up && DownEnterEvent)
				{
					targetWebView.CallOnClick();
					DownEnterEvent = false;
					parentScrollView.RequestDisallowInterceptTouchEvent(false);
				}
			}
			catch (System.Exception error)
			{
				Console.WriteLine(error.Message);
			}
			// Returning false leaves the event unconsumed, so the WebView still handles it.
			return false;
		}
	}
}
