/*
 * Saves albums for offline play, and reads, deletes and expires them again, for one user at a
 * time. DownloadAlbumAsync creates per-album image and audio folders and starts the artwork
 * downloads. It then writes or updates the album, track and contributor rows, and finally hands
 * the audio URLs to DownloadTheQueue, mapping its status to a QUATELORDownloadResult. The two
 * GetAlbumFromOfflineContent readers turn those rows back into TrackListModel and TrackViewModel
 * objects whose paths point into the same folders, all built by AlbumDir. The delete methods and
 * DeleteExpiredAlbums empty those folders and remove the rows, and the download path closes the
 * class's mDialog on the UI thread when the queue ends.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.IO;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// The checks run in order: storage, then connection, then a null track list. Each returns
        /// its own result before anything touches disk or database. After them the folders, artwork
        /// requests and all rows are written before any audio is fetched, so rows exist even when
        /// the queue later fails.
        /// </summary>
        public static async Task<QUATELORDownloadResult> DownloadAlbumAsync(Activity activity, bool allowDownload, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks, string CurrentUserName)
        {
            // allowDownload is the free-storage check, so a refusal is reported as NoEnoughSpace.
            if (!allowDownload)
            {
                return await Task.FromResult(QUATELORDownloadResult.NoEnoughSpace);
            }

            // The app has no setting against cellular downloads, so only a connection is required;
            // the method stops before any folders or rows are created.
            if (!IsNetworkPermitted())
            {
                return await Task.FromResult(QUATELORDownloadResult.UnPermitted);
            }

            // A null list returns UnknownError. An empty list passes, still writes the album row,
            // and leaves an empty queue, so the result is whatever DownloadTheQueue reports for no
            // entries.
            if(selectedTracks == null)
            {
                return await Task.FromResult(QUATELORDownloadResult.UnknownError);
            }

            // Sorting by Seq fixes the order of the queue, so audio is fetched in album order.
            // ToList builds a new list, so the caller's list keeps its own order.
            selectedTracks = selectedTracks.OrderBy(t => t.Seq).ToList();

            // Images and audio live in the user's Album Cover and Audio folders, each in a subfolder
            // named after the album Id. The readers and deleters below rebuild the same layout.
            string imageDirectory =  AlbumDir(false, CurrentUserName, selectedAlbum.Id);
            // CreateDirectory also creates any missing parent folders, so the user's base folders
            // need not exist yet.
            if (!Directory.Exists(imageDirectory))
            {
                Directory.CreateDirectory(imageDirectory);
            }

            string audioDirectory =AlbumDir(true, CurrentUserName, selectedAlbum.Id);
            if (!Directory.Exists(audioDirectory))
            {
                Directory.CreateDirectory(audioDirectory);
            }

            var db = OfflineHelper.OpenDbAsync();

            // Creating the tables first lets the queries below run on a fresh database. On a table
            // that already exists, CreateTableAsync keeps its rows.
            await db.CreateTableAsync<tblAlbum>();
            await db.CreateTableAsync<tblTrack>();
            await db.CreateTableAsync<tblTrackContributors>();


            // The album row is matched by Id alone, not by user, so a row saved under another user
            // name is reused and rewritten with CurrentUserName. Reading Result further down
            // blocks until this query is done.
            var tblA = db.Table<tblAlbum>().Where(p => p.Id.Equals(selectedAlbum.Id)).FirstOrDefaultAsync();

            // Artwork is fetched through signed URLs, while the row stores only the bare file
            // name.
            string highRes = AndroidAPI.GetSignedStreamingUrl(selectedAlbum.Artwork.Resource);
            string lowRes = AndroidAPI.GetSignedStreamingUrl(selectedAlbum.ArtworkLowRes.Resource);
            // The local name is the text after the last slash: "covers/123/large.jpg" has its last
            // slash at index 10, so Substring(11) gives "large.jpg". With no slash LastIndexOf
            // returns -1, so the whole string is used.
            string highResLocal = selectedAlbum.Artwork.Resource.Substring(selectedAlbum.Artwork.Resource.LastIndexOf("/") + 1);
            string lowResLocal = selectedAlbum.ArtworkLowRes.Resource.Substring(selectedAlbum.ArtworkLowRes.Resource.LastIndexOf("/") + 1);

            DownloadImageAysnc(highRes, System.IO.Path.Combine(imageDirectory, highResLocal));
            DownloadImageAysnc(lowRes, System.IO.Path.Combine(imageDirectory, lowResLocal));

            // A row counts as existing only when its key is above zero; otherwise a new row is
            // inserted.
            if (tblA.Result != null && tblA.Result.tblAlbumID > 0) //EDIT TBL PLAYLIST HERE
            {
                tblA.Result.ArtworkHighResResource = highResLocal;
                tblA.Result.ArtworkLowResResource = lowResLocal;
                tblA.Result.Id = selectedAlbum.Id;
                tblA.Result.Resource = selectedAlbum.Resource;
                tblA.Result.Title = selectedAlbum.Title;
                tblA.Result.UserName = CurrentUserName;
                // The expiry is counted from the stored UpdatedDate, which this branch leaves
                // unchanged, so downloading again does not push it later. For example, a row
                // updated ten days ago under a 30-day limit still expires in twenty days.
                tblA.Result.ExpirationDate = tblA.Result.UpdatedDate.AddDays(Globals.OfflineContentExpirationDays);
                db.UpdateAsync(tblA.Result); //EDIT TBL PLAYLIST HERE
            }
            else
            {
                // A new row starts its expiry clock now, in UTC, the same clock
                // DeleteExpiredAlbums compares against.
                tblAlbum tblP = new tblAlbum
                {
                    ArtworkHighResResource = highResLocal,
                    ArtworkLowResResource = lowResLocal,
                    Id = selectedAlbum.Id,
                    Resource = selectedAlbum.Resource,
                    Title = selectedAlbum.Title,
                    UpdatedDate = DateTime.UtcNow,
                    ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                    UserName = CurrentUserName
                };

                db.InsertAsync(tblP);
            }


            List<DownloadQueue> dlQueue = new List<DownloadQueue>();

            foreach (TrackViewModel track in selectedTracks)
            {
                // Track rows are matched by album, disc, track number and user.
                var tblT = db.Table<tblTrack>().Where(t => t.CatalogueID == selectedAlbum.Id && t.Disc == track.Disc && t.Track == track.Track && t.UserName == CurrentUserName).FirstOrDefaultAsync();

                // Track covers are fetched from the view model's URLs as given, without signing,
                // and saved into the album's image folder under their last path segment.
                string imgHigh = track.TrackCoverHighRes;
                string imgHighLocal = track.TrackCoverHighRes.Substring(track.TrackCoverHighRes.LastIndexOf("/") + 1);
                string imagePathHigh = System.IO.Path.Combine(imageDirectory, imgHighLocal);

                string imgLow = track.TrackCoverLowRes;
                string imgLowLocal = track.TrackCoverLowRes.Substring(track.TrackCoverLowRes.LastIndexOf("/") + 1);
                string imagePathLow = System.IO.Path.Combine(imageDirectory, imgLowLocal);

                // Audio is fetched from UrlStream, but its local name comes from Audio.Resource.
                // That name is stored as AudioResource and used again by the readers and by
                // DeleteAlbumAsync.
                string url = track.UrlStream;
                string trackLocal = track.Audio.Resource.Substring(track.Audio.Resource.LastIndexOf("/") + 1);
                string path = System.IO.Path.Combine(audioDirectory, trackLocal);

                DownloadImageAysnc(imgHigh, imagePathHigh);
                DownloadImageAysnc(imgLow, imagePathLow);

                // Only audio goes into the queue. Nothing in it is fetched until every track and
                // contributor row below has been written.
                DownloadQueue dl = new DownloadQueue
                {
                    DownloadURL = url,
                    LocalPath = path,
                    QueueTitle = track.Title
                };
                dlQueue.Add(dl);


                // Unlike the album branch, an existing track row gets a fresh UpdatedDate and an
                // expiry counted from now.
                if (tblT != null &&  tblT.Result != null && tblT.Result.tblTrackID > 0) //EDIT TBL PLAYLIST TRACK HERE
                {
                    tblT.Result.AlbumCode = track.AlbumCode;
                    tblT.Result.CatalogueID = selectedAlbum.Id;
                    tblT.Result.AlbumResource = selectedAlbum.Resource;
                    tblT.Result.AlbumTitle = track.AlbumTitle;
                    tblT.Result.AudioResource = trackLocal;
                    tblT.Result.Disc = track.Disc;
                    tblT.Result.Duration = track.Duration;
                    tblT.Result.Category = track.Category;
                    tblT.Result.Group = track.Group;
                    tblT.Result.Seq = track.Seq;
                    tblT.Result.Timing = track.Timing;
                    tblT.Result.Title = track.Title;
                    tblT.Result.Track = track.Track;
                    tblT.Result.TrackCoverHighRes = imgHighLocal;
                    tblT.Result.TrackCoverLowRes = imgLowLocal;
                    tblT.Result.TrackGroupID = track.TrackGroupID;
                    tblT.Result.UserName = CurrentUserName;
                    // StreamingLogResource keeps the full remote resource path, while
                    // AudioResource keeps only its file name.
                    tblT.Result.StreamingLogResource = track.Audio.Resource;
                    tblT.Result.UpdatedDate = DateTime.UtcNow;
                    tblT.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                    db.UpdateAsync(tblT.Result); //EDIT TBL PLAYLIST TRACK HERE

                }else 
                {
                    tblTrack row = new tblTrack
                    {
                        AlbumCode = track.AlbumCode,
                        CatalogueID = selectedAlbum.Id,
                        AlbumResource = selectedAlbum.Resource,
                        AlbumTitle = track.AlbumTitle,
                        AudioResource = trackLocal,
                        Disc = track.Disc,
                        Duration = track.Duration,
                        Category = track.Category,
                        Group = track.Group,
                        Seq = track.Seq,
                        Timing = track.Timing,
                        Title = track.Title,
                        Track = track.Track,
                        TrackCoverHighRes = imgHighLocal,
                        TrackCoverLowRes = imgLowLocal,
                        TrackGroupID = track.TrackGroupID,
                        UpdatedDate = DateTime.UtcNow,
                        ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                        UserName = CurrentUserName,
                        StreamingLogResource = track.Audio.Resource
                    };

                    db.InsertAsync(row);
                }
                
            }

            // Contributors are written in a second pass over the same sorted tracks, after every
            // track row. Tracks whose contributors list is null or empty are skipped.
            foreach (TrackViewModel track in selectedTracks)
            {
                if (track.contributors != null && track.contributors.Count > 0)
                {
                    foreach (Contributor contributor in track.contributors)
                    {
                        // A contributor is matched on user, album, track, disc, name and type. A
                        // changed name or type therefore adds a new row and leaves the old one in
                        // place.
                        var tblC = db.Table<tblTrackContributors>().Where(t =>
                             t.UserName == CurrentUserName
                             && t.CatalogueID.Equals(selectedAlbum.Id)
                             && t.TrackNo.Equals(track.Track)
                             && t.DiscNo.Equals(track.Disc)
                             && t.name.Equals(contributor.name)
                             && t.type.Equals(contributor.type)).FirstOrDefaultAsync();

                        if (tblC != null && tblC.Result != null && tblC.Result.tblTrackContributorsID > 0)
                        {
                            tblC.Result.CatalogueID = selectedAlbum.Id;
                            tblC.Result.TrackNo = track.Track;
                            tblC.Result.DiscNo = track.Disc;
                            tblC.Result.name = contributor.name;
                            tblC.Result.resource = contributor.resource;
                            tblC.Result.type = contributor.type;
                            tblC.Result.UpdatedDate = DateTime.UtcNow;
                            tblC.Result.UserName = CurrentUserName;
                            db.UpdateAsync(tblC.Result);
                        }
                        else
                        {
                            tblTrackContributors tblContributor = new tblTrackContributors
                            {
                                CatalogueID = selectedAlbum.Id,
                                TrackNo = track.Track,
                                DiscNo = track.Disc,
                                name = contributor.name,
                                resource = contributor.resource,
                                type = contributor.type,
                                UpdatedDate = DateTime.UtcNow,
                                UserName = CurrentUserName
                            };

                            db.InsertAsync(tblContributor);
                        }
                        
                    }
                }
            }

            // The completion source carries the outcome out of the background task. TrySetResult
            // keeps the first value set, so a later call cannot overwrite it.
            TaskCompletionSource<QUATELORDownloadResult> tcs = new TaskCompletionSource<QUATELORDownloadResult>();
            
            // StartNew runs the queue on a pool thread. Reading .Result on DownloadTheQueue then
            // blocks that thread, not the caller's.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // The audio files are fetched one after another by DownloadTheQueue.
                    var status = DownloadTheQueue(dlQueue).Result;
                    // Any status other than HttpStatusCode.OK, for example NotFound, becomes
                    // UnknownError.
                    tcs.TrySetResult(status.DLStatus == HttpStatusCode.OK ? QUATELORDownloadResult.OK : QUATELORDownloadResult.UnknownError);
                }
                catch (Java.Net.UnknownHostException)
                {
                    // An unresolved host name is reported as NetworkError; every other exception
                    // falls to the next catch and becomes UnknownError.
                    if (mDialog != null && mDialog.IsShowing)
                    {
                        mDialog.Dismiss();
                    }
                    tcs.TrySetResult(QUATELORDownloadResult.NetworkError);
                }
                catch (Exception ex)
                {
                    if (mDialog != null && mDialog.IsShowing)
                    {
                        mDialog.Dismiss();
                    }
                    tcs.TrySetResult(QUATELORDownloadResult.UnknownError);
                }
                finally
                {
                    // The finally block posts to the application's synchronization context, so the
                    // dialog is dismissed, disposed and cleared on the UI thread whichever way the
                    // queue ended. The null check inside covers a dialog already cleared before
                    // the post runs.
                    Application.SynchronizationContext.Post(n =>
                    {
                        if (mDialog != null && mDialog.IsShowing)
                            mDialog.Dismiss();

                        mDialog?.Dispose();
                        mDialog = null;

                    }, null);
                }
            });

            // Awaiting the completion source returns the value set in the try or catch block
            // above.
            return await tcs.Task;
        }

        /// <summary>
        /// This rebuilds every offline album of the signed-in user from the database, pointing
        /// artwork and audio at the local album folders.
        /// </summary>
        public static async Task<List<TrackListModel>> GetAlbumFromOfflineContent()
        {
            var albums = new List<TrackListModel>();

            var db = OfflineHelper.OpenDbAsync();

            // Only the album table is created here. The track and contributor queries below rely
            // on those tables already existing, as DownloadAlbumAsync creates them.
            await db.CreateTableAsync<tblAlbum>();

            // Albums, their tracks and their contributors are those of the signed-in user.
            string user = AndroidUserDefaultSetting.GetUserName();
            var tbl = db.Table<tblAlbum>().Where(p => p.UserName.Equals(user)).ToListAsync();

            // Result blocks on each query in turn, so albums, tracks and contributors are read one
            // after another.
            foreach (var p in tbl.Result)
            {
                // Artwork paths are rebuilt from the user's image folder, the album Id and the
                // stored file name, for example the folder for album "123" joined with
                // "large.jpg".
                var album = new TrackListModel
                {
                    Artwork = new BasicInfo
                    {
                        Resource =  Path.Combine(AlbumDir(false, p.UserName, p.Id), p.ArtworkHighResResource)
                    },
                    ArtworkLowRes = new BasicInfo
                    {
                        Resource = Path.Combine(AlbumDir(false, p.UserName, p.Id), p.ArtworkLowResResource)
                    },
                    Id = p.Id,
                    Resource = p.Resource,
                    Title = p.Title
                };

                // Tracks are filtered by the album row's own user, which equals user here because
                // the albums were already filtered by it.
                var plTracks = db.Table<tblTrack>().Where(t => t.CatalogueID.Equals(p.Id) && t.UserName.Equals(p.UserName)).ToListAsync();

                foreach(var t in plTracks.Result)
                {
                    // Covers go into the Offline fields and Audio.Resource becomes a local file
                    // path, while StreamingLogResource keeps the remote path saved at download
                    // time.
                    var track = new TrackViewModel
                    {
                        AlbumCode = t.AlbumCode,
                        Album = new BasicInfo { Resource = p.Resource },
                        AlbumTitle = t.AlbumTitle,
                        Title = t.Title,
                        Track = t.Track,
                        Disc = t.Disc,
                        Category = t.Category,
                        Group = t.Group,
                        Seq = t.Seq,
                        Duration = t.Duration,
                        TrackGroupID = t.TrackGroupID,
                        Timing = t.Timing,
                        TrackCoverOfflineHiRes = Path.Combine(AlbumDir(false, p.UserName, p.Id), t.TrackCoverHighRes),
                        TrackCoverOfflineLowRes = Path.Combine(AlbumDir(false, p.UserName, p.Id), t.TrackCoverLowRes),
                        Audio = new BasicInfo { Resource = Path.Combine(AlbumDir(true, p.UserName, p.Id), t.AudioResource), StreamingLogResource = t.StreamingLogResource }
                    };

                    var plCont = db.Table<tblTrackContributors>()
                        .Where(c => c.UserName.Equals(user) && c.CatalogueID.Equals(p.Id) && c.TrackNo.Equals(t.Track) && c.DiscNo.Equals(t.Disc)).ToListAsync();

                    foreach (var contributor in plCont.Result)
                    {
                        // contributors stays null for a track with no saved contributors, rather
                        // than becoming an empty list.
                        if (track.contributors == null)
                            track.contributors = new List<Contributor>();

                        track.contributors.Add(new Contributor
                        {
                            name = contributor.name,
                            resource = contributor.resource,
                            type = contributor.type
                        });
                    }

                    if (album.Tracks == null)
                        album.Tracks = new List<Tracks>();

                    album.Tracks.Add(track);
                }

                // An album with no saved tracks keeps Tracks null and is left out of the returned
                // list.
                if (album.Tracks != null)
                {
                    // Tracks are sorted by Seq, the same order DownloadAlbumAsync used to queue
                    // their audio.
                    album.Tracks = album.Tracks.OrderBy(t => t.Seq).ToList();
                    albums.Add(album);
                }
            }

            return albums;
        }

        /// <summary>
        /// This looks up one album by its Id for the current user.
        /// If nothing matches, it returns an empty model with Tracks left null.
        /// </summary>
        public static async Task<TrackListModel> GetAlbumFromOfflineContent(string CatalogueID)
        {
            TrackListModel album = new TrackListModel();

            var db = OfflineHelper.OpenDbAsync();

            await db.CreateTableAsync<tblAlbum>();

            string user = AndroidUserDefaultSetting.GetUserName();
            // This lookup filters on the user as well as the Id, unlike the album lookup in
            // DownloadAlbumAsync.
            var tbl = db.Table<tblAlbum>().Where(p => p.Id.Equals(CatalogueID) && p.UserName.Equals(user)).FirstOrDefaultAsync();
            if(tbl != null && tbl.Result != null)
            {
                 
                album.Artwork = new BasicInfo
                {
                    Resource = Path.Combine(AlbumDir(false, tbl.Result.UserName, tbl.Result.Id), tbl.Result.ArtworkHighResResource)
                };
                album.ArtworkLowRes = new BasicInfo
                {
                    Resource = Path.Combine(AlbumDir(false, tbl.Result.UserName, tbl.Result.Id), tbl.Result.ArtworkLowResResource)
                };
                album.Id = tbl.Result.Id;
                album.Resource = tbl.Result.Resource;
                album.Title = tbl.Result.Title;


                var plTracks = db.Table<tblTrack>().Where(t => t.CatalogueID.Equals(tbl.Result.Id) && t.UserName.Equals(user)).ToListAsync();

                foreach (var p in plTracks.Result)
                {
                    // Here AlbumCode is set to the album Id, not to the stored AlbumCode that the
                    // list overload copies.
                    var track = new TrackViewModel
                    {
                        AlbumCode = album.Id,
                        Album = new BasicInfo { Resource = album.Resource },
                        AlbumTitle = p.AlbumTitle,
                        Title = p.Title,
                        Track = p.Track,
                        Disc = p.Disc,
                        Category = p.Category,
                        Group = p.Group,
                        Seq = p.Seq,
                        Duration = p.Duration,
                        TrackGroupID = p.TrackGroupID,
                        Timing = p.Timing,
                        TrackCoverOfflineHiRes = Path.Combine(AlbumDir(false, tbl.Result.UserName, tbl.Result.Id), p.TrackCoverHighRes),
                        TrackCoverOfflineLowRes = Path.Combine(AlbumDir(false, tbl.Result.UserName, tbl.Result.Id), p.TrackCoverLowRes),
                        Audio = new BasicInfo { Resource = Path.Combine(AlbumDir(true, tbl.Result.UserName, tbl.Result.Id), p.AudioResource), StreamingLogResource = p.StreamingLogResource }
                    };


                    var plCont = db.Table<tblTrackContributors>()
                        .Where(c => c.UserName.Equals(user) && c.CatalogueID.Equals(tbl.Result.Id) && c.TrackNo.Equals(p.Track) && c.DiscNo.Equals(p.Disc)).ToListAsync();

                    foreach (var contributor in plCont.Result)
                    {
                        if (track.contributors == null)
                            track.contributors = new List<Contributor>();

                        track.contributors.Add(new Contributor
                        {
                            name = contributor.name,
                            resource = contributor.resource,
                            type = contributor.type
                        });
                    }

                    if (album.Tracks == null)
                        album.Tracks = new List<Tracks>();

                    album.Tracks.Add(track);
                }

                // A matched album row without tracks keeps its fields filled in, but Tracks stays
                // null.
                if (album.Tracks != null)
                {
                    album.Tracks = album.Tracks.OrderBy(t => t.Seq).ToList();
                }
            }
           

            return album;
        }

        /// <summary>
        /// With DeleteMain this removes the album's image and audio folders and its row; the listed
        /// tracks' rows and audio files are always removed.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeleteAlbumAsync(Activity activity, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks, string CurrentUserName, bool DeleteMain = false)
        {
            var db = OfflineHelper.OpenDbAsync();

            await db.CreateTableAsync<tblAlbum>();
            await db.CreateTableAsync<tblTrack>();
            await db.CreateTableAsync<tblTrackContributors>();


            TaskCompletionSource<OfflineDeleteResult> tcs = new TaskCompletionSource<OfflineDeleteResult>();

            // The folder step runs only with DeleteMain. Without it the image folder, with album
            // artwork and track covers, stays in place.
            if (DeleteMain) await Task.Factory.StartNew(() =>
            {
                try
                {

                    // Only the files directly inside each folder are removed. Java's File.Delete
                    // does not remove a folder that still has entries, so a nested folder would
                    // remain.
                    Java.IO.File dir = new Java.IO.File(AlbumDir(false, CurrentUserName, selectedAlbum.Id));

                    // ListFiles returns null when the folder does not exist.
                    if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                    {
                        foreach (Java.IO.File f in dir.ListFiles())
                        {
                            f.Delete();
                        }
                    }

                    // The folder itself goes only when a fresh listing is empty. A missing folder
                    // lists as null and is skipped.
                    if (dir.ListFiles()?.Count() == 0)
                        dir.Delete();

                    dir = new Java.IO.File(AlbumDir(true, CurrentUserName, selectedAlbum.Id));

                    if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                    {
                        foreach (Java.IO.File f in dir.ListFiles())
                        {
                            f.Delete();
                        }
                    }

                    if (dir.ListFiles()?.Count() == 0)
                        dir.Delete();
                }
                catch
                {
                    // A failure in the folder step is caught here, so the row deletions below
                    // still run and the method still returns Deleted.
                    tcs.TrySetResult(OfflineDeleteResult.Error);
                }
            });


            // This lookup runs whatever DeleteMain is, but the row is removed only when it is set.
            var tblA = db.Table<tblAlbum>().Where(p => p.Id.Equals(selectedAlbum.Id) && p.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

            if(tblA != null && tblA.Result != null && DeleteMain)
            {
                await db.DeleteAsync(tblA.Result);
                // Every contributor row for this album and user is removed, not only those of the
                // listed tracks. Without DeleteMain, contributor rows are kept.
                await db.Table<tblTrackContributors>().DeleteAsync(c => c.CatalogueID == selectedAlbum.Id && c.UserName == CurrentUserName);
            }

            foreach (TrackViewModel track in selectedTracks)
            {
                // Track rows are found by album, disc, track and user, the key used when saving.
                var tblT = db.Table<tblTrack>().Where(t => t.CatalogueID == selectedAlbum.Id && t.Disc == track.Disc && t.Track == track.Track && t.UserName == CurrentUserName).FirstOrDefaultAsync();

                // The audio path is rebuilt from the stored file name before the row is deleted,
                // since the row is the only record of that name.
                if (tblT != null && tblT.Result != null && tblT.Result.tblTrackID > 0)
                {
                    DeleteOfflinePhysicalData(Path.Combine(AlbumDir(true, CurrentUserName, selectedAlbum.Id), tblT.Result.AudioResource));
                    await db.DeleteAsync(tblT.Result);
                }
            }
            return OfflineDeleteResult.Deleted;
        }

        /// <summary>
        /// Removes each listed album completely: both folders, the album row, all its contributor
        /// rows and the rows of the tracks in its Tracks list. No single audio files are deleted
        /// here, because the folder step has already emptied the audio folder.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeleteAllAlbumsAsync(Activity activity, List<TrackListModel> list, string CurrentUserName, bool DeleteMain = false)
        {
            var db = OfflineHelper.OpenDbAsync();

            await db.CreateTableAsync<tblAlbum>();
            await db.CreateTableAsync<tblTrack>();
            await db.CreateTableAsync<tblTrackContributors>();

            foreach (var selectedAlbum in list)
            {
                TaskCompletionSource<OfflineDeleteResult> tcs = new TaskCompletionSource<OfflineDeleteResult>();

                await Task.Factory.StartNew(() =>
                {
                    try
                    {

                        Java.IO.File dir = new Java.IO.File(AlbumDir(false, CurrentUserName, selectedAlbum.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }
                        }

                        if (dir.ListFiles()?.Count() == 0)
                            dir.Delete();

                        dir = new Java.IO.File(AlbumDir(true, CurrentUserName, selectedAlbum.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }
                        }

                        if (dir.ListFiles()?.Count() == 0)
                            dir.Delete();
                    }
                    catch
                    {
                        tcs.TrySetResult(OfflineDeleteResult.Error);
                    }
                });


                var tblA = db.Table<tblAlbum>().Where(p => p.Id.Equals(selectedAlbum.Id) && p.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

                if (tblA != null && tblA.Result != null)
                {
                    await db.DeleteAsync(tblA.Result);
                    await db.Table<tblTrackContributors>().DeleteAsync(c => c.CatalogueID == selectedAlbum.Id && c.UserName == CurrentUserName);
                }

                // Track rows are matched from the tracks on the model, so rows for tracks missing
                // from Tracks stay in the table. foreach casts each element to TrackViewModel.
                foreach (TrackViewModel track in selectedAlbum.Tracks)
                {
                    var tblT = db.Table<tblTrack>().Where(t => t.CatalogueID == selectedAlbum.Id && t.Disc == track.Disc && t.Track == track.Track && t.UserName == CurrentUserName).FirstOrDefaultAsync();

                    if (tblT != null && tblT.Result != null && tblT.Result.tblTrackID > 0)
                    {
                        await db.DeleteAsync(tblT.Result);
                    }
                }
            }
            return OfflineDeleteResult.Deleted;
        }

        /// <summary>
        /// It returns at once when offline, leaving the logs for the next call.
        /// </summary>
        public static void UploadOfflineStreamingLogs(string username)
        {
            //check internet connection
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                return;

            // The logs kept by OfflineHelper.SaveOfflineStreamingLog are sent by SendOfflineStreamingLogs.
            SendOfflineStreamingLogs(username);
        }

        /// <summary>
        /// Only full internet access counts. Local, ConstrainedInternet, None and Unknown all
        /// return false, and DownloadAlbumAsync then reports UnPermitted.
        /// </summary>
        static bool IsNetworkPermitted() => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

        // An album's covers or audio: the user's Album Cover or Audio folder, one subfolder per album Id.
        static string AlbumDir(bool audio, string user, string id) => Path.Combine(audio ? OfflineHelper.GetAudioPath(user, OfflineHelper.GetLibraryPath(), "Album") : OfflineHelper.GetImagePath(user, OfflineHelper.GetLibraryPath(), "Album"), id);

        /// <summary>
        /// Doubles each single quote for use inside a quoted SQL literal: it's becomes it''s. A
        /// null value stays null.
        /// </summary>
        static string EscapeSqlValue(object value)
        {
            return value?.ToString()?.Replace("'", "''");
        }

        public static void DeleteAllExpiredOfflineContent(string username)
        {
            try
            {
                // DeleteExpiredAlbums is async void, so this call returns at its first pending
                // await. The catch below only sees exceptions thrown before that point.
                DeleteExpiredAlbums();

                // Playlists are cleared for the given username, while expired albums are checked
                // for every user.
                DeleteExpiredPlaylists(username);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Removes every album whose ExpirationDate has passed, across all users, together with its
        /// image and audio folders and its track rows.
        /// </summary>
        static async void DeleteExpiredAlbums()
        {
            var db = OfflineHelper.OpenDbAsync();

            await db.CreateTableAsync<tblAlbum>();
            await db.CreateTableAsync<tblTrack>();
            await db.CreateTableAsync<tblTrackContributors>();


            var savedAlbums = db.Table<tblAlbum>().ToListAsync();

            var now = DateTime.UtcNow;

            // Both sides are UTC. An expiry exactly equal to now counts as expired, since Compare
            // returns 0 for equal values.
            var expiredAlbums = savedAlbums.Result.Where(p => DateTime.Compare(p.ExpirationDate, now) <= 0).ToList();

            if (expiredAlbums != null && expiredAlbums.Count() > 0)
            {
                foreach (var p in expiredAlbums)
                {

                    // Tracks are matched on the album row's own user, so each user's copy of an
                    // album is handled separately.
                    var plTracks = db.Table<tblTrack>().Where(t => t.CatalogueID.Equals(p.Id) && t.UserName.Equals(p.UserName)).ToListAsync();

                    List<string> files = new List<string>();

                    foreach (var t in plTracks.Result)
                    {
                        string imageFile = Path.Combine(AlbumDir(false, p.UserName, p.Id), t.TrackCoverLowRes);
                        string audioFile = Path.Combine(AlbumDir(true, p.UserName, p.Id), t.AudioResource);

                        files.Add(imageFile);
                        files.Add(audioFile);
                    }

                    // The folders are cleared with the same list-then-delete steps as
                    // DeleteAlbumAsync. No catch surrounds them here.
                    await Task.Factory.StartNew(() =>
                    {
                        Java.IO.File dir = new Java.IO.File(AlbumDir(false, p.UserName, p.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }
                        }

                        if (dir.ListFiles()?.Count() == 0)
                            dir.Delete();

                        dir = new Java.IO.File(AlbumDir(true, p.UserName, p.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }

                        }

                        if (dir.ListFiles()?.Count() == 0)
                            dir.Delete();
                    });


                    // Track rows are removed one by one after the folders, and the album row is
                    // removed last.
                    foreach (var t in plTracks.Result)
                    {
                        await db.DeleteAsync(t);
                    }

                    await db.DeleteAsync(p);

                }
            }


        }
    }
}
