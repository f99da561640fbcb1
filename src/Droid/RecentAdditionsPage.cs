/*
 * Shows a portrait list of recently added catalogue entries, with a menu bar, a custom action bar
 * and a player footer fragment that is shared with other activities. On create the page records
 * itself in the navigation history, builds both bars and then loads list data. A cached global
 * list is reused while its expiry is in the future. Otherwise the data is fetched from one of two
 * API calls, chosen by whether the user is free, then stored globally with a one-day expiry. An
 * empty or failed response, or a broken network, shows a popup over the list instead. Media
 * service events are subscribed in OnResume and unsubscribed in OnStop unless the device is
 * locked, and each event re-attaches the footer or refreshes its play icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bitmap.Twoimageswitcher;
using Newtonsoft.Json;
using Java.Net;
using RestSharp;

using UniversalImageLoader.Core;
using Square.Picasso;

namespace RalreLor.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/SELBERIOTheme")]
    public class RecentAdditionsPage : AppCompatActivity
    {
        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        SELBERIOMenuBar SELBERIOMenuToolBar;

        /// <summary>
        /// Set in SetupControls to the loader's singleton instance, initialised there with the
        /// default configuration.
        /// </summary>
        ImageLoader image_loader;

        ListView lvwRecentAdditions;

        /// <summary>
        /// Footer fragment borrowed from the currently playing track; InitFooter points it at this
        /// page each time it is attached.
        /// </summary>
        FooterPlayerView viewFooter;
        /// <summary>
        /// Chooses between adding and replacing the footer fragment; it is reset to false whenever
        /// there is no footer to show, so the next successful attach adds again.
        /// </summary>
        bool FooterLoaded;
        /// <summary>
        /// Guards against subscribing the media handlers twice, since OnResume runs repeatedly; it
        /// is cleared only when OnStop actually unsubscribes.
        /// </summary>
        bool EventHanlderLoaded;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RecentAdditionsPage);

            // Pushes this page's name onto the history that GoBackToPrevious reads to decide
            // whether to finish or go home.
            NavigationUtility.AddNewPage("RecentAdditionsPage");

            InitMenuToolBar();
            InitActionBar();

            // Runs after both bars are built; it starts loading, and the loading path may show
            // popups sized from the list view.
            SetupControls();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The active menu and page name are set in memory and also stored as JSON-serialized
            // user defaults, so both survive restarts.
            Globals.LastActiveMenu = Globals.MenuButton.Home;
            Globals.LastViewController = "RecentAdditionsPage";

            AndroidUserDefaultSetting.SetUserDefault("LastViewController", Newtonsoft.Json.JsonConvert.SerializeObject("RecentAdditionsPage"));

            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", Newtonsoft.Json.JsonConvert.SerializeObject(Globals.MenuButton.Home));

            // Re-initialises the menu bar on every start so its state follows the LastActiveMenu
            // value set just above.
            SELBERIOMenuToolBar.InitMenuBar();
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's up arrow follows the same navigation rule as the hardware back button.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The base handler is not called; GoBackToPrevious decides whether this activity
            // finishes or navigation returns home.
            GoBackToPrevious();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // On a normal stop the handlers are detached. If the stop comes from the screen
            // locking, they stay attached and a lock-screen notification is built instead, with
            // the compat builder on SDK 20 and below.
            if (!ScreenUtility.isDeviceLocked(this))
            {
                App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared -= HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched -= HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState -= HandleMediaPlayingState;
                EventHanlderLoaded = false;
            }
            else
            {
                if ((int)Build.VERSION.SdkInt <= 20)
                {
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                }
                else
                {
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // After a stop while the device was locked, the handlers are still attached and the
            // flag is still true, so they are not subscribed a second time.
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;

                EventHanlderLoaded = true;
            }
            // InitFooter also runs in OnStart; this second call finds FooterLoaded already true
            // and replaces the fragment rather than adding it.
            InitFooter();
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            try
            {
                // The footer is null when no playing track with a stream was available in
                // InitFooter; exceptions while refreshing it are only logged.
                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void GoBackToPrevious()
        {

            // The history is queried twice. If the previous entry is another page, such as
            // "AlbumPage", the last entry is removed and this activity finishes. If the entry is
            // this page (compared case-insensitively) or there is none, navigation returns home.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {

                if (NavigationUtility.GetPreviousPage().ToLower() != "recentadditionspage")
                {
                    NavigationUtility.RemoveLastPage();
                    Finish();
                }
                else
                {
                    NavigationUtility.GoBackToHome();
                }

            }
            else
            {
                NavigationUtility.GoBackToHome();
            }

        }

        private void InitMenuToolBar()
        {
            LinearLayout FooterToolBar = FindViewById<LinearLayout>(Resource.Id.SELBERIOFooterBar);

            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, FooterToolBar);
            SELBERIOMenuToolBar.InitMenuBar();
        }

        private void InitActionBar()
        {
            // Font-icon chevron used as the up indicator, in white at a default size of 48.
            FontIconDrawable icon = new FontIconDrawable(Android.App.Application.Context, FontAwesomeIcon.FA_CHEVRONLEFT.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            // The density is truncated to an int before scaling: 2.0 gives 48, 3.0 gives 72 and
            // 1.5 gives 24. Zero or negative density keeps 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                icon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                icon.size = 48;
            }

            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.actionbar);
            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(icon);
            // The activity label is empty, so the title comes from this inflated view, centred in
            // the action bar.
            View viewActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.ActionBarView, null);
            TextView PageTitle = viewActionBar.FindViewById<TextView>(Resource.Id.pageTitle);
            PageTitle.Text = "Recent Additions";
            Android.Support.V7.App.ActionBar.LayoutParams param = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(viewActionBar, param);
        }

        private void SetupControls()
        {
            image_loader = ImageLoader.Instance;
            image_loader.Init(ImageLoaderConfiguration.CreateDefault(BaseContext));

            lvwRecentAdditions = FindViewById<ListView>(Resource.Id.lvwRecentAdditions);

            // The tapped position indexes the global list directly, so the adapter must be built
            // from that same list; SetRecentAdditions always does this.
            lvwRecentAdditions.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs args)
            {
                var ShowDetail = Globals.RecentAdditionsData[args.Position];
                GoToAlbumPage(ShowDetail.Id);
            };

            LoadRecentAdditions();
        }
        private void LoadRecentAdditions()
        {
            // Cache rule: a non-empty cached list whose UTC expiry is still in the future is shown
            // as is. A null, empty or expired list triggers a fetch.
            if (Globals.RecentAdditionsData != null && Globals.RecentAdditionsData.Count > 0)
            {
                if (Globals.RecentAdditionsDataExpiration > DateTime.UtcNow)
                {
                    SetRecentAdditions();
                }
                else
                {
                    GetRecentAdditions();
                }
            }
            else
            {
                GetRecentAdditions();
            }
        }

        /// <summary>
        /// The loading indicator started here is stopped on every path: by SetRecentAdditions on
        /// success, and directly on an empty response, offline mode or an exception.
        /// </summary>
        private async void GetRecentAdditions()
        {
            try
            {
                // Any earlier offline popup is removed and the list made visible before the
                // network is checked again.
                HideOfflineMode();
                ScreenUtility.StartLoading(this);
                // Globals.NetworkBroken, read on the next line, decides between fetching and
                // showing the offline popup.
                SELBERIOUtility.CheckNetwork(this);
                if (!Globals.NetworkBroken)
                {
                    HideEmptyList();

                    // Free users get the album endpoint, limited by MaxRecords, page "1", whose
                    // data already holds track lists and must be non-empty. Other users get recent
                    // additions limited by MaxRecords_Recent, mapped below.
                    if (Globals.IsFreeUser)
                    {
                        var response = await AndroidAPI.CallGetAlbum(Globals.MaxRecords.ToString(), "1");
                        // The result is applied on the UI thread because it replaces the adapter
                        // and may show popups.
                        RunOnUiThread(() =>
                        {

                            if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Data != null && response.Data.trackLists != null && response.Data.trackLists.Count > 0)
                            {
                                Globals.RecentAdditionsData = response.Data.trackLists;
                                Globals.RecentAdditionsDataExpiration = DateTime.UtcNow.AddDays(1);
                                SetRecentAdditions();
                            }
                            else
                            {
                                ScreenUtility.StopLoading();
                                ShowEmptyList();
                            }
                        });
                    }
                    else
                    {
                        var response = await AndroidAPI.CallGetRecentAdditions(Globals.MaxRecords_Recent.ToString(), "1");
                        RunOnUiThread(() =>
                        {

                            // Only the status and non-null data are checked here. An empty list
                            // still passes, and SetRecentAdditions then shows the empty popup.
                            if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Data != null)
                            {
                                var ListAlbum = response.Data;

                                // CatalogueID becomes Id, which the item click handler later
                                // passes to the album page; UpdatedDate is stored as ReleaseDate.
                                Globals.RecentAdditionsData = ListAlbum.Select(item => new TrackListModel
                                {
                                    Id = item.CatalogueID,
                                    Artwork = item.ArtWork,
                                    ArtworkLowRes = item.ArtWorkLowRes,
                                    Category = item.Category,
                                    Title = item.CatalogueName,
                                    label = item.label,
                                    ReleaseDate = item.UpdatedDate
                                }).ToList();
                                // Both branches give the cached list a one-day lifetime, which
                                // LoadRecentAdditions compares against UtcNow.
                                Globals.RecentAdditionsDataExpiration = DateTime.UtcNow.AddDays(1);
                                SetRecentAdditions();
                            }
                            else
                            {
                                ScreenUtility.StopLoading();
                                ShowEmptyList();
                            }
                        });
                    }


                }
                else
                {
                    ScreenUtility.StopLoading();
                    ShowOfflineMode();
                }



            }
            catch (Exception ex)
            {
                ScreenUtility.StopLoading();
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Binds the global list to a new adapter, or shows the empty popup when there is nothing
        /// to bind, and always stops the loading indicator.
        /// </summary>
        private void SetRecentAdditions()
        {
            if (Globals.RecentAdditionsData != null && Globals.RecentAdditionsData.Count > 0)
            {
                lvwRecentAdditions.Adapter = new SELBERIOListViewAdapter(this, Globals.RecentAdditionsData);
            }
            else
            {
                ShowEmptyList();
            }
            ScreenUtility.StopLoading();
        }

        private void GoToAlbumPage(string CatalogueID)
        {

            var albumIntent = new Intent(this, typeof(AlbumPage));
            // The ID is JSON-serialized, so AlbumPage must deserialize the extra rather than read
            // it as a raw string.
            albumIntent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
            StartActivity(albumIntent);
        }


        /// <summary>
        /// Holds the empty-list popup so HideEmptyList can dismiss and dispose it.
        /// </summary>
        PopupWindow vwEmpty;
        private void ShowEmptyList()
        {
            try
            {
                // The popup is the list's current size less 30dp in each direction, and the list
                // itself is hidden underneath.
                int sizePopupHeight = lvwRecentAdditions.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int sizePopupwidth = lvwRecentAdditions.Width - SELBERIOUtility.ConvertDPToPixels(30);
                lvwRecentAdditions.Visibility = ViewStates.Invisible;
                RelativeLayout layoutForPopupEmpty = FindViewById<RelativeLayout>(Resource.Id.layoutForPopupEmpty);

                View emptyPopupView = LayoutInflater.From(this).Inflate(Resource.Layout.EmptyMessagePage, null);
                // Not focusable, not touchable outside and without a background, so the popup
                // shows only a message.
                vwEmpty = new PopupWindow(emptyPopupView, sizePopupwidth, sizePopupHeight);
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;
                TextView lblTitle = emptyPopupView.FindViewById<TextView>(Resource.Id.lblTitle);
                // The empty popup reuses the recently-played messages.
                lblTitle.Text = Messages.RecentlyPlayed_EmptyTitle;

                lblTitle.Gravity = GravityFlags.Center;
                TextView lblEmptyMessage = emptyPopupView.FindViewById<TextView>(Resource.Id.lblEmptyMessage);
                lblEmptyMessage.Text = Messages.RecentlyPlayed_Empty;
                lblEmptyMessage.Gravity = GravityFlags.Center;
                ImageView imgOffline = emptyPopupView.FindViewById<ImageView>(Resource.Id.imgOffline);
                // The image and button in the shared layout are collapsed to zero size because the
                // empty message uses neither.
                imgOffline.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                Button btnNext = emptyPopupView.FindViewById<Button>(Resource.Id.btnNext);
                btnNext.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(layoutForPopupEmpty, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Restores the list and releases the popup; nulling the field makes later calls harmless.
        /// </summary>
        private void HideEmptyList()
        {
            lvwRecentAdditions.Visibility = ViewStates.Visible;
            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }


        /// <summary>
        /// Holds the offline popup so HideOfflineMode, called at the start of each fetch, can
        /// remove it.
        /// </summary>
        PopupWindow vwOffline;
        private void ShowOfflineMode()
        {
            try
            {
                int sizePopupHeight = lvwRecentAdditions.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int sizePopupwidth = lvwRecentAdditions.Width - SELBERIOUtility.ConvertDPToPixels(30);
                lvwRecentAdditions.Visibility = ViewStates.Invisible;
                RelativeLayout layoutForPopupEmpty = FindViewById<RelativeLayout>(Resource.Id.layoutForPopupEmpty);

                View offlineModePopupView = LayoutInflater.From(this).Inflate(Resource.Layout.EmptyMessagePage, null);
                vwOffline = new PopupWindow(offlineModePopupView, sizePopupwidth, sizePopupHeight);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;
                TextView lblTitle = offlineModePopupView.FindViewById<TextView>(Resource.Id.lblTitle);
                // Entry 0 of the offline messages is the title and entry 1 is the body.
                lblTitle.Text = Messages.OfflineMode_Messages[0];
                lblTitle.Gravity = GravityFlags.Center;
                TextView lblEmptyMessage = offlineModePopupView.FindViewById<TextView>(Resource.Id.lblEmptyMessage);
                lblEmptyMessage.Text = Messages.OfflineMode_Messages[1];
                lblEmptyMessage.Gravity = GravityFlags.Center;

                // The icon height is the screen width minus 60dp, capped at 120dp. A 360dp-wide
                // screen gives 300dp, capped to 120dp; a 160dp screen gives 100dp.
                int size = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (size > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    size = SELBERIOUtility.ConvertDPToPixels(120);
                }


                // A bold font glyph in the disabled-menu colour, unlike the empty popup, which
                // hides its image.
                FontIconDrawable icon = new FontIconDrawable(Android.App.Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);
                var imgOffline = offlineModePopupView.FindViewById<ImageView>(Resource.Id.imgOffline);
                imgOffline.LayoutParameters.Height = size;
                imgOffline.SetImageDrawable(icon);


                Button btnNext = offlineModePopupView.FindViewById<Button>(Resource.Id.btnNext);
                btnNext.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwOffline.ShowAtLocation(layoutForPopupEmpty, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        private void HideOfflineMode()
        {
            lvwRecentAdditions.Visibility = ViewStates.Visible;
            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }

        #region "Set Controler on bottom page - Player footer"
        /// <summary>
        /// The footer attaches only when the playing footer is enabled, a current track has a
        /// footer fragment, and that track has a non-empty stream URL.
        /// </summary>
        private void InitFooter()
        {
            if (Globals.isShowPlayingFooter == true)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        // The shared fragment and the global current activity are pointed at this
                        // page so footer actions and media events act on it.
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        // The first attach adds the fragment; later calls replace it so the
                        // container never holds a second copy.
                        if (FooterLoaded == false)
                        {

                            FooterLoaded = true;

                            // While the device is locked no transaction is committed, but the flag
                            // still becomes true, so the next attach uses Replace.
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Add(Resource.Id.footerPlayer, viewFooter);
                                transaction.Commit();
                            }

                        }
                        else
                        {

                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Replace(Resource.Id.footerPlayer, viewFooter);
                                transaction.Commit();
                            }

                        }
                    }
                    else
                    {
                        FooterLoaded = false;
                    }

                }
                else
                {
                    FooterLoaded = false;
                }
            }
            else
            {
                FooterLoaded = false;
            }
        }

        /// <summary>
        /// When the playlist loops, the footer is re-attached for the next track; otherwise its
        /// icons are only set to the stopped state.
        /// </summary>
        private void HandleMediaEnded(object sender, EventArgs e)
        {
            if (Globals.isPlayListLoop)
            {
                InitFooter();
            }
            else
            {
                if (viewFooter != null)
                {
                    viewFooter.SetPlayIcons(false);
                }
            }
        }

        /// <summary>
        /// Alerts the user, resets the play icons and stops any loading indicator that is still
        /// showing.
        /// </summary>
        private void HandleErrorCatched(object sender, EventArgs e)
        {
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Once media is prepared, the footer is re-attached and its icons are synced to the global
        /// playing flag.
        /// </summary>
        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }

        }

        /// <summary>
        /// Same refresh as for prepared media, run on every change in the playing state.
        /// </summary>
        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }

        }
        #endregion
    }


}
