/*
 * Removes offline playlist data for the signed-in user from the local SQLite store, deleting
 * contributor rows, then track rows, then the playlist row. DELETE clears a whole playlist found
 * by its resource. Delete removes chosen tracks and, when asked, the playlist row. For each track
 * it then sends requests through OfflineHelper.GetQueueResult for the audio, artwork and
 * contributor images, and clears the matching local caches and files. Both methods report through
 * a TaskCompletionSource and fall back to an Unauthorized result when the user name is empty or an
 * exception escapes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Renderscripts;
using Android.Support.V4.Content;
using Android.Widget;
using Com.Squareup.Picasso;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using RalreLor.Droid.Service;
using RestSharp;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using static Android.Content.ClipData;
using static Android.Support.V4.App.ActivityCompat;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// Returns OK once the playlist query has been handled, even when no rows matched. An empty
        /// user name or a thrown exception yields Unauthorized.
        /// </summary>
        public async Task<HttpStatusCode> DELETE(string playlistResource ) {
            var tcs = new TaskCompletionSource<HttpStatusCode>();
            string currentUserName= AndroidUserDefaultSetting.GetUserName();
            string LibraryPath = OfflineHelper.GetLibraryPath();
            var imagePath = OfflineHelper.GetImagePath(currentUserName, LibraryPath, "Playlist");
            var audioPath = OfflineHelper.GetAudioPath(currentUserName, LibraryPath, "Playlist");
            try
            {
                if (!string.IsNullOrEmpty(currentUserName))
                {
                    var db = OfflineHelper.OpenDbAsync();
                    // Creating the tables first lets the queries below run on a fresh database
                    // instead of failing on a missing table.
                    await db.CreateTableAsync<tblPlaylist>();
                    await db.CreateTableAsync<tblPlaylistTrack>();
                    await db.CreateTableAsync<tblPlaylistTrackContributor>();
                    // Only this outer query and its continuation are awaited. The nested track and
                    // contributor queries and each DeleteAsync are started without awaiting, so
                    // they can still be running when OK is set below.
                    await db.Table<tblPlaylist>().Where(r => r.UserName == currentUserName && r.Resource == playlistResource).ToListAsync().ContinueWith((tblPC) =>
                    {
                        if (tblPC.Result != null && tblPC.Result.Count > 0)
                        {
                            foreach (var delData in tblPC.Result)
                            {
                                // Tracks are linked by the playlist row's PlaylistTrackID, while
                                // contributors are then matched against each track's
                                // tblPlaylistTrackID.
                                db.Table<tblPlaylistTrack>().Where(r => r.UserName == currentUserName && r.PlaylistTrackID == delData.PlaylistTrackID).ToListAsync().ContinueWith((tblT) =>
                                {
                                    if (tblT.Result != null && tblT.Result.Count > 0)
                                    {
                                        foreach (var delTrack in tblT.Result)
                                        {
                                            db.Table<tblPlaylistTrackContributor>().Where(r => r.UserName == currentUserName && r.PlaylistTrackID == delTrack.tblPlaylistTrackID).ToListAsync().ContinueWith((tblC) =>
                                            {
                                                if (tblC.Result != null && tblC.Result.Count > 0)
                                                {
                                                    foreach (var d in tblC.Result)
                                                    {
                                                        db.DeleteAsync(d);
                                                    }
                                                }
                                            });
                                            // The track row is removed right after its contributor
                                            // query is started, not after that query finishes.
                                            db.DeleteAsync(delTrack);
                                        }
                                    }
                                });
                                db.DeleteAsync(delData);
                            }
                        }
                    });
                    tcs.SetResult(HttpStatusCode.OK);
                }
                else
                    tcs.SetResult(HttpStatusCode.Unauthorized);
            }
            catch (Exception e)
            {
                // Any exception thrown before the result is set maps to Unauthorized, and its
                // message is written to the console.
                tcs.SetResult(HttpStatusCode.Unauthorized);
                System.Console.WriteLine(e.Message);
            }
            return await tcs.Task;
        }
        /// <summary>
        /// Removes the given tracks for CurrentUserName, and DeleteMain decides whether the
        /// playlist row goes too. The result follows only the last status returned by
        /// GetQueueResult, and it is set on the activity's UI thread.
        /// </summary>
        public async Task<OfflineDeleteResult> Delete(string CurrentUserName, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks, Activity activity, bool DeleteMain)
        {
            var tcs = new TaskCompletionSource<OfflineDeleteResult>();
            try
            {
                if (!string.IsNullOrEmpty(CurrentUserName))
                {
                    var db = OfflineHelper.OpenDbAsync();
                    // tmp carries the status of the most recent queue call across the loop below
                    // and decides the final result.
                    DownloadQueueStatus tmp = new DownloadQueueStatus();
                    await db.CreateTableAsync<tblPlaylist>();
                    await db.CreateTableAsync<tblPlaylistTrack>();
                    await db.CreateTableAsync<tblPlaylistTrackContributor>();
                    // Contributor deletes are issued first, matched by the track's
                    // tblPlaylistTrackID and each contributor's RowIDX, so they start before their
                    // track rows are touched.
                    foreach (var track in selectedTracks)
                    {
                        if (track.Contributors != null)
                            foreach (var contributor in track.Contributors)
                            {
                                // FirstOrDefaultAsync deletes at most one row per contributor,
                                // even if several rows share that RowIDX.
                                await db.Table<tblPlaylistTrackContributor>().Where(r => r.UserName == CurrentUserName && r.PlaylistTrackID == track.tblPlaylistTrackID && r.RowIDX == contributor.RowIDX).FirstOrDefaultAsync().ContinueWith((tblC) =>
                                {
                                    if (tblC != null && tblC.Result != null)
                                    {
                                        db.DeleteAsync(tblC.Result);
                                    }
                                });
                            }
                    }
                    foreach (var track in selectedTracks)
                    {
                        await db.Table<tblPlaylistTrack>().Where(r => r.UserName == CurrentUserName && r.tblPlaylistTrackID == track.tblPlaylistTrackID).FirstOrDefaultAsync().ContinueWith((tblT) =>
                        {
                            // A track row whose tblPlaylistTrackID is zero or less is left in
                            // place.
                            if (tblT != null && tblT.Result != null && tblT.Result.tblPlaylistTrackID > 0)
                            {
                                db.DeleteAsync(tblT.Result);
                            }

                        });

                    }
                    // The playlist row is matched by PlaylistTrackID and deleted only when
                    // DeleteMain is true and its tblPlaylistID is positive. With DeleteMain false
                    // the tracks go but the playlist stays.
                    await db.Table<tblPlaylist>().Where(r => r.UserName == CurrentUserName && r.PlaylistTrackID == selectedPlaylist.PlaylistTrackID).FirstOrDefaultAsync().ContinueWith((tblA) =>
                    {
                        if (tblA.Result != null && tblA.Result.tblPlaylistID > 0 && DeleteMain)
                        {
                            db.DeleteAsync(tblA.Result);
                        }
                    });
                    foreach (var track in selectedTracks)
                    {
                        // Errors for one track are swallowed so the remaining tracks are still
                        // processed, and tmp keeps whatever status was last assigned.
                        try
                        {

                            // The URL is built from AudioHash before the backup swap below, so
                            // later steps can use a different hash. For example, AudioHash a1 with
                            // AudioBackup b2 sends .../music/a1/Delete, then passes the track with
                            // hash b2 to GetQueueResult and clears the cache keyed from b2.
                            var request = new RequestData()
                            {
                                requestUri = RalreLorConfigs.NMLWWebAPI_URL + $"{RalreLorConfigs.NMLWWebAPIVersion}/music/{track.AudioHash}/Delete",
                                method = Method.DELETE,
                                ContentType = "audio/mp3",
                                LenggueID = UserDefaultSetting.GetCurrentLengguaeID()
                            };
                            // A backup hash counts only if it has characters other than
                            // whitespace.
                            if(!string.IsNullOrEmpty(track.AudioBackup)&& track.AudioBackup.Trim().Length>0)
                            {  track.AudioHash = track.AudioBackup; }
                            tmp = await OfflineHelper.GetQueueResult(request, CurrentUserName, track);
                            // Cache and file cleanup for a track happens only when its audio
                            // request returns OK. Otherwise its artwork and contributor images are
                            // skipped as well.
                            if (tmp.DLStatus == HttpStatusCode.OK)
                            {
                                // Type is compared case-sensitively, so only the exact string
                                // VIDEO takes the video cache path.
                                if (track.Type == "VIDEO")
                                    await Utility.RemoveVideoChache(TrackViewModel.GetWebKey(track.AudioHash));
                                else
                                    await Utility.RemoveAudioCache(TrackViewModel.GetWebKey(track.AudioHash));
                                var request1 = new RequestData()
                                {
                                    requestUri = track.ImageUrl,
                                    ContentType = "image/jpeg",
                                };
                                // This overwrites tmp, so from here on the final result follows
                                // the image and contributor requests rather than the audio one.
                                tmp = await OfflineHelper.GetQueueResult(request1, CurrentUserName, track);
                                if (tmp.DLStatus == HttpStatusCode.OK)
                                {
                                    await Utility.RemoveDataFile(TrackViewModel.GetWebKey(track.ArtworkFileName));
                                }

                                if (track.Contributors != null)
                                    foreach (var contributor in track.Contributors)
                                    {
                                        var request2 = new RequestData()
                                        {
                                            requestUri = contributor.PicURL,
                                            ContentType = "image/jpeg",

                                        };
                                        // Each contributor picture goes through the queue along
                                        // with its parent track, and its file is removed on OK.
                                        // The last of these statuses is what stays in tmp.
                                        tmp = await OfflineHelper.GetQueueResult(request2, CurrentUserName, track);
                                        if (tmp.DLStatus == HttpStatusCode.OK)
                                        {
                                            await Utility.RemoveDataFile(TrackViewModel.GetWebKey(contributor.ImageFileName));
                                        }

                                    }

                            }


                        }
                        catch (Exception e) { }
                    }
                    // The result is set from the UI thread, and the await on tcs.Task returns only
                    // after that callback runs. With no tracks selected, tmp is still the freshly
                    // created status object.
                    activity.RunOnUiThread(() =>
                    {
                        if (tmp != null && tmp.DLStatus == HttpStatusCode.OK)
                            tcs.SetResult(OfflineDeleteResult.OK);
                        else
                            tcs.SetResult(OfflineDeleteResult.UnknownError);
                    });
                }
                else
                    tcs.SetResult(OfflineDeleteResult.Unauthorized);
            }
            catch (Exception e) { System.Console.WriteLine(e.Message);
                // An exception outside the per-track loop, such as from a null selectedTracks list
                // in the first foreach, ends as Unauthorized.
                tcs.SetResult(OfflineDeleteResult.Unauthorized);
            }
            return await tcs.Task;
        }
    }
}
