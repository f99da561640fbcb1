/*
 * Keeps every user-facing text as a constant or a static readonly string array, grouped by name
 * prefix: Gen for general notices, Val for input checks, API for failed server calls, Prom and
 * Confirm for prompts, and per-feature groups below. Single strings are read by name, but arrays
 * are read by position, so reordering an array's entries changes which text appears where. Entries
 * holding {0} are format strings that take one value.
 */
namespace RalreLor.Droid
{
    /// <summary>
    /// The texts the pages show. Menu handlers match entries by the words download, add, rename,
    /// delete and view, and "Cancel" exactly, so those words must stay in the menu texts.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// General notices: password reset, activation, account creation and preview mode each have
        /// a title constant and one or more body texts.
        /// </summary>
        public const string Gen_title = "Message";
        public const string Gen_Failure = "Something went wrong. Please check your connection and try again.";
        public const string Gen_ResetPWDTitle = "Reset Password";
        public const string Gen_ResetPWDInstruction = "Enter the email address of your account and we will send you a link to reset your password.";
        public const string Gen_SucResetPWD = "We have sent you an email with instructions to reset your password.";
        public const string Gen_ActivationTitle = "Activation Code";
        public const string Gen_ActivationInstruction = "Enter the activation code you received to activate your subscription.";
        public const string Gen_SucCreateAccount = "Your account has been created. Please check your email to confirm it.";
        public const string Gen_PreviewNML_Title = "Preview";
        /// <summary>
        /// Preview mode has two refusals, one for a track and one for an audio quality, both
        /// alongside Gen_PreviewNML_Title.
        /// </summary>
        public const string Gen_PreviewNML_CannotPlay = "This track is not available in preview mode. Subscribe to play the full library.";
        public const string Gen_PreviewSELBERIO_CannotPlay = "This audio quality is not available in preview mode. Subscribe to choose a higher quality.";
        /// <summary>
        /// Three entries: a heading at 0, then two body lines at 1 and 2.
        /// </summary>
        public static readonly string[] Gen_PreviewNML = { "Welcome to the Preview", "You are listening to a selection of playlists from the library without an account.", "Subscribe to enjoy the whole library." };

        /// <summary>
        /// Validation texts for empty, malformed or mismatched form fields; Val_title reads as the
        /// heading for this group.
        /// </summary>
        public const string Val_title = "Validation";
        public const string Val_NoUserName = "Please enter your user name.";
        public const string Val_NoPassword = "Please enter your password.";
        public const string Val_NoFirstName = "Please enter your first name.";
        public const string Val_NoLastName = "Please enter your last name.";
        public const string Val_NoEmail = "Please enter your email address.";
        public const string Val_InvalidEmail = "Please enter a valid email address.";
        public const string Val_PwdNotMatch = "The passwords do not match.";
        public const string Val_NoActivationCode = "Please enter your activation code.";
        public const string Val_NoMailClient = "No email app is set up on this device.";
        /// <summary>
        /// The limit of 100 is only text here; nothing in this file enforces it.
        /// </summary>
        public const string Val_NameTooLong = "The name cannot be longer than 100 characters.";
        public const string Val_NoNameCreatePlaylist = "Please enter a name for the playlist.";
        public const string Val_NoNameCreateFolder = "Please enter a name for the folder.";
        public const string Val_IncorrectPassword = "The password is incorrect.";

        /// <summary>
        /// Texts for failed server calls; where a name ends in a status code, e.g.
        /// API_CreateUser_403, the text matches that HTTP status, and the OtherErr entries cover
        /// every other failure.
        /// </summary>
        public const string API_title = "Error";
        public const string API_TurnAway_title = "Access Denied";
        public const string API_Login_SubscriptionExpired = "Your subscription has expired. Please renew it to continue listening.";
        public const string API_Login_Unauthorized = "The user name or password is incorrect.";
        public const string API_StudentLogin_Stale = "Your student account needs to be confirmed again. Please log in from your institution.";
        public const string API_Login_Forbidden = "Your account is not allowed to log in from here.";
        public const string API_Login_OtherErr = "Unable to log in. Please try again later.";
        public const string API_CreateUser_400 = "The account details are not valid. Please check them and try again.";
        public const string API_CreateUser_403 = "An account with this email address already exists.";
        public const string API_CreateUser_OtherErr = "Unable to create the account. Please try again later.";
        public const string API_FailToResetPwd = "Unable to reset the password. Please check the email address.";
        public const string API_InvalidActCode = "The activation code is not valid.";
        public const string API_FailToAddPlaylist = "Unable to create the playlist.";
        public const string API_FailToAddFolder = "Unable to create the folder.";
        public const string API_FailToRenamePlaylist = "Unable to rename the playlist.";
        public const string API_FailToRenameFolder = "Unable to rename the folder.";
        public const string API_FailToDeletePlaylist = "Unable to delete the playlist.";
        public const string API_FailToDeleteFolder = "Unable to delete the folder.";

        /// <summary>
        /// Err_Title and API_title hold the same text, so either reads the same as a heading.
        /// </summary>
        public const string Err_Title = "Error";
        public const string Err_FetchAlbum = "Unable to load the album. Please try again later.";
        public const string Err_NoAudio = "The audio of this track is not available.";
        public const string Album_NoAlbumInfoFound = "No album information found.";
        public const string OfflineContent_TrackCorrupted = "The downloaded file of this track is missing or damaged. Please download it again.";
        public const string Download_NoEnoughSpace = "There is not enough space on this device to download.";
        public const string prom_AutoLogin = "Please log in again.";
        public const string Email_Subject_Android = "Music Library Android App";

        /// <summary>
        /// Prompt titles; Prom_Password_Playlist_Message is the body that goes with
        /// Prom_Password_Playlist.
        /// </summary>
        public const string Prom_New_Playlist = "New Playlist";
        public const string Prom_New_Folder = "New Folder";
        public const string Prom_Rename_Playlist = "Rename Playlist";
        public const string Prom_Rename_Folder = "Rename Folder";
        public const string Prom_Password_Playlist = "Password";
        public const string Prom_Password_Playlist_Message = "This folder is protected. Please enter its password.";
        /// <summary>
        /// The prom_delete_ texts report a finished delete; the Confirm_ texts below ask before
        /// one.
        /// </summary>
        public const string prom_delete_playlist = "The playlist has been deleted.";
        public const string prom_delete_folder = "The folder has been deleted.";
        public const string Confirm_delete_playlist = "Do you want to delete this playlist?";
        public const string Confirm_delete_track = "Do you want to delete the selected tracks from this playlist?";
        public const string Confirm_delete_folder = "Do you want to delete this folder?";

        public const string Playlist_TabNotFound = "Unable to load the playlists.";
        public const string Playlist_FolderNotFound = "Unable to load the folder.";
        public const string Playlist_PlaylistNotFound = "Unable to load the playlist.";
        public const string Playlist_NoPlaylistInfoFound = "No playlist information found.";
        /// <summary>
        /// Empty-state pairs follow a name stem: X_EmptyTitle is the heading and X_Empty the body,
        /// e.g. Playlist_TabEmptyTitle with Playlist_TabEmpty.
        /// </summary>
        public const string Playlist_TrackEmpty = "This playlist has no tracks yet.";
        public const string Playlist_TabEmptyTitle = "No Playlists";
        public const string Playlist_TabEmpty = "There is nothing in this tab yet.";
        public const string Playlist_FolderEmptyTitle = "No Playlists";
        public const string Playlist_FolderEmpty = "This folder has no playlists yet.";
        public const string Playlist_PlaylistEmptyTitle = "Nothing Here";
        public const string Playlist_PlaylistEmpty = "There are no items to show.";
        public const string RecentlyPlayed_EmptyTitle = "Nothing Played Yet";
        public const string RecentlyPlayed_Empty = "The tracks you play will appear here.";
        public const string Search_EmptyResultTitle = "No Results";
        /// <summary>
        /// Search_IntroTitle and Search_IntroDescription pair up like the empty states above;
        /// Search_EmptyResultDescription below is one lead sentence followed by three tips.
        /// </summary>
        public const string Search_IntroTitle = "Search the Library";
        public const string Search_IntroDescription = "Find albums by composer, work, artist or catalogue number.";
        public const string OfflineMode_DeleteTitle_Cancel = "Delete Cancelled";

        /// <summary>
        /// Menu entries appear in array order.
        /// </summary>
        public static readonly string[] Track_MenuList = { "Play", "Download", "Add to Playlist", "Cancel" };
        /// <summary>
        /// Several entries share words: "View Album" and "View Offline Album" both hold view and
        /// album, and "Add to Playlist" and "Delete from Playlist" both hold playlist, so a match
        /// on one word alone cannot tell them apart.
        /// </summary>
        public static readonly string[] Playlist_ViewMenuList = { "Add to Playlist", "Delete from Playlist", "View Album", "View Playlist", "View Offline Album", "View Offline Playlist" };
        public static readonly string[] Playlist_ListMenuList = { "Rename Playlist", "Delete Playlist" };
        public static readonly string[] Playlist_FolderMenuList = { "Rename Folder", "Delete Folder" };
        /// <summary>
        /// Only this list and Track_MenuList end with the exact "Cancel" entry.
        /// </summary>
        public static readonly string[] OfflineAlbum_MenuList = { "Delete Album", "Cancel" };
        public static readonly string[] OfflineAlbumTrack_MenuList = { "Delete Track" };
        /// <summary>
        /// Position 0 is the heading, 1 the text for a user with no playlists, and 2 the text when
        /// loading them fails.
        /// </summary>
        public static readonly string[] AddToPlaylist_Messages = { "Add to Playlist", "You have no playlist to add to yet.", "Unable to load your playlists." };
        public static readonly string[] NewVersionNotificationMessages = { "A new version of the app is available. Please update to get the latest features." };
        /// <summary>
        /// Entry 1 takes a phrase that follows "expires" directly and entry 2 a length of time,
        /// e.g. string.Format(entry 2, "3 days") gives "Your subscription expires in 3 days. Renew
        /// it to keep listening."
        /// </summary>
        public static readonly string[] Subscription_AboutToExpire = { "Your Subscription Is Ending", "Your subscription expires {0}. Renew it to keep listening.", "Your subscription expires in {0}. Renew it to keep listening." };
        public static readonly string[] Student_AboutToStale = { "Confirm Your Student Access", "Your student access will need to be confirmed soon. Please log in from your institution's network." };
        public static readonly string[] Search_EmptyResultDescription = { "We could not find anything for your search.", "Check the spelling.", "Try fewer or more general words.", "Search by composer, work, artist or catalogue number." };
        public static readonly string[] OfflineMode_Messages = { "You Are Offline", "Connect to the internet to use this page. Your downloads remain available under Offline Content." };
        /// <summary>
        /// Read by position: 0 confirm, 1 progress, 2 success, 3 failure, 4 missing data.
        /// </summary>
        public static readonly string[] OfflineMode_DownloadMessages = { "The selected tracks will be downloaded to this device for offline listening. Continue?", "Downloading ...", "Download completed.", "The download could not be completed. Please try again later.", "Some information needed for the download is missing." };
        /// <summary>
        /// Same order as the download messages without the last entry (confirm, progress, success,
        /// failure); RecentlyPlayed_DeleteMessages keeps this order too.
        /// </summary>
        public static readonly string[] OfflineMode_DeleteMessages = { "The selected offline content will be deleted from this device. Continue?", "Deleting ...", "Offline content deleted.", "The offline content could not be deleted." };
        public static readonly string[] OfflineContent_AlbumEmpty = { "No Offline Albums", "Albums and tracks you download appear here." };
        public static readonly string[] OfflineContent_PlaylistEmpty = { "No Offline Playlists", "Playlists you download appear here." };
        public static readonly string[] RecentlyPlayed_DeleteMessages = { "Clear your recently played list?", "Clearing ...", "Your recently played list has been cleared.", "Unable to clear the recently played list." };
        /// <summary>
        /// The last entry ends in a colon and a space so an error text can follow it, e.g. "Delete
        /// failed: " plus the message.
        /// </summary>
        public static readonly string[] RemoveMessages = { "Offline content removed.", "Removing ...", "Nothing to remove.", "The selected tracks were removed.", "The offline content was not found.", "Delete failed: " };
        /// <summary>
        /// The text, value and description arrays are parallel: index 1 pairs "Standard Quality"
        /// with "128" and the 128 kbps description, so all three must change together.
        /// </summary>
        public static readonly string[] AudioSettings_MenuListText = { "Premium Quality", "Standard Quality", "Basic Quality" };
        /// <summary>
        /// Values are fixed three-digit strings, so 64 kbps is written "064".
        /// </summary>
        public static readonly string[] AudioSettings_MenuListValue = { "320", "128", "064" };
        public static readonly string[] AudioSettings_Description = { "320 kbps: the best sound, uses the most data.", "128 kbps: good sound with moderate data use.", "64 kbps: uses the least data." };
        /// <summary>
        /// Entry 0 takes a quality name, e.g. "Premium Quality is not included in your
        /// subscription..."; entry 1 takes no value.
        /// </summary>
        public static readonly string[] AudioSettings_AlertMessage = { "{0} is not included in your subscription. Contact customer service to upgrade.", "The audio quality is set by your institution's subscription." };
    }
}
