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
using Android.Provider;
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
        static Android.App.ProgressDialog mDialog;

        /// <summary>
        /// Quietly ignores empty paths and missing files. Errors are only written to the console,
        /// so callers cannot tell whether the delete happened.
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
        /// Deletes the local file of every queued item. OK is reported once the last item is
        /// processed; an empty queue or any exception reports the failure message.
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

                        // The result is set only on the last pass, so every file has been handled
                        // before the caller resumes.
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
        /// Sums the download sizes of all tracks and compares them with the device's free space,
        /// keeping 50 MB in reserve. Returns false if any size lookup fails or the total does not
        /// fit.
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
                        // Each track's Content-Length is cut down to whole megabytes before it is
                        // added. A 5,800,000-byte track counts as 5 MB, so several small tracks
                        // can add up to less than their real size. A missing or non-numeric header
                        // throws and falls into the catch.
                        trackSpace = trackSpace + UInt64.Parse(client.ResponseHeaders[HttpRequestHeader.ContentLength]) / 1024 / 1024;
                    }
                }
                catch(Exception ex)
                {
                    System.Console.WriteLine(ex.Message);

                    AlertUtility.Alert(Application.Context, "", ex.Message, false);

                    // The result is fixed to false here. The TrySetResult calls after the loop
                    // cannot change it, because only the first result of a TaskCompletionSource
                    // takes effect.
                    tcs.TrySetResult(false);

                    break;
                }
            }

            StatFs statFs = new StatFs(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            UInt64 phoneFreeSpace = 0;

            // API 18 added the long-based StatFs getters. Older releases only have the int
            // versions.
            if ((int)Build.VERSION.SdkInt >= 18)
            {
                phoneFreeSpace = (UInt64)(statFs.BlockSizeLong * statFs.AvailableBlocksLong);
            }
            else
            {
                phoneFreeSpace = (UInt64)(statFs.BlockSize * statFs.AvailableBlocks);
            }

            // Keeps 50 MB free on the device. For example, 1,200 MB free leaves 1,150 MB for
            // tracks, and anything at or under 50 MB counts as 0, so every non-empty download is
            // refused.
            phoneFreeSpace = (phoneFreeSpace / 1024 / 1024) > 50 ? (phoneFreeSpace / 1024 / 1024) - 50 : 0;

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
        /// Removes any existing file at imagePath first, so a failed download leaves no stale image
        /// behind. Download errors map to Unauthorized and success maps to OK.
        /// </summary>
        public static async Task<HttpStatusCode> DownloadImageAysnc(string imageURI, string imagePath)
        {
            //Delete the data first
            DeleteOfflinePhysicalData(imagePath);

            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

            WebClient wc = new WebClient();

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

            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
            {
                
            });

            await wc.DownloadFileTaskAsync(imageURI, imagePath);

            return await tcs.Task;
        }

        /// <summary>
        /// Downloads the queued files one after another, awaiting each before starting the next. An
        /// empty or null queue reports the failure message without downloading anything.
        /// </summary>
        static async Task<DownloadQueueStatus> DownloadTheQueue(List<DownloadQueue> dlQueue)
        {
            TaskCompletionSource<DownloadQueueStatus> tcs = new TaskCompletionSource<DownloadQueueStatus>();
            
            if (dlQueue != null && dlQueue.Count > 0)
            {
                for (int j = 0; j < dlQueue.Count; j++)
                {
                    DownloadQueue TrackToDownload = dlQueue[j];

                    // Removes any earlier copy so that a new download always replaces the stored
                    // file.
                    DeleteOfflinePhysicalData(TrackToDownload.LocalPath);

                    WebClient wc = new WebClient();

                    wc.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) => 
                    {
                        // The result can only be set once. A failure recorded here stays as the
                        // final result, and the OK set later for the last item is ignored.
                        if (e.Error != null || e.Cancelled)
                        {
                            System.Console.WriteLine("Unable to download track due to " + e.Error.Message);
                          
                            tcs.TrySetResult(new DownloadQueueStatus()
                            {
                                DLStatus = HttpStatusCode.Unauthorized,
                                StatusMessage = Messages.OfflineMode_DownloadMessages[3]
                            });
                        }

                        // The success result is only offered when the last queue item completes.
                        // Earlier items only contribute a failure.
                        if (j == (dlQueue.Count - 1))
                        {
                            tcs.TrySetResult(new DownloadQueueStatus()
                            {
                                DLStatus = HttpStatusCode.OK,
                                StatusMessage = Messages.OfflineMode_DownloadMessages[2]
                            });
                        }
                    });

                    wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
                    {
                        // Progress text shows the item number and the megabytes received so far.
                        // For example, 3,670,016 bytes shows as "3.5".
                        if (dlQueue.Count > 1)
                        {
                            if (mDialog != null)
                            {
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

                    await wc.DownloadFileTaskAsync(TrackToDownload.DownloadURL, TrackToDownload.LocalPath);
                }
            }
            else
            {
                tcs.TrySetResult(new DownloadQueueStatus()
                {
                    DLStatus = HttpStatusCode.Unauthorized,
                    StatusMessage = Messages.OfflineMode_DownloadMessages[3]
                });
            }
     
            return await tcs.Task;
        }

        /// <summary>
        /// Counts how many selected tracks already have a row in this user's copy of the playlist.
        /// A track counts when its album, title, disc and track number all match. The count picks
        /// the prompt wording, for example "3 out of 5 tracks selected already exists...".
        /// </summary>
        public static OfflineContentExistResult PlaylistExists(TrackListModel playlist, List<TrackViewModel> tracks)
        {
            try
            {
                OfflineContentExistResult result = new OfflineContentExistResult();

                using (var db = OfflineHelper.OpenDb())
                {
                    int ok = 0;

                    // Creates the table if it is missing, so the queries below do not fail on a
                    // new database.
                    db.CreateTable<DataAccess.Droid.Models.tblTrack>();

                    var userName = AndroidUserDefaultSetting.GetUserName();

                    // Without a stored user name, no lookup is done and the login message is
                    // returned.
                    if (!string.IsNullOrEmpty(userName))
                    {
                        if (playlist != null && tracks != null && tracks.Count > 0)
                        {
                            foreach (var track in tracks)
                            {
                                var foundTrack = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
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
                                    ok++;
                                }
                            }
                        }

                        if (ok > 0)
                        {
                            result.ContentExists = true;

                            // Wording depends on counts: several selected with several found,
                            // several selected with one found, or a single selection.
                            if (tracks.Count > 1)
                            {
                                if (ok > 1)
                                {
                                    result.ReturnMessage = string.Format("{0} out of {1} tracks selected already exists in your Offline Content. Would you like to update these tracks?",
                                        ok.ToString(),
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

        /// <summary>
        /// Returns without touching the queue when the current user is the offline user, so only a
        /// signed-in user gets tracks queued for download.
        /// </summary>
        public static async Task<NMLWDownloadResult> DownloadPlaylistAsync(Activity activity, Boolean allowDownload, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks, string CurrentUserName)
        {
            TrackListModel tempoPlaylist = null;

            if (CurrentUserName != RalreLorGlobal.Instance.OfflineUserName)
            {
                //WHEN User wants to download offline content

                if (selectedPlaylist == null)
                {
                    tempoPlaylist = new TrackListModel
                                        {
                                            Id = (allowDownload == false ? 9999999 : 99999999),
                                            Name = (allowDownload == false ? "Cached Playlist" : "Offline Playlist"),
                                            CreatedDate = DateTime.Now,
                                            UpdatedDate = DateTime.Now,
                                            Resource = "$" + Convert.ToString(selectedTracks[0].AlbumCode),
                                            User=CurrentUserName
                                        };
                }
                else
                {
                    tempoPlaylist = selectedPlaylist;
                }

                // Files go under the user's local folder in a subfolder named after the playlist,
                // ending in a separator. For example, a local path ".../user/" and the name
                // "Offline Playlist" give ".../user/Offline Playlist/".
                return new NMLWDownloadResult()
                {
                    ReturnStatus = OfflineDataAccess.FillInDowloadQueue(allowDownload, String.Format("{0}{1}{2}", AndroidUtilityTool.GetUserLocalPath(), tempoPlaylist.Name, System.IO.Path.DirectorySeparatorChar), tempoPlaylist, selectedTracks),
                    PlaylistData = tempoPlaylist
                };
            }
            else
            {
                //WHEN User was download / free content

                return new NMLWDownloadResult()
                {
                    ReturnStatus = System.Net.HttpStatusCode.OK,
                    StatusMessage = "OK"
                };
            }
        }

        /// <summary>
        /// Builds one entry per PlaylistID from this user's rows with PlaylistType 1. The first row
        /// met gives the name, resource and album code, and each row adds one to TracksCount. For
        /// example, four rows with the same PlaylistID give one playlist with 4 tracks.
        /// </summary>
        public static async Task<List<PlaylistViewModel>> GetPlaylistFromOfflineContent()
        {
            List<PlaylistViewModel> playlists = new List<PlaylistViewModel>();

            var userName = AndroidUserDefaultSetting.GetUserName();

            if (!string.IsNullOrEmpty(userName))
            {
                using (var db = OfflineHelper.OpenDb())
                {
                    db.CreateTable<DataAccess.Droid.Models.tblTrack>();

                    var list = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                .OrderBy(t => t.tblPlaylistTrackID)
                                .Where(t => t.UserName == userName 
                                       && t.PlaylistType==1).ToList() 
                                       ?? new List<DataAccess.Droid.Models.tblPlaylistTrack>();

                    foreach (var item in list)
                    {
                        var foundPlaylist = playlists.Where(p => p.Id == item.PlaylistID).FirstOrDefault();

                        if (foundPlaylist == null)
                        {
                            playlists.Add(new PlaylistViewModel()
                            {
                                Id = item.PlaylistID,
                                Name = item.PlaylistName,
                                Resource = item.AlbumResource,
                                Description = item.AlbumCode,
                                CountryCode = "UK",
                                CreatedDate = null,
                                UpdatedDate = null,
                                TracksCount = 1
                            });
                        }
                        else
                        {
                            foundPlaylist.TracksCount += 1;
                        }
                    }
                }
            }

            return playlists;
        }

        /// <summary>
        /// Rebuilds a playlist and its tracks from the stored rows with this resource. The playlist
        /// fields are overwritten on every row, so the last row's values remain. With no rows, the
        /// result has an empty track list and default fields.
        /// </summary>
        public static async Task<TrackListModel> GetPlaylistFromOfflineContent(string offlineresource)
        {
            TrackListModel playlistModel = new TrackListModel();

            try
            {
                using (var db = OfflineHelper.OpenDb())
                {
                    db.CreateTable<DataAccess.Droid.Models.tblTrack>();

                    var list = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                    .OrderBy(t => t.tblPlaylistTrackID)
                                    .Where(t => t.AlbumResource == offlineresource).ToList()
                                    ?? new List<DataAccess.Droid.Models.tblPlaylistTrack>();

                    List<TrackViewModel> tracks = new List<TrackViewModel>();

                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            playlistModel.Id = item.PlaylistID;
                            playlistModel.Name = item.PlaylistName;
                            playlistModel.Resource = item.AlbumResource;
                            playlistModel.Description = item.AlbumCode;
                            playlistModel.CountryCode = "UK";
                            playlistModel.CreatedDate = null;
                            playlistModel.UpdatedDate = null;
                            playlistModel.TracksCount = 0;

                            var track = new TrackViewModel()
                            {
                                AlbumCode = item.AlbumCode,
                                AlbumId = 0,
                                AlbumResource = item.AlbumResource,
                                AlbumTitle = item.AlbumTitle,
                                ArtistName = item.ArtistName,
                                BackgroundImageUrl=null,
                                ArtworkUrl=null,
                                Disc = item.Disc,
                                Downloaded=true,
                                IsFree=false,
                                IsPayment=false,
                                IsDownload=false,
                                Length = item.Length,
                                LengthString = "",
                                NonPublicTeaser=false,
                                Progressive=false,
                                Prominence=0,
                                Resource=offlineresource,
                                Sample=false,
                                Title = item.Title,
                                Track = item.Track,
                                Release=new DateTime(item.ReleaseYear,item.ReleaseMonth,item.ReleaseDate),
                                UrlStream=System.IO.Path.Combine(AndroidUtilityTool.GetUserLocalPath(), item.AlbumCode, item.FileName + ".mp3")
                            };

                            tracks.Add(track);
                        }
                    }

                    playlistModel.Tracks = tracks;
                }

                return playlistModel;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);

                playlistModel.Tracks = new List<TrackViewModel>();

                return playlistModel;
            }
        }

        /// <summary>
        /// The synchronous RestSharp call runs on a pool thread. The result is OK only for HTTP 200
        /// with a body of true; a null response, any other status or false all give Unauthorized.
        /// </summary>
        public static async Task<HttpStatusCode> RenamePlaylist(string username, string playlistResource, string newPlaylistName)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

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
        /// Same result rule as RenamePlaylist: OK only for HTTP 200 with a body of true, otherwise
        /// Unauthorized.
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
        /// Removes this user's rows for the playlist's resource. A track's file is deleted only
        /// after the playlist has no rows left and the join against the remaining rows finds no row
        /// with the same local path.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeletePlaylistAsync(Android.App.Activity activity, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks, string CurrentUserName, Boolean DeleteMain=false)
        {
            try
            {
                //tracks removed from the playlist. NOT the Offline Content.

                OfflineDeleteResult result = new OfflineDeleteResult();

                using (var db = OfflineHelper.OpenDb())
                {
                    db.CreateTable<DataAccess.Droid.Models.tblTrack>();

                    var trackList = new DataAccess.Droid.Models.tblPlaylistTrack();

                    var allPlaylistTracks = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                                    .OrderBy(t => t.tblPlaylistTrackID)
                                                    .Where(t => t.UserName == CurrentUserName).ToList();

                    var tracksAboutToRemoved = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                                    .OrderBy(t => t.tblPlaylistTrackID)
                                                    .Where(t => t.UserName == CurrentUserName && t.AlbumResource == selectedPlaylist.Resource).ToList();

                    if (tracksAboutToRemoved != null && tracksAboutToRemoved.Count > 0)
                    {
                        for (int i = 0; i < tracksAboutToRemoved.Count; i++)
                        {
                            var item = tracksAboutToRemoved[i];

                            string filePath = item.LocalPath;

                            db.Delete<DataAccess.Droid.Models.tblPlaylistTrack>(item.tblPlaylistTrackID);

                            // Keeps the in-memory list matching the table, so the join below only
                            // sees rows that are still stored.
                            allPlaylistTracks.Remove(item);

                            var anyMoreData = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                                        .OrderBy(t => t.tblPlaylistTrackID)
                                                        .Where(t => t.UserName == CurrentUserName && t.AlbumResource == selectedPlaylist.Resource).ToList();

                            // File deletion is only considered once the last row of this playlist
                            // is gone. The earlier passes only delete rows.
                            if (anyMoreData == null || anyMoreData.Count == 0)
                            {
                                var foundAssociatedTracks = from ltm in allPlaylistTracks
                                                            join dlt in tracksAboutToRemoved on ltm.LocalPath equals dlt.LocalPath
                                                            select ltm;

                                if (foundAssociatedTracks == null || foundAssociatedTracks.Count() <= 0)
                                {
                                    //delete actual data, BUT within playlist only
                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        if (System.IO.File.Exists(filePath))
                                        {
                                            System.IO.File.Delete(filePath);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Without DeleteMain, the method ends here. If the latest played playlist
                    // matches, it is stored again with only the tracks that are still playing.
                    if (!DeleteMain)
                    {
                        result.IsError = false;
                        result.Message = Messages.RemoveMessages[3];

                        //Update the Latest if the selected playlist was the same as the one being used for offline playing.

                        string latest = AndroidUserDefaultSetting.GetLatestPlayedPlaylist();

                        // The stored latest playlist is compared directly with the resource
                        // string.
                        if (latest == selectedPlaylist.Resource)
                        {
                            selectedPlaylist.Tracks.Clear();

                            var tracks = from track in selectedTracks
                                         where track.IsPlaying
                                         select track;

                            selectedPlaylist.Tracks.AddRange(tracks.ToList());

                            AndroidUserDefaultSetting.SetLatestPlayedPlaylist(Newtonsoft.Json.JsonConvert.SerializeObject(selectedPlaylist));
                        }

                        return result;
                    }

                    // FirstOrDefault returns null when no row is left, and reading AlbumResource
                    // then throws into the catch.
                    trackList = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                                .OrderBy(t => t.tblPlaylistTrackID)
                                                .Where(t => t.UserName == CurrentUserName && t.AlbumResource == selectedPlaylist.Resource).FirstOrDefault();

                    if (string.IsNullOrEmpty(trackList.AlbumResource))
                    {
                        db.Delete<DataAccess.Droid.Models.tblPlaylistTrack>(trackList.tblPlaylistTrackID);
                    }
                }

                result.IsError = false;
                result.Message = Messages.RemoveMessages[0];

                return result;
            }
            catch(Exception ex)
            {
                System.Console.WriteLine("Delete Failed: " + ex.Message);

                return new OfflineDeleteResult()
                {
                    IsError = false,
                    Message = Messages.RemoveMessages[5] + ex.Message
                };
            }
        }

        /// <summary>
        /// Runs the same row and file removal as DeletePlaylistAsync for each playlist, opening a
        /// separate connection per playlist. Any exception stops the loop and is reported with
        /// IsError true.
        /// </summary>
        public static async Task<OfflineDeleteResult> DeleteAllPlaylistsAsync(Android.App.Activity activity, List<TrackListModel> list, string CurrentUserName, bool DeleteMain=false)
        {
            OfflineDeleteResult result = new OfflineDeleteResult();

            try
            {
                if (list != null && list.Count > 0)
                {
                    foreach (var playlist in list)
                    {
                        using (var db = OfflineHelper.OpenDb())
                        {
                            db.CreateTable<DataAccess.Droid.Models.tblTrack>();

                            var firstRow = new DataAccess.Droid.Models.tblPlaylistTrack();

                            var allPlaylistTracks = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                .OrderBy(t => t.tblPlaylistTrackID)
                                .Where(t => t.UserName == CurrentUserName).ToList();

                            var tracksAboutToRemoved = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                .OrderBy(t => t.tblPlaylistTrackID)
                                .Where(t => t.UserName == CurrentUserName && t.AlbumResource == playlist.Resource).ToList();

                            if (tracksAboutToRemoved != null && tracksAboutToRemoved.Count > 0)
                            {
                                for (int i = 0; i < tracksAboutToRemoved.Count; i++)
                                {
                                    var item = tracksAboutToRemoved[i];

                                    string filePath = item.LocalPath;

                                    db.Delete<DataAccess.Droid.Models.tblPlaylistTrack>(item.tblPlaylistTrackID);

                                    allPlaylistTracks.Remove(item);

                                    var anyMoreData = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                                                .OrderBy(t => t.tblPlaylistTrackID)
                                                                .Where(t => t.UserName == CurrentUserName && t.AlbumResource == playlist.Resource).ToList();

                                    if (anyMoreData == null || anyMoreData.Count == 0)
                                    {
                                        var foundAssociatedTracks = from ltm in allPlaylistTracks
                                                                    join dlt in tracksAboutToRemoved on ltm.LocalPath equals dlt.LocalPath
                                                                    select ltm;

                                        if (foundAssociatedTracks == null || foundAssociatedTracks.Count() <= 0)
                                        {
                                            //delete actual data, BUT within playlist only
                                            if (!string.IsNullOrEmpty(filePath))
                                            {
                                                if (System.IO.File.Exists(filePath))
                                                {
                                                    System.IO.File.Delete(filePath);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (!DeleteMain)
                            {
                                result.IsError = false;
                                result.Message = Messages.RemoveMessages[0];

                                //Update the Latest if the selected playlist was the same as the one being used for offline playing.

                                string latest = AndroidUserDefaultSetting.GetLatestPlayedPlaylist();

                                if (latest == playlist.Resource)
                                {
                                    // The list is cleared before the query reads it, so the
                                    // playlist is saved with no tracks.
                                    playlist.Tracks.Clear();

                                    var tracks = from track in playlist.Tracks
                                                 where track.IsPlaying
                                                 select track;

                                    playlist.Tracks.AddRange(tracks.ToList());

                                    AndroidUserDefaultSetting.SetLatestPlayedPlaylist(Newtonsoft.Json.JsonConvert.SerializeObject(playlist));
                                }
                            }
                            else
                            {
                                // FirstOrDefault returns null when no row is left, and the
                                // exception ends the whole loop.
                                firstRow = db.Table<DataAccess.Droid.Models.tblPlaylistTrack>()
                                                                .OrderBy(t => t.tblPlaylistTrackID)
                                                                .Where(t => t.UserName == CurrentUserName && t.AlbumResource == playlist.Resource).FirstOrDefault();

                                if (string.IsNullOrEmpty(firstRow.AlbumResource))
                                {
                                    db.Delete<DataAccess.Droid.Models.tblPlaylistTrack>(firstRow.tblPlaylistTrackID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.IsError = true;
                result.Message = Messages.RemoveMessages[5] + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Counts the selected tracks that already have a row for this user in the track table,
        /// matching catalogue id and album code against the track's album code, plus title, disc
        /// and track number. The prompt wording follows the same rules as PlaylistExists.
        /// </summary>
        public static OfflineContentExistResult AlbumExists(List<TrackViewModel> tracks)
        {
            try
            {
                OfflineContentExistResult result = new OfflineContentExistResult();

                using (var db = OfflineHelper.OpenDb())
                {
                    int ok = 0;

                    db.CreateTable<DataAccess.Droid.Models.tblTrack>();

                    var userName = AndroidUserDefaultSetting.GetUserName();

                    if (!string.IsNullOrEmpty(userName))
                    {
                        if (tracks != null && tracks.Count > 0)
                        {
                            foreach (var track in tracks)
                            {
                                var foundTrack = db.Table<DataAccess.Droid.Models.tblTrack>()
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
                                    ok++;
                                }
                            }
                        }

                        // Zero matches give ContentExists false with an empty message.
                        if (ok > 0)
                        {
                            result.ContentExists = true;

                            if (tracks.Count > 1)
                            {
                                if (ok > 1)
                                {
                                    result.ReturnMessage = string.Format("{0} out of {1} tracks selected already exists in your Offline Content. Would you like to update these tracks?",
                                        ok.ToString(),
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
