/*
 * Plays fade-in, fade-out and slide animations from the app's animation resources on a view. When
 * each animation ends, it fixes the view's final visibility or top position and then runs an
 * optional callback.
 */
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using System;

namespace RalreLor.Droid
{
    public static class AnimationUtility
    {
        public static void ViewFadeIn(Context context, View view, Action endAction = null)
        {
            Animation animation = AnimationUtils.LoadAnimation(context, Resource.Animation.transition_fadein);
            // The view is marked Invisible when the animation starts and is only made Visible in
            // the end handler, before endAction runs.
            animation.AnimationStart += (s, e) => { view.Visibility = ViewStates.Invisible; };
            animation.AnimationEnd += (s, e) => {
                view.Visibility = ViewStates.Visible;
                endAction?.Invoke();
            };
            view.StartAnimation(animation);
        }

        public static void ViewFadeOut(Context context, View view, Action endAction = null)
        {
            Animation animation = AnimationUtils.LoadAnimation(context, Resource.Animation.transition_fadeout);
            animation.AnimationEnd += (s, e) => {
                // Gone also takes the view out of layout space once the fade finishes.
                view.Visibility = ViewStates.Gone;
                endAction?.Invoke();
            };
            view.StartAnimation(animation);
        }

        public static void ViewSlideTo(Context context, View view, int desY, Action endAction = null)
        {
            Animation animation = AnimationUtils.LoadAnimation(context, Resource.Animation.transition_slideup);
            animation.AnimationEnd += (s, e) => {
                // The motion comes from the resource, and desY is applied only after it ends.
                view.Top = desY;
                endAction?.Invoke();
            };
            view.StartAnimation(animation);
        }

    }
}
