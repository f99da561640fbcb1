/*
 * Rebuilds the shared right-hand menu lists in AndroidGlobal for track, playlist, folder, album
 * and audio-player screens, loads fixed app configuration into Globals, and resets session state
 * on logout. Every menu builder replaces its list, adds items according to Globals.IsFreeUser and
 * its flags, and numbers them 1, 2, 3… in insertion order. Each builder appends
 * Messages.Track_MenuList[3] last. Because IDs are positional, the same action can carry a
 * different MenuID depending on user type and flags. CleanSessionValue calls SetMobileAppDefault,
 * so configuration and the others menu are restored on each reset.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace RalreLor.Droid
{
    /// <summary>
    /// Static helpers only; results are written to AndroidGlobal and Globals rather than returned.
    /// </summary>
    public class LoginUtility
    {
        /// <summary>
        /// Track menu inside a playlist. Paying users get Track_MenuList[1], then
        /// Playlist_ViewMenuList[0] and [1] per flag. Free users get only the final item and both
        /// flags are ignored. E.g. a paying user with AddToPlaylist only gets IDs 1 and 2, then 3
        /// for the final item.
        /// </summary>
        public static void SetPlaylistTrackRightMenuAppDefault(bool AddToPlaylist = false, bool DeleteFromPLaylist = false)
        {
            // A new list object is assigned on each call, so a view still holding the previous
            // list keeps its old items.
            AndroidGlobal.PlaylistTrackRightMenuList = new List<MenuModel>();

            if (AndroidGlobal.PlaylistTrackRightMenuList != null && AndroidGlobal.PlaylistTrackRightMenuList.Count > 0)
            {
                AndroidGlobal.PlaylistTrackRightMenuList.Clear();
            }
            // count holds the next MenuID and is bumped after each optional add, keeping IDs
            // gapless.
            int count = 1;
            if (!Globals.IsFreeUser)
            {
                AndroidGlobal.PlaylistTrackRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[1], MenuIcon = '\uEE18' });
                count = count + 1;
                if (AddToPlaylist)
                {
                    AndroidGlobal.PlaylistTrackRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ViewMenuList[0], MenuIcon = '\uEE16' });
                    count = count + 1;
                }
                if (DeleteFromPLaylist)
                {
                    AndroidGlobal.PlaylistTrackRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ViewMenuList[1], MenuIcon = '\uF2ED' });
                    count = count + 1;
                }
            }
            AndroidGlobal.PlaylistTrackRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[3], MenuIcon = '\uF009' });
        }

        /// <summary>
        /// Playlist page menu without a playlist object. Paying users get Track_MenuList[1] and
        /// [2], plus Playlist_ListMenuList[0] and [1] unless ViewOnly. An editable paying menu has
        /// IDs 1–5, a view-only paying menu 1–3, and a free user only ID 1.
        /// </summary>
        public static void SetPlaylistMenuAppDefault(bool ViewOnly = false)
        {
            AndroidGlobal.PlaylistPageRightMenuList = new List<MenuModel>();
            if (AndroidGlobal.PlaylistPageRightMenuList != null && AndroidGlobal.PlaylistPageRightMenuList.Count > 0)
            {
                AndroidGlobal.PlaylistPageRightMenuList.Clear();
            }
            int count = 1;
            if (!Globals.IsFreeUser)
            {
                AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[1], MenuIcon = '\uEE18' });
                count = count + 1;
                AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[2], MenuIcon = '\uEE16' });
                count = count + 1;
                if (!ViewOnly)
                {
                    AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ListMenuList[0], MenuIcon = '\uF044' });
                    count = count + 1;
                    AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ListMenuList[1], MenuIcon = '\uF2ED' });
                    count = count + 1;
                }
            }
            AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[3], MenuIcon = '\uF009' });
        }
        /// <summary>
        /// Overload driven by the playlist's contents; playlist may be null and is null-checked
        /// along with Tracks. Track_MenuList[1] needs at least one track, and Track_MenuList[2]
        /// needs a track and AddToPlaylist. UpdatePlaylist adds the two list entries even for an
        /// empty playlist. E.g. paying user, empty playlist, UpdatePlaylist: IDs 1 and 2, then 3
        /// for the final item.
        /// </summary>
        public static void SetPlaylistMenuAppDefault(TrackListModel playlist, bool AddToPlaylist = false, bool UpdatePlaylist = false)
        {
            AndroidGlobal.PlaylistPageRightMenuList = new List<MenuModel>();
            if (AndroidGlobal.PlaylistPageRightMenuList != null && AndroidGlobal.PlaylistPageRightMenuList.Count > 0)
            {
                AndroidGlobal.PlaylistPageRightMenuList.Clear();
            }
            int count = 1;
            if (!Globals.IsFreeUser)
            {
                if (playlist != null && playlist.Tracks != null && playlist.Tracks.Count > 0)
                {
                    AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[1], MenuIcon = '\uEE18' });
                    count = count + 1;
                }
                if (playlist != null && playlist.Tracks != null && playlist.Tracks.Count > 0 && AddToPlaylist)
                {
                    AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[2], MenuIcon = '\uEE16' });
                    count = count + 1;
                }
                if (UpdatePlaylist)
                {
                    AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ListMenuList[0], MenuIcon = '\uF044' });
                    count = count + 1;
                    AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ListMenuList[1], MenuIcon = '\uF2ED' });
                    count = count + 1;
                }
            }
            AndroidGlobal.PlaylistPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[3], MenuIcon = '\uF009' });
        }
        /// <summary>
        /// Folder menu: the two folder entries need both a paying user and ViewOnly false;
        /// otherwise only the final item remains, with ID 1.
        /// </summary>
        public static void SetPlaylistFolderMenuAppDefault(bool ViewOnly = false)
        {
            AndroidGlobal.PlaylistFolderRightMenuList = new List<MenuModel>();
            if (AndroidGlobal.PlaylistFolderRightMenuList != null && AndroidGlobal.PlaylistFolderRightMenuList.Count > 0)
            {
                AndroidGlobal.PlaylistFolderRightMenuList.Clear();
            }

            int count = 1;
            if (!Globals.IsFreeUser && !ViewOnly)
            {
                AndroidGlobal.PlaylistFolderRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_FolderMenuList[0], MenuIcon = '\uF044' });
                count = count + 1;
                AndroidGlobal.PlaylistFolderRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_FolderMenuList[1], MenuIcon = '\uF2ED' });
                count = count + 1;
            }
            AndroidGlobal.PlaylistFolderRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[3], MenuIcon = '\uF009' });
        }
        /// <summary>
        /// Album page menu: paying users get Track_MenuList[1], plus [2] unless ViewOnly, so their
        /// final item has ID 3 or 2; free users get ID 1.
        /// </summary>
        public static void SetMenuAppDefault(bool ViewOnly = false)
        {
            AndroidGlobal.AlbumPageRightMenuList = new List<MenuModel>();
            if (AndroidGlobal.AlbumPageRightMenuList != null && AndroidGlobal.AlbumPageRightMenuList.Count > 0)
            {
                AndroidGlobal.AlbumPageRightMenuList.Clear();
            }
            int count = 1;
            if (!Globals.IsFreeUser)
            {
                AndroidGlobal.AlbumPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[1], MenuIcon = '\uEE18' });
                count = count + 1;
                if (!ViewOnly)
                {
                    AndroidGlobal.AlbumPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[2], MenuIcon = '\uEE16' });
                    count = count + 1;
                }
            }
            AndroidGlobal.AlbumPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[3], MenuIcon = '\uF009' });
        }

        /// <summary>
        /// Audio-player menu. Here the add-to-playlist entry is not tied to IsFreeUser; it depends
        /// only on ShowAddToPlaylist and the track's PlayerType.
        /// </summary>
        public static void SetAudioPlayerMenuAppDefault(TrackViewModel track, bool ShowAddToPlaylist)
        {
            AndroidGlobal.AudioPlayerPageRightMenuList = new List<MenuModel>();
            if (AndroidGlobal.AudioPlayerPageRightMenuList != null && AndroidGlobal.AudioPlayerPageRightMenuList.Count > 0)
            {
                AndroidGlobal.AudioPlayerPageRightMenuList.Clear();
            }
            int count = 1;
            if (!Globals.IsFreeUser)
            {
                AndroidGlobal.AudioPlayerPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[1], MenuIcon = '\uEE18' });
                count = count + 1;
            }
            if (ShowAddToPlaylist)
            {
                // track is dereferenced only when ShowAddToPlaylist is true, so a null track is
                // accepted otherwise. The PlayerType match is exact and case-sensitive. E.g. a
                // free user on an "Album" track gets ID 1 for the playlist entry and 2 for the
                // final item.
                if (track.PlayerType == "Album" || track.PlayerType == "Playlist")
                {
                    AndroidGlobal.AudioPlayerPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Playlist_ViewMenuList[0], MenuIcon = '\uEE16' });
                    count = count + 1;
                }
            }

            AndroidGlobal.AudioPlayerPageRightMenuList.Add(new MenuModel { MenuID = count, MenuName = Messages.Track_MenuList[3], MenuIcon = '\uF009' });
        }
        public static void SetMobileAppDefault()
        {
            // Fixed paging sizes, day thresholds and link paths. The API and CDN bases can be
            // overridden by the RALRELOR_API_URL and RALRELOR_CDN_URL environment variables, with
            // built-in defaults when unset. CustomXML is built from the API base, not the CDN
            // base, and reads that variable a second time.
            MobileAppDefaultModel mobileAppDefault = new MobileAppDefaultModel
            {
                SiteID = 7,
                SiteName = "Fenvirel Music Library World",
                MaxRecords_Default = 100,
                PerPage_Default = 20,

                MaxRecords_Category = 100,
                PerPage_Category = 20,

                MaxRecords_RecentAdditions = 100,
                PerPage_RecentAdditions = 20,

                PerPage_Search = 20,

                SupportEmail = "appsupport@classicalstream.example",
                AboutURL = "/mobile/about?site=QUATELOR",
                FAQURL = "/mobile/faq?site=QUATELOR",
                PrivacyPolicyURL = "/mobile/privacypolicy?site=QUATELOR",
                TermsOfUseURL = "/mobile/termsconditions?site=QUATELOR",
                APIURL = System.Environment.GetEnvironmentVariable("RALRELOR_API_URL") ?? "https://api.classicalstream.example",
                CentralRepoURL = System.Environment.GetEnvironmentVariable("RALRELOR_CDN_URL") ?? "https://cdn.classicalstream.example",
                CustomXML = (System.Environment.GetEnvironmentVariable("RALRELOR_API_URL") ?? "https://api.classicalstream.example") + "/sharedfiles/QUATELOR/XML/FeaturedNewAdditions.xml",
                SeekRate = 10,
                AboutToExpireWarningDays = 20,
                OfflineContentExpirationDays = 30

            };
            // For example, the about link resolves to APIURL followed by
            // "/mobile/about?site=QUATELOR".
            Globals.AboutNMLURL = mobileAppDefault.APIURL + mobileAppDefault.AboutURL;
            Globals.API_URL = mobileAppDefault.APIURL;
            // The CDN base is stored as-is; no link here is derived from it.
            Globals.CENTRAL_REPO = mobileAppDefault.CentralRepoURL;
            // Each link is a plain concatenation of the API base and a path starting with "/", so
            // the base is expected without a trailing slash.
            Globals.FAQURL = mobileAppDefault.APIURL + mobileAppDefault.FAQURL;
            Globals.PrivacyPolicyURL = mobileAppDefault.APIURL + mobileAppDefault.PrivacyPolicyURL;
            Globals.TermsOfUseURL = mobileAppDefault.APIURL + mobileAppDefault.TermsOfUseURL;
            Globals.FeaturedAdditionsURL = mobileAppDefault.CustomXML;
            Globals.SupportEmail = mobileAppDefault.SupportEmail;
            // The default, category and recent lists are capped at 100 records with 20 per page;
            // search has only a page size.
            Globals.MaxRecords = mobileAppDefault.MaxRecords_Default;
            Globals.MaxRecords_Category = mobileAppDefault.MaxRecords_Category;
            Globals.MaxRecords_Recent = mobileAppDefault.MaxRecords_RecentAdditions;
            Globals.PerPage = mobileAppDefault.PerPage_Default;
            Globals.PerPage_Category = mobileAppDefault.PerPage_Category;
            Globals.PerPage_Recent = mobileAppDefault.PerPage_RecentAdditions;
            Globals.PerPage_Search = mobileAppDefault.PerPage_Search;
            Globals.Seek_Rate = mobileAppDefault.SeekRate;
            Globals.AboutToExpireWarningDays = mobileAppDefault.AboutToExpireWarningDays;
            Globals.OfflineContentExpirationDays = mobileAppDefault.OfflineContentExpirationDays;
            // The others menu has six fixed entries with IDs 1–6 and literal names, the same for
            // every user type.
            AndroidGlobal.OthersMenuList = new List<MenuModel>();
            if (AndroidGlobal.OthersMenuList != null && AndroidGlobal.OthersMenuList.Count > 0)
            {
                AndroidGlobal.OthersMenuList.Clear();
            }
            AndroidGlobal.OthersMenuList.Add(new MenuModel { MenuID = 1, MenuName = "Audio Settings", MenuIcon = '\uF001' });
            AndroidGlobal.OthersMenuList.Add(new MenuModel { MenuID = 2, MenuName = "About NML World", MenuIcon = '\uF05A' });
            AndroidGlobal.OthersMenuList.Add(new MenuModel { MenuID = 3, MenuName = "FAQ", MenuIcon = '\uF059' });
            AndroidGlobal.OthersMenuList.Add(new MenuModel { MenuID = 4, MenuName = "Privacy Policy", MenuIcon = '\uF30D' });
            AndroidGlobal.OthersMenuList.Add(new MenuModel { MenuID = 5, MenuName = "Terms of Use", MenuIcon = '\uF15C' });
            AndroidGlobal.OthersMenuList.Add(new MenuModel { MenuID = 6, MenuName = "Contact Us", MenuIcon = '\uF0E0' });
        }
        /// <summary>
        /// Logout reset: clears playback, account and session fields, restores configuration
        /// defaults, resets state flags, then stops media playback. Menu lists other than the
        /// others menu keep their items until their builders run again.
        /// </summary>
        public static void CleanSessionValue()
        {
            AndroidGlobal.CurrentPlayingTrack = null;
            AndroidGlobal.CurrentPlayingList = null;
            AndroidGlobal.CurrentTrackGroup = null;
            AndroidGlobal.OriginalPlayList = null;
            AndroidGlobal.CurrentAlbumInfo = null;
            AndroidGlobal.BitRate = "";
            AndroidGlobal.MemberName = "";
            // Zero is also the value ShowWarningView renders as "today".
            AndroidGlobal.RemainingDaysBeforeExpiration = 0;

            AndroidGlobal.SubscriberCategory = null;
            AndroidGlobal.ActivationCode = null;

            Globals.LastViewController = "";
            Globals.LastActiveMenu = Globals.MenuButton.Home;
            Globals.session = null;
            Globals.iPlayNumber = 0;

            // Runs before the flags below; it writes only configuration globals and
            // OthersMenuList, so it overwrites none of them.
            LoginUtility.SetMobileAppDefault();

            // After this, the menu builders treat the user as paying until IsFreeUser is set
            // again.
            Globals.IsFreeUser = false;
            Globals.isShowPlayingFooter = false;
            Globals.isPlayListShuffle = false;
            Globals.isPlayListLoop = false;
            Globals.isAudioPlaying = false;
            Globals.IfSessionExpired = false;
            Globals.IsFirstTimeGreeting = true;
            Globals.ShowLastView = false;
            Globals.NetworkBroken = false;
            Globals.NormalHeader = true;
            Globals.SubscriptionAboutToExpireWarning = false;
            Globals.StudentStaleWarning = false;
            Globals.RecentAdditionsData = null;
            Globals.FeaturedAdditionsData = null;
            // Stopping playback is the final step, after the current-track fields are already
            // null.
            App.Current.QUATELORMediaService.Stop();
        }
    }
}
