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
        public enum OfflineDeleteResult
        {
            OK,
            NoEnoughSpace,
            NoNetwork,
            NoRequiredData,
            UnknownError
        }

        public enum QUATELORDownloadResult
        {
            OK,
            NoEnoughSpace,
            NoNetwork,
            NoRequiredData,
            UnknownError
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Deletes every downloaded album of the signed-in user, not only expired ones, because the
        /// query filters by user name alone. The method returns before the deletions run, and
        /// callers cannot await it.
        /// </summary>
        public async void DeleteExpiredAlbums()
        {
            try
            {
                // The same user name scopes the image and audio folders and every table query
                // below, so all cleanup stays within this user's data.
                string currentUserName = AndroidUserDefaultSetting.GetUserName();
                string libraryPath = OfflineHelper.GetLibraryPath();
                string imagePath = OfflineHelper.GetImagePath(currentUserName, libraryPath, "Album");
                string audioPath = OfflineHelper.GetAudioPath(currentUserName, libraryPath, "Album");

                SQLiteAsyncConnection db = OfflineHelper.OpenDbAsync();

                // The tables are created first so the queries below find a table even on a fresh
                // install with nothing downloaded yet.
                await db.CreateTableAsync<tblAlbum>();
                await db.CreateTableAsync<tblAlbumContributors>();
                await db.CreateTableAsync<tblTrack>();
                await db.CreateTableAsync<tblTrackContributors>();
                await db.CreateTableAsync<tblTrackGroupContributors>();

                // The ordering by expiration date only sets the loop order and has no effect on
                // which albums get deleted.
                await db.Table<tblAlbum>().OrderByDescending(a => a.ExpirationDate).Where(a => a.UserName == currentUserName).ToListAsync().ContinueWith((tblA) =>
                {

                    // An empty result means there is nothing to clear, so the continuation returns
                    // without touching the disk or the database.
                    if (tblA != null && tblA.Result != null && tblA.Result.Count > 0)
                    {
                        foreach (tblAlbum album in tblA.Result)
                        {
                            //Delete physical files
                            DeleteOfflinePhysicalData(Path.Combine(imagePath, album.ImageResource320));
                            // Both artwork sizes are removed by joining each file name onto the
                            // user's album image folder.
                            DeleteOfflinePhysicalData(Path.Combine(imagePath, album.ImageResource60));

                            //Delete resources
                            db.Table<tblAlbumResources>().Where(r => r.CatalogueID == album.CatalogueID).ToListAsync().ContinueWith((tblR) =>
                            {
                                if (tblR != null && tblR.Result != null && tblR.Result.Count > 0)
                                {
                                    foreach (tblAlbumResources resources in tblR.Result)
                                    {
                                        // Resource images live in a "Web" subfolder beneath the
                                        // album image folder.
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, "Web", resources.HeaderImageResource));
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, "Web", resources.AlbumCoverLowRes));
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, "Web", resources.AlbumCoverHighRes));
                                        db.DeleteAsync(resources);
                                    }
                                }

                            });

                            //Delete tracks
                            db.Table<tblTrack>().OrderBy(t => t.Disc).OrderBy(t => t.Track).Where(t => t.AlbumCode == album.CatalogueID && t.UserName == currentUserName).ToListAsync().ContinueWith((tblT) =>
                            {
                                if (tblT != null && tblT.Result != null && tblT.Result.Count > 0)
                                {
                                    foreach (tblTrack track in tblT.Result)
                                    {
                                        //Delete physical files
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, track.TrackCoverHighRes));
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, track.TrackCoverLowRes));
                                        DeleteOfflinePhysicalData(Path.Combine(audioPath, track.AudioResource));

                                        //Delete track contributors
                                        db.Table<tblTrackContributors>().OrderByDescending(tc => tc.UpdatedDate).Where(tc => tc.UserName == currentUserName && tc.CatalogueID == track.AlbumCode && tc.DiscNo == track.Disc && tc.TrackNo == track.Track && tc.WorkCode == track.WorkCode).ToListAsync().ContinueWith((tblC) =>
                                        {
                                            if (tblC != null && tblC.Result != null && tblC.Result.Count > 0)
                                            {
                                                foreach (tblTrackContributors contributors in tblC.Result)
                                                {
                                                    db.DeleteAsync(contributors);
                                                }
                                            }
                                        });


                                        //Delete track group contributors
                                        db.Table<tblTrackGroupContributors>().OrderByDescending(tgc => tgc.UpdatedDate).Where(tgc => tgc.UserName == currentUserName && tgc.CatalogueID == track.AlbumCode && tgc.DiscNo == track.Disc && tgc.TrackGroupItemNo == track.WorkNo).ToListAsync().ContinueWith((tblC) =>
                                        {
                                            if (tblC != null && tblC.Result != null && tblC.Result.Count > 0)
                                            {
                                                foreach (tblTrackGroupContributors contributors in tblC.Result)
                                                {
                                                    db.DeleteAsync(contributors);
                                                }
                                            }
                                        });

                                        // The track row is deleted without waiting for its
                                        // contributor queries, which still use the values already
                                        // captured from this track.
                                        db.DeleteAsync(track);
                                    }
                                }
                            });

                            //Delete album contributors
                            db.Table<tblAlbumContributors>().Where(ac => ac.CatalogueID == album.CatalogueID && ac.UserName == currentUserName).ToListAsync().ContinueWith((tblAC) =>
                            {
                                if (tblAC != null && tblAC.Result != null && tblAC.Result.Count > 0)
                                {
                                    foreach (tblAlbumContributors contributors in tblAC.Result)
                                    {
                                        db.DeleteAsync(contributors);
                                    }
                                }
                            });

                            //Finally delete the album
                            db.DeleteAsync(album);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Only exceptions raised before the table query is awaited are caught here. A
                // failure inside a continuation does not reach this handler.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Removes playlist tracks whose own expiry has passed, and removes a playlist only once
        /// the playlist itself has expired.
        /// </summary>
        public async void DeleteExpiredPlaylists()
        {
            try
            {
                string currentUserName = AndroidUserDefaultSetting.GetUserName();
                string libraryPath = OfflineHelper.GetLibraryPath();
                string imagePath = OfflineHelper.GetImagePath(currentUserName, libraryPath, "Playlist");
                string audioPath = OfflineHelper.GetAudioPath(currentUserName, libraryPath, "Playlist");

                SQLiteAsyncConnection db = OfflineHelper.OpenDbAsync();

                await db.CreateTableAsync<tblPlaylist>();
                await db.CreateTableAsync<tblPlaylistTrack>();
                await db.CreateTableAsync<tblPlaylistTrackContributor>();

                // This queue is never filled or read by this method.
                List<DownloadQueue> downloadQueue = new List<DownloadQueue>();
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
                                    foreach (tblPlaylistTrack track in tblT.Result)
                                    {
                                        //Delete physical files
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, track.TrackCoverHighRes));
                                        DeleteOfflinePhysicalData(Path.Combine(imagePath, track.TrackCoverLowRes));
                                        DeleteOfflinePhysicalData(Path.Combine(audioPath, track.AudioResource));

                                        //Delete track contributors
                                        db.Table<tblPlaylistTrackContributor>().OrderByDescending(tc => tc.UpdatedDate).Where(tc => tc.UserName == currentUserName
                                            && tc.CatalogueID == track.AlbumCode && tc.PlaylistID == track.PlaylistID && tc.DiscNo == track.Disc && tc.TrackNo == track.Track).ToListAsync().ContinueWith((tblC) =>
                                            {
                                                if (tblC != null && tblC.Result != null && tblC.Result.Count > 0)
                                                {
                                                    foreach (tblPlaylistTrackContributor contributors in tblC.Result)
                                                    {
                                                        db.DeleteAsync(contributors);
                                                    }
                                                }
                                            });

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
                                DeleteOfflinePhysicalData(Path.Combine(imagePath, playlist.ArtworkLowResResource));
                                db.DeleteAsync(playlist);
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


        }
        #endregion
    }
}
