/*
 * Shows a compact now-playing bar for CurrentTrack, with cover art, title, group, composers and a
 * play/pause button, and opens the full player screen when the queue area is tapped. OnCreateView
 * inflates the layout, finds the views, hooks up the click handlers and then calls SetAlbumInfo to
 * fill them. The button's Selected flag stands for "playing". SetAlbumInfo, ActionPlay and
 * SetPlayIcons each write the same glyph, padding and Selected values, so they keep that flag in
 * step. HandleMediaEnded resets the button when the media service reports the end of a track, and
 * OnStop detaches it from that event.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Square.Picasso;
using System.IO;
using android = Android;
using web = System.Web;
using Android.Support.V4.App;
using Android.Support.V4.Util;

namespace RalreLor.Droid
{
    public class FooterPlayerView : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// This is the host activity assigned by the caller, not the fragment's own Activity
        /// property. Drawable lookups, the theme query, the Picasso load, alerts, the transition
        /// and RunOnUiThread all go through it, so it must be set before SetAlbumInfo, ShowPlayer
        /// or SetPlayIcons run.
        /// </summary>
        public Activity activity;
        private ImageView IAlbumCover;
        private Button LPlayPauseButton;
        private TextView LTitle, LContributors, LWork;
        public View InnerFooterView;
        private TrackViewModel currentTrack;
        /// <summary>
        /// Never returns null. A read after construction, or after null was assigned, creates an
        /// empty TrackViewModel and keeps it, so later reads return that same instance.
        /// </summary>
        public TrackViewModel CurrentTrack
        {
            get
            {
                if (currentTrack == null)
                {
                    currentTrack = new TrackViewModel();
                }

                return currentTrack;
            }
            set
            {
                currentTrack = value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Inflated with attachToRoot false so the fragment manager adds the view to the
                // container. The root is kept in InnerFooterView, which SetPlayIcons checks before
                // touching the button.
                InnerFooterView = inflater.Inflate(Resource.Layout.FooterPlayerView, container, false);

                IAlbumCover = InnerFooterView.FindViewById<ImageView>(Resource.Id.ivLPlayerAlbumCover);
                LWork = InnerFooterView.FindViewById<TextView>(Resource.Id.lblWork);
                LTitle = InnerFooterView.FindViewById<TextView>(Resource.Id.lblTitle);
                LContributors = InnerFooterView.FindViewById<TextView>(Resource.Id.lblContributors);
                LPlayPauseButton = InnerFooterView.FindViewById<Button>(Resource.Id.btnPlayPause);

                LPlayPauseButton.Click += (sender, e) =>
                {
                    ActionPlay();
                };

                LinearLayout LrlQueue = InnerFooterView.FindViewById<LinearLayout>(Resource.Id.rlQueue);

                LrlQueue.Click += (c, d) =>
                {
                    ShowPlayer();
                };

                SetAlbumInfo();
                return InnerFooterView;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                // If inflation itself threw, this returns null; if a later lookup or subscription
                // threw, it returns the partly wired view.
                return InnerFooterView;
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            // After the fragment stops, HandleMediaEnded no longer receives the service's
            // end-of-track events.
            App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
        }
        /// <summary>
        /// Nothing is updated unless the track has Audio and a non-empty AlbumCode. Offline covers
        /// come from a local low-res file, falling back to the logo when no path is set or the file
        /// is gone. Other covers come from the network through Picasso.
        /// </summary>
        public void SetAlbumInfo()
        {
            try
            {
                if (CurrentTrack != null && CurrentTrack.Audio != null && !string.IsNullOrEmpty(CurrentTrack.AlbumCode))
                {
                    //check if song is playing in offline mode
                    if (CurrentTrack.Audio.Resource.Contains(OfflineHelper.GetLibraryPath()))
                    {
                        // A track counts as offline when its audio resource path contains the
                        // offline library path, and this branch makes no network request.
                        if (!string.IsNullOrEmpty(CurrentTrack.TrackCoverOfflineLowRes))
                        {
                            if (System.IO.File.Exists(CurrentTrack.TrackCoverOfflineLowRes))
                                IAlbumCover.SetImageBitmap(BitmapFactory.DecodeFile(CurrentTrack.TrackCoverOfflineLowRes));
                            else
                            {
                                Drawable drawable;
                                // Activity.GetDrawable exists from Lollipop on; older versions
                                // load the same logo through Resources.GetDrawable.
                                if (Android.OS.Build.VERSION.SdkInt >= android.OS.BuildVersionCodes.Lollipop)
                                {
                                    drawable = activity.GetDrawable(Resource.Drawable.SELBERIO_Logo);
                                }
                                else
                                {
                                    drawable = activity.Resources.GetDrawable(Resource.Drawable.SELBERIO_Logo);
                                }
                                IAlbumCover.SetImageDrawable(drawable);
                            }
                        }
                        else
                        {
                            Drawable drawable;
                            if (Android.OS.Build.VERSION.SdkInt >= android.OS.BuildVersionCodes.Lollipop)
                            {
                                drawable = activity.GetDrawable(Resource.Drawable.SELBERIO_Logo);
                            }
                            else
                            {
                                drawable = activity.Resources.GetDrawable(Resource.Drawable.SELBERIO_Logo);
                            }
                            IAlbumCover.SetImageDrawable(drawable);
                        }
                    }
                    else
                    {
                        // The URL is the repository root, the low-res image folder, the
                        // URL-encoded album code and ".gif". Picasso loads it asynchronously and
                        // shows the logo until the image arrives.
                        Picasso.With(activity).Load(Globals.CENTRAL_REPO + Globals.CDN_IMAGES_LOW + web.HttpUtility.UrlEncode(CurrentTrack.AlbumCode) + ".gif")
                       .Placeholder(Resource.Drawable.SELBERIO_Logo).Into(IAlbumCover);
                    }
                    LTitle.Text = CurrentTrack.Title;
                    LTitle.Selected = true;
                    LWork.Text = CurrentTrack.Group;
                    LWork.Selected = true;
                    LContributors.Text = AlbumUtility.GetTrackComposers(CurrentTrack, AlbumUtility.ComposerPersonTypes.Composer);
                    LContributors.Selected = true;

                    LPlayPauseButton.Typeface = AndroidFonts.FontAwesome();
                    LPlayPauseButton.SetTextColor(AndroidColors.SELBERIOColorWhite);
                    // Reads the theme's actionBarSize in pixels; Recycle releases the TypedArray
                    // once the value is taken.
                    var styledAttributes = activity.Theme.ObtainStyledAttributes(new int[] { Resource.Attribute.actionBarSize });
                    int buttonParam = (int)styledAttributes.GetDimension(0, 0);
                    styledAttributes.Recycle();
                    //dimensions are given in dp, so use this to convert it to pixel
                    buttonParam = buttonParam - SELBERIOUtility.ConvertDPToPixels(8) * 2;

                    // The button is made square. For example, if actionBarSize resolves to 168 px
                    // and ConvertDPToPixels(8) gives 24, each side is 168 - 48 = 120 px.
                    LPlayPauseButton.LayoutParameters.Width = buttonParam;
                    LPlayPauseButton.LayoutParameters.Height = buttonParam;

                    // The initial state follows the global playing flag. The pause glyph gets no
                    // padding and the play glyph gets 4 dp on the left, the same pairs ActionPlay
                    // and SetPlayIcons use.
                    if (Globals.isAudioPlaying)
                    {
                        LPlayPauseButton.Selected = true;
                        LPlayPauseButton.Text = '\uf04c'.ToString();
                        LPlayPauseButton.SetPadding(0, 0, 0, 0);
                    }
                    else
                    {
                        LPlayPauseButton.Selected = false;
                        LPlayPauseButton.Text = '\uf04b'.ToString();
                        LPlayPauseButton.SetPadding(SELBERIOUtility.ConvertDPToPixels(4), 0, 0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Decides between pause and play from the button's Selected flag, not from
        /// Globals.isAudioPlaying. It then updates the global flag and the button to match the new
        /// state.
        /// </summary>
        private void ActionPlay()
        {
            try
            {
                if (LPlayPauseButton.Selected)
                {
                    App.Current.QUATELORMediaService.PausePlay();
                    Globals.isAudioPlaying = false;
                    // iPlayNumber holds the zero-based position, so Seq is taken as one-based; a
                    // shuffled list keeps its own index.
                    if (!Globals.isPlayListShuffle) Globals.iPlayNumber = CurrentTrack.Seq - 1;
                    LPlayPauseButton.Selected = false;
                    LPlayPauseButton.Text = '\uf04b'.ToString();
                    LPlayPauseButton.SetPadding(SELBERIOUtility.ConvertDPToPixels(4), 0, 0, 0);
                }
                else
                {
                    App.Current.QUATELORMediaService.StartPlay();
                    Globals.isAudioPlaying = true;
                    if (!Globals.isPlayListShuffle) Globals.iPlayNumber = CurrentTrack.Seq - 1;
                    LPlayPauseButton.Selected = true;
                    LPlayPauseButton.Text = '\uf04c'.ToString(); //pause
                    LPlayPauseButton.SetPadding(0, 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // On failure the loading indicator is stopped and an alert is shown. It reports a
                // corrupted offline file when the playing track's PlayerType contains "Offline",
                // and missing audio otherwise.
                ScreenUtility.StopLoading();
                System.Console.WriteLine(ex.Message);
                var errorMessage = "";
                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Contains("Offline"))
                    errorMessage = Messages.OfflineContent_TrackCorrupted;
                else
                    errorMessage = Messages.Err_NoAudio;
                AlertUtility.Alert(activity, Messages.Val_title, errorMessage, false);
            }
        }
        /// <summary>
        /// Opens AudioPlayerPage with a shared-element transition that pairs the cover, title,
        /// button, group and composer views with transition names from AndroidGlobal. NoHistory
        /// keeps the player screen out of the back stack once the user leaves it.
        /// </summary>
        private void ShowPlayer()
        {
            if (CurrentTrack != null && CurrentTrack.Audio != null)
            {
                var intent = new Intent(activity, typeof(AudioPlayerPage));

                intent.SetFlags(ActivityFlags.NoHistory);

                // Lollipop and later use the platform ActivityOptions; earlier versions go through
                // the support library's ActivityOptionsCompat.
                if (Android.OS.Build.VERSION.SdkInt >= android.OS.BuildVersionCodes.Lollipop)
                {
                    var options = ActivityOptions.MakeSceneTransitionAnimation(activity
                            , new Android.Util.Pair(IAlbumCover, AndroidGlobal.AudioPlayer_AlbumCover)
                            , new Android.Util.Pair(LTitle, AndroidGlobal.AudioPlayer_AlbumTitle)
                            , new Android.Util.Pair(LPlayPauseButton, AndroidGlobal.AudioPlayer_PlayButton)
                            , new Android.Util.Pair(LWork, AndroidGlobal.AudioPlayer_WorkTitle)
                            , new Android.Util.Pair(LContributors, AndroidGlobal.AudioPlayer_TrackComposer));
                    StartActivity(intent, options.ToBundle());
                }
                else
                {
                    var options = ActivityOptionsCompat.MakeSceneTransitionAnimation(activity
                            , new Pair(IAlbumCover, AndroidGlobal.AudioPlayer_AlbumCover)
                            , new Pair(LTitle, AndroidGlobal.AudioPlayer_AlbumTitle)
                            , new Pair(LPlayPauseButton, AndroidGlobal.AudioPlayer_PlayButton)
                            , new Pair(LWork, AndroidGlobal.AudioPlayer_WorkTitle)
                            , new Pair(LContributors, AndroidGlobal.AudioPlayer_TrackComposer));
                    StartActivity(intent, options.ToBundle());
                }
            }
            else
            {
                AlertUtility.Alert(activity, Messages.Val_title, Messages.Err_NoAudio, false);
            }

        }
        /// <summary>
        /// Posts the update through RunOnUiThread so it can be called from a non-UI thread, such as
        /// a media event. The null checks skip the update when the view has not been created yet.
        /// </summary>
        public void SetPlayIcons(bool isAudioPlaying)
        {
            try
            {
                activity.RunOnUiThread(() =>
                {
                    if (InnerFooterView != null && LPlayPauseButton != null)
                    {
                        if (isAudioPlaying)
                        {
                            LPlayPauseButton.Selected = true;
                            LPlayPauseButton.Text = '\uf04c'.ToString(); //pause
                            LPlayPauseButton.SetPadding(0, 0, 0, 0);
                        }
                        else
                        {
                            LPlayPauseButton.Selected = false;
                            LPlayPauseButton.Text = '\uf04b'.ToString(); //play
                            LPlayPauseButton.SetPadding(SELBERIOUtility.ConvertDPToPixels(4), 0, 0, 0);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// The button returns to the play state. When looping is on, the labels and cover are also
        /// refreshed from CurrentTrack.
        /// </summary>
        public void HandleMediaEnded(object sender, EventArgs e)
        {
            SetPlayIcons(false);
            if (Globals.isPlayListLoop)
            {
                System.Console.WriteLine("Song [" + AndroidGlobal.CurrentPlayingTrack.Title + "] at Footer Media end");

                try
                {
                    SetAlbumInfo();
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Unable to start playback: " + ex);
                }
            }
        }
    }
}
