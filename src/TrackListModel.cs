/*
 * Plain property classes that describe albums, tracks, contributors, labels and linked resources,
 * plus paging data for album lists. The only computed members are the cover URL getters on
 * TrackListModel and Tracks. They build a CDN address from Globals constants and a URL-encoded
 * code, and return an empty string when the code is empty. TrackListModel holds Tracks items,
 * Album pages over TrackListModel items, and TrackList holds the smaller Track items.
 */
using System;
using System.Collections.Generic;

namespace RalreLor
{
    public class TrackListModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Resource { get; set; }

        public string Category { get; set; }
        public Label label { get; set; }
        public bool Secure { get; set; }
        public bool Readonly { get; set; }
        public BasicInfo Artwork { get; set; }
        public List<Tracks> Tracks { get; set; }
        public List<Contributor> contributors { get; set; }

        public string AlbumCover { get; set; }
        public BasicInfo ArtworkLowRes { get; set; }
        public DateTime ReleaseDate { get; set; }
        /// <summary>The menu the album was opened from.</summary>
        public Globals.MenuButton Source { get; set; }

        /// <summary>
        /// Rebuilt from Id on every read, so it follows Id and cannot be set. Id "AB 1" is encoded
        /// as "AB+1" and yields CENTRAL_REPO + CDN_IMAGES_HI + "AB+1.jpg"; a null or empty Id gives
        /// an empty string.
        /// </summary>
        public string AlbumCoverHighRes
        {
            get
            {
                string s = "";
                if (!String.IsNullOrEmpty(this.Id))
                {
                    s = RalreLor.Globals.CENTRAL_REPO + RalreLor.Globals.CDN_IMAGES_HI + System.Web.HttpUtility.UrlEncode(this.Id) + ".jpg";
                }
                return s;
            }
        }

        /// <summary>
        /// Same rule as AlbumCoverHighRes, but with the low-resolution image folder and a .gif
        /// extension.
        /// </summary>
        public string AlbumCoverLowRes
        {
            get
            {
                string s = "";
                if (!String.IsNullOrEmpty(this.Id))
                {
                    s = RalreLor.Globals.CENTRAL_REPO + RalreLor.Globals.CDN_IMAGES_LOW + System.Web.HttpUtility.UrlEncode(this.Id) + ".gif";
                }
                return s;
            }
        }

        public string PhysicalReleaseDate { get; set; }

        public string CulturalInfo { get; set; }
        public string LanguageInfo { get; set; }
        public string CountryInfo { get; set; }
    }

    /// <summary>
    /// Shared shape for a linked resource with its access flags; Tracks uses it for both its audio
    /// and album links.
    /// </summary>
    public class BasicInfo 
    {
        public string Resource { get; set; }
        public bool Secure { get; set; }
        public bool Readonly { get; set; }

        public string StreamingLogResource { get; set; }
    }

    public class Label
    {
        public string Description { get; set; }
        public string Resource { get; set; }
        public bool Secure { get; set; }
        public bool Readonly { get; set; }
    }

    /// <summary>
    /// Track data whose cover URLs depend only on AlbumCode, so every track of one album gets the
    /// same artwork address.
    /// </summary>
    public class Tracks
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string AlbumCode { get; set; }
        public int Disc { get; set; }
        public int Track { get; set; }
        public string Timing { get; set; }
        public string Duration { get; set; }
        public string Group { get; set; }
        public BasicInfo Audio { get; set; }
        
        public BasicInfo Album { get; set; }
        public List<Contributor> contributors { get; set; }
        public int Seq { get; set; }
        public int DisplaySeq { get; set; }

        public string AlbumTitle { get; set; }

        /// <summary>
        /// Keyed on AlbumCode rather than the track ID; an empty AlbumCode returns an empty string
        /// instead of a partial URL.
        /// </summary>
        public string TrackCoverHighRes {
            get
            {
                string s = "";
                if (!String.IsNullOrEmpty(AlbumCode))
                {
                    s= RalreLor.Globals.CENTRAL_REPO + RalreLor.Globals.CDN_IMAGES_HI + System.Web.HttpUtility.UrlEncode(AlbumCode) + ".jpg";
                }
                return s;
            }
        }

        /// <summary>
        /// Unlike the computed CDN URLs, the offline cover paths are plain settable values with no
        /// fallback.
        /// </summary>
        public string TrackCoverOfflineHiRes { get; set; }

        public string TrackCoverLowRes
        {
            get
            {
                string s = "";
                if (!String.IsNullOrEmpty(AlbumCode))
                {
                    s = RalreLor.Globals.CENTRAL_REPO + RalreLor.Globals.CDN_IMAGES_LOW + System.Web.HttpUtility.UrlEncode(AlbumCode) + ".gif";
                }
                return s;
            }
        }

        public string TrackCoverOfflineLowRes { get; set; }

        public int TrackGroupID { get; set; }
        public List<Contributor> TrackGroupContributors { get; set; }

        public string Category { get; set; }

    }

    public class Contributor
    {
        public string type { get; set; }
        public string name { get; set; }
        public string resource { get; set; }

        public Boolean secure { get; set; }
        public Boolean readOnly { get; set; }

    }

    public class TrackList
    {

        public string Title { get; set; }

        public List<Track> Tracks { get; set; }
    }

   

    /// <summary>
    /// One page of an album listing: currentPage, pageSize and totalPages place trackLists within
    /// the full result.
    /// </summary>
    public class Album
    {
        public string name { get; set; }
        public string resource { get; set; }

        public Boolean secure { get; set; }
        public Boolean readOnly { get; set; }

        public int currentPage { get; set; }

        public int pageSize { get; set; }

        public int totalPages { get; set; }

        public List<TrackListModel> trackLists { get; set; }

        
    }

    /// <summary>
    /// Reduced track entry with only title, album code, disc and track number, held by TrackList.
    /// </summary>
    public class Track
    {

        public string title { get; set; }
        public string albumcode { get; set; }
        public int disc { get; set; }
        public int track { get; set; }

    }
}
