/*
 * Removes and rebuilds a user's offline music library on Android, keeping audio and cover images
 * under the app data directory and album, track and contributor rows in a local SQLite database.
 * DeleteOfflineContent wipes both folders and the database file, but only when the user has both
 * offline albums and offline tracks. The download path upserts the album, its contributors, each
 * selected track and that track's contributors into the database, starts cover image downloads
 * without waiting for them, and queues each track's audio. It then hands the queue to
 * DownloadHelper and reports the outcome through the shared static progress dialog, which must be
 * dismissed on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Widget;
using RalreLor;
using RalreLor.Droid;
using SQLite;

namespace RalreLor.Droid {
    public partial class AndroidDownloadHelper {

        /// <summary>
        /// Returns res true with the database path when everything was removed, and res false with
        /// an empty path when there was nothing to remove or a step threw.
        /// </summary>
        public static async Task <OfflineDeleteResult> DeleteOfflineContent(string CurrentUserName) {

            var albums = await OfflineContentHelper.GetOfflineAlbumListWithUsername(CurrentUserName);
            var tracks = await OfflineContentHelper.GetOfflineTrackListWithUsername(CurrentUserName);
            OfflineDeleteResult result = new OfflineDeleteResult();

            // Deletion runs only when both lists are non-empty; a user with albums but no tracks,
            // or the reverse, gets res false and nothing on disk is touched.
            if (albums != null && albums.Count > 0 && tracks != null && tracks.Count > 0) {
                try {

                    string audioDirectory = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "OfflineMusic");

                    // Creating the folder first means Directory.GetFiles below finds an existing
                    // folder even on a device that never downloaded anything.
                    if (!Directory.Exists(audioDirectory)) {
                        Directory.CreateDirectory(audioDirectory);
                    }

                    string imageDirectory = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "OfflineImages");

                    if (!Directory.Exists(imageDirectory)) {
                        Directory.CreateDirectory(imageDirectory);
                    }

                    var path = audioDirectory;

                    // A file that cannot be deleted is skipped without stopping the loop, but it
                    // stays in the folder, so the non-recursive Directory.Delete after the loop
                    // will throw and send control to the outer catch.
                    foreach (var file in Directory.GetFiles(path)) {
                        Console.WriteLine(file);

                        try
                        {
                            System.IO.File.Delete(file);
                        }
                        catch (Exception ex)
                        {

                        }

                    }
                    // Directory.Delete without the recursive flag needs an empty folder, so it
                    // depends on the file loop having removed every file.
                    System.IO.Directory.Delete(audioDirectory);

                    path = imageDirectory;

                    // Unlike the audio loop, a failed image delete goes straight to the outer
                    // catch and the method returns res false.
                    foreach (var file in Directory.GetFiles(path)) {
                        Console.WriteLine(file);

                        System.IO.File.Delete(file);
                    }
                    System.IO.Directory.Delete(imageDirectory);

                    // The database file is removed last, so a failure while deleting audio or
                    // images leaves the database rows in place.
                    var offlineDbFilePath = Path.Combine(DownloadHelper.folder, DownloadHelper.NMLWDB);

                    if (File.Exists(offlineDbFilePath))
                    {
                        File.Delete(offlineDbFilePath);
                    }
                    result.res = true;
                    result.offlineDbFilePath = offlineDbFilePath;
                    // The path is returned so the caller knows which database file was removed.
                    return result;

                } catch (Exception ex) {

                }
            }

            result.res = false;
            result.offlineDbFilePath = "";
            return result;
        }

        /// <summary>
        /// Saves the selected album and tracks for offline use by this user. Metadata is upserted
        /// row by row, cover images are fetched in the background, and the audio files are
        /// downloaded as one queue. The result is decided by the queue status and by whether the
        /// shared dialog is still open.
        /// </summary>
        public static async Task<QUATELORDownloadResult> DownloadImageAysnc(string CurrentUserName, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks, bool allowDownload, Activity activity) {
            // Both folders are created up front so image and audio downloads have a target folder
            // before any request starts.
            var imageDirectory = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "OfflineImages");

            if (!Directory.Exists(imageDirectory)) {
                Directory.CreateDirectory(imageDirectory);
            }

            var audioDirectory = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "OfflineMusic");

            if (!Directory.Exists(audioDirectory)) {
                Directory.CreateDirectory(audioDirectory);
            }

            var offlineDbFilePath = Path.Combine(DownloadHelper.folder, DownloadHelper.NMLWDB);

            // Tables are created only when the database file is missing; an existing file is taken
            // to already hold every table. Errors here are ignored and the later queries run
            // regardless.
            if (!File.Exists(offlineDbFilePath)) {
				try {
					AndroidDatabaseHelper.QUATELORDatabase dac = new AndroidDatabaseHelper.QUATELORDatabase();

					await dac.db.CreateTableAsync<tblAlbum>();
					await dac.db.CreateTableAsync<tblAlbumContributors>();
					await dac.db.CreateTableAsync<tblTrack>();
					await dac.db.CreateTableAsync<tblTrackContributors>();
					await dac.db.CreateTableAsync<tblTrackGroupContributors>();

				} catch (Exception e) {
                    
				}

            }

            AndroidDatabaseHelper.QUATELORDatabase db = new AndroidDatabaseHelper.QUATELORDatabase();

            // Completed from the UI-thread callback at the end, so the caller's await resumes only
            // after the dialog has been dismissed.
            TaskCompletionSource<QUATELORDownloadResult> tcs = new TaskCompletionSource<QUATELORDownloadResult>();
            // Filled inside the track continuations below. Each continuation is awaited before the
            // loop moves on, so the list is complete before it is handed to the downloader.
            List<DownloadQueue> dlQueue = new List<DownloadQueue>();

            Task<tblAlbum> albumTask;
            // The album row is matched on both album Id and user name, so each user keeps a
            // separate copy of the same album.
            albumTask = db.db.Table<tblAlbum>().Where(i => i.Id == selectedAlbum.Id && i.UserName == CurrentUserName).FirstOrDefaultAsync();
            await albumTask.ContinueWith(tblA => {
                string highResUrl = selectedAlbum.AlbumCoverHighRes;
                string lowResUrl = selectedAlbum.AlbumCoverLowRes;
                // The local name is the text after the last slash: for a/b/cover.jpg it is
                // cover.jpg. With no slash LastIndexOf gives -1, so the whole string is used.
                string highResLocal = selectedAlbum.AlbumCoverHighRes.Substring(selectedAlbum.AlbumCoverHighRes.LastIndexOf("/") + 1);
                string lowResLocal = selectedAlbum.AlbumCoverLowRes.Substring(selectedAlbum.AlbumCoverLowRes.LastIndexOf("/") + 1);
                // These calls return at once; the album row below is written whether or not the
                // images ever arrive.
                DownloadImageAysnc(highResUrl, Path.Combine(imageDirectory, highResLocal));
                DownloadImageAysnc(lowResUrl, Path.Combine(imageDirectory, lowResLocal));

                // A row counts as existing only when its key is above zero; otherwise a new row is
                // built from the same fields.
                if (tblA.Result != null && tblA.Result.tblAlbumID>0) {
                    tblA.Result.ArtworkHighResResource = highResLocal;
                    tblA.Result.ArtworkLowResResource = lowResLocal;
                    tblA.Result.Category = selectedAlbum.Category;
                    tblA.Result.Id = selectedAlbum.Id;
                    tblA.Result.label = selectedAlbum.label.Description;
                    tblA.Result.PhysicalReleaseDate = selectedAlbum.PhysicalReleaseDate;
                    tblA.Result.ReleaseDate = selectedAlbum.ReleaseDate;
                    tblA.Result.Resource = selectedAlbum.Resource;
                    tblA.Result.Title = selectedAlbum.Title;
                    tblA.Result.UpdatedDate = DateTime.UtcNow;
                    // Every save pushes the expiry forward: with a setting of 30, the row expires
                    // 30 days after this write, not after the first download.
                    tblA.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                    tblA.Result.UserName = CurrentUserName;
                    // Update and insert are started inside the continuation and are not awaited,
                    // so the next query can run before this write finishes.
                    db.db.UpdateAsync(tblA.Result);
                } else {
                    tblAlbum tblAlbum = new tblAlbum() {
                        ArtworkHighResResource = highResLocal,
                        ArtworkLowResResource = lowResLocal,
                        Category = selectedAlbum.Category,
                        Id = selectedAlbum.Id,
                        label = selectedAlbum.label.Description,
                        PhysicalReleaseDate = selectedAlbum.PhysicalReleaseDate,
                        ReleaseDate = selectedAlbum.ReleaseDate,
                        Resource = selectedAlbum.Resource,
                        Title = selectedAlbum.Title,
                        UpdatedDate = DateTime.UtcNow,
                        ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                        UserName = CurrentUserName
                    };
                    db.db.InsertAsync(tblAlbum);
                }
            });

            for (var y = 0; y < selectedAlbum.Contributors.list.Count; y++) {
                var contributor = selectedAlbum.Contributors.list[y];
                Task<tblAlbumContributors> albumContributorTask;
                // An album contributor is identified by album Id, user name and contributor
                // resource, so the same person listed twice under one album maps to one row.
                albumContributorTask = db.db.Table<tblAlbumContributors>().Where(i => i.CatalogueID == selectedAlbum.Id && i.UserName == CurrentUserName && i.resource == contributor.resource).FirstOrDefaultAsync();
                await albumContributorTask.ContinueWith(tblAC => {
                    // The null check on the task is redundant, since ContinueWith always passes
                    // the antecedent task; the real test is whether a row came back with a
                    // positive key.
                    if (tblAC != null && tblAC.Result != null && tblAC.Result.tblAlbumContributorsID>0) {
                        tblAC.Result.CatalogueID = selectedAlbum.Id;
                        tblAC.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                        tblAC.Result.name = contributor.name;
                        tblAC.Result.resource = contributor.resource;
                        tblAC.Result.type = contributor.type;
                        tblAC.Result.UpdatedDate = DateTime.UtcNow;
                        tblAC.Result.UserName = CurrentUserName;
                        db.db.UpdateAsync(tblAC.Result);
                    } else {
                        tblAlbumContributors TAC = new tblAlbumContributors() {
                            CatalogueID = selectedAlbum.Id,
                            ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                            name = contributor.name,
                            resource = contributor.resource,
                            type = contributor.type,
                            UpdatedDate = DateTime.UtcNow,
                            UserName = CurrentUserName
                        };
                        db.db.InsertAsync(TAC);
                    }
                });
            }

            for (var x = 0; x < selectedTracks.Count; x++) {
                var track = selectedTracks[x];
                // The audio file name is the last path segment of the audio resource. It serves as
                // the local file name and as part of the track lookup key.
                string fileName = track.Audio.Resource.Substring(track.Audio.Resource.LastIndexOf("/") + 1);

                Task < tblTrack> trackTask;
                // Tracks are matched on album Id, audio file name and user, so re-downloading the
                // same track updates its row instead of adding one.
                trackTask = db.db.Table<tblTrack>().Where(i => i.CatalogueID == selectedAlbum.Id && i.AudioResource == fileName && i.UserName == CurrentUserName).FirstOrDefaultAsync();
                await trackTask.ContinueWith(tblT => {
                    string imgHigh = track.TrackCoverHighRes;
                    string ThighRes = track.TrackCoverHighRes.Substring(track.TrackCoverHighRes.LastIndexOf("/") + 1);
                    // Only the file name is stored in the row; the full local path is rebuilt from
                    // the image folder when needed.
                    var imagePathHigh = Path.Combine(imageDirectory, ThighRes);

                    string imgLow = track.TrackCoverLowRes;
                    string TlowRes = track.TrackCoverLowRes.Substring(track.TrackCoverLowRes.LastIndexOf("/") + 1);
                    var imagePathLow = Path.Combine(imageDirectory, TlowRes);

                    // The stream URL is the source of the queued audio download, which is saved
                    // under the audio file name in the audio folder.
                    string dlUrl = track.UrlStream;
                    var locPath = Path.Combine(audioDirectory, fileName);

                    DownloadImageAysnc(imgHigh, imagePathHigh);
                    DownloadImageAysnc(imgLow, imagePathLow);

                    DownloadQueue dl = new DownloadQueue() {
                        DownloadURL = dlUrl,
                        LocalPath = locPath,
                        QueueTitle = track.Title
                    };
                    // The track is queued before its row is written, so it is downloaded whether
                    // it is new or already known.
                    dlQueue.Add(dl);

                    if (tblT != null && tblT.Result != null && tblT.Result.tblTrackID>0) {
                        tblT.Result.AlbumCode = track.AlbumCode;
                        tblT.Result.CatalogueID = selectedAlbum.Id;
                        tblT.Result.AlbumResource = selectedAlbum.Resource;
                        tblT.Result.AlbumTitle = track.AlbumTitle;
                        tblT.Result.AudioResource = fileName;
                        tblT.Result.Disc = track.Disc;
                        tblT.Result.Duration = track.Duration;
                        tblT.Result.Category = track.Category;
                        tblT.Result.Group = track.Group;
                        tblT.Result.Seq = track.Seq;
                        tblT.Result.Timing = track.Timing;
                        tblT.Result.Title = track.Title;
                        tblT.Result.Track = track.Track;
                        tblT.Result.TrackCoverHighRes = ThighRes;
                        tblT.Result.TrackCoverLowRes = TlowRes;
                        tblT.Result.TrackGroupID = track.TrackGroupID;
                        tblT.Result.UserName = CurrentUserName;
                        // The full audio resource path is kept here, while AudioResource holds
                        // only its file name.
                        tblT.Result.StreamingLogResource = track.Audio.Resource;
                        tblT.Result.UpdatedDate = DateTime.UtcNow;
                        tblT.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                        db.db.UpdateAsync(tblT.Result);
                    } else {
                        tblTrack tblTrackInsert = new tblTrack() {
                            AlbumCode = track.AlbumCode,
                            CatalogueID = selectedAlbum.Id,
                            AlbumResource = selectedAlbum.Resource,
                            AlbumTitle = track.AlbumTitle,
                            AudioResource = fileName,
                            Disc = track.Disc,
                            Duration = track.Duration,
                            Category = track.Category,
                            Group = track.Group,
                            Seq = track.Seq,
                            Timing = track.Timing,
                            Title = track.Title,
                            Track = track.Track,
                            TrackCoverHighRes = ThighRes,
                            TrackCoverLowRes = TlowRes,
                            TrackGroupID = track.TrackGroupID,
                            UpdatedDate = DateTime.UtcNow,
                            ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                            UserName = CurrentUserName,
                            StreamingLogResource = track.Audio.Resource
                        };
                        db.db.InsertAsync(tblTrackInsert);
                    }
                });

                for (var y2 = 0; y2 < track.Contributors.list.Count; y2++) {
                    var contributor = track.Contributors.list[y2];
                    Task<tblTrackContributors> contributorTask;
                    // Track contributors are matched on album Id, user, track and disc number,
                    // contributor resource and contributor type, so one person with two roles on a
                    // track gets two rows.
                    contributorTask = db.db.Table<tblTrackContributors>().Where(i => i.CatalogueID == selectedAlbum.Id && i.UserName == CurrentUserName && i.TrackNo == track.Track && i.DiscNo == track.Disc && i.resource == contributor.resource && i.type == contributor.type).FirstOrDefaultAsync();
                    await contributorTask.ContinueWith(tblC => {
                        if (tblC != null && tblC.Result != null && tblC.Result.tblTrackContributorsID>0) {
                            // The row's CatalogueID is set from the track's album code, not from
                            // the album Id used in the lookup above.
                            tblC.Result.CatalogueID = track.AlbumCode;
                            tblC.Result.DiscNo = track.Disc;
                            tblC.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                            tblC.Result.name = contributor.name;
                            tblC.Result.resource = contributor.resource;
                            tblC.Result.TrackNo = track.Track;
                            tblC.Result.type = contributor.type;
                            tblC.Result.UpdatedDate = DateTime.UtcNow;
                            tblC.Result.UserName = CurrentUserName;
                            db.db.UpdateAsync(tblC.Result);

                        } else {
                            tblTrackContributors tblTrackContributorsInsert = new tblTrackContributors() {
                                CatalogueID = track.AlbumCode,
                                DiscNo = track.Disc,
                                ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                                name = contributor.name,
                                resource = contributor.resource,
                                TrackNo = track.Track,
                                type = contributor.type,
                                UpdatedDate = DateTime.UtcNow,
                                UserName = CurrentUserName
                            };
                            db.db.InsertAsync(tblTrackContributorsInsert);

                        }
                    });
                }

                // Group contributors are handled exactly like track contributors but stored in
                // their own table.
                for (var y2 = 0; y2 < track.TrackGroupContributors.list.Count; y2++) {
                    var contributor = track.TrackGroupContributors.list[y2];
                    Task<tblTrackGroupContributors> contributorTask;
                    contributorTask = db.db.Table<tblTrackGroupContributors>().Where(i => i.CatalogueID == selectedAlbum.Id && i.UserName == CurrentUserName && i.TrackNo == track.Track && i.DiscNo == track.Disc && i.resource == contributor.resource && i.type == contributor.type).FirstOrDefaultAsync();
                    await contributorTask.ContinueWith(tblC => {
                        if (tblC != null && tblC.Result != null && tblC.Result.tblTrackGroupContributorsID>0) {
                            tblC.Result.CatalogueID = track.AlbumCode;
                            tblC.Result.DiscNo = track.Disc;
                            tblC.Result.ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays);
                            tblC.Result.name = contributor.name;
                            tblC.Result.resource = contributor.resource;
                            tblC.Result.TrackNo = track.Track;
                            tblC.Result.type = contributor.type;
                            tblC.Result.UpdatedDate = DateTime.UtcNow;
                            tblC.Result.UserName = CurrentUserName;
                            db.db.UpdateAsync(tblC.Result);

                        } else {
                            tblTrackGroupContributors tblTrackContributorsInsert = new tblTrackGroupContributors() {
                                CatalogueID = track.AlbumCode,
                                DiscNo = track.Disc,
                                ExpirationDate = DateTime.UtcNow.AddDays(Globals.OfflineContentExpirationDays),
                                name = contributor.name,
                                resource = contributor.resource,
                                TrackNo = track.Track,
                                type = contributor.type,
                                UpdatedDate = DateTime.UtcNow,
                                UserName = CurrentUserName
                            };
                            db.db.InsertAsync(tblTrackContributorsInsert);

                        }
                    });
                }
            }

            DownloadHelper downloadHelper = new DownloadHelper();
            DownloadQueueStatus queueStatus = null;

            // Any exception from the audio queue is swallowed here and leaves queueStatus null, which
            // later maps to UnknownError when a dialog is present.
            try {
                // Downloads the queued audio, with the download permission flag and activity
                // passed through, and waits for the whole queue to finish.
                queueStatus = await downloadHelper.DownloadQueueAsync(dlQueue, allowDownload, activity);
            } catch (Exception ex) { }

            // With no dialog open, the method returns SuccessWithIssues at once without checking
            // the queue status, and the completion source is never used.
            if (mDialog == null)
                return QUATELORDownloadResult.SuccessWithIssues;

            // The dialog is a UI object, so it is dismissed, disposed and cleared on the UI
            // thread. Clearing the static field also makes the next call take the early return
            // above unless a new dialog has been shown.
            activity.RunOnUiThread(() => {
                mDialog.Dismiss();
                mDialog.Dispose();
                mDialog = null;

                // Only a queue status of Complete gives OK; any other status gives UnknownError.
                if (queueStatus != null && queueStatus.DLStatus == CloudDownloaderLibrary04.DownloadStatus.Complete) {
                    tcs.TrySetResult(QUATELORDownloadResult.OK);
                } else {
                    tcs.TrySetResult(QUATELORDownloadResult.UnknownError);
                }
            });

            // Resumes the caller once the UI-thread callback has set the result; TrySetResult
            // means a second completion would be ignored.
            return await tcs.Task;
        }

        /// <summary>
        /// Starts a background download of one file and returns before it finishes. Completion and
        /// errors are not reported, so a failed download only leaves the file missing. An invalid
        /// or relative source string throws from the Uri constructor, which would fault the calling
        /// continuation.
        /// </summary>
        public static void DownloadImageAysnc(string source, string destination) {
            WebClient webClient = new WebClient();
            webClient.DownloadFileAsync(new System.Uri(source), destination);
        }
    }
}
