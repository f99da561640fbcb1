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
using RalreLor.Droid.Resources.Animations;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        public static async Task<QUATELORDownloadResult> DownloadAlbumAsync(Activity activity, bool allowDownload, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks, string CurrentUserName)
        {
            // When downloading is not allowed, the caller gets AlreadyDownloaded without any file
            // or database work.
            if (!allowDownload)
            {
                return await Task.FromResult(QUATELORDownloadResult.AlreadyDownloaded);
            }

            // The cellular setting decides whether the current network may be used, and the method
            // stops before any folders or rows are created.
            if (!IsNetworkPermitted(Globals.Instance.IsDownloadOnCellular))
            {
                return await Task.FromResult(QUATELORDownloadResult.UnPermitted);
            }

            // A null track list is rejected before folders are created. An empty list still
            // creates the folders and the album row, then reports OK with nothing queued.
            if(selectedTracks == null)
            {
                return await Task.FromResult(QUATELORDownloadResult.UnknownError);
            }

            // Tracks are sorted by Seq, so database writes and the download queue follow album
            // order.
            selectedTracks = selectedTracks.OrderBy(t => t.Seq).ToList();

            // Images and audio live under separate base paths, each in an "Offline" subfolder
            // named after the album Id. The readers and deleters below rebuild the same layout.
            string imageDirectory =  Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseImagePath), "Offline", selectedAlbum.Id);
            if (!Directory.Exists(imageDirectory))
            {
                Directory.CreateDirectory(imageDirectory);
            }

            string audioDirectory =Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseAudioPath), "Offline", selectedAlbum.Id);
            if (!Directory.Exists(audioDirectory))
            {
                Directory.CreateDirectory(audioDirectory);
            }

            var db = SQLiteDatabase.Instance.mConn;

            DownloadQueueStatus tmp = new DownloadQueueStatus();
            // The tables are created if they are missing, so the queries below work on a first
            // run.
            await db.CreateTableAsync<tblPlaylist>();
            await db.CreateTableAsync<tblPlaylistTrack>();
            await db.CreateTableAsync<tblPlaylistTrackContributor>();


            // The lookup is started here, and its Result is read only after the artwork downloads
            // have been started.
            var tblA = db.Table<tblPlaylist>().Where(p => p.Id.Equals(selectedAlbum.Id)).FirstOrDefaultAsync();

            string highRes = AndroidAPI.GetSignedStreamingUrl(selectedAlbum.Artwork.Resource);
            string lowRes = AndroidAPI.GetSignedStreamingUrl(selectedAlbum.ArtworkLowRes.Resource);
            string highResLocal = selectedAlbum.Artwork.Resource.Substring(selectedAlbum.Artwork.Resource.LastIndexOf("/") + 1);
            string lowResLocal = selectedAlbum.ArtworkLowRes.Resource.Substring(selectedAlbum.ArtworkLowRes.Resource.LastIndexOf("/") + 1);

            DownloadImageAysnc(highRes, System.IO.Path.Combine(imageDirectory, highResLocal));
            DownloadImageAysnc(lowRes, System.IO.Path.Combine(imageDirectory, lowResLocal));

            // An existing album row keeps its UpdatedDate, so its expiry is recomputed from the
            // first save rather than from now. Only a new row gets UpdatedDate set to UtcNow.
            if (tblA.Result != null && tblA.Result.tblPlaylistID > 0) //EDIT TBL PLAYLIST HERE
            {
                tblA.Result.ArtworkHighResResource = highResLocal;
                tblA.Result.ArtworkLowResResource = lowResLocal;
                tblA.Result.Id = selectedAlbum.Id;
                tblA.Result.Resource = selectedAlbum.Resource;
                tblA.Result.Title = selectedAlbum.Title;
                tblA.Result.UserName = CurrentUserName;
                // Expiry is UpdatedDate plus Globals.OfflineContentExpirationDays. For example, if
                // that setting is 30 and the row was first saved on day 0, it expires on day 30
                // even when downloaded again on day 20.
                tblA.Result.ExpirationDate = tblA.Result.UpdatedDate.AddDays(Globals.OfflineContentExpirationDays);
                // This update and the inserts below are not awaited, so the rows may still be in
                // flight while the file downloads run.
                db.UpdateAsync(tblA.Result); //EDIT TBL PLAYLIST HERE
            }
            else
            {
                tblPlaylist tblP = new tblPlaylist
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
                // Track rows are matched by title and user only, not by album. A track with the
                // same title in another album reuses and overwrites that album's row, including
                // its PlaylistID.
                var tblT = db.Table<tblPlaylistTrack>().Where(t => t.Title.Equals(track.Title) && t.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

                string imgHigh = track.TrackCoverHighRes;
                // Local file names are the part after the last "/" of each remote resource, so all
                // images for an album share one folder keyed by album Id. Two tracks whose covers
                // end in the same name therefore write to the same file.
                string imgHighLocal = track.TrackCoverHighRes.Substring(track.TrackCoverHighRes.LastIndexOf("/") + 1);
                string imagePathHigh = System.IO.Path.Combine(imageDirectory, imgHighLocal);

                string imgLow = track.TrackCoverLowRes;
                string imgLowLocal = track.TrackCoverLowRes.Substring(track.TrackCoverLowRes.LastIndexOf("/") + 1);
                string imagePathLow = System.IO.Path.Combine(imageDirectory, imgLowLocal);

                string url = track.UrlStream;
                string trackLocal = track.Audio.Resource.Substring(track.Audio.Resource.LastIndexOf("/") + 1);
                string path = System.IO.Path.Combine(audioDirectory, trackLocal);

                DownloadImageAysnc(imgHigh, imagePathHigh);
                DownloadImageAysnc(imgLow, imagePathLow);

                DownloadQueue dl = new DownloadQueue
                {
                    DownloadURL = url,
                    LocalPath = path,
                    QueueTitle = track.Title
                };
                dlQueue.Add(dl);


                if (tblT != null &&  tblT.Result != null && tblT.Result.tblPlaylistTrackID > 0) //EDIT TBL PLAYLIST TRACK HERE
                {
                    tblT.Result.AlbumCode = track.AlbumCode;
                    tblT.Result.PlaylistID = selectedAlbum.Id;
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
                    tblT.Result.StreamingLogResource = track.Audio.Resource;
                    tblT.Result.UpdatedDate = DateTime.UtcNow;
                    // Unlike the album row, a track row's expiry always restarts from the current
                    // download time.
                    tblT.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                    db.UpdateAsync(tblT.Result); //EDIT TBL PLAYLIST TRACK HERE

                }else 
                {
                    tblPlaylistTrack tblTrack = new tblPlaylistTrack
                    {
                        AlbumCode = track.AlbumCode,
                        PlaylistID = selectedAlbum.Id,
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

                    db.InsertAsync(tblTrack);
                }
                
            }

            foreach (TrackViewModel track in selectedTracks)
            {
                if (track.Contributors != null && track.Contributors.Count > 0)
                {
                    foreach (Contributor contributor in track.Contributors)
                    {
                        // This match requires name to equal both the track title and the
                        // contributor name, so it finds a row only when those two are equal.
                        // Otherwise a new contributor row is inserted on every download.
                        var tblC = db.Table<tblPlaylistTrackContributor>().Where(t =>
                             t.name.Equals(track.Title)
                             && t.PlaylistID.Equals(selectedAlbum.Id)
                             && t.CatalogueID.Equals(track.AlbumCode)
                             && t.TrackNo.Equals(track.Track)
                             && t.DiscNo.Equals(track.Disc)
                             && t.name.Equals(contributor.name)
                             && t.type.Equals(contributor.type)).FirstOrDefaultAsync();

                        if (tblC != null && tblC.Result != null && tblC.Result.tblPlaylistTrackContributorID > 0)
                        {
                            tblC.Result.PlaylistID = selectedAlbum.Id;
                            tblC.Result.CatalogueID = track.AlbumCode;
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
                            tblPlaylistTrackContributor tblContributor = new tblPlaylistTrackContributor
                            {
                                PlaylistID = selectedAlbum.Id,
                                CatalogueID = track.AlbumCode,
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

            // The result is passed out through this completion source because the work runs inside
            // a delegate started by StartNew. Each path inside sets it exactly once, through
            // TrySetResult.
            TaskCompletionSource<QUATELORDownloadResult> tcs = new TaskCompletionSource<QUATELORDownloadResult>();
            
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    OfflineManager downloadQueue = new OfflineManager(activity, OfflineManager.TypeDownload.AUDIO_IMAGE);

                    downloadQueue.OnDownloadProgress += (s, a) =>
                    {
                        // Progress events arrive off the UI thread, so dialog changes are posted
                        // to the application's synchronization context.
                        Application.SynchronizationContext.Post(n =>
                        {
                            // The percentage comes from the status captured by the previous
                            // progress event, because tmp is only reassigned after this post is
                            // queued. For example, 2500 of 10000 bytes gives Floor(0.25 * 100) =
                            // 25.
                            int percentCompleted = (int)(Math.Floor(((double)tmp.TotalBytes / tmp.FileSize) * 100));
                            int overallCompleted = downloadQueue.CountDownloadedFiles();

                            if (mDialog != null)
                            {
                                mDialog.Progress = percentCompleted;
                                mDialog.Max = 100;

                                // The message joins the count of files downloaded so far and the
                                // current file's percentage, so 3 files and 25% shows as "3.25%".
                                mDialog.SetMessage(string.Format("{0}.{1}%", overallCompleted, percentCompleted));
                            }

                        }, null);

                        // Storing the event's status here is what the next posted UI update reads.
                        // Until the first event arrives, tmp is the empty status created before
                        // the download started.
                        tmp = a.DownloadStatus;
                    };

                    foreach (var url in dlQueue)
                    {
                        downloadQueue.AddToQueue(url.DownloadURL, url.LocalPath);
                    }
                    downloadQueue.StartDownload();


                    // A queue item counts as finished only when its status equals 200. Any other
                    // status on any item makes the whole album report UnknownError.
                    var cnt = downloadQueue.mDownloadQueue.Where(q => q.DownloadStatus.Equals(200));
                    if (cnt.Count() == downloadQueue.mDownloadQueue.Count)
                    {
                        // The queue is cleared on both outcomes, so a later download starts with
                        // no leftover entries.
                        downloadQueue.RemoveDownload();
                        tcs.TrySetResult(QUATELORDownloadResult.OK);
                    }
                    else
                    {
                        downloadQueue.RemoveDownload();
                        tcs.TrySetResult(QUATELORDownloadResult.UnknownError);
                    }
                }
                catch (Java.Net.UnknownHostException)
                {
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
                    // The dialog is always torn down on the UI thread, whatever the outcome, and
                    // the static field is cleared so the next download starts without a stale
                    // dialog.
                    Application.SynchronizationContext.Post(n =>
                    {
                        if (mDialog != null && mDialog.IsShowing)
                            mDialog.Dismiss();

                        mDialog?.Dispose();
                        mDialog = null;

                    }, null);
                }
            });

            return await tcs.Task;
        }

        /// <summary>
        /// This rebuilds every offline album of the signed-in user from the database, pointing
        /// artwork and audio at the local "Offline" folders.
        /// </summary>
        public static async Task<List<TrackListModel>> GetAlbumFromOfflineContent()
        {
            var albums = new List<TrackListModel>();

            var db = SQLiteDatabase.Instance.mConn;

            await db.CreateTableAsync<tblPlaylist>();

            // Albums are filtered by Settings.UserName, but their track and contributor rows are
            // looked up by album Id alone.
            var tbl = db.Table<tblPlaylist>().Where(p => p.UserName.Equals(Settings.UserName)).ToListAsync();

            foreach (var p in tbl.Result)
            {
                var album = new TrackListModel
                {
                    Artwork = new Artwork
                    {
                        Resource =  Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", p.Id, p.ArtworkHighResResource)
                    },
                    ArtworkLowRes = new Artwork
                    {
                        Resource = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", p.Id, p.ArtworkLowResResource)
                    },
                    Id = p.Id,
                    Resource = p.Resource,
                    Title = p.Title,
                    TrackContentType = TrackListModel.ContentType.Offline
                };

                var plTracks = db.Table<tblPlaylistTrack>().Where(t => t.PlaylistID.Equals(p.Id)).ToListAsync();

                foreach(var t in plTracks.Result)
                {
                    var track = new TrackViewModel
                    {
                        AlbumCode = t.AlbumCode,
                        PlaylistCode = p.Id,
                        AlbumResource = p.Resource,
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
                        TrackCoverHighRes = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", p.Id, t.TrackCoverHighRes),
                        TrackCoverLowRes = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", p.Id, t.TrackCoverLowRes),
                        AudioResource = t.AudioResource,
                        UrlStream = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseAudioPath), "Offline", p.Id, t.AudioResource),
                        UrlStreamHD = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseAudioPath), "Offline", p.Id, t.AudioResource),
                        Audio = new Audio { Resource = t.StreamingLogResource }
                    };

                    var plCont = db.Table<tblPlaylistTrackContributor>()
                        .Where(c => c.PlaylistID.Equals(p.Id) && c.CatalogueID.Equals(t.AlbumCode) && c.TrackNo.Equals(t.Track) && c.DiscNo.Equals(t.Disc)).ToListAsync();

                    foreach (var contributor in plCont.Result)
                    {
                        if (track.Contributors == null)
                            track.Contributors = new List<Contributor>();

                        track.Contributors.Add(new Contributor
                        {
                            name = contributor.name,
                            resource = contributor.resource,
                            type = contributor.type
                        });
                    }

                    if (album.Tracks == null)
                        album.Tracks = new List<TrackViewModel>();

                    album.Tracks.Add(track);
                }

                // An album with no track rows is left out of the result entirely.
                if (album.Tracks != null)
                {
                    // Track rows come back in storage order, so they are sorted again by Seq to
                    // restore album order.
                    album.Tracks = album.Tracks.OrderBy(t => t.Seq).ToList();
                    albums.Add(album);
                }
            }

            return albums;
        }

        /// <summary>
        /// This looks up one album by matching Title against the given value for the current user.
        /// If nothing matches, it returns an empty model with Tracks left null.
        /// </summary>
        public static async Task<TrackListModel> GetAlbumFromOfflineContent(string CatalogueID)
        {
            TrackListModel album = new TrackListModel();

            var db = SQLiteDatabase.Instance.mConn;

            await db.CreateTableAsync<tblPlaylist>();

            var tbl = db.Table<tblPlaylist>().Where(p => p.Title.Equals(CatalogueID) && p.UserName.Equals(Settings.UserName)).FirstOrDefaultAsync();
            if(tbl != null && tbl.Result != null)
            {
                 
                album.Artwork = new Artwork
                {
                    Resource = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", tbl.Result.Id, tbl.Result.ArtworkHighResResource)
                };
                album.ArtworkLowRes = new Artwork
                {
                    Resource = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", tbl.Result.Id, tbl.Result.ArtworkLowResResource)
                };
                album.Id = tbl.Result.Id;
                album.Resource = tbl.Result.Resource;
                album.Title = tbl.Result.Title;
                album.TrackContentType = TrackListModel.ContentType.Offline;


                var plTracks = db.Table<tblPlaylistTrack>().Where(t => t.PlaylistID.Equals(tbl.Result.Id)).ToListAsync();

                foreach (var p in plTracks.Result)
                {
                    var track = new TrackViewModel
                    {
                        AlbumCode = album.Id,
                        PlaylistCode = p.PlaylistID,
                        AlbumResource = album.Resource,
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
                        TrackCoverHighRes = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", tbl.Result.Id, p.TrackCoverHighRes),
                        TrackCoverLowRes = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseImagePath), "Offline", tbl.Result.Id, p.TrackCoverLowRes),
                        AudioResource = p.AudioResource,
                        UrlStream = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseAudioPath), "Offline", tbl.Result.Id, p.AudioResource),
                        UrlStreamHD = Path.Combine(FileSystemPath.GetTruncateURIPath(Globals.Instance.BaseAudioPath), "Offline", tbl.Result.Id, p.AudioResource),
                        Audio = new Audio { Resource = p.StreamingLogResource }
                    };


                    var plCont = db.Table<tblPlaylistTrackContributor>()
                        .Where(c => c.PlaylistID.Equals(tbl.Result.Id) && c.CatalogueID.Equals(p.AlbumCode) && c.TrackNo.Equals(p.Track) && c.DiscNo.Equals(p.Disc)).ToListAsync();

                    foreach (var contributor in plCont.Result)
                    {
                        if (track.Contributors == null)
                            track.Contributors = new List<Contributor>();

                        track.Contributors.Add(new Contributor
                        {
                            name = contributor.name,
                            resource = contributor.resource,
                            type = contributor.type
                        });
                    }

                    if (album.Tracks == null)
                        album.Tracks = new List<TrackViewModel>();

                    album.Tracks.Add(track);
                }

                if (album.Tracks != null)
                {
                    album.Tracks = album.Tracks.OrderBy(t => t.Seq).ToList();
                }
            }
           

            return album;
        }

        /// <summary>
        /// This removes the album's image and audio folders. DeleteMain decides whether the album
        /// row goes as well, while the listed tracks' rows are always removed.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeleteAlbumAsync(Activity activity, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks, string CurrentUserName, bool DeleteMain = false)
        {
            var db = SQLiteDatabase.Instance.mConn;

            await db.CreateTableAsync<tblPlaylist>();
            await db.CreateTableAsync<tblPlaylistTrack>();
            await db.CreateTableAsync<tblPlaylistTrackContributor>();


            TaskCompletionSource<OfflineDeleteResult> tcs = new TaskCompletionSource<OfflineDeleteResult>();

            await Task.Factory.StartNew(() =>
            {
                try
                {

                    Java.IO.File dir = new Java.IO.File(Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseImagePath), "Offline", selectedAlbum.Id));

                    // ListFiles returns null when the folder does not exist, so the check guards
                    // only the loop. The count below relies on the folder being there.
                    if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                    {
                        foreach (Java.IO.File f in dir.ListFiles())
                        {
                            f.Delete();
                        }
                    }

                    // The folder itself is removed only once it is empty.
                    if (dir.ListFiles().Count() == 0)
                        dir.Delete();

                    dir = new Java.IO.File(Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseAudioPath), "Offline", selectedAlbum.Id));

                    if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                    {
                        foreach (Java.IO.File f in dir.ListFiles())
                        {
                            f.Delete();
                        }
                    }

                    if (dir.ListFiles().Count() == 0)
                        dir.Delete();
                }
                catch
                {
                    tcs.TrySetResult(OfflineDeleteResult.Error);
                }
            });


            var tblA = db.Table<tblPlaylist>().Where(p => p.Id.Equals(selectedAlbum.Id) && p.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

            if(tblA != null && tblA.Result != null && DeleteMain)
            {
                await db.DeleteAsync(tblA.Result);
            }

            foreach (TrackViewModel track in selectedTracks)
            {
                // Track rows are found by title and user, the same key used when they were saved.
                var tblT = db.Table<tblPlaylistTrack>().Where(t => t.Title.Equals(track.Title) && t.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

                if (tblT != null && tblT.Result != null && tblT.Result.tblPlaylistTrackID > 0)
                {
                    await db.DeleteAsync(tblT.Result);
                }
            }
            return OfflineDeleteResult.Deleted;
        }

        /// <summary>
        /// This deletes the files and rows of each album in the list. The album row is always
        /// removed here, whatever DeleteMain says.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeleteAllAlbumsAsync(Activity activity, List<TrackListModel> list, string CurrentUserName, bool DeleteMain = false)
        {
            var db = SQLiteDatabase.Instance.mConn;

            await db.CreateTableAsync<tblPlaylist>();
            await db.CreateTableAsync<tblPlaylistTrack>();
            await db.CreateTableAsync<tblPlaylistTrackContributor>();

            foreach (var selectedAlbum in list)
            {
                TaskCompletionSource<OfflineDeleteResult> tcs = new TaskCompletionSource<OfflineDeleteResult>();

                await Task.Factory.StartNew(() =>
                {
                    try
                    {

                        Java.IO.File dir = new Java.IO.File(Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseImagePath), "Offline", selectedAlbum.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }
                        }

                        if (dir.ListFiles().Count() == 0)
                            dir.Delete();

                        dir = new Java.IO.File(Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseAudioPath), "Offline", selectedAlbum.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }
                        }

                        if (dir.ListFiles().Count() == 0)
                            dir.Delete();
                    }
                    catch
                    {
                        tcs.TrySetResult(OfflineDeleteResult.Error);
                    }
                });


                var tblA = db.Table<tblPlaylist>().Where(p => p.Id.Equals(selectedAlbum.Id) && p.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

                if (tblA != null && tblA.Result != null)
                {
                    await db.DeleteAsync(tblA.Result);
                }

                // Rows are removed only for the tracks carried on each album model, so Tracks must
                // be filled, as GetAlbumFromOfflineContent does.
                foreach (TrackViewModel track in selectedAlbum.Tracks)
                {
                    var tblT = db.Table<tblPlaylistTrack>().Where(t => t.Title.Equals(track.Title) && t.UserName.Equals(CurrentUserName)).FirstOrDefaultAsync();

                    if (tblT != null && tblT.Result != null && tblT.Result.tblPlaylistTrackID > 0)
                    {
                        await db.DeleteAsync(tblT.Result);
                    }
                }
            }
            return OfflineDeleteResult.Deleted;
        }

        /// <summary>
        /// This is async void, so callers cannot await it or catch its errors. It returns at once
        /// when offline, leaving the logs for the next call.
        /// </summary>
        public static async void UploadOfflineStreamingLogs(string username)
        {
            if (StreamingOfflineManager.Instance(ApplicationContext).listStreaming.Count > 0)
            {
                //check internet connection
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                   return;

                // ToList takes a snapshot, so changes to the shared list during the loop do not
                // affect which logs are processed.
                foreach (StreamingLog streamLog in StreamingOfflineManager.Instance(ApplicationContext).listStreaming.ToList())
                {
                    try
                    {
                        StreamingOfflineManager man = new StreamingOfflineManager(ApplicationContext);
                        // This condition string is built for the update call. Single quotes are
                        // doubled so a title such as O'Brien stays one SQL literal.
                        var addCondition = "Title = '" + EscapeSqlValue(streamLog.Title) + "' AND " +
                                           "Disc = '" + EscapeSqlValue(streamLog.Disc) + "' AND " +
                                           "Track = '" + EscapeSqlValue(streamLog.Track) + "' AND " +
                                           "Category = '" + EscapeSqlValue(streamLog.Category) + "' AND " +
                                           "Group = '" + EscapeSqlValue(streamLog.Group) + "' AND " +
                                           "CatalogID = '" + EscapeSqlValue(streamLog.CatalogID) + "' AND " +
                                           "SpotifyPlayedDateTime = '" + EscapeSqlValue(streamLog.SpotifyPlayedDateTime) + "' AND " +
                                           "UserName = '" + EscapeSqlValue(streamLog.UserName) + "'";
                        // A log matches an existing row only when all eight fields are equal, and
                        // the play time is part of the key. Two plays of the same track are
                        // therefore stored as separate rows.
                        var tblW = man.GelAllWhereCondition().Where(x => x.Title.Equals(streamLog.Title)
                                                                && x.Disc.Equals(streamLog.Disc)
                                                                && x.Track.Equals(streamLog.Track)
                                                                && x.Category.Equals(streamLog.Category)                                    
                                                                && x.Group.Equals(streamLog.Group)       
                                                                && x.CatalogID.Equals(streamLog.CatalogID)       
                                                                && x.SpotifyPlayedDateTime.Equals(streamLog.SpotifyPlayedDateTime)    
                                                                && x.UserName.Equals(streamLog.UserName)            
                                                                                                            
                                                                ).FirstOrDefault();
                        if (tblW != null && tblW.id > 0)
                        {
                            await man.UpdateStreamingLog(addCondition, streamLog);
                        }
                        else
                        {
                            await man.AddStreamingLog(streamLog);
                        }

                    }
                    catch
                    {

                    }
                }

                // The upload starts only after every log has been written or has failed.
                UploadStreamingLogs(username);
                
            }
        }

        static string EscapeSqlValue(object value)
        {
            // A null value gives null, not an empty string, so the caller's concatenation adds
            // nothing between the quotes.
            return value?.ToString()?.Replace("'", "''");
        }

        /// <summary>
        /// Both deleters are async void, so this try only catches errors thrown before their first
        /// await. Later errors are not caught here.
        /// </summary>
        public static void DeleteAllExpiredOfflineContent()
        {
            try
            {
                DeleteExpiredAlbums();

                DeleteExpiredPlaylists();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        static async void DeleteExpiredAlbums()
        {
            var db = SQLiteDatabase.Instance.mConn;

            await db.CreateTableAsync<tblPlaylist>();
            await db.CreateTableAsync<tblPlaylistTrack>();
            await db.CreateTableAsync<tblPlaylistTrackContributor>();


            var savedPlaylists = db.Table<tblPlaylist>().ToListAsync();

            var now = DateTime.UtcNow;

            // Content that expires exactly now counts as expired, because Compare returns 0 for
            // equal times.
            var expiredVideos = savedPlaylists.Result.Where(p => DateTime.Compare(p.ExpirationDate, now) <= 0).ToList();

            if (expiredVideos != null && expiredVideos.Count() > 0)
            {
                foreach (var p in expiredVideos)
                {

                    var plTracks = db.Table<tblPlaylistTrack>().Where(t => t.PlaylistID.Equals(p.Id)).ToListAsync();

                    List<string> files = new List<string>();

                    foreach (var t in plTracks.Result)
                    {
                        // These lists of file names are built but never read. The whole album
                        // folders are deleted below instead.
                        string imageFile = Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseImagePath), "Offline", p.Id, t.TrackCoverLowRes);
                        string videoFile = Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseAudioPath), "Offline", p.Id, t.AudioResource);

                        files.Add(imageFile);
                        files.Add(videoFile);
                    }

                    await Task.Factory.StartNew(() =>
                    {
                        Java.IO.File dir = new Java.IO.File(Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseImagePath), "Offline", p.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }
                        }

                        if (dir.ListFiles().Count() == 0)
                            dir.Delete();

                        dir = new Java.IO.File(Path.Combine(FileSystemPath.GetExpandURIPath(Globals.Instance.BaseAudioPath), "Offline", p.Id));

                        if (dir.ListFiles() != null && dir.ListFiles().Count() > 0)
                        {
                            foreach (Java.IO.File f in dir.ListFiles())
                            {
                                f.Delete();
                            }

                        }

                        if (dir.ListFiles().Count() == 0)
                            dir.Delete();
                    });


                    // Track rows are deleted before their album row. Contributor rows for the
                    // album are left in place.
                    foreach (var t in plTracks.Result)
                    {
                        await db.DeleteAsync(t);
                    }

                    await db.DeleteAsync(p);

                }
            }


        }

        /// <summary>
        /// This removes track rows that expired on their own, since a re-download can give a track
        /// a later expiry than its album.
        /// </summary>
        static async void DeleteExpiredPlaylists()
        {
            var db = SQLiteDatabase.Instance.mConn;

            await db.CreateTableAsync<tblPlaylist>();
            await db.CreateTableAsync<tblPlaylistTrack>();
            await db.CreateTableAsync<tblPlaylistTrackContributor>();


            var savedTracks = db.Table<tblPlaylistTrack>().ToListAsync();

            var now = DateTime.UtcNow;

            var expiredVideos = savedTracks.Result.Where(p => DateTime.Compare(p.ExpirationDate, now) <= 0).ToList();

            if (expiredVideos != null && expiredVideos.Count() > 0)
            {


                List<string> files = new List<string>();

                foreach (var t in expiredVideos)
                {
                    // Paths here are built from the system Pictures and Music folders rather than
                    // from the base paths used when saving, so the files are deleted only if those
                    // locations match.
                    string imageFile = Path.Combine(FileSystemPath.GetExpandURIPath(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures)), "Offline", t.PlaylistID, t.TrackCoverLowRes);
                    string videoFile = Path.Combine(FileSystemPath.GetExpandURIPath(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic)), "Offline", t.PlaylistID, t.AudioResource);

                    files.Add(imageFile);
                    files.Add(videoFile);

                }

                await Task.Factory.StartNew(() =>
                {

                    foreach (var s in files)
                    {

                        if (System.IO.File.Exists(s))
                            System.IO.File.Delete(s);

                    }
                });


                foreach (var t in expiredVideos)
                {
                    // The parent album row is deleted along with each expired track. A later track
                    // of the same album then finds no row, which passes null to DeleteAsync.
                    var playlist = db.Table<tblPlaylist>().Where(p => p.Id.Equals(t.PlaylistID)).FirstOrDefaultAsync();

                    await db.DeleteAsync(playlist.Result);

                    await db.DeleteAsync(t);
                }

            }
        }
    }
}
