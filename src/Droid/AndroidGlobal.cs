/*
 * Holds process-wide static state for the Android app: string keys for the full audio player and
 * the footer player, a notification id, and mutable fields for the current activities, playback
 * lists, account details, navigation stack, menu lists and blurred backgrounds. Any code can read
 * or overwrite these fields, and nothing here synchronizes that access.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Widget;

using Java.Lang;

namespace RalreLor.Droid
{
    public class AndroidGlobal
    {
        /// <summary>
        /// Each AudioPlayer_ key has a FooterPlayer_ counterpart with the same suffix, differing
        /// only in the "player:" or "footer:" prefix.
        /// </summary>
        public readonly static string AudioPlayer_AlbumCover = "player:album:cover";
        public readonly static string AudioPlayer_AlbumTitle = "player:album:title";
        public readonly static string AudioPlayer_PlayButton = "player:button:play";
        public readonly static string AudioPlayer_TrackComposer = "player:track:composer";
        public readonly static string AudioPlayer_WorkTitle = "player:work:title";

        public readonly static string FooterPlayer_AlbumCover = "footer:album:cover";
        public readonly static string FooterPlayer_AlbumTitle = "footer:album:title";
        public readonly static string FooterPlayer_PlayButton = "footer:button:play";
        public readonly static string FooterPlayer_TrackComposer = "footer:track:composer";
        public readonly static string FooterPlayer_WorkTitle = "footer:work:title";

        /// <summary>
        /// Being const, this value is compiled into every caller, so changing it means rebuilding
        /// them.
        /// </summary>
        public const int NOTIFICATION_ID = 1985;

        /// <summary>
        /// Every reference field here starts null because nothing in this class assigns it, so
        /// readers must check for null first.
        /// </summary>
        public static Activity currentActivity;
        public static Activity currentPlayingActivity;
        public static TrackViewModel CurrentPlayingTrack;
        public static List<TrackViewModel> CurrentPlayingList;
        public static List<TrackViewModel> CurrentTrackGroup;
        public static List<TrackViewModel> OriginalPlayList;
        public static TrackListModel CurrentAlbumInfo;
        /// <summary>
        /// This is the only field given a start value, read from the generated resources; it is not
        /// readonly and can be replaced.
        /// </summary>
        public static int nActionBarTitleLayoutId = Resource.Layout.ActionBarPhotoAlbumTitle;
        public static string BitRate;
        public static string MemberName;
        public static int RemainingDaysBeforeExpiration;
        public static string SubscriberCategory;
        public static string ActivationCode;
        public static Stack<string> NavigationStack;
        public static List<MenuModel> OthersMenuList;
        public static List<MenuModel> AlbumPageRightMenuList;
        public static List<MenuModel> AudioPlayerPageRightMenuList;
        public static List<MenuModel> PlaylistFolderRightMenuList;
        public static List<MenuModel> PlaylistPageRightMenuList;
        public static List<MenuModel> PlaylistTrackRightMenuList;
        /// <summary>
        /// Nothing here keeps the Bitmap fields and the matching Drawable fields in step.
        /// </summary>
        public static Bitmap BGDarkBlurBitmap;
        public static Bitmap BGLightBlurBitmap;
        public static Drawable BGDarkBlur;
        public static Drawable BGLightBlur;


    }
}
