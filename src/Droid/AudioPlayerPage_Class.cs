/*
 * Coordinates touch handling between an audio player's WebView and the view group around it, and
 * reports which pager page is showing. The parent listener lets the WebView's ancestors intercept
 * touches again. The child listener blocks the parent scroll view while a finger drags inside the
 * WebView, allows it again on press, and turns a press-then-release with no drag between them into
 * a click. The page listener sets a visibility flag on the AudioPlayerPage it was built with.
 */
using System;
using Android.OS;

namespace RalreLor.Droid
{
    public class AudioPlayerParentScrollTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        private Android.Webkit.WebView targetWebView;
        public AudioPlayerParentScrollTouchListener(Android.Webkit.WebView _targetWebView)
        {            
            targetWebView = _targetWebView;
        }

        /// <summary>
        /// Clearing the disallow flag on the WebView lets its parents intercept the gesture again.
        /// Returning false leaves the event unconsumed, so the touched view still handles it.
        /// </summary>
        public bool OnTouch(Android.Views.View v, Android.Views.MotionEvent e)
        {
            try
            {
                targetWebView.RequestDisallowInterceptTouchEvent(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }              
    }

    public class AudioPlayerPageChangeListener : Java.Lang.Object, Android.Support.V4.View.ViewPager.IOnPageChangeListener
    {
        AudioPlayerPage audiopage;
        public AudioPlayerPageChangeListener(AudioPlayerPage _audiopage)
        {
            audiopage = _audiopage;
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            
        }

        public void OnPageScrollStateChanged(int state)
        {
            
        }

        public void OnPageSelected(int position)
        {
            // Position 1 is the only page that shows the album metadata; selecting any other page
            // hides it.
            if (position == 1)
            {
                audiopage.AlbumMetadataIsVisible = true;
            }
            else
            {
                audiopage.AlbumMetadataIsVisible = false;
            }

        }
    }

    public class AudioPlayerChildScrollTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        private Android.Webkit.WebView targetWebView;
        private Android.Views.ViewGroup parentScrollView;
        /// <summary>
        /// Set by a press in the WebView and cleared by any drag, so an Up counts as a tap only
        /// when no Move came between it and the Down.
        /// </summary>
        private bool DownEnterEvent;

        public AudioPlayerChildScrollTouchListener(Android.Webkit.WebView _targetWebView, Android.Views.ViewGroup _parentScrollView)
        {
            targetWebView = _targetWebView;
            parentScrollView = _parentScrollView;
        }

        public bool OnTouch(Android.Views.View v, Android.Views.MotionEvent e)
        {
            try
            {
                // Each branch requires the runtime type to be exactly WebView and the view to be
                // the same object passed in, so a WebView subclass falls through every branch.
                if (v.GetType() == typeof(Android.Webkit.WebView) && v == targetWebView && e.Action == Android.Views.MotionEventActions.Move)
                {
                    parentScrollView.RequestDisallowInterceptTouchEvent(true);
                    this.DownEnterEvent = false;
                }
                else
                {
                    if (v.GetType() == typeof(Android.Webkit.WebView) && v == targetWebView && e.Action == Android.Views.MotionEventActions.Down)
                    {
                        this.DownEnterEvent = true;
                        parentScrollView.RequestDisallowInterceptTouchEvent(false);
                    }

                    if (v.GetType() == typeof(Android.Webkit.WebView) && v == targetWebView && e.Action == Android.Views.MotionEventActions.Up && this.DownEnterEvent == true)
                    {
                        targetWebView.CallOnClick();
                        this.DownEnterEvent = false;
                        parentScrollView.RequestDisallowInterceptTouchEvent(false);
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }
    }
}
