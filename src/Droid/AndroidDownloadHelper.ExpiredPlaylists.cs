/*
 * Removes one user's expired offline playlist content. It opens the offline database and makes
 * sure the three playlist tables exist, then reads that user's playlists. For each playlist, a
 * chained query finds the tracks past their own expiry. Each such track has its files deleted,
 * then its contributor rows, then its row. A playlist's artwork and row go only when the playlist
 * itself has expired. Deletes are started without being awaited. Failures caught by the outer try
 * are only written to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using Android.Util;

using SQLite;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        #region Enums
        /// <summary>
        /// Success and Deleted share OK's underlying value, so a result compared against any of the
        /// three gives the same answer.
        /// </summary>
        public enum OfflineDeleteResult
        {
            OK,
            NoEnoughSpace,
            NoNetwork,
            NoRequiredData,
            UnknownError,
            Error,
            Success = OK,
            Deleted = OK
        }

        /// <summary>
        /// Success shares OK's underlying value, so the two compare equal.
        /// </summary>
        public enum QUATELORDownloadResult
        {
            OK,
            NoEnoughSpace,
            NoNetwork,
            NoRequiredData,
            UnknownError,
            AlreadyDownloaded,
            UnPermitted,
            NetworkError,
            SuccessWithIssues,
            Success = OK
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Removes playlist tracks whose own expiry has passed, and removes a playlist only once
        /// the playlist itself has expired.
        /// </summary>
        static async void DeleteExpiredPlaylists(string currentUserName)
        {
            try
            {
                string libraryPath = OfflineHelper.GetLibraryPath();
                // Stored resource names are plain file names, so these per-user "Playlist" folders
                // are needed to turn them into full paths.
                string imagePath = OfflineHelper.GetImagePath(currentUserName, libraryPath, "Playlist");
                string audioPath = OfflineHelper.GetAudioPath(currentUserName, libraryPath, "Playlist");

                SQLiteAsyncConnection db = OfflineHelper.OpenDbAsync();

                // Creating the tables first lets the queries below run on a fresh database without
                // failing on a missing table.
                await db.CreateTableAsync<tblPlaylist>();
                await db.CreateTableAsync<tblPlaylistTrack>();
                await db.CreateTableAsync<tblPlaylistTrackContributor>();

                // This queue is never filled or read by this method.
                List<DownloadQueue> downloadQueue = new List<DownloadQueue>();
                // The outer await covers only this query and its continuation. The nested track,
                // contributor and delete calls it starts finish on their own, so the method can
                // return before they do.
                await db.Table<tblPlaylist>().OrderByDescending(p => p.ExpirationDate).Where(p => p.UserName == currentUserName).ToListAsync().ContinueWith((tblP) =>
                {
                    if (tblP != null && tblP.Result != null && tblP.Result.Count > 0)
                    {
                        foreach (tblPlaylist playlist in tblP.Result)
                        {
                            // Only tracks already past their own expiration date are removed.
                            // Tracks that are still valid stay, even in an expired playlist.
                            db.Table<tblPlaylistTrack>().OrderBy(t => t.Disc).ThenBy(t => t.Track).Where(t => t.UserName == currentUserName && t.PlaylistID == playlist.Id && t.ExpirationDate < DateTime.UtcNow).ToListAsync().ContinueWith((tblT) =>
                            {

                                if (tblT != null && tblT.Result != null && tblT.Result.Count > 0)
                                {
                                    // Example: an expired track and a still-valid track of this
                                    // user both name cover "x.jpg". The count for "x.jpg" is 1, so
                                    // that file is kept. The track's own unshared files are
                                    // deleted from the audio or image folder, as chosen below.
                                    foreach (tblPlaylistTrack track in tblT.Result)
                                    {
                                        //Delete physical files, but not those a track that stays also names
                                        foreach (var f in new[] { track.TrackCoverHighRes, track.TrackCoverLowRes, track.AudioResource })
                                            if (db.Table<tblPlaylistTrack>().CountAsync(o => o.UserName == currentUserName && o.ExpirationDate >= DateTime.UtcNow && (o.AudioResource == f || o.TrackCoverHighRes == f || o.TrackCoverLowRes == f)).Result == 0)
                                                DeleteOfflinePhysicalData(Path.Combine(f == track.AudioResource ? audioPath : imagePath, f));

                                        //Delete track contributors
                                        db.Table<tblPlaylistTrackContributor>().OrderByDescending(tc => tc.UpdatedDate).Where(tc => tc.UserName == currentUserName
                                            && tc.CatalogueID == track.AlbumCode && tc.PlaylistID == track.PlaylistID && tc.DiscNo == track.Disc && tc.TrackNo == track.Track).ToListAsync().ContinueWith((tblC) =>
                                            {
                                                // Contributor rows are tied to a track by album
                                                // code, playlist, disc number and track number
                                                // together.
                                                if (tblC != null && tblC.Result != null && tblC.Result.Count > 0)
                                                {
                                                    foreach (tblPlaylistTrackContributor contributors in tblC.Result)
                                                    {
                                                        db.DeleteAsync(contributors);
                                                    }
                                                }
                                            });

                                        // This delete is started right after the contributor
                                        // query, so the track row may go before its contributor
                                        // rows.
                                        db.DeleteAsync(track);
                                    }
                                }
                            });

                            //Finally delete the playlist
                            if (playlist.ExpirationDate < DateTime.UtcNow)
                            {
                                // Playlist artwork shares the playlist image folder with the track
                                // covers.
                                DeleteOfflinePhysicalData(Path.Combine(imagePath, playlist.ArtworkHighResResource));
                                // The high-res and low-res artwork are stored as two separate
                                // files, so each is deleted by name.
                                DeleteOfflinePhysicalData(Path.Combine(imagePath, playlist.ArtworkLowResResource));
                                // This runs without waiting for the track continuation above, so
                                // the playlist row can be removed before its tracks are.
                                db.DeleteAsync(playlist);
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // The method is async void, so callers cannot await it or see this failure; only
                // the message is logged.
                Console.WriteLine(ex.Message);
            }


        }
        #endregion
    }
}
