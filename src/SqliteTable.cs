/*
 * Declares the sqlite-net table mappings that store per-user offline data: playback logs, recently
 * played tracks, playlists and their tracks, albums, tracks, and contributor rows at album, track
 * and track-group level. Each class becomes the table named in its Table attribute, with one
 * column per public property under the property's name. Every table has its own auto-incremented
 * integer key and no other uniqueness rule, so inserting the same album, track or playlist twice
 * creates two rows; replacing a row means updating or deleting it.
 */
using System;
using SQLite;

namespace RalreLor
{
    public class SqliteTable
    {
        public SqliteTable() { }
    }

    [Table("OfflineLogs")]
    public class OfflineLogs
    {
        /// <summary>
        /// sqlite-net writes the generated key back to this property after Insert.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("LogID")]
        public int LogID { get; set; }
        public string UserName { get; set; }
        public string Audio { get; set; }
        public bool Uploaded { get; set; }
        public DateTime PlayedDate { get; set; }
    }

    [Table("RecentlyPlayed")]
    public class RecentlyPlayed
    {
        [PrimaryKey, AutoIncrement, Column("RecentlyPlayedID")]
        public int RecentlyPlayedID { get; set; }

        /// <summary>
        /// The only NOT NULL constraint among these tables; inserting a RecentlyPlayed with a null
        /// UserName fails.
        /// </summary>
        [NotNull]
        public string UserName { get; set; }
        public DateTime DatePlayed { get; set; }
        public string PlayerType { get; set; }
        public string PlayerTypeSource { get; set; }
        public string PlayerTypeSourceTitle { get; set; }
        /// <summary>
        /// Track identity is stored as plain values: TrackID, CatalogueID, DiscNo and TrackNo carry
        /// no foreign key to tblTrack.
        /// </summary>
        public int TrackID { get; set; }
        public string TrackTitle { get; set; }
        public string CatalogueID { get; set; }
        public string CatalogueName { get; set; }
        public int DiscNo { get; set; }
        public int TrackNo { get; set; }
        public string Timing { get; set; }
        public string Duration { get; set; }
        public string Group { get; set; }
        public string Genre { get; set; }
        public string AudioResource { get; set; }
        public int Seq { get; set; }
        public string TrackCoverHighRes { get; set; }
        public string TrackCoverLowRes { get; set; }
        public int TrackGroupID { get; set; }
        public string TrackCoverOfflineHighRes { get; set; }
        public string TrackCoverOfflineLowRes { get; set; }
    }

    /// <summary>
    /// Id is a text identifier separate from the auto-increment tblPlaylistID. tblPlaylistTrack and
    /// tblPlaylistTrackContributor have a text PlaylistID column, and no foreign key ties them to
    /// this table.
    /// </summary>
    [Table("tblPlaylist")]
    public class tblPlaylist
    {
        [PrimaryKey, AutoIncrement, Column("tblPlaylistID")]
        public int tblPlaylistID { get; set; }
        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string Id { get; set; }
        public string Title { get; set; }
        public string Resource { get; set; }
        public string ArtworkHighResResource { get; set; }
        public string ArtworkLowResResource { get; set; }
    }

    /// <summary>
    /// Has the same columns as tblTrack, except that PlaylistID takes the place of CatalogueID.
    /// </summary>
    [Table("tblPlaylistTrack")]
    public class tblPlaylistTrack
    {
        [PrimaryKey, AutoIncrement, Column("tblPlaylistTrackID")]
        public int tblPlaylistTrackID { get; set; }
        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string PlaylistID { get; set; }
        public string Title { get; set; }
        public string AlbumCode { get; set; }
        public string AlbumTitle { get; set; }
        public int Disc { get; set; }
        public int Track { get; set; }
        public string Timing { get; set; }
        public string Duration { get; set; }
        public string Group { get; set; }
        public string Category { get; set; }
        public int Seq { get; set; }
        public int TrackGroupID { get; set; }
        public string StreamingLogResource { get; set; }
        public string AudioResource { get; set; }
        public string AlbumResource { get; set; }
        public string TrackCoverLowRes { get; set; }
        public string TrackCoverHighRes { get; set; }

    }

    /// <summary>
    /// Unlike the other contributor tables, it has no ExpirationDate and adds PlaylistID. A
    /// contributor is tied to a track only by its CatalogueID, DiscNo and TrackNo values.
    /// </summary>
    [Table("tblPlaylistTrackContributor")]
    public class tblPlaylistTrackContributor
    {
        [PrimaryKey, AutoIncrement, Column("tblPlaylistTrackContributorID")]
        public int tblPlaylistTrackContributorID { get; set; }


        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }

        public string PlaylistID { get; set; }

        public string CatalogueID { get; set; }

        public int DiscNo { get; set; }

        public int TrackNo { get; set; }
        /// <summary>
        /// Lowercase property names give the lowercase columns type, name and resource.
        /// </summary>
        public string type { get; set; }
        public string name { get; set; }
        public string resource { get; set; }
    }

    /// <summary>
    /// ReleaseDate is stored as a DateTime, while PhysicalReleaseDate is kept as a string.
    /// </summary>
    [Table("tblAlbum")]
    public class tblAlbum
    {
        [PrimaryKey, AutoIncrement, Column("tblAlbumID")]
        public int tblAlbumID { get; set; }
        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string Id { get; set; }
        public string Title { get; set; }
        public string Resource { get; set; }
        public string Category { get; set; }
        public string label { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string Genre { get; set; }
        public string PhysicalReleaseDate { get; set; }
        public string ArtworkHighResResource { get; set; }
        public string ArtworkLowResResource { get; set; }
    }

    /// <summary>
    /// UserName, CatalogueID, Disc and Track are ordinary columns; only tblTrackID is a key, so
    /// nothing stops two rows for the same user and track.
    /// </summary>
    [Table("tblTrack")]
    public class tblTrack
    {
        [PrimaryKey, AutoIncrement, Column("tblTrackID")]
        public int tblTrackID { get; set; }

        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string CatalogueID { get; set; }
        public string Title { get; set; }
        public string AlbumCode { get; set; }
        public string AlbumTitle { get; set; }
        public int Disc { get; set; }
        public int Track { get; set; }
        public string Timing { get; set; }
        public string Duration { get; set; }
        public string Group { get; set; }
        public string Category { get; set; }
        public int Seq { get; set; }
        public int TrackGroupID { get; set; }
        public string StreamingLogResource { get; set; }
        public string AudioResource { get; set; }
        public string AlbumResource { get; set; }
        public string TrackCoverLowRes { get; set; }
        public string TrackCoverHighRes { get; set; }

    }

    [Table("tblTrackContributors")]
    public class tblTrackContributors
    {
        [PrimaryKey, AutoIncrement, Column("tblTrackContributorsID")]
        public int tblTrackContributorsID { get; set; }
        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string CatalogueID { get; set; }
        public int DiscNo { get; set; }
        public int TrackNo { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string resource { get; set; }
    }

    /// <summary>
    /// Has exactly the same columns as tblTrackContributors; only the mapped table name differs.
    /// </summary>
    [Table("tblTrackGroupContributors")]
    public class tblTrackGroupContributors
    {
        [PrimaryKey, AutoIncrement, Column("tblTrackGroupContributorsID")]
        public int tblTrackGroupContributorsID { get; set; }
        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string CatalogueID { get; set; }
        public int DiscNo { get; set; }
        public int TrackNo { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string resource { get; set; }
    }

    /// <summary>
    /// Album-level contributors are tied to an album only by CatalogueID, with no disc or track
    /// numbers.
    /// </summary>
    [Table("tblAlbumContributors")]
    public class tblAlbumContributors
    {
        [PrimaryKey, AutoIncrement, Column("tblAlbumContributorsID")]
        public int tblAlbumContributorsID { get; set; }
        public string UserName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string CatalogueID { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string resource { get; set; }
    }
}
