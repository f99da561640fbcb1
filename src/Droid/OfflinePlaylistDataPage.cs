/*
 * Shows one playlist stored for offline use and plays its tracks. The chosen playlist and an
 * optional track to auto-play come in as JSON intent extras; the tracks are read from offline
 * content, then bound to a title, a cover, a blurred header and a full-height track list inside a
 * scroll view. OnCreate builds the toolbar and controls and shows a loading indicator. For
 * non-free users, OnCreateOptionsMenu builds the page and track menus and calls LoadPlaylist.
 * OnResume and OnStop attach and detach the media service handlers. The playing track, list, album
 * info and footer flag are shared with the rest of the app through Globals, AndroidGlobal and
 * AndroidUserDefaultSetting, and each media event refreshes the row highlight and the player
 * footer.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Graphics.Drawable;
using SQLite;
using Android.Graphics;
using Android.Graphics.Drawables;
using Newtonsoft.Json;

namespace RalreLor.Droid
{
	/// <summary>
	/// Locked to portrait, so the sizes taken from ScreenUtility.ScreenWidth and ScreenHeight for
	/// the header, cover and menu dialogs are worked out for one orientation only.
	/// </summary>
	[Activity(Label = "", Theme = "@style/SELBERIOTheme.Login", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class OfflinePlaylistDataPage : AppCompatActivity
	{
		Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
		/// <summary>
		/// The overflow button added by SetupOptionMenu with item id 1; OnOptionsItemSelected
		/// matches that id to open the page menu.
		/// </summary>
		IMenuItem OptionPlaylist;

        /// <summary>
        /// The footer fragment taken from the current playing track in InitFooter. It stays null
        /// until a track with a stream URL is playing, which is why every handler checks it before
        /// setting play icons.
        /// </summary>
        FooterPlayerView viewFooter;
        SELBERIOMenuBar SELBERIOMenuToolBar;

		/// <summary>
		/// True once the tracks have been bound. While it is true, LoadPlaylist skips the offline
		/// read and only re-runs PreparePlaylist. An empty playlist sets it to false, and so does a
		/// track delete before the reload.
		/// </summary>
		bool PlaylistDataLoaded;
		/// <summary>
		/// Deserialized from the intent in GetExtraValues. Its Resource is the key passed to the
		/// offline loader, and OnStart stores it as the last selected playlist.
		/// </summary>
		PlaylistViewModel SelectedPlaylist;
		/// <summary>
		/// The model returned by the offline loader. Its Resource is compared with
		/// AndroidGlobal.CurrentAlbumInfo.Resource to tell whether the playing audio belongs to
		/// this page.
		/// </summary>
		TrackListModel LoadedPlaylist;
		/// <summary>
		/// The tracks flattened from LoadedPlaylist and ordered by Seq. The list adapter holds this
		/// same list, so a ListView position can index it directly.
		/// </summary>
		List<TrackViewModel> LoadedPlaylistTracks;
		/// <summary>
		/// The track whose item menu is open. DoItemMenuAction reads it when the delete entry is
		/// picked.
		/// </summary>
		TrackViewModel ActionToPlaylistTrack;
		/// <summary>
		/// The optional track to start once the playlist is loaded. PlaySelectedTrack clears it
		/// when it hands playback to the media service, so a later PreparePlaylist does not start
		/// it again.
		/// </summary>
		TrackViewModel AutoPlayTrack { get; set; }
		PlaylistTracksAdapter adapter;
		/// <summary>
		/// The page menu and the per-track menu use the same adapter type. Each gets its own item
		/// list and click handler in SetupOptionMenu.
		/// </summary>
		PlaylistPageRightMenuAdapter PageRightMenuAdapter;
		PlaylistPageRightMenuAdapter ItemRightMenuAdapter;

		ScrollView ScrollViewContainer;
		ListView LoadedPlaylistTracksView;
		LinearLayout PlaylistHeaderView;
		TextView LoadedPlaylistTitle;
		ImageView LoadedPlaylistCover;
		/// <summary>
		/// Kept as fields so the menu action handlers can dismiss and dispose the open dialog.
		/// </summary>
		Android.App.AlertDialog PageRightMenuView;
		Android.App.AlertDialog ItemRightMenuView;

		/// <summary>
		/// The theme's action bar size in pixels. It sets the toolbar height and the top offset of
		/// the artwork header.
		/// </summary>
		int nActionBarHeight;
		/// <summary>
		/// Whether the footer fragment has already gone into playerFooterView, which decides
		/// between Add and Replace in InitFooter.
		/// </summary>
		bool FooterLoaded = false;
		/// <summary>
		/// Guards against subscribing the media handlers twice. OnStop clears it only when it
		/// actually unsubscribes, that is, when the device is not locked.
		/// </summary>
		bool EventHanlderLoaded;
		List<MenuModel> PageRightMenuItems;
		List<MenuModel> ItemRightMenuItems;

		/// <summary>
		/// The bottom pixel of the highlighted row, written by SelectPlayingTrack.
		/// ResizePlaylistTracks scrolls to it, and 0 means scroll to the top.
		/// </summary>
		int itemTempScroll;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Order matters: the layout is set before any FindViewById, the extras are read before
			// anything uses SelectedPlaylist, and the toolbar is installed before SetupControls
			// touches SupportActionBar. An exception is only written to the console, and the steps
			// after it are skipped.
			try
			{
				base.OnCreate(savedInstanceState);
				ScreenUtility.HandleCutOffMode(this, savedInstanceState);
				SetContentView(Resource.Layout.OfflinePlaylistDataPage);

				// Pushes this page onto the navigation stack; GoBackToPrevious and the leave-page
				// alerts later read the entry below it.
				NavigationUtility.AddNewPage("OfflinePlaylistDataPage");

				GetExtraValues();
				ScreenUtility.SetTopOffset();
				InitMenuToolBar();
				InitActionBar();
				SetupControls();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		protected override void OnStart()
		{
			// Persists this page, the active menu and the selected playlist as JSON user defaults,
			// then refreshes the menu bar and the footer each time the activity becomes visible.
			try
			{
				base.OnStart();
				Globals.LastViewController = "OfflinePlaylistDataPage";
				// The page name is serialized with JSON too, so it is stored as a quoted string
				// like the other values.
				AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("OfflinePlaylistDataPage"));
				AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.LastActiveMenu));
				AndroidUserDefaultSetting.SetUserDefault("LastSelectedPlaylist", JsonConvert.SerializeObject(SelectedPlaylist));
				SELBERIOMenuToolBar.InitMenuBar();

				InitFooter();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The first id literal is handled exactly like the back key. Id 1 is the overflow item
            // from SetupOptionMenu, and free users never get its menu.
            if (item.ItemId == 16908332)
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1)
            {
                if (!Globals.IsFreeUser)
                    ShowPlaylistPageRightMenu();
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Back goes through GoBackToPrevious, not the base class, so the navigation stack is
            // updated together with the activity.
            GoBackToPrevious();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Free users get neither the menus nor the LoadPlaylist call from here. Without that
			// call the track list is not filled.
			if (!Globals.IsFreeUser)
			{
				SetupOptionMenu(menu);
				LoadPlaylist();
			}
			return base.OnCreateOptionsMenu(menu);
		}

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            // Regaining focus resyncs the footer's album info and play icons with
            // Globals.isAudioPlaying, which may have changed while another window was on top.
            try
            {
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

        protected override void OnResume()
        {
            base.OnResume();
            // Re-highlights the playing row first, because the track may have changed while the
            // page was hidden.
            SelectPlayingTrack();

            // Subscribes only when not already subscribed. OnStop leaves the handlers attached
            // while the device is locked, and without this flag they would be added a second time
            // on resume.
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                EventHanlderLoaded = true;
            }

            InitFooter();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // With the screen unlocked the handlers are removed and the flag reset. With it locked
            // they stay attached and a lock screen notification is built instead, using the compat
            // builder on SDK 20 and below.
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
                if ((int)Android.OS.Build.VERSION.SdkInt <= 20)
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                else
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
            }
        }

		#region UI Building Helper

		/// <summary>
		/// Both extras are JSON strings. A missing or empty extra leaves the matching field null,
		/// and later code checks for that.
		/// </summary>
		void GetExtraValues()
        {
            var extra = "";
            extra = Intent.GetStringExtra("SelectedPlaylist");
            if (!string.IsNullOrEmpty(extra))
            {
                SelectedPlaylist = JsonConvert.DeserializeObject<PlaylistViewModel>(extra);
            }
            else
            {
                SelectedPlaylist = null;
            }

            var audoplay = "";
            audoplay = Intent.GetStringExtra("AutoPlayTrack");
            if (!string.IsNullOrEmpty(audoplay))
			{
				AutoPlayTrack = JsonConvert.DeserializeObject<TrackViewModel>(audoplay);
			}
			else
			{
				AutoPlayTrack = null;
			}
		}

		void InitMenuToolBar()
        {
            // Wraps the layout's bottom menu container in a SELBERIOMenuBar; OnStart calls
            // InitMenuBar on it again on each start.
            var footerMenu = FindViewById<LinearLayout>(Resource.Id.SELBERIOMenuToolBar);
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, footerMenu);
            SELBERIOMenuToolBar.InitMenuBar();
        }

        void InitActionBar()
		{
			FontIconDrawable LeftMenuIcon = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(),
			AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
			// The icon is 24 times the density cast to int, so the fraction is dropped. Density 3
			// gives 72, and 2.625 gives 48. A density of 0 or less falls back to 48.
			if (ScreenUtility.ScreenDensity > 0)
			{
				LeftMenuIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
			}
			else
			{
				LeftMenuIcon.size = 48;
			}

			Android.Content.Res.TypedArray styledAttributes = this.Theme.ObtainStyledAttributes(
				new int[] { Resource.Attribute.actionBarSize });
			nActionBarHeight = (int)styledAttributes.GetDimension(0, 0);
			styledAttributes.Recycle();

			SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.SELBERIOToolBar);
			SELBERIOToolBar.ContentInsetStartWithNavigation = 0;
			SELBERIOToolBar.ContentInsetEndWithActions = 0;
			SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);
			// On SDK above 18 the toolbar is made taller by the status bar height and the title
			// view gets the same top margin. This lets the bar sit under the status bar while its
			// content stays below it.
			SELBERIOToolBar.LayoutParameters.Height = nActionBarHeight +
				(((int)Android.OS.Build.VERSION.SdkInt <= 18) ? 0 : ScreenUtility.StatusBarHeight);

			SetSupportActionBar(SELBERIOToolBar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(LeftMenuIcon);

			// A custom centered view replaces the default title. It starts empty, and
			// BindPlaylistInfo or ShowEmptyList fill it in.
			View titleBarView = LayoutInflater.From(this).Inflate(Resource.Layout.RightActionBarItem, null);
			LoadedPlaylistTitle = titleBarView.FindViewById<TextView>(Resource.Id.txtEditAlbumTitle);
			LoadedPlaylistTitle.Text = "";
			Android.Support.V7.App.ActionBar.LayoutParams titleBarLayout = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);
			titleBarLayout.Height = nActionBarHeight;
			titleBarLayout.TopMargin = (((int)Android.OS.Build.VERSION.SdkInt <= 18) ? 0 : ScreenUtility.StatusBarHeight);
			SupportActionBar.SetDisplayShowCustomEnabled(true);
			SupportActionBar.SetCustomView(titleBarView, titleBarLayout);
		}

		void SetupControls()
		{
			// Starts the loading indicator. It is stopped later by ResizePlaylistTracks,
			// PreparePlaylist, the media event handlers or the no-data alert path.
			ScreenUtility.StartLoading(this, "Loading Playlist...");

			LoadedPlaylistTracksView = FindViewById<ListView>(Resource.Id.lstLoadedPlaylistTrackData);
			LoadedPlaylistTracksView.Focusable = false;
			// A tap shows the loader and plays the tapped track. The position indexes
			// LoadedPlaylistTracks because the bound adapter holds that same list.
			LoadedPlaylistTracksView.ItemClick += (sender, args) =>
			{
				ScreenUtility.StartLoading(this, "");
				RunOnUiThread(() =>
				{
					PlaySelectedTrack(LoadedPlaylistTracks[args.Position]);
				});
			};

			ScrollViewContainer = FindViewById<ScrollView>(Resource.Id.LoadedPlaylistViewPager);
			ScrollViewContainer.SmoothScrollTo(0, 0);
			// On SDK 23 and later the action bar fades in as the page scrolls. Older versions get
			// a fixed background at alpha 200 instead.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
			{
				ScrollViewContainer.ScrollChange += PlaylistPageScrollView_ScrollChange;

			}
			else
			{
				Android.Graphics.Drawables.Drawable opBackground;
				if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				{
					opBackground = GetDrawable(Resource.Drawable.SELBERIOColorOvershadowWhite);
				}
				else
				{
					opBackground = BaseContext.Resources.GetDrawable(Resource.Drawable.SELBERIOColorOvershadowWhite);
				}

				opBackground.Alpha = 200;
				SupportActionBar.SetBackgroundDrawable(opBackground);
			}
			PlaylistHeaderView = FindViewById<LinearLayout>(Resource.Id.layoutPlaylistImage);
			LoadedPlaylistCover = FindViewById<ImageView>(Resource.Id.imgLoadedPlaylistCover);
			SetAlbumArtworkLayout();
		}

        void SetAlbumArtworkLayout()
        {
            // Worked example, assuming ConvertDPToPixels gives 3px per dp. A 1080px screen gives a
            // cover width of 960, and the 1200px cap is not reached. With a 72px status bar, a
            // 168px action bar and a 60px gap, the header is 960+72+168+60=1260px tall. The cover
            // is then 960x960 with a 240px top margin. Only the height is capped, so on wide
            // screens the cover is wider than tall.
            try
            {
                // Calculate artwork preview size
                int PreviewMaxLength = ScreenUtility.ScreenWidth - (SELBERIOUtility.ConvertDPToPixels(40));
				int PreviewMaxHeight = PreviewMaxLength;
				int nSpace = SELBERIOUtility.ConvertDPToPixels(20);

				Android.Content.Res.TypedArray styledAttributes = this.Theme.ObtainStyledAttributes(
					new int[] { Resource.Attribute.actionBarSize });
				nActionBarHeight = (int)styledAttributes.GetDimension(0, 0);
				styledAttributes.Recycle();
				
				// Limit the image size to max 400dp
				if (PreviewMaxHeight > SELBERIOUtility.ConvertDPToPixels(400))
				{
					PreviewMaxHeight = SELBERIOUtility.ConvertDPToPixels(400);
				}

				// The header height adds the status bar, the action bar and a gap to the artwork
				// height. The cover height below subtracts them again, and its margins put it
				// under the bars.
				PreviewMaxHeight = PreviewMaxHeight + ScreenUtility.StatusBarHeight + nActionBarHeight + nSpace;
				PlaylistHeaderView.LayoutParameters.Width = ScreenUtility.ScreenWidth;
				PlaylistHeaderView.LayoutParameters.Height = PreviewMaxHeight;

				LinearLayout.LayoutParams lpLoadedPlaylistCover = new LinearLayout.LayoutParams(PreviewMaxLength,
					PreviewMaxHeight - (ScreenUtility.StatusBarHeight + nActionBarHeight + nSpace));
				lpLoadedPlaylistCover.TopMargin = nActionBarHeight + ScreenUtility.StatusBarHeight;
				lpLoadedPlaylistCover.BottomMargin = nSpace;
				LoadedPlaylistCover.LayoutParameters = lpLoadedPlaylistCover;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

		void SetupOptionMenu(IMenu menu, bool visible = true)
		{
			FontIconDrawable MoreMenuIcon;
			// Passing false draws a blank glyph, which keeps the item and its id but shows no
			// icon.
			if (visible)
			{
				MoreMenuIcon = new FontIconDrawable(Android.App.Application.Context, '\uF39B'.ToString(),
					AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
			}
			else
			{
				MoreMenuIcon = new FontIconDrawable(Android.App.Application.Context, " ",
					AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
			}
			// Set Font Icon size
			if (ScreenUtility.ScreenDensity > 0)
			{
				MoreMenuIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
			}
			else
			{
				MoreMenuIcon.size = 48;
			}

			// Group 0, id 1, order 0. OnOptionsItemSelected relies on this id 1.
			OptionPlaylist = menu.Add(0, 1, 0, "");
			OptionPlaylist.SetIcon(MoreMenuIcon);
			OptionPlaylist.SetShowAsAction(ShowAsAction.Always);

			if (PageRightMenuItems != null && PageRightMenuItems.Count > 0)
			{
				PageRightMenuItems = null;
			}
			// Both menu lists are rebuilt on each call, with ids 1 and 2. The action handlers
			// match entries by name, not by id: "cancel" must match exactly, and anything
			// containing "delete" deletes.
			PageRightMenuItems = new List<MenuModel>();

			var iID = 1;
			PageRightMenuItems.Add(new MenuModel()
			{
				MenuID = iID,
				MenuName = "Delete Playlist",
				MenuIcon = FontAwesomeIcons.trash_alt
			});
			iID += 1;
			PageRightMenuItems.Add(new MenuModel()
			{
				MenuID = iID,
				MenuName = "Cancel",
				MenuIcon = '\uF009'
			});

			PageRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, PageRightMenuItems);
			PageRightMenuAdapter.ItemClick += (sender, args) => DoPageMenuAction(args);

			if (ItemRightMenuItems != null && ItemRightMenuItems.Count > 0)
			{
				ItemRightMenuItems = null;
			}
			ItemRightMenuItems = new List<MenuModel>();

			iID = 1;
			ItemRightMenuItems.Add(new MenuModel()
			{
				MenuID = iID,
				MenuName = "Delete Playlist Track",
				MenuIcon = FontAwesomeIcons.trash_alt
			});
			iID += 1;
			ItemRightMenuItems.Add(new MenuModel()
			{
				MenuID = iID,
				MenuName = "Cancel",
				MenuIcon = '\uF009'
			});

			ItemRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, ItemRightMenuItems);
			ItemRightMenuAdapter.ItemClick += (sender, args) => DoItemMenuAction(args);
		}

		async void LoadPlaylist()
		{
			try
			{
				// Once data has been bound, a repeat call only replays the auto-play or highlight
				// step and stops the loader, with no offline read.
				if (PlaylistDataLoaded == true)
				{
                    PlaylistDataLoaded = true;

					PreparePlaylist();
					ScreenUtility.StopLoading();
					return;
				}
				else
				{
					// Asynchronous read of the offline playlist keyed by
					// SelectedPlaylist.Resource. The result is handled on the UI thread.
					var response = await AndroidDownloadHelper.GetPlaylistFromOfflineContent(SelectedPlaylist.Resource);

					RunOnUiThread(() =>
					{
						// Three outcomes. One or more tracks: the list is bound through
						// PreparePlaylist(true). Zero tracks: the empty popup is shown and the
						// flag stays false. A null response or null tracks: an alert is shown and
						// the page is left.
						if (response != null && response.Tracks != null && response.Tracks.Count > 0)
						{
							if (LoadedPlaylistTracksView != null)
							{
								// The adapter is reset with a null list first, so rows from an
								// earlier load are dropped before the new ones are bound.
								LoadedPlaylistTracksView.Adapter = new PlaylistTracksAdapter(this, null, false, false);
							}
							LoadedPlaylist = new TrackListModel();
							LoadedPlaylist = response;

							PreparePlaylist(true);
							PlaylistDataLoaded = true;
							return;
						}
						else if (response != null && response.Tracks != null && response.Tracks.Count == 0)
						{
							if (LoadedPlaylistTracksView != null)
							{
								LoadedPlaylistTracksView.Adapter = new PlaylistTracksAdapter(this, null, false, false);
							}
							ScreenUtility.StopLoading();
							LoadedPlaylist = new TrackListModel();
							LoadedPlaylist = response;
							ShowEmptyList();

							PlaylistDataLoaded = false;
							return;
						}
						else
						{ 
							ScreenUtility.StopLoading();
							AlertUtility.Alert(this, Messages.API_title, Messages.Playlist_NoPlaylistInfoFound, () =>
							{
								// If the page below is not another copy of this page, the activity
								// just finishes. Otherwise the stack is cleared and HomePage
								// starts as a new task.
								if (NavigationUtility.GetPreviousPage().ToLower() != "offlineplaylistdatapage")
								{
									NavigationUtility.RemoveLastPage();
									this.Finish();
								}
								else
								{
									Intent localIntent = new Intent(Android.App.Application.Context, typeof(HomePage));
									localIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
									NavigationUtility.ClearNavigationStack();
									Android.App.Application.Context.StartActivity(localIntent);
								}
							});
						}
					});
				}
			}
			catch (Exception ex)
			{
				ScreenUtility.StopLoading();
				Console.WriteLine(ex.Message);
			}
		}

		void PreparePlaylist(bool initSetup = false)
		{
			try
			{
				// Init Playlist Data
				if (initSetup)
				{
					BindPlaylistInfo();
					BindPlaylistTracks();
				}

				// Play the preselected track if any
				if (AutoPlayTrack != null && !string.IsNullOrEmpty(AutoPlayTrack.AlbumCode))
				{
					var selectedTrack = LoadedPlaylistTracks.Where(t =>
						t.AlbumCode == AutoPlayTrack.AlbumCode &&
						t.AlbumTitle == AutoPlayTrack.AlbumTitle &&
						t.Disc == AutoPlayTrack.Disc &&
						t.Track == AutoPlayTrack.Track &&
						t.Title == AutoPlayTrack.Title &&
						!t.DisplayAsWork).FirstOrDefault();
					if (selectedTrack != null && !string.IsNullOrEmpty(selectedTrack.Title) && !string.IsNullOrEmpty(selectedTrack.AlbumCode) &&
						!string.IsNullOrEmpty(selectedTrack.Audio.Resource) && !string.IsNullOrEmpty(selectedTrack.AlbumTitle) &&
						selectedTrack.Disc > 0 && selectedTrack.Track > 0)
					{
						PlaySelectedTrack(selectedTrack);
					}
				}
				else
				{
					// With no auto-play track, the playing row is highlighted and the loader
					// stopped.
					SelectPlayingTrack();
					ScreenUtility.StopLoading();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				ScreenUtility.StopLoading();
			}
		}

		void BindPlaylistInfo()
		{
			// With no loaded playlist or an empty Id, the header gets a flat color and an empty
			// title.
			if (LoadedPlaylist != null && !string.IsNullOrEmpty(LoadedPlaylist.Id))
			{
				LoadedPlaylistTitle.Text = LoadedPlaylist.Title;

				string playerPic = "";
				if (!string.IsNullOrEmpty(LoadedPlaylist.Artwork.Resource))
				{
					if (File.Exists(LoadedPlaylist.Artwork.Resource))
					{
						playerPic = LoadedPlaylist.Artwork.Resource;
					}
					else
					{
						playerPic = "drawable://" + Resource.Drawable.selberio_blank_album;
					}
				}
				else
				{
					playerPic = "drawable://" + Resource.Drawable.selberio_blank_album;
				}

				// The file is decoded twice. One bitmap is shown sharp in the cover and the other
				// is blurred with radius 24.
				Bitmap playerBM = BitmapFactory.DecodeFile(playerPic);
				Bitmap contentBM = BitmapFactory.DecodeFile(playerPic);
				LoadedPlaylistCover.SetImageBitmap(playerBM);

				#region Blurred image for playlist page
				Bitmap bmBlurImage = BitmapUtility.BlurImage(this, contentBM, 24);
				if (bmBlurImage != null)
				{
					// The blurred artwork becomes the header background at alpha 96 out of 255. If
					// the blur returns null, the header falls back to the flat overshadow color.
					Android.Graphics.Drawables.Drawable dwBlurImage = new BitmapDrawable(this.Resources, bmBlurImage) { Alpha = 96 }; ;
					PlaylistHeaderView.Background = dwBlurImage;
				}
				else
				{
					PlaylistHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
				}
				#endregion
			}
			else
			{
				PlaylistHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
				LoadedPlaylistTitle.Text = "";
			}
		}

		void BindPlaylistTracks()
		{
			// Flattens the playlist through AlbumUtility and sorts by Seq, so list positions
			// follow playlist order and Seq - 1 can serve as an index elsewhere.
			LoadedPlaylistTracks = AlbumUtility.GetPlaylistList(LoadedPlaylist, true).OrderBy(t => t.Seq).ToList();
			adapter = new PlaylistTracksAdapter(this, LoadedPlaylistTracks, true, true);
			LoadedPlaylistTracksView.Adapter = adapter;
			// Posted so the resize runs after the ListView has taken its new adapter.
			LoadedPlaylistTracksView.Post(() =>
			   {
				   ResizePlaylistTracks();
			   });
		}

		void ResizePlaylistTracks()
		{
			int listHeight = 0;
			// Each row is taken as 54dp. The list is made tall enough for every row, so the outer
			// ScrollView does all the scrolling. For example, 10 tracks at 3px per dp give 10 ×
			// 162 = 1620px. No tracks give a height of 0.
			int rowHeight = SELBERIOUtility.ConvertDPToPixels(54);
			LoadedPlaylistTracksView.RefreshDrawableState();
			if (LoadedPlaylistTracks != null && LoadedPlaylistTracks.Count > 0)
			{
				listHeight += (LoadedPlaylistTracks.Count * rowHeight);
			}
			else
			{
				listHeight = 0;
			}

			LoadedPlaylistTracksView.LayoutParameters.Height = listHeight;
			if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
			{
				LoadedPlaylistTracksView.RequestApplyInsets();
			}
			LoadedPlaylistTracksView.Invalidate();
			LoadedPlaylistTracksView.RequestLayout();

			if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
			{
				ScrollViewContainer.RequestApplyInsets();
			}
			ScrollViewContainer.ComputeScroll();
			ScrollViewContainer.Invalidate();
			ScrollViewContainer.RequestLayout();
			// Posted again so highlighting and scrolling run after the new height is laid out. It
			// scrolls to the playing row's bottom, or to the top, and then ends the loading
			// indicator.
			ScrollViewContainer.Post(() =>
			{
				SelectPlayingTrack();

                if (itemTempScroll > 0)
                {
                    ScrollViewContainer.SmoothScrollTo(0, itemTempScroll);
                }
                else
                {
                    ScrollViewContainer.SmoothScrollTo(0, 0);
                }
				ScreenUtility.StopLoading();
			});
		}

		void GoBackToPrevious()
        {
            // Example: with the previous page as "albumpage", the top entry is removed and the
            // activity finishes. With no previous page, or when the previous page is this page or
            // audioplayerpage, navigation goes home instead.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "offlineplaylistdatapage" && NavigationUtility.GetPreviousPage().ToLower() != "audioplayerpage")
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

		void ShowEmptyList()
		{
			try
			{
				// Popup size: the scroll view's size less a 30dp margin
				int popupHeight = ScrollViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
				int popupWidth = ScrollViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

				if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				{
					SupportActionBar.SetBackgroundDrawable(GetDrawable(Resource.Drawable.SELBERIOColorOvershadowWhite));
				}
				else
				{
					SupportActionBar.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.SELBERIOColorOvershadowWhite));
				}
				if (LoadedPlaylist != null && !string.IsNullOrEmpty(LoadedPlaylist.Id))
				{
					LoadedPlaylistTitle.Text = LoadedPlaylist.Title;
				}
				// The scroll view is hidden, and the message appears in a popup centered on the
				// empty-list container.
				ScrollViewContainer.Visibility = ViewStates.Invisible;

				RelativeLayout viewEmptyList = FindViewById<RelativeLayout>(Resource.Id.EmptyPlaylistContainer);
				View contentView = LayoutInflater.From(this).Inflate(Resource.Layout.EmptyOrNoContentView, null);

				// Create our popup window
				PopupWindow popup = new PopupWindow(contentView, popupWidth, popupHeight);

				popup.Focusable = false;
				popup.SetBackgroundDrawable(null);
				popup.OutsideTouchable = false;

				ImageView imgLogo = contentView.FindViewById<ImageView>(Resource.Id.imgLogo);
				// Logo and login button are collapsed with 0x0 layout params, so only the two
				// message lines show.
				imgLogo.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
				TextView txtMessage1 = contentView.FindViewById<TextView>(Resource.Id.txtMessage1);
				txtMessage1.Text = Messages.OfflineContent_PlaylistEmpty[0];
				txtMessage1.RequestFocus();
				txtMessage1.Gravity = GravityFlags.Center;
				TextView txtMessage2 = contentView.FindViewById<TextView>(Resource.Id.txtMessage2);
				txtMessage2.Text = Messages.OfflineContent_PlaylistEmpty[1];
				txtMessage2.Gravity = GravityFlags.Center;
				Button btnLogin = contentView.FindViewById<Button>(Resource.Id.btnlogin);
				btnLogin.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

				// Display the popup
				popup.ShowAtLocation(viewEmptyList, GravityFlags.Center, 0, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Fades the action bar background in with scroll position. It is attached only on SDK 23
		/// and later, where ScrollChange is available.
		/// </summary>
		void PlaylistPageScrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
		{
			var iScrollY = e.ScrollY;

			// The alpha rises by 2 per dp scrolled and is clamped to 0 to 255. On a density-3
			// screen a scroll of 300px gives 100dp, which is an alpha of 200. Integer division by
			// a density cast to int drops any fraction, so 2.625 counts as 2 and 0.75 as 1.
			var nTransparent = e.ScrollY / Math.Max(1, (int)ScreenUtility.ScreenDensity);
			nTransparent = nTransparent * 2;

			Android.Graphics.Drawables.Drawable opBackground;
			// A drawable is fetched on each event before its alpha is changed.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				opBackground = GetDrawable(Resource.Drawable.SELBERIOColorOvershadowWhite);
			}
			else
			{
				opBackground = this.Resources.GetDrawable(Resource.Drawable.SELBERIOColorOvershadowWhite);
			}

			if (nTransparent < 0)
			{
				nTransparent = 0;
			}
			else if (nTransparent >= 255)
			{
				nTransparent = 255;
			}

			// Scrolled exactly to the top, the bar is fully transparent whatever the clamp
			// produced.
			if (iScrollY == 0)
			{
				nTransparent = 0;
			}

			opBackground.Alpha = nTransparent;
			SupportActionBar.SetBackgroundDrawable(opBackground);
		}

        void ShowPlaylistPageRightMenu()
        {
            try
            {
                // The dialog is created and shown, then its window content is swapped for the
                // LoadedPlaylistRightMenu layout. The empty title and message set here only serve
                // to build it.
                Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
                dialog.SetTitle("");
                dialog.SetMessage("");
                PageRightMenuView = dialog.Create();
                // Showing a dialog from a finishing activity is skipped.
                if (this.IsFinishing) return;
                PageRightMenuView.Show();

                var window = PageRightMenuView.Window;
                window.SetContentView(Resource.Layout.LoadedPlaylistRightMenu);
                window.Attributes.WindowAnimations = Resource.Style.RightMenu_animation;

                Android.Graphics.Drawables.Drawable opBackground;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    opBackground = GetDrawable(Resource.Drawable.SELBERIOBlackAlphaBackground);
                }
                else
                {
                    opBackground = this.Resources.GetDrawable(Resource.Drawable.SELBERIOBlackAlphaBackground);
                }

                window.SetBackgroundDrawable(opBackground);
                // A full-screen window with an 0.8 dim and blur-behind flag; the layout supplies
                // the slide animation.
                window.SetDimAmount(0.8f);
                window.AddFlags(WindowManagerFlags.BlurBehind);
                window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

                TextView txtTitle = window.FindViewById<TextView>(Resource.Id.txtLoadedPlaylistRightMenuTitle);
                txtTitle.Text = LoadedPlaylist.Title;
                txtTitle.Gravity = GravityFlags.Center;
                TextView txtArtist = window.FindViewById<TextView>(Resource.Id.txtLoadedPlaylistRightMenuArtist);
                txtArtist.Text = "";
                txtArtist.Gravity = GravityFlags.Center;
                // The artist line is collapsed with 0x0 params, because the page menu shows only
                // the playlist title.
                txtArtist.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                // The cover height is stepped. With a 1080px screen at 3px per dp, size is 1080 -
                // 180 = 900, which is under 1200 but over 600, so it becomes 600. Sizes above
                // 400dp become 400dp. Only sizes of 200dp or less keep their own value.
                int size = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                int iImageSelect = size;
                if (size > SELBERIOUtility.ConvertDPToPixels(400))
                {
                    iImageSelect = SELBERIOUtility.ConvertDPToPixels(400);
                }
                else if (size > SELBERIOUtility.ConvertDPToPixels(200))
                {
                    iImageSelect = SELBERIOUtility.ConvertDPToPixels(200);
                }

                string playerPic = "";
                if (!string.IsNullOrEmpty(LoadedPlaylist.Artwork.Resource))
                {
                    if (File.Exists(LoadedPlaylist.Artwork.Resource))
                    {
                        playerPic = LoadedPlaylist.Artwork.Resource;
                    }
                    else
                    {
                        playerPic = "drawable://" + Resource.Drawable.selberio_blank_album;
                    }
                }
                else
                {
                    playerPic = "drawable://" + Resource.Drawable.selberio_blank_album;
                }

                var coverImage = window.FindViewById<ImageView>(Resource.Id.imgLogo);
                coverImage.LayoutParameters.Height = iImageSelect;
                coverImage.SetImageBitmap(BitmapFactory.DecodeFile(playerPic));

                RecyclerView PlaylistPageRightMenuView = window.FindViewById<RecyclerView>(Resource.Id.LoadedPlaylistRightMenuListView);
                var layoutManagerLoadedPlaylist = new LinearLayoutManager(this);
                // The page adapter built in SetupOptionMenu is reused, so its click handler goes
                // to DoPageMenuAction.
                PlaylistPageRightMenuView.SetAdapter(PageRightMenuAdapter);
                PlaylistPageRightMenuView.SetLayoutManager(layoutManagerLoadedPlaylist);
                PlaylistPageRightMenuView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                PageRightMenuView.SetTitle("");
                PageRightMenuView.SetMessage("");
                PageRightMenuView.SetCanceledOnTouchOutside(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void ShowTrackListMenu(TrackViewModel itemSelected)
        {
            // Records the target track before showing the menu; DoItemMenuAction deletes whichever
            // track is stored here.
            if (ActionToPlaylistTrack != null)
            {
                ActionToPlaylistTrack = null;
            }
            ActionToPlaylistTrack = itemSelected;

            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
            dialog.SetTitle("");
            dialog.SetMessage("");
            ItemRightMenuView = dialog.Create();
            if (this.IsFinishing) return;
            ItemRightMenuView.Show();

            var window = ItemRightMenuView.Window;
            window.SetContentView(Resource.Layout.LoadedPlaylistRightMenu);
            window.Attributes.WindowAnimations = Resource.Style.RightMenu_animation;

            Android.Graphics.Drawables.Drawable opBackground;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                opBackground = GetDrawable(Resource.Drawable.SELBERIOBlackAlphaBackground);
            }
            else
            {
                opBackground = this.Resources.GetDrawable(Resource.Drawable.SELBERIOBlackAlphaBackground);
            }

            window.SetBackgroundDrawable(opBackground);
            window.SetDimAmount(0.8f);
            window.AddFlags(WindowManagerFlags.BlurBehind);
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            TextView txtTitle = window.FindViewById<TextView>(Resource.Id.txtLoadedPlaylistRightMenuTitle);
            // Unlike the page menu, the second line shows the track's album title and is not
            // collapsed.
            txtTitle.Text = itemSelected.Title;
            txtTitle.Gravity = GravityFlags.Center;
            TextView txtArtist = window.FindViewById<TextView>(Resource.Id.txtLoadedPlaylistRightMenuArtist);
            txtArtist.Text = itemSelected.AlbumTitle;
            txtArtist.Gravity = GravityFlags.Center;

            int size = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
            int iImageSelect = size;
            if (size > SELBERIOUtility.ConvertDPToPixels(400))
            {
                iImageSelect = SELBERIOUtility.ConvertDPToPixels(400);
            }
            else if (size > SELBERIOUtility.ConvertDPToPixels(200))
            {
                iImageSelect = SELBERIOUtility.ConvertDPToPixels(200);
            }

            var coverImage = window.FindViewById<ImageView>(Resource.Id.imgLogo);
            string playerPic = "";
            // The cover uses the track's offline hi-res image when that file exists, and otherwise
            // the blank album fallback.
            if (!string.IsNullOrEmpty(itemSelected.TrackCoverOfflineHiRes))
            {
                if (File.Exists(itemSelected.TrackCoverOfflineHiRes))
                {
                    playerPic = itemSelected.TrackCoverOfflineHiRes;
                }
                else
                {
                    playerPic = "drawable://" + Resource.Drawable.selberio_blank_album;
                }
            }
            else
            {
                playerPic = "drawable://" + Resource.Drawable.selberio_blank_album;
            }
            coverImage.LayoutParameters.Height = iImageSelect;
            coverImage.SetImageBitmap(BitmapFactory.DecodeFile(playerPic));

            RecyclerView PlaylistPageRightMenuView = window.FindViewById<RecyclerView>(Resource.Id.LoadedPlaylistRightMenuListView);
            var layoutManagerLoadedPlaylist = new LinearLayoutManager(this);
            // The item adapter is used, so clicks reach DoItemMenuAction.
            PlaylistPageRightMenuView.SetAdapter(ItemRightMenuAdapter);
            PlaylistPageRightMenuView.SetLayoutManager(layoutManagerLoadedPlaylist);
            PlaylistPageRightMenuView.SetBackgroundColor(Android.Graphics.Color.Transparent);

            ItemRightMenuView.SetTitle("");
            ItemRightMenuView.SetMessage("");
            ItemRightMenuView.SetCanceledOnTouchOutside(false);
        }

        void DoPageMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            // Names are lowercased before matching. "Cancel" only closes the dialog, while "Delete
            // Playlist" contains "delete", so it closes the dialog and asks for confirmation.
            // Nothing happens if no dialog is stored.
            if (args != null &&
                PageRightMenuView != null &&
                args.MenuItem != null &&
                args.MenuItem.MenuName.ToLower() == "cancel")
            {
                PageRightMenuView.Dismiss();
                PageRightMenuView.Dispose();
            }
            else if (args != null &&
                PageRightMenuView != null &&
                args.MenuItem != null &&
                args.MenuItem.MenuName.ToLower().Contains("delete"))
            {
                PageRightMenuView.Dismiss();
                PageRightMenuView.Dispose();

                ToDeletePlaylist();
            }
        }

        void DoItemMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null &&
                ItemRightMenuView != null &&
                args.MenuItem != null &&
                args.MenuItem.MenuName.ToLower() == "cancel")
            {
                ItemRightMenuView.Dismiss();
                ItemRightMenuView.Dispose();
            }
            else if (args != null &&
                ItemRightMenuView != null &&
                args.MenuItem != null &&
                args.MenuItem.MenuName.ToLower().Contains("delete")
                )
            {
                ItemRightMenuView.Dismiss();
                ItemRightMenuView.Dispose();

                // The delete proceeds only when a target track was stored by ShowTrackListMenu.
                if (ActionToPlaylistTrack != null)
                {
                    ToDeleteTrack(ActionToPlaylistTrack);
                }
            }
        }

        void SelectPlayingTrack()
        {
            // Highlights only when playing audio belongs to this page: the album info's Resource
            // equals the playlist's, and the player type contains "offlineplaylist". Otherwise
            // rows are left untouched.
            if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentAlbumInfo != null &&
                LoadedPlaylist != null && AndroidGlobal.CurrentAlbumInfo.Resource == LoadedPlaylist.Resource &&
                AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower().Contains("offlineplaylist"))
            {
                int rowIndex = PlayersUtility.GetRowNo(LoadedPlaylistTracks);
                // Clears every row background before the playing row is tinted. The list is sized
                // to hold every row, so child indexes are taken as row indexes.
                for (var iIndex = 0; iIndex < LoadedPlaylistTracksView.Count; iIndex++)
                {
                    try
                    {
                        RunOnUiThread(() =>
                        {
                            var itemView = (ViewGroup)LoadedPlaylistTracksView.GetChildAt(iIndex);
                            if (itemView != null)
                            {
                                itemView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        continue;
                    }
                }

                if (rowIndex >= 0)
                {
                    try
                    {
                        RunOnUiThread(() =>
                        {
                            View item = LoadedPlaylistTracksView.GetChildAt(rowIndex);
                            if (item != null)
                            {
                                // The tinted row's Bottom is saved so ResizePlaylistTracks can
                                // scroll the outer view down to it. A row not yet created gives 0.
                                itemTempScroll = item.Bottom;
                                item.SetBackgroundColor(AndroidColors.SELBERIOColorAlphaLightBlue);
                            }
                            else
                            {
                                itemTempScroll = 0;
                            }
                            LoadedPlaylistTracksView.SetSelection(rowIndex);
                        });

                        // Marks this page as the activity that currently owns playback.
                        AndroidGlobal.currentPlayingActivity = this;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        // No row matches the playing track, so the saved scroll is reset and the
                        // list scrolls back to the top.
                        itemTempScroll = 0;
                        RunOnUiThread(() =>
                        {
                            // deselect the currently highlighted row
                            LoadedPlaylistTracksView.SetSelection(-1);
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

		public void PlaySelectedTrack(TrackViewModel selectedTrack, bool PlayNewTrack = true, bool GoToPlayerPage = false)
		{
			// A track with no audio model stops the loader and shows an alert instead of playing.
			if (selectedTrack.Audio == null)
			{
				ScreenUtility.StopLoading();
				AlertUtility.Alert(this, Messages.Val_title, Messages.Err_NoAudio);
				return;
			}

			if (PlayNewTrack)
			{
				// The playing track, list, track group and album info go to AndroidGlobal and are
				// persisted as JSON. Passing PlayNewTrack false keeps the current list and only
				// updates the footer and highlight state.
				AndroidGlobal.CurrentPlayingTrack = selectedTrack;
				AndroidGlobal.CurrentPlayingList = LoadedPlaylistTracks;
				AndroidGlobal.CurrentTrackGroup = LoadedPlaylistTracks;
				AndroidGlobal.CurrentAlbumInfo = LoadedPlaylist;

				// Init shuffle list
				if (Globals.isPlayListShuffle)
				{
					AndroidGlobal.OriginalPlayList = LoadedPlaylistTracks;
					AndroidGlobal.CurrentPlayingList = PlayersUtility.GetShuffleList(selectedTrack.Seq - 1, AndroidGlobal.CurrentPlayingList);
				}

				string currentPlayingList = JsonConvert.SerializeObject(AndroidGlobal.CurrentPlayingList);
				string currentTrackGroup = JsonConvert.SerializeObject(AndroidGlobal.CurrentTrackGroup);
				string currentAlbumInfo = JsonConvert.SerializeObject(AndroidGlobal.CurrentAlbumInfo);
				AndroidUserDefaultSetting.SetUserDefault("CurrentPlayingList", currentPlayingList);
				AndroidUserDefaultSetting.SetUserDefault("CurrentTrackGroup", currentTrackGroup);
				AndroidUserDefaultSetting.SetUserDefault("CurrentAlbumInfo", currentAlbumInfo);
			}

			Globals.isShowPlayingFooter = true;
			string showFooter = JsonConvert.SerializeObject(Globals.isShowPlayingFooter);
			AndroidUserDefaultSetting.SetUserDefault("isShowPlayingFooter", showFooter);

            Globals.isAudioPlaying = true;
            // Seq is 1-based, so Seq 3 gives index 2 without shuffle; with shuffle the index is 0.
            Globals.iPlayNumber = Globals.isPlayListShuffle ? 0 : selectedTrack.Seq - 1;
            SelectPlayingTrack();

            // The player page opens with NoHistory and is not kept on the back stack. Otherwise
            // the media service plays the current list, and AutoPlayTrack is cleared first.
            if (GoToPlayerPage)
            {
                ScreenUtility.StopLoading();
                var intent = new Intent(this, typeof(AudioPlayerPage));
                intent.SetFlags(ActivityFlags.NoHistory);
                StartActivity(intent);
            }
            else
            {
                AutoPlayTrack = null;
                App.Current.QUATELORMediaService.PlayCurrentTrackFromCurrentList(this);
            }
		}

		/// <summary>
		/// Asks for confirmation; Continue deletes every loaded track with DeleteMain set, so the
		/// playlist itself is removed.
		/// </summary>
		void ToDeletePlaylist()
		{
			try
			{
				Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
				builder.SetTitle("");
				builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
				builder.SetPositiveButton("Continue", (c, ev) =>
				{
					DoDeletePlaylist(LoadedPlaylistTracks, true);
				});
				builder.SetNegativeButton("Cancel", (c, ev) =>
				{
					builder.Dispose();
				});
				builder.SetCancelable(false);
				builder.Create().Show();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Same confirmation, but only this one track is deleted, and DeleteMain stays false.
		/// </summary>
		void ToDeleteTrack(TrackViewModel selectedTrack)
		{
			try
			{
				Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
				builder.SetTitle("");
				builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
				builder.SetPositiveButton("Continue", (c, ev) =>
				{
					List<TrackViewModel> selectedTracks = new List<TrackViewModel>();
					selectedTracks.Add(selectedTrack);

					DoDeletePlaylist(selectedTracks);
				});
				builder.SetNegativeButton("Cancel", (c, ev) =>
				{
					builder.Dispose();
				});
				builder.SetCancelable(false);
				builder.Create().Show();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		async void DoDeletePlaylist(List<TrackViewModel> selectedTracks, bool DeleteMain = false)
		{
			try
			{
				// The user name from user defaults is passed with the request. The result is
				// handled on the UI thread, and exceptions are only logged.
				var result = await AndroidDownloadHelper.DeletePlaylistAsync(this, LoadedPlaylist, selectedTracks, AndroidUserDefaultSetting.GetUserName(), DeleteMain);
				RunOnUiThread(() =>
				{
					HandleDeleteResponse(result, DeleteMain);
				});
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		void HandleDeleteResponse(AndroidDownloadHelper.OfflineDeleteResult result, bool deletemain = false)
		{
            var message = "";

            // A successful playlist delete alerts and then leaves the page by the same rule as the
            // no-data path. A successful track delete alerts, clears PlaylistDataLoaded and
            // reloads, so the offline content is read again and rebound. Any other result shows
            // the failure message.
            if (result == AndroidDownloadHelper.OfflineDeleteResult.Success)
			{
				if (deletemain)
				{
					AlertUtility.Alert(this, Messages.OfflineMode_DeleteMessages[2], "You will now be redirected to the previous page.", () =>
					{
						if (NavigationUtility.GetPreviousPage().ToLower() != "offlineplaylistdatapage")
						{
							NavigationUtility.RemoveLastPage();
							Finish();
						}
						else
						{
							Intent localIntent = new Intent(Android.App.Application.Context, typeof(HomePage));
							localIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
							NavigationUtility.ClearNavigationStack();
							Android.App.Application.Context.StartActivity(localIntent);
						}
					});
				}
				else
				{
					AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[2], () =>
					{
						PlaylistDataLoaded = false;
						LoadPlaylist();
					});
				}
			}
			else
			{
                message = Messages.API_FailToDeletePlaylist;
			}

            if (!string.IsNullOrEmpty(message))
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, message);
            }
		}

        void InitFooter()
        {
            // The footer needs three things: the footer flag on, a current track with a footer
            // view, and a non-empty UrlStream. If any is missing, FooterLoaded is reset, so the
            // next call adds the fragment again.
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;
                        // The first time the fragment is added, later calls replace it. No
                        // transaction runs while the device is locked, yet FooterLoaded is still
                        // set.
                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Add(Resource.Id.playerFooterView, viewFooter);
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Replace(Resource.Id.playerFooterView, viewFooter);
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

        void HandleMediaEnded(object sender, System.EventArgs e)
        {
            // With playlist loop on, the footer and highlight are refreshed for the next track.
            // Otherwise the footer only switches to its stopped icons.
            if (Globals.isPlayListLoop)
            {
                InitFooter();
                SelectPlayingTrack();
            }
            else
            {
                if (viewFooter != null)
                {
                    viewFooter.SetPlayIcons(false);
                }
            }
        }

        void HandleErrorCatched(object sender, System.EventArgs e)
        {
            // A playback error shows a generic alert, resets the footer icons and ends any loading
            // started by a row tap.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }

            ScreenUtility.StopLoading();
        }

        void HandleMediaPrepared(object sender, System.EventArgs e)
        {
            // Playback is ready, so the footer and highlight are refreshed for the new track. This
            // also ends the loading indicator started when a row was tapped.
            InitFooter();
            SelectPlayingTrack();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
            ScreenUtility.StopLoading();
        }

        void HandleMediaPlayingState(object sender, System.EventArgs e)
        {
            // Any change in playing state resyncs the footer, row highlight and play icons with
            // Globals.isAudioPlaying.
            InitFooter();
            SelectPlayingTrack();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }

            ScreenUtility.StopLoading();
        }

        #endregion
    }
}
