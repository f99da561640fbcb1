/*
 * Holds process-wide mutable state as public static fields of one static class: URL and e-mail
 * strings, paging and record limits, preview-account constants, player and screen flags, two track
 * lists with their DateTime expirations, and analytics event names. Access is neither synchronised
 * nor validated, so any thread reads whatever was last written. Fields without an initialiser
 * start at their type's default: null strings, lists and session, zero numbers and false booleans.
 */
using System;
using System.Collections.Generic;

namespace RalreLor
{
    /// <summary>
    /// App-wide settings and session state. The addresses and limits are set by
    /// LoginUtility.SetMobileAppDefault; the rest is the state of the current session and player.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Home is value 0, so it is also what an unassigned MenuButton field holds.
        /// </summary>
        public enum MenuButton { Home, Browse, Search, Playlists, Others }

        public static string API_URL;
        public static string CENTRAL_REPO;
        /// <summary>
        /// Both paths begin and end with a slash; unlike the address fields above, they are
        /// compile-time constants.
        /// </summary>
        public const string CDN_IMAGES_HI = "/images/hi/";
        public const string CDN_IMAGES_LOW = "/images/low/";
        public static string AboutNMLURL;
        public static string FAQURL;
        public static string PrivacyPolicyURL;
        public static string TermsOfUseURL;
        public static string FeaturedAdditionsURL;
        public static string SupportEmail;

        public static int MaxRecords;
        public static int MaxRecords_Category;
        public static int MaxRecords_Recent;
        public static int PerPage;
        public static int PerPage_Category;
        public static int PerPage_Recent;
        public static int PerPage_Search;
        public static float Seek_Rate;
        public static int AboutToExpireWarningDays;
        public static int OfflineContentExpirationDays;

        // The preview account's key pair; the server knows the same pair.
        public const string Free_AccessKey = "PREVIEWNMLW";
        public const string Free_SecretKey = "preview-secret";
        public const string Free_Prefix = "/Free";

        public static SessionModel session;
        public static bool IsFreeUser;
        public static bool NetworkBroken;
        /// <summary>
        /// Starts as an empty string rather than null, so comparisons and Length work before any
        /// value is stored.
        /// </summary>
        public static string LastViewController = "";
        public static MenuButton LastActiveMenu = MenuButton.Home;
        public static int iPlayNumber;
        public static bool isAudioPlaying;
        public static bool isPlayListLoop;
        public static bool isPlayListShuffle;
        public static bool isShowPlayingFooter;
        public static bool IfSessionExpired;
        /// <summary>
        /// This flag, NormalHeader and ShowUpdateToNewVersion are the only booleans here that start
        /// true.
        /// </summary>
        public static bool IsFirstTimeGreeting = true;
        public static bool ShowLastView;
        public static bool NormalHeader = true;
        public static bool SubscriptionAboutToExpireWarning;
        public static bool StudentStaleWarning;
        public static bool ShowUpdateToNewVersion = true;   // until the user answers the update prompt once
        public static bool HandlingOnError;
        public static bool LastPlaySong;

        public static List<TrackListModel> RecentAdditionsData;
        /// <summary>
        /// An unassigned expiration is DateTime.MinValue, which is earlier than any real time,
        /// while its list is still null.
        /// </summary>
        public static DateTime RecentAdditionsDataExpiration;
        public static List<TrackListModel> FeaturedAdditionsData;
        public static DateTime FeaturedAdditionsDataExpiration;

        // Analytics event names of the REST calls.
        public const string RestRequestLoginAPI = "RestRequestLoginAPI";
        /// <summary>
        /// Each value equals its own field's name, so nameof on the field gives the same string.
        /// </summary>
        public const string ResetPWDAPI = "ResetPWDAPI";
        public const string RestRequestIPAuthAPI = "RestRequestIPAuthAPI";
        public const string CreateUserAPI = "CreateUserAPI";
        public const string RestRequestActivateCodeAPI = "RestRequestActivateCodeAPI";
        public const string ExtendAPI = "ExtendAPI";
        public const string ActivateUserAPI = "ActivateUserAPI";
        public const string LogOutAPI = "LogOutAPI";
        public const string GetAlbumAPI = "GetAlbumAPI";
        public const string GetRecentAdditionsAPI = "GetRecentAdditionsAPI";
        public const string GetCataloguesByRegionAPI = "GetCataloguesByRegionAPI";
        public const string GetRegionsByContinentAPI = "GetRegionsByContinentAPI";
        public const string SearchResultAPI = "SearchResultAPI";
        public const string GetPlayListAPI = "GetPlayListAPI";
        public const string CreateStreamingLogAPI = "CreateStreamingLogAPI";
        public const string AddFolderAPI = "AddFolderAPI";
        public const string DeleteFolderAPI = "DeleteFolderAPI";
        public const string RenameFolderAPI = "RenameFolderAPI";
        public const string RenamePlayerListAPI = "RenamePlayerListAPI";
        public const string DeletePlayerListAPI = "DeletePlayerListAPI";
        public const string UpdatePlayListAPI = "UpdatePlayListAPI";
    }
}
