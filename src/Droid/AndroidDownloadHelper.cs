/*
 * Manages offline content on Android: it downloads tracks and images to local files, checks free
 * storage before downloading, checks for and removes offline playlist and album rows in a SQLite
 * database, and calls a REST API to rename or delete playlists. Most async methods create a
 * TaskCompletionSource and complete it from WebClient events or a thread-pool task, and several
 * use TrySetResult so that only the first result counts. Local files are removed through
 * DeleteOfflinePhysicalData, both before a fresh download and once database rows no longer name
 * them. Most failures become HttpStatusCode.Unauthorized or an Error value instead of being
 * thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using System.Collections.Generic;
using Square.Picasso;
using Android.Runtime;
using RalreLor;
using System.Xml.Serialization;
using Android.Support.V4.App;
using Newtonsoft.Json;
using System.Linq;
using RestSharp;
using SQLite;
using UniversalImageLoader.Core;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.App;

namespace RalreLor.Droid
{    
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// Static, so every queue download in the process writes its progress text to the same
        /// dialog. DownloadTheQueue only uses it when it is non-null.
        /// </summary>
        static Android.App.ProgressDialog mDialog;

        /// <summary>
        /// Removes one local file if it exists. A null or empty path and a missing file are skipped
        /// silently. Any I/O exception is logged and swallowed, so callers that loop over many
        /// files keep going after one fails.
        /// </summary>
        public static void DeleteOfflinePhysicalData(String filePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the local file of each queue entry in order and reports one status for the whole
        /// queue. No step waits on anything, so the returned task is already complete when awaited.
        /// </summary>
        static async Task<DownloadQueueStatus> DeleteTheQueue(List<DownloadQueue> dlQueue)
        {
            TaskCompletionSource<DownloadQueueStatus> getDLStatus = new TaskCompletionSource<DownloadQueueStatus>();

            try
            {
                if (dlQueue != null && dlQueue.Count > 0)
                {
                    for (int i = 0; i < dlQueue.Count; i++)
                    {
                        DeleteOfflinePhysicalData(dlQueue[i].LocalPath);

                        // The OK result is set only after the last entry has been processed. A
                        // queue of three entries deletes indexes 0, 1 and 2, then sets OK on i ==
                        // 2.
                        if (i == (dlQueue.Count - 1))
                        {
                            getDLStatus.SetResult(new DownloadQueueStatus()
                            {
                                DLStatus = HttpStatusCode.OK,
                                StatusMessage = Messages.OfflineMode_DeleteMessages[2]
                            });
                        }
                    }
                }
                else
                {
                    System.Console.WriteLine("Error: Empty Queue to Delete.");

                    // A null or empty queue counts as a failure and gets the same status and
                    // message as an exception.
                    getDLStatus.SetResult(new DownloadQueueStatus()
                    {
                        DLStatus = HttpStatusCode.Unauthorized,
                        StatusMessage = Messages.OfflineMode_DeleteMessages[3]
                    });
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error: " + ex.Message);

                getDLStatus.SetResult(new DownloadQueueStatus()
                {
                    DLStatus = HttpStatusCode.Unauthorized,
                    StatusMessage = Messages.OfflineMode_DeleteMessages[3]
                });
            }
      
            return await getDLStatus.Task;
        }

        /// <summary>
        /// Adds up the download size of every track in whole megabytes and compares the total with
        /// the device's free space minus a 50 MB reserve. It returns true only when the tracks fit.
        /// Each track's URL is opened just to read its Content-Length header.
        /// </summary>
        public static async Task<Boolean> CheckFreeStorage(List<TrackViewModel> tracks)
        {
            TaskCompletionSource<Boolean> tcs = new TaskCompletionSource<Boolean>();

            UInt64 trackSpace=0;

            foreach (TrackViewModel track in tracks)
            {
                try
                {
                    WebClient client = new WebClient();

                    using (var resp = await client.OpenReadTaskAsync(track.UrlStream))
                    {
                        // Integer division truncates each track separately. A 5,242,879-byte track
                        // adds 4, not 5, and a track under 1 MB adds 0. A missing Content-Length
                        // header makes UInt64.Parse throw, and the catch below handles that.
                        trackSpace = trackSpace + UInt64.Parse(client.ResponseHeaders[HttpRequestHeader.ContentLength]) / 1024 / 1024;
                    }
                }
                catch(Exception ex)
                {
                    System.Console.WriteLine(ex.Message);

                    AlertUtility.Alert(Application.Context, "", ex.Message, false);

                    // Once false is set here, the free-space check below still runs, but its
                    // TrySetResult calls are ignored, so the method returns false.
                    tcs.TrySetResult(false);

                    break;
                }
            }

            // Measures free space on the filesystem that holds the app's Personal folder.
            StatFs statFs = new StatFs(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            UInt64 phoneFreeSpace = 0;

            // The ...Long properties of StatFs exist from API level 18 onward. Older devices use
            // the int properties, and the block size is widened to long before multiplying.
            if ((int)Build.VERSION.SdkInt >= 18)
            {
                phoneFreeSpace = (UInt64)(statFs.BlockSizeLong * statFs.AvailableBlocksLong);
            }
            else
            {
                phoneFreeSpace = (UInt64)((long)statFs.BlockSize * statFs.AvailableBlocks);
            }

            // Converts free bytes to whole MB and keeps a 50 MB reserve. With 2,000 MB free,
            // tracks may use 1,950 MB. With 50 MB or less free, the limit becomes 0.
            phoneFreeSpace = (phoneFreeSpace / 1024 / 1024) > 50 ? (phoneFreeSpace / 1024 / 1024) - 50 : 0;

            // Equal sizes still count as fitting. 1,950 MB of tracks against a 1,950 MB limit
            // returns true.
            if (trackSpace > phoneFreeSpace)
            {
                tcs.TrySetResult(false);
            }
            else
            {
                tcs.TrySetResult(true);
            }

            return await tcs.Task;
        }
        /// <summary>
        /// Downloads one image to imagePath, replacing any existing file. It returns OK on success,
        /// and Unauthorized on any download error.
        /// </summary>
        public static async Task<HttpStatusCode> DownloadImageAysnc(string imageURI, string imagePath)
        {
            //Delete the data first
            DeleteOfflinePhysicalData(imagePath);

            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

            WebClient wc = new WebClient();

            // The completed event decides the result. When the download fails,
            // DownloadFileTaskAsync also throws, and the catch below discards that exception so
            // the result set here is the one returned.
            wc.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) =>
            {
                if (e.Error != null)
                {
                    tcs.TrySetResult(HttpStatusCode.Unauthorized);

                    System.Console.WriteLine(e.Error.Message);
                }
                else
                {
                    tcs.TrySetResult(HttpStatusCode.OK);
                }
            });

            // Progress is not reported for images.
            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
            {
                
            });

            try
            {
                await wc.DownloadFileTaskAsync(imageURI, imagePath);
            }
            catch (WebException)
            {
                // The completed handler has already set Unauthorized.
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Downloads each queue entry to its LocalPath one at a time, writing progress to the
        /// shared dialog. Because TrySetResult keeps only the first result, a failed entry makes
        /// the whole queue report failure even if later entries succeed.
        /// </summary>
        internal static async Task<DownloadQueueStatus> DownloadTheQueue(List<DownloadQueue> dlQueue)
        {
            TaskCompletionSource<DownloadQueueStatus> tcs = new TaskCompletionSource<DownloadQueueStatus>();
            
            if (dlQueue != null && dlQueue.Count > 0)
            {
                for (int j = 0; j < dlQueue.Count; j++)
                {
                    DownloadQueue TrackToDownload = dlQueue[j];

                    // Any existing file is removed first, so a stale copy is not left in place
                    // under the same path.
                    DeleteOfflinePhysicalData(TrackToDownload.LocalPath);

                    WebClient wc = new WebClient();

                    // A fresh WebClient and handlers are created for each entry, so events from
                    // one download never reach another entry's handlers.
                    wc.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) => 
                    {
                        if (e.Error != null || e.Cancelled)
                        {
                            System.Console.WriteLine("Unable to download track due to " + e.Error.Message);
                          
                            tcs.TrySetResult(new DownloadQueueStatus()
                            {
                                DLStatus = HttpStatusCode.Unauthorized,
                                StatusMessage = Messages.OfflineMode_DownloadMessages[3]
                            });
                        }

                        // The success result is only attempted when the handler runs for the last
                        // entry. For an earlier entry this check fails, and the loop continues
                        // with the next download.
                        if (j == (dlQueue.Count - 1))
                        {
                            tcs.TrySetResult(new DownloadQueueStatus()
                            {
                                DLStatus = HttpStatusCode.OK,
                                StatusMessage = Messages.OfflineMode_DownloadMessages[2]
                            });
                        }
                    });

                    // With several entries the text shows the position in the queue. A single
                    // entry always shows "Track 1 of 1". The same text is also written to the
                    // console.
                    wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
                    {
                        if (dlQueue.Count > 1)
                        {
                            if (mDialog != null)
                            {
                                // Received bytes are shown in MB with up to two decimals.
                                // 3,670,016 bytes shows as "3.5".
                                mDialog.SetMessage(
                                    string.Format("Please wait while downloading." + System.Environment.NewLine + "Track {0} of {1}" + System.Environment.NewLine + "{2} MB downloaded...",
                                        (j+1).ToString(),
                                        dlQueue.Count.ToString(),
                                        (((float)e.BytesReceived/1024/1024)).ToString("0.##")
                                        ));
                            }

                            System.Console.WriteLine
                            (
                                string.Format("Please wait while downloading." + System.Environment.NewLine + "Track {0} of {1}" + System.Environment.NewLine + "{2} MB downloaded...",
                                    (j+1).ToString(),
                                    dlQueue.Count.ToString(),
                                    (((float)e.BytesReceived/1024/1024)).ToString("0.##")
                                )
                            );                     
                        }
                        else
                        {
                            if (mDialog != null)
                            {
                                mDialog.SetMessage(
                                    string.Format("Please wait while downloading." + System.Environment.NewLine + "Track 1 of 1" + System.Environment.NewLine + "{0} MB downloaded...",
                                        (((float)e.BytesReceived/1024/1024)).ToString("0.##")
                                    ));
                            }

                            System.Console.WriteLine
                            (
                                string.Format("Please wait while downloading." + System.Environment.NewLine + "Track 1 of 1" + System.Environment.NewLine + "{0} MB downloaded...",
                                    (((float)e.BytesReceived/1024/1024)).ToString("0.##")
                                )
                            );
                        }
                    });

                    // Awaiting each download before starting the next keeps the queue strictly
                    // sequential.
                    try
                    {
                        await wc.DownloadFileTaskAsync(TrackToDownload.DownloadURL, TrackToDownload.LocalPath);
                    }
                    catch (WebException)
                    {
                        // The completed handler has already set the failure; the rest of the queue goes on.
                    }
                }
            }
            else
            {
                // A null or empty queue reports failure with the same message as a failed
                // download.
                tcs.TrySetResult(new DownloadQueueStatus()
                {
                    DLStatus = HttpStatusCode.Unauthorized,
                    StatusMessage = Messages.OfflineMode_DownloadMessages[3]
                });
            }
     
            return await tcs.Task;
        }

        /// <summary>
        /// Counts how many of the given tracks already have a row for the logged-in user in the
        /// given playlist, and builds a prompt message for the caller. A result with ContentExists
        /// false and an empty message means none of the tracks are stored yet.
        /// </summary>
        public static OfflineContentExistResult PlaylistExists(TrackListModel playlist, List<TrackViewModel> tracks)
        {
            try
            {
                OfflineContentExistResult result = new OfflineContentExistResult();

                using (var db = OfflineHelper.OpenDb())
                {
                    int existingCount = 0;

                    // Creates the table if it is missing, so the first query on a fresh database
                    // does not fail.
                    db.CreateTable<tblPlaylistTrack>();

                    var userName = AndroidUserDefaultSetting.GetUserName();

                    if (!string.IsNullOrEmpty(userName))
                    {
                        if (playlist != null && tracks != null && tracks.Count > 0)
                        {
                            foreach (var track in tracks)
                            {
                                // A track counts as existing only when all eight fields match. A
                                // track whose title or album title changed is treated as new.
                                var foundTrack = db.Table<tblPlaylistTrack>()
                                    .OrderBy(t => t.tblPlaylistTrackID)
                                      .Where(t => t.UserName == userName 
                                                  && t.PlaylistID == playlist.Id
                                                  && t.AlbumResource == playlist.Resource
                                                  && t.AlbumCode == track.AlbumCode
                                                  && t.Title == track.Title
                                                  && t.AlbumTitle == track.AlbumTitle
                                                  && t.Disc == track.Disc
                                                  && t.Track == track.Track
                                           ).FirstOrDefault();

                                if (foundTrack != null && foundTrack.tblPlaylistTrackID > 0)
                                {
                                    existingCount++;
                                }
                            }
                        }

                        // The message depends on both counts. For example, 1 of 1 gives the
                        // single-track text, 1 of 4 gives "1 out of 4", and 3 of 4 gives "3 out of
                        // 4".
                        if (existingCount > 0)
                        {
                            result.ContentExists = true;

                            if (tracks.Count > 1)
                            {
                                if (existingCount > 1)
                                {
                                    result.ReturnMessage = string.Format("{0} out of {1} tracks selected already exists in your Offline Content. Would you like to update these tracks?",
                                        existingCount.ToString(),
                                        tracks.Count.ToString()
                                    );
                                }
                                else
                                {
                                    result.ReturnMessage = string.Format("1 out of {0} tracks selected already exists in your Offline Content. Would you like to update it?",
                                        tracks.Count.ToString()
                                    );
                                }
                            }
                            else
                            {
                                result.ReturnMessage = "The track selected already exists in your Offline Content. Would you like to update it?";
                            }
                        }
                        else
                        {
                            result.ContentExists = false;
                            result.ReturnMessage = "";
                        }
                    }
                    else
                    {
                        // With no stored user name, no lookup is made and the caller gets a login
                        // message instead of a count.
                        result.ContentExists = false;
                        result.ReturnMessage = "Invalid login details.";
                    }
                }

                return result;

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);

                // Database errors are reported as "not existing", with the exception text in the
                // message.
                return new OfflineContentExistResult()
                {
                    ContentExists = false,
                    ReturnMessage = "Error: " + ex.Message
                };
            }
        }

        /// <summary>
        /// Returns without touching the queue for the free (preview) user, so only a subscriber
        /// gets tracks queued for download.
        /// </summary>
        public static async Task<QUATELORDownloadResult> DownloadPlaylistAsync(Activity activity, Boolean allowDownload, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks, string CurrentUserName)
        {
            // The playlist that is passed to the download queue. It is either the caller's
            // playlist or a synthetic one built below.
            TrackListModel tempoPlaylist = null;

            if (!Globals.IsFreeUser)
            {
                //WHEN User wants to download offline content

                if (selectedPlaylist == null)
                {
                    // Without a playlist, a placeholder is built whose Id and Title depend on
                    // allowDownload, and whose Resource is "$" plus the first track's album code.
                    // selectedTracks must therefore hold at least one track in this case.
                    tempoPlaylist = new TrackListModel
                                        {
                                            Id = (allowDownload == false ? "9999999" : "99999999"),
                                            Title = (allowDownload == false ? "Cached Playlist" : "Offline Playlist"),
                                            Resource = "$" + selectedTracks[0].AlbumCode
                                        };
                }
                else
                {
                    tempoPlaylist = selectedPlaylist;
                }

                // Audio files go to the user's Playlist Audio folder.
                var status = await Task.Run(() => OfflineDataAccess.FillInDowloadQueue(allowDownload, OfflineHelper.GetAudioPath(CurrentUserName, OfflineHelper.GetLibraryPath(), "Playlist"), tempoPlaylist, selectedTracks));
                // Maps the queue status to the caller's result. OK becomes Success,
                // InsufficientStorage becomes NoEnoughSpace, and every other code becomes
                // UnknownError.
                return status == HttpStatusCode.OK ? QUATELORDownloadResult.Success : status == HttpStatusCode.InsufficientStorage ? QUATELORDownloadResult.NoEnoughSpace : QUATELORDownloadResult.UnknownError;
            }
            else
            {
                //WHEN User was download / free content

                return QUATELORDownloadResult.Success;
            }
        }

        /// <summary>
        /// Sends a PUT to playlist/rename with the user name, playlist resource and new name. It
        /// returns OK only when the server answers 200 with a body of true, and Unauthorized
        /// otherwise.
        /// </summary>
        public static async Task<HttpStatusCode> RenamePlaylist(string username, string playlistResource, string newPlaylistName)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

            // The RestSharp call is synchronous, so it runs on the thread pool. The method's task
            // completes when the background work sets the result.
            Task t = Task.Run(() =>
               {
                   var restClient = new RestClient("http://api.example/api/");

                   var request = new RestRequest("playlist/rename", Method.PUT);

                   request.AddParameter("username", username);
                   request.AddParameter("playlistresource", playlistResource);
                   request.AddParameter("name", newPlaylistName);

                   IRestResponse<bool> callResponse = restClient.Execute<bool>(request);

                   if (callResponse == null)
                   {
                       tcs.SetResult(HttpStatusCode.Unauthorized);
                       return;
                   }

                   var statusCode = callResponse.StatusCode;

                   // An HTTP 200 is not enough. The body must also deserialize to true, so a 200
                   // with false or an empty body counts as failure.
                   if (statusCode == HttpStatusCode.OK && callResponse.Data)
                   {
                       tcs.SetResult(HttpStatusCode.OK);
                       return;
                   }
                   else
                   {
                       tcs.SetResult(HttpStatusCode.Unauthorized);
                       return;
                   }
               });

            return await tcs.Task;
        }

        /// <summary>
        /// Sends a DELETE to the playlist endpoint with the resource parameter. Like
        /// RenamePlaylist, it succeeds only on a 200 response whose body is true.
        /// </summary>
        public static async Task<HttpStatusCode> DeletePlaylist(string playlistResource)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

            Task t = Task.Run(() =>
           {
               var restClient = new RestClient("http://api.example/api/");

               var request = new RestRequest("playlist", Method.DELETE);

               request.AddParameter("resource", playlistResource);

               IRestResponse<bool> callResponse = restClient.Execute<bool>(request);

               if (callResponse == null)
               {
                   tcs.SetResult(HttpStatusCode.Unauthorized);
                   return;
               }

               var statusCode = callResponse.StatusCode;

               // The same success rule as the rename call: status 200 and a body of true.
               if (statusCode == HttpStatusCode.OK && callResponse.Data)
               {
                   tcs.SetResult(HttpStatusCode.OK);
                   return;
               }
               else
               {
                   tcs.SetResult(HttpStatusCode.Unauthorized);
                   return;
               }
           });
    
            return await tcs.Task;
        }

        /// <summary>
        /// Removes this user's rows for the given tracks of the playlist, or for all of them with
        /// DeleteMain, which also removes the playlist row. A file goes once no row names it.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeletePlaylistAsync(Android.App.Activity activity, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks, string CurrentUserName, Boolean DeleteMain=false)
        {
            try
            {
                using (var db = OfflineHelper.OpenDb())
                {
                    // All three tables are created if missing, so the queries below work on a
                    // fresh database.
                    db.CreateTable<tblPlaylist>();
                    db.CreateTable<tblPlaylistTrack>();
                    db.CreateTable<tblPlaylistTrackContributor>();

                    // The first Where is filtered in the database by user and playlist. The second
                    // runs in memory over that list, keeping every row when DeleteMain is set, or
                    // only rows matching a selected track by album code, disc and track.
                    var tracksAboutToRemoved = db.Table<tblPlaylistTrack>()
                                                    .OrderBy(t => t.tblPlaylistTrackID)
                                                    .Where(t => t.UserName == CurrentUserName && t.PlaylistID == selectedPlaylist.Id).ToList()
                                                    .Where(t => DeleteMain || selectedTracks.Any(s => s.AlbumCode == t.AlbumCode && s.Disc == t.Disc && s.Track == t.Track)).ToList();

                    foreach (var item in tracksAboutToRemoved)
                    {
                        // The track row is deleted before the file check below. This way the row
                        // being removed does not count as a remaining reference to its own files.
                        db.Delete<tblPlaylistTrack>(item.tblPlaylistTrackID);
                        // Contributor rows are keyed by the same user, playlist, album code (as
                        // CatalogueID), disc and track as the removed track row.
                        db.Table<tblPlaylistTrackContributor>().Delete(c => c.UserName == CurrentUserName && c.PlaylistID == item.PlaylistID && c.CatalogueID == item.AlbumCode && c.DiscNo == item.Disc && c.TrackNo == item.Track);

                        // Each of the three file names of the row is checked on its own. A null or
                        // empty name is skipped.
                        foreach (var f in new[] { item.AudioResource, item.TrackCoverHighRes, item.TrackCoverLowRes })
                        {
                            // The check counts all of this user's remaining rows, across every
                            // playlist and in any of the three columns. For example, if two tracks
                            // share one cover, deleting the first leaves a count of 1 and keeps
                            // the file, and deleting the second leaves 0 and removes it.
                            if (!string.IsNullOrEmpty(f) && db.Table<tblPlaylistTrack>().Count(t => t.UserName == CurrentUserName && (t.AudioResource == f || t.TrackCoverHighRes == f || t.TrackCoverLowRes == f)) == 0)
                            {
                                // The name is tried in both the audio folder and the cover folder,
                                // so the file is removed from whichever folder holds it.
                                DeleteOfflinePhysicalData(PlaylistFile(CurrentUserName, f, true));
                                DeleteOfflinePhysicalData(PlaylistFile(CurrentUserName, f, false));
                            }
                        }
                    }

                    // Without DeleteMain, the method ends here. If the latest played playlist
                    // matches, it is stored again without the removed tracks.
                    if (!DeleteMain)
                    {
                        //Update the Latest if the selected playlist was the same as the one being used for offline playing.

                        string latest = AndroidUserDefaultSetting.GetLatestPlayedPlaylist();

                        if (latest == selectedPlaylist.Resource)
                        {
                            // This changes the caller's playlist object. Its removed tracks are
                            // dropped before the playlist is serialized.
                            selectedPlaylist.Tracks.RemoveAll(t => selectedTracks.Any(s => s.AlbumCode == t.AlbumCode && s.Disc == t.Disc && s.Track == t.Track));

                            AndroidUserDefaultSetting.SetLatestPlayedPlaylist(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPlaylist));
                        }

                        return OfflineDeleteResult.Success;
                    }

                    // Only reached with DeleteMain. The playlist's own row is looked up by user
                    // and Id after all of its track rows are gone.
                    var header = db.Table<tblPlaylist>().Where(p => p.UserName == CurrentUserName && p.Id == selectedPlaylist.Id).FirstOrDefault();

                    if (header != null)
                    {
                        // Playlist artwork is looked for only in the cover folder. It is deleted
                        // without a reference check.
                        DeleteOfflinePhysicalData(PlaylistFile(CurrentUserName, header.ArtworkHighResResource, false));
                        DeleteOfflinePhysicalData(PlaylistFile(CurrentUserName, header.ArtworkLowResResource, false));
                        db.Delete(header);
                    }
                }

                return OfflineDeleteResult.Success;
            }
            catch(Exception ex)
            {
                System.Console.WriteLine("Delete Failed: " + ex.Message);

                // Any exception, including a null selectedPlaylist, is logged and returned as
                // Error. Rows deleted before the failure stay deleted.
                return OfflineDeleteResult.Error;
            }
        }

        // A stored playlist file: a name in the user's Playlist Audio or Cover folder.
        static string PlaylistFile(string user, string name, bool audio) => System.IO.Path.Combine(audio ? OfflineHelper.GetAudioPath(user, OfflineHelper.GetLibraryPath(), "Playlist") : OfflineHelper.GetImagePath(user, OfflineHelper.GetLibraryPath(), "Playlist"), name ?? "");

        /// <summary>
        /// Runs DeletePlaylistAsync for each playlist. Any failure is reported as Error.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeleteAllPlaylistsAsync(Android.App.Activity activity, List<TrackListModel> list, string CurrentUserName, bool DeleteMain=false)
        {
            // Starts as Success and becomes Error after the first failing playlist. Later
            // playlists are still processed.
            OfflineDeleteResult result = OfflineDeleteResult.Success;

            // A null list deletes nothing and returns Success.
            foreach (var playlist in list ?? new List<TrackListModel>())
            {
                // Each playlist's own tracks are passed as the selection. Items that are not
                // TrackViewModel are dropped, and a null track list becomes empty. Playlists are
                // processed one at a time.
                if (await DeletePlaylistAsync(activity, playlist, playlist.Tracks?.OfType<TrackViewModel>().ToList() ?? new List<TrackViewModel>(), CurrentUserName, DeleteMain) != OfflineDeleteResult.Success)
                    result = OfflineDeleteResult.Error;
            }

            return result;
        }

        /// <summary>
        /// Works like PlaylistExists, but checks the album track table instead of a playlist. It
        /// gives the same results for a missing user, an empty list, matches and exceptions.
        /// </summary>
        public static OfflineContentExistResult AlbumExists(List<TrackViewModel> tracks)
        {
            try
            {
                OfflineContentExistResult result = new OfflineContentExistResult();

                using (var db = OfflineHelper.OpenDb())
                {
                    int existingCount = 0;

                    db.CreateTable<tblTrack>();

                    var userName = AndroidUserDefaultSetting.GetUserName();

                    if (!string.IsNullOrEmpty(userName))
                    {
                        if (tracks != null && tracks.Count > 0)
                        {
                            foreach (var track in tracks)
                            {
                                // A match needs both CatalogueID and AlbumCode to equal the
                                // track's album code, plus title, disc and track. Unlike the
                                // playlist check, album title is not compared.
                                var foundTrack = db.Table<tblTrack>()
                                    .OrderBy(t => t.tblTrackID)
                                      .Where(t => t.UserName == userName
                                             && t.CatalogueID == track.AlbumCode
                                             && t.AlbumCode == track.AlbumCode
                                             && t.Title == track.Title
                                             && t.Disc == track.Disc
                                             && t.Track == track.Track
                                           ).FirstOrDefault();

                                if (foundTrack != null && foundTrack.tblTrackID > 0)
                                {
                                    existingCount++;
                                }
                            }
                        }

                        // The messages follow the same counts as in PlaylistExists. For example, 2
                        // matches out of 5 tracks gives "2 out of 5".
                        if (existingCount > 0)
                        {
                            result.ContentExists = true;

                            if (tracks.Count > 1)
                            {
                                if (existingCount > 1)
                                {
                                    result.ReturnMessage = string.Format("{0} out of {1} tracks selected already exists in your Offline Content. Would you like to update these tracks?",
                                        existingCount.ToString(),
                                        tracks.Count.ToString()
                                    );
                                }
                                else
                                {
                                    result.ReturnMessage = string.Format("1 out of {0} tracks selected already exists in your Offline Content. Would you like to update it?",
                                       tracks.Count.ToString()
                                    );
                                }
                            }
                            else
                            {
                                result.ReturnMessage = "The track selected already exists in your Offline Content. Would you like to update it?";
                            }
                        }
                        else
                        {
                            result.ContentExists = false;
                            result.ReturnMessage = "";
                        }
                    }
                    else
                    {
                        result.ContentExists = false;
                        result.ReturnMessage = "Invalid login details.";
                    }
                }

                return result;

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);

                return new OfflineContentExistResult()
                {
                    ContentExists = false,
                    ReturnMessage = "Error: " + ex.Message
                };
            }
        }
    }
}
