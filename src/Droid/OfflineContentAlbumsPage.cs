/*
 * Activity that lists the albums stored for offline use and lets the user open one or delete them
 * all. OnCreate builds the toolbar, the bottom menu bar and the list. Each OnResume subscribes to
 * the media service's events if they are not already hooked, reloads the list unless the user is
 * free, and refreshes the player footer. PrepareTable reads the offline albums, fills the list or
 * shows an empty popup, and rebuilds the right-hand menu. That menu's delete item runs
 * ToDeleteAllAlbums, then a confirmation, then DoDeleteAllAlbums and HandleDeleteAllResponse,
 * which reloads the table.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using UniversalImageLoader.Core;

namespace RalreLor.Droid
{
	/// <summary>
	/// The empty label leaves the title to the custom toolbar view set up in InitActionBar.
	/// </summary>
	[Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class OfflineContentAlbumsPage : AppCompatActivity
	{
		private Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
		private SELBERIOMenuBar SELBERIOMenuToolBar;
		private ImageLoader image_loader;
		private ListView ListViewContainer;
		/// <summary>
		/// Albums from the last PrepareTable. List row positions index straight into it, so it must
		/// stay in step with the adapter's data.
		/// </summary>
		private List<TrackListModel> OfflineAlbums;
		/// <summary>
		/// Kept from OnCreateOptionsMenu so PrepareTable can rebuild the right-hand item once data
		/// is in. It stays null until the system creates the options menu.
		/// </summary>
		private IMenu rightMenu;
		private PlaylistPageRightMenuAdapter PageRightMenuAdapter;
		/// <summary>
		/// Dialog built by ShowPageRightMenu; DoPageMenuAction dismisses and disposes it.
		/// </summary>
		private Android.App.AlertDialog PageRightMenuView;
		private List<MenuModel> PageRightMenuItems;
		private FooterPlayerView viewFooter;
		/// <summary>
		/// Whether the footer fragment has been placed, so InitFooter adds it the first time and
		/// replaces it afterwards.
		/// </summary>
		private bool FooterLoaded;
		/// <summary>
		/// Stops the media handlers being subscribed twice. OnResume sets it, and OnStop clears it
		/// only when the device is not locked.
		/// </summary>
		private bool EventHanlderLoaded;
        /// <summary>
        /// Empty-state popup; HideEmptyList dismisses it and sets it back to null.
        /// </summary>
        private PopupWindow vwEmpty;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.PlaylistPage);
			// Pushes this page's name onto the navigation stack that GoBackToPrevious reads.
			NavigationUtility.AddNewPage("OfflineContentAlbumsPage");
			InitMenuToolBar();
			InitActionBar();
			// Must run before OnResume, because PrepareTable and ShowEmptyList use
			// ListViewContainer.
			SetupControls();
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Records this page as the last one shown, both in memory and in user defaults as
			// JSON-serialised values.
			Globals.LastActiveMenu = Globals.MenuButton.Playlists;
			Globals.LastViewController = "OfflineContentAlbumsPage";
			AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("OfflineContentAlbumsPage"));
			AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Playlists));
			SELBERIOMenuToolBar.InitMenuBar();
			InitFooter();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Home is the back arrow set in InitActionBar. Id 1 is the icon item added by
			// SetupOptionMenu.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				GoBackToPrevious();
			}
			else if (item.ItemId == 1)
			{
				ShowPageRightMenu();
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			GoBackToPrevious();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// The menu is left empty here. PrepareTable fills it later through SetupOptionMenu,
			// which clears it first.
			rightMenu = menu;
			return base.OnCreateOptionsMenu(menu);
		}

		protected override void OnStop()
		{
			base.OnStop();
			// When the screen is unlocked, the media handlers are dropped and OnResume adds them
			// back. When it is locked, they stay subscribed and a lock-screen notification is
			// built instead, using the compat builder on SDK 20 and below.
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
			// The flag stays true after a stop on a locked screen, so resuming then does not add
			// the handlers a second time.
			if (!EventHanlderLoaded)
			{
				App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
				App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
				App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
				App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
				EventHanlderLoaded = true;
			}
			// For free users the list is not loaded and keeps whatever adapter it had.
			if (!Globals.IsFreeUser)
			{
				PrepareTable();
			}
			InitFooter();
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);
			try
			{
				// The footer exists only once InitFooter has found a playing track; failures here
				// are only logged.
				if (viewFooter != null)
				{
					viewFooter.SetAlbumInfo();
					viewFooter.SetPlayIcons(Globals.isAudioPlaying);
				}
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Rebuilds the single right-hand toolbar item and the two-entry menu behind it. With
		/// visible false, the icon is a blank space, so nothing shows while the item still exists.
		/// Icon size is 24 times the density cast to int, so density 3 gives 72 and 2.75 gives 48.
		/// It falls back to 48 when the density is not positive. Each call creates a new adapter
		/// and hooks its ItemClick.
		/// </summary>
		private void SetupOptionMenu(IMenu menu, bool visible = true)
		{
			menu.Clear();
			FontIconDrawable rightIcon;
			if (visible)
			{
				rightIcon = new FontIconDrawable(Android.App.Application.Context, '\uF39B'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
			}
			else
			{
				rightIcon = new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
			}
			if (ScreenUtility.ScreenDensity > 0)
			{
				rightIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
			}
			else { rightIcon.size = 48; }
			// Group 0, id 1: the id that OnOptionsItemSelected checks to open the menu.
			IMenuItem createSubMenu = menu.Add(0, 1, 0, "");
			createSubMenu.SetIcon(rightIcon);
			createSubMenu.SetShowAsAction(ShowAsAction.Always);
			if (PageRightMenuItems != null && PageRightMenuItems.Count > 0)
			{
				PageRightMenuItems = null;
			}
			PageRightMenuItems = new List<MenuModel>();
			int tmpid = 1;
			// DoPageMenuAction matches these entries by name, "cancel" exactly and anything
			// containing "delete", so renaming them changes what a tap does.
			PageRightMenuItems.Add(new MenuModel { MenuID = tmpid, MenuName = "Delete All Offline Albums", MenuIcon = '\uF2ED' });
			tmpid = tmpid + 1;
			PageRightMenuItems.Add(new MenuModel { MenuID = tmpid, MenuName = "Cancel", MenuIcon = '\uF009' });
			PageRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, PageRightMenuItems);
			PageRightMenuAdapter.ItemClick += (object sender, PlaylistPageRightMenuAdapterClickEventArgs args) =>
			{
				DoPageMenuAction(args);
			};
		}

		private void InitMenuToolBar()
		{
			LinearLayout layoutFooter = FindViewById<LinearLayout>(Resource.Id.FooterBar);
			SELBERIOMenuToolBar = new SELBERIOMenuBar(this, layoutFooter);
			SELBERIOMenuToolBar.InitMenuBar();
		}


		private void InitActionBar()
		{
			// Sized by the same density rule as the menu icon in SetupOptionMenu.
			FontIconDrawable backIcon = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
			if (ScreenUtility.ScreenDensity > 0)
			{
				backIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
			}
			else { backIcon.size = 48; }

			SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarView);
			SetSupportActionBar(SELBERIOToolBar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(backIcon);
			// show up the home button
			// set up the actionbar with the layout
			View view = LayoutInflater.From(this).Inflate(Resource.Layout.ToolbarView, null);
			view.FindViewById<TextView>(Resource.Id.txtTitle).Text = "Offline Albums / Tracks";
			Android.Support.V7.App.ActionBar.LayoutParams layoutParams = new Android.Support.V7.App.ActionBar.LayoutParams(
					GravityFlags.Center);   // layout gravity is now centered
			SupportActionBar.SetDisplayShowCustomEnabled(true);  // Removed old title text since we use our custom layout
			SupportActionBar.SetCustomView(view, layoutParams);

		}

		private void SetupControls()
		{
			//Offline Playlist Container
			image_loader = ImageLoader.Instance;
			// Configures the shared image loader with defaults before the list is filled.
			image_loader.Init(ImageLoaderConfiguration.CreateDefault(BaseContext));

			ListViewContainer = FindViewById<ListView>(Resource.Id.ListViewContainer);
			ListViewContainer.ItemClick += (object sender, AdapterView.ItemClickEventArgs args) =>
			{
				// Row positions map directly into OfflineAlbums, which PrepareTable sets together
				// with the adapter.
				if (OfflineAlbums != null && OfflineAlbums.Count > 0)
				{
					var SelectedAlbum = OfflineAlbums[args.Position];
					GoToOfflineAlbumPage(SelectedAlbum);
				}
			};
		}

		/// <summary>
		/// Hides any empty popup and shows the loader, then reads the offline albums. On the UI
		/// thread it sets the adapter, and in a posted callback that runs after the list is laid
		/// out it shows the empty popup if needed, rebuilds the right menu and stops the loader.
		/// The post matters because ShowEmptyList sizes its popup from the list's width and height.
		/// </summary>
		private async void PrepareTable()
		{
			try
			{
				HideEmptyList();

				ScreenUtility.StartLoading(this, "");
				OfflineAlbums = new List<TrackListModel>();
				OfflineAlbums = await AndroidDownloadHelper.GetAlbumFromOfflineContent();
				RunOnUiThread(() =>
				{
					if (OfflineAlbums != null && OfflineAlbums.Count > 0)
					{
						ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, OfflineAlbums);
						ListViewContainer.Post(() =>
						{
							if (rightMenu != null)
							{
								SetupOptionMenu(rightMenu);
							}
							ScreenUtility.StopLoading();
						});
					}
					else
					{
						// An adapter with no data clears rows left from an earlier load, for
						// example after all albums are deleted.
						ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);
						ListViewContainer.Post(() =>
						{
							ShowEmptyList();
							if (rightMenu != null)
							{
								// The blank icon keeps the item but hides it, and
								// ShowPageRightMenu opens nothing with no albums anyway.
								SetupOptionMenu(rightMenu, false);
							}
							ScreenUtility.StopLoading();
						});
					}
				});
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.Message);
				// On failure the list is emptied and the loader stopped, but no message is shown.
				ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);
				ScreenUtility.StopLoading();
			}
		}

		/// <summary>
		/// If the previous stack entry is this page itself, or the stack is empty, the stack is
		/// cleared and the offline content type page is started with ClearTop and NewTask.
		/// Otherwise this page pops its own entry and finishes. The name is compared in lower case.
		/// </summary>
		private void GoBackToPrevious()
		{
			if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
			{
				if (NavigationUtility.GetPreviousPage().ToLower() == "offlinecontentalbumspage")
				{
					Intent intentOfflineContentTypePage = new Intent(this, typeof(OfflineContentTypePage));
					intentOfflineContentTypePage.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
					NavigationUtility.ClearNavigationStack();
					StartActivity(intentOfflineContentTypePage);
				}
				else
				{
					NavigationUtility.RemoveLastPage();
					this.Finish();
				}
			}
			else
			{
				Intent intentOfflineContentTypePage = new Intent(this, typeof(OfflineContentTypePage));
				intentOfflineContentTypePage.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
				NavigationUtility.ClearNavigationStack();
				StartActivity(intentOfflineContentTypePage);
			}
		}

		private void ShowPageRightMenu()
		{
			try
			{
				// The menu opens only when albums are loaded.
				if (OfflineAlbums != null && OfflineAlbums.Count > 0)
				{
					Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
					builder.SetTitle("");
					builder.SetMessage("");
					PageRightMenuView = builder.Create();
					// Skips showing the dialog when the activity is already finishing.
					if (this.IsFinishing) return;
					PageRightMenuView.Show();
					Window window = PageRightMenuView.Window;
					// The content is swapped after Show, so ConfirmMenuView replaces the dialog's
					// own title and message area.
					window.SetContentView(Resource.Layout.ConfirmMenuView);
					window.Attributes.WindowAnimations = Resource.Style.DialogSlideAnimation;
					Drawable d;
					// GetDrawable on the activity is used from API 21; older versions go through
					// Resources.
					if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
					{
						d = GetDrawable(Resource.Color.nmlblackcolor);

					}
					else
					{
						d = Resources.GetDrawable(Resource.Color.nmlblackcolor);
					}
					window.SetBackgroundDrawable(d);
					window.SetDimAmount(0.8f);
					window.AddFlags(WindowManagerFlags.BlurBehind);
					window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);
					TextView title = window.FindViewById<TextView>(Resource.Id.txtTitle);
					title.Text = "Offline Albums / Tracks";
					title.Gravity = GravityFlags.Center;
					TextView txtAlert = window.FindViewById<TextView>(Resource.Id.txtAlert);
					txtAlert.Text = "";
					txtAlert.Gravity = GravityFlags.Center;
					// Zero-size layout parameters collapse the unused alert text.
					txtAlert.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

					// Width minus 60dp is capped at 400dp, and above 200dp it becomes 200dp. For
					// example, a 360dp-wide screen gives 300dp, which becomes 200dp, while a 240dp
					// screen keeps 180dp.
					int widthSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
					int tmpImageSize = widthSize;
					if (widthSize > SELBERIOUtility.ConvertDPToPixels(400))
					{
						tmpImageSize = SELBERIOUtility.ConvertDPToPixels(400);
					}
					else if (widthSize > SELBERIOUtility.ConvertDPToPixels(200))
					{
						tmpImageSize = SELBERIOUtility.ConvertDPToPixels(200);
					}

					FontIconDrawable alertIcon = new FontIconDrawable(Android.App.Application.Context, '\uF310'.ToString(), AndroidColors.SELBERIOColorWhite, 100, SELBERIOFontWeight.Regular);

					ImageView iView = window.FindViewById<ImageView>(Resource.Id.imgLogo);
					iView.LayoutParameters.Height = tmpImageSize;
					iView.SetImageDrawable(alertIcon);
					RecyclerView lstMenuPalette = window.FindViewById<RecyclerView>(Resource.Id.rvMenuPalette);
					RecyclerView.LayoutManager alertMenuItemLayoutManager = new LinearLayoutManager(this);
					// Uses the adapter last built by SetupOptionMenu, whose clicks reach
					// DoPageMenuAction.
					lstMenuPalette.SetAdapter(PageRightMenuAdapter);
					lstMenuPalette.SetLayoutManager(alertMenuItemLayoutManager);

					lstMenuPalette.SetBackgroundColor(Android.Graphics.Color.Transparent);
					PageRightMenuView.SetTitle("");
					PageRightMenuView.SetMessage("");
					PageRightMenuView.SetCanceledOnTouchOutside(false);
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Matches by name. An item named "cancel" in any case closes the dialog, and a name
		/// containing "delete" closes it and starts the delete flow. Any other item does nothing.
		/// </summary>
		private void DoPageMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
		{
			if (args != null && PageRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
			{
				PageRightMenuView.Dismiss();
				PageRightMenuView.Dispose();
				return;
			}
			if (args != null && PageRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("delete"))
			{
				PageRightMenuView.Dismiss();
				PageRightMenuView.Dispose();
				ToDeleteAllAlbums();
			}
		}

		private void GoToOfflineAlbumPage(TrackListModel SelectedAlbum)
		{
			Intent detailPage = new Intent(this, typeof(OfflineAlbumPage));
			// The album id is passed as a JSON string under the CatalogueID extra.
			detailPage.PutExtra("CatalogueID", JsonConvert.SerializeObject(SelectedAlbum.Id));
			StartActivity(detailPage);
		}

		/// <summary>
		/// Reads each offline album's content in turn, awaiting every read, and collects the
		/// non-null results into tmpList. Continue hands that list to DoDeleteAllAlbums, while
		/// Cancel only stops the loader. Any exception stops the loader, shows the failure alert
		/// and reloads the table when it is dismissed.
		/// </summary>
		private async void ToDeleteAllAlbums()
		{
			try
			{
				if (OfflineAlbums != null && OfflineAlbums.Count > 0)
				{
					ScreenUtility.StartLoading(this, "Preparing Albums ...");
					var tmpList = new List<TrackListModel>();
					for (int i = 0; i < OfflineAlbums.Count; i++)
					{
						var response = await AndroidDownloadHelper.GetAlbumFromOfflineContent(OfflineAlbums[i].Id);
						// Copies the loop counter so each UI-thread callback sees its own
						// iteration's value rather than the shared variable.
						int index = i;
						RunOnUiThread(() =>
						{
							if (response != null)
							{
								tmpList.Add(response);
							}
							// The confirmation shows once the last album has been read; an album whose
							// content can't be read is left out of the delete list.
							if (index == OfflineAlbums.Count - 1)
							{
								Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
								builder.SetTitle("");
								builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
								builder.SetPositiveButton("Continue", delegate { DoDeleteAllAlbums(tmpList); });
								builder.SetNegativeButton("Cancel", delegate { ScreenUtility.StopLoading(); builder.Dispose(); });
								builder.SetCancelable(false);
								builder.Create().Show();
							}
						});
					}
                }
			}
			catch(Exception ex)
			{
				ScreenUtility.StopLoading();
				System.Console.WriteLine(ex.Message);
				AlertUtility.Alert(this, Messages.OfflineMode_DeleteTitle_Cancel, Messages.OfflineMode_DeleteMessages[3], delegate
				{
					PrepareTable();
				});
			}
		}

		/// <summary>
		/// Shows the loader, deletes the gathered albums for the stored user name, then passes the
		/// result to HandleDeleteAllResponse on the UI thread. An exception instead shows the
		/// failure alert, which reloads the table on dismiss.
		/// </summary>
		private async void DoDeleteAllAlbums(List<TrackListModel> list)
		{
			try
			{
				ScreenUtility.StartLoading(this, Messages.OfflineMode_DeleteMessages[1]);
				AndroidDownloadHelper.OfflineDeleteResult result = await AndroidDownloadHelper.DeleteAllAlbumsAsync(this, list, AndroidUserDefaultSetting.GetUserName(), true);
				RunOnUiThread(() =>
				{
					HandleDeleteAllResponse(result);
				});
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.Message);
				ScreenUtility.StopLoading();
				AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[3], delegate
				{
					PrepareTable();
				});
			}
		}

		/// <summary>
		/// Success and any other result both end in an alert whose dismissal reloads the table, so
		/// the list and menu show what is left.
		/// </summary>
		private void HandleDeleteAllResponse(AndroidDownloadHelper.OfflineDeleteResult result)
		{
			ScreenUtility.StopLoading();
			if (result == AndroidDownloadHelper.OfflineDeleteResult.Success)
			{
				AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[2], delegate
				{
					PrepareTable();
				});
			}
			else
			{
				AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[3], delegate
				{
					PrepareTable();
				});
			}
		}

		/// <summary>
		/// Hides the list and shows a non-focusable popup 30dp smaller than the list in each
		/// direction, centred on the page layout. For example, a 1080×1500 px list at density 3
		/// gives a 990×1410 popup. The logo and artists button are collapsed to zero size. It
		/// relies on the list already being laid out, which is why PrepareTable posts this call.
		/// </summary>
		private void ShowEmptyList()
		{
			try
			{
				var height = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
				var width = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);
				ListViewContainer.Visibility = ViewStates.Invisible;
				RelativeLayout layoutPalette = FindViewById<RelativeLayout>(Resource.Id.rlylayoutPalette);
				var _vwEmpty = LayoutInflater.From(this).Inflate(Resource.Layout.SELBERIOEmptyListView, null);
				vwEmpty = new PopupWindow(_vwEmpty, width, height);
				vwEmpty.Focusable = false;
				vwEmpty.SetBackgroundDrawable(null);
				vwEmpty.OutsideTouchable = false;

				TextView txtEmptyTitle = _vwEmpty.FindViewById<TextView>(Resource.Id.txtEmptyTitle);
				txtEmptyTitle.Text = Messages.OfflineContent_AlbumEmpty[0];
				txtEmptyTitle.Gravity = GravityFlags.Center;
				TextView txtEmptyBody = _vwEmpty.FindViewById<TextView>(Resource.Id.txtEmptyBody);
				txtEmptyBody.Text = Messages.OfflineContent_AlbumEmpty[1];
				txtEmptyBody.Gravity = GravityFlags.Center;
				_vwEmpty.FindViewById<ImageView>(Resource.Id.imgLogo).LayoutParameters = new LinearLayout.LayoutParams(0, 0);
				_vwEmpty.FindViewById<Button>(Resource.Id.btnGotoArtists).LayoutParameters = new LinearLayout.LayoutParams(0, 0);
				vwEmpty.ShowAtLocation(layoutPalette, GravityFlags.Center, 0, 0);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Runs at the start of every PrepareTable so a popup from an earlier empty load does not
		/// stay over a filled list.
		/// </summary>
		private void HideEmptyList()
		{
			ListViewContainer.Visibility = ViewStates.Visible;
			if (vwEmpty != null)
			{
				vwEmpty.Dismiss();
				vwEmpty.Dispose();
				vwEmpty = null;
			}
		}

		/// <summary>
		/// Shows the shared player footer only when the footer is enabled and the current track has
		/// a footer view and a non-empty stream URL; otherwise FooterLoaded is reset. The footer is
		/// re-pointed at this activity, then added the first time and replaced afterwards. While
		/// the device is locked, no fragment transaction runs, but FooterLoaded is still set.
		/// </summary>
		private void InitFooter()
		{
			if (Globals.isShowPlayingFooter)
			{
				if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
				{
					if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
					{
						viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
						viewFooter.activity = this;
						AndroidGlobal.currentPlayingActivity = this;
						if (!FooterLoaded)
						{
							FooterLoaded = true;
							if (!ScreenUtility.isDeviceLocked(this))
							{
								var fragmentTx = SupportFragmentManager.BeginTransaction();
								fragmentTx.Add(Resource.Id.PlayerContent, viewFooter);
								fragmentTx.Commit();
							}
						}
						else
						{
							FooterLoaded = true;
							if (!ScreenUtility.isDeviceLocked(this))
							{
								var fragmentTx = SupportFragmentManager.BeginTransaction();
								fragmentTx.Replace(Resource.Id.PlayerContent, viewFooter);
								fragmentTx.Commit();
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
		/// With playlist loop on, the footer is rebuilt for whatever track is now current;
		/// otherwise it only switches to the stopped icons.
		/// </summary>
		void HandleMediaEnded(object sender, EventArgs e)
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
		/// Shows a general failure alert, sets the footer icons to stopped and stops any loader
		/// that is still showing.
		/// </summary>
		void HandleErrorCatched(object sender, EventArgs e)
		{
			AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
			if (viewFooter != null)
			{
				viewFooter.SetPlayIcons(false);
			}
			ScreenUtility.StopLoading();
		}

		/// <summary>
		/// Rebuilds the footer and then syncs its icons with the global playing flag;
		/// HandleMediaPlayingState below does the same.
		/// </summary>
		void HandleMediaPrepared(object sender, EventArgs e)
		{
			InitFooter();
			if (viewFooter != null)
			{
				viewFooter.SetPlayIcons(Globals.isAudioPlaying);
			}
		}

		void HandleMediaPlayingState(object sender, EventArgs e)
		{
			InitFooter();
			if (viewFooter != null)
			{
				viewFooter.SetPlayIcons(Globals.isAudioPlaying);
			}
		}
	}
}
