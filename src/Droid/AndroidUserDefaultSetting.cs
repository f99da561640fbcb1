/*
 * Wraps one private SharedPreferences file, "NMLWSetting", as a string key-value store. A lazily
 * opened handle is shared by all methods, getters return an empty string for missing keys, and
 * each write or removal is committed at once.
 */
using Android.App;
using Android.Content;

namespace RalreLor.Droid
{
	public class AndroidUserDefaultSetting
    {
        static ISharedPreferences settings;

		public static ISharedPreferences SharedSettings
		{
			get
			{
				// Opened on first access and reused afterwards, so callers never need to
				// initialise it.
				if (settings == null)
				{
					settings = Android.App.Application.Context.GetSharedPreferences("NMLWSetting", FileCreationMode.Private); ;
				}
                return settings;
            }
		}

		public static void SetUserDefault(string keyName, string keyValue)
        {
            ISharedPreferencesEditor editor = SharedSettings.Edit();
            editor.PutString(keyName, keyValue);
            // Commit writes synchronously before returning, so a following read sees the new
            // value.
            editor.Commit();
        }
        public static string GetUserDefault(string keyName)
        {
            return SharedSettings.GetString (keyName, "");
        }
        public static string GetUserName()
        {
            // Reads the same key that RemoveAllUserDefault clears, so after that call this returns
            // an empty string.
            return SharedSettings.GetString("UserName", "");
        }
        /// <summary>The playlist last played offline, as JSON.</summary>
        public static string GetLatestPlayedPlaylist()
        {
            return GetUserDefault("LatestPlayedPlaylist");
        }
        public static void SetLatestPlayedPlaylist(string playlist)
        {
            SetUserDefault("LatestPlayedPlaylist", playlist);
        }
        public static void RemoveUserDefault(string keyName)
        {
            ISharedPreferencesEditor editor = SharedSettings.Edit();
            editor.Remove(keyName);
            editor.Commit();
        }
        /// <summary>
        /// Removes a fixed list of playback, navigation and user keys one at a time, each with its
        /// own commit; keys not in the list, such as LatestPlayedPlaylist, are kept.
        /// </summary>
        public static void RemoveAllUserDefault()
        {
            RemoveUserDefault("CurrentAlbumInfo");
            RemoveUserDefault("CurrentBitRate");
            RemoveUserDefault("CurrentPlayingTrack");
            RemoveUserDefault("CurrentPlayingList");
            RemoveUserDefault("CurrentPlaylistTab");
            RemoveUserDefault("CurrentTrackGroup");
            RemoveUserDefault("isAudioPlaying");
            RemoveUserDefault("isPlayListLoop");
            RemoveUserDefault("isPlayListShuffle");
            RemoveUserDefault("LastActiveMenu");
            RemoveUserDefault("LastAutoPlayTrack");
            RemoveUserDefault("LastCatalogueID");
            RemoveUserDefault("LastContentURL");
            RemoveUserDefault("LastContentTitle");
            RemoveUserDefault("LastLoadedCategory");
            RemoveUserDefault("LastViewController");
            RemoveUserDefault("MemberName");
            RemoveUserDefault("SearchBarText");
            RemoveUserDefault("SubscriberCategory");
            RemoveUserDefault("UserName");
        }
    }
}
