/*
 * Removes offline-synced albums from the device. For each album in the list, in order, it deletes
 * the album's rows and the related contributor and track rows from the local database. It then
 * removes the album's folders under GlobalSettings.OfflineSyncFolder and asks the server to clear
 * the download queue entry. The outcome comes back through a TaskCompletionSource that is
 * completed on the UI thread. Any exception is reported to App Center and becomes
 * OfflineDeleteResult.Exception.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.Content;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using RalreLor.Droid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {

        /// <summary>
        /// The list must hold at least one album: the returned task completes only when the
        /// RunOnUiThread callback for an album has run, or when an exception reaches the catch
        /// below.
        /// </summary>
        public async Task<OfflineDeleteResult> DeleteFile(string CurrentUserName, List<TrackListModel> list, Activity activity)
        {
            try
            {
                // This is shared across all albums, and TrySetResult ignores every call after the
                // first. The result therefore reflects only the first album whose UI callback
                // runs.
                TaskCompletionSource<OfflineDeleteResult> tcs = new TaskCompletionSource<OfflineDeleteResult>();

                foreach (TrackListModel selectedAlbum in list)
                {


                    var folder = $"{GlobalSettings.OfflineSyncFolder + selectedAlbum.tblAlbumName}";


                    // Each CreateTableAsync before a query makes sure the table exists, so a
                    // delete on a fresh install finds an empty table instead of a missing one.
                    var db = SQLHelper.GetAsyncConnection();
                    await db.CreateTableAsync<tblAlbum>();
                    //delete left over entries
                    await db.Table<tblAlbum>().DeleteAsync(a => a.tblAlbumID == selectedAlbum.tblAlbumID);
                    await db.CreateTableAsync<tblAlbumContributors>();
                    await db.Table<tblAlbumContributors>().DeleteAsync(c => c.tblAlbumID == selectedAlbum.tblAlbumID);
                    await db.CreateTableAsync<tblTrackGroupContributors>();
                    await db.Table<tblTrackGroupContributors>().DeleteAsync(t => t.tblAlbumID == selectedAlbum.tblAlbumID);

                    // A single-track album also has its track row and that track's contributor
                    // rows removed by track ID before the per-contributor cleanup.
                    if (selectedAlbum.Tracks.Count == 1)
                    {
                        await db.CreateTableAsync<tblTrack>();
                        await db.Table<tblTrack>().DeleteAsync(g => g.tblTrackID == selectedAlbum.Tracks[0].tblTrackID);
                        await db.CreateTableAsync<tblTrackContributors>();
                        await db.Table<tblTrackContributors>().DeleteAsync(t => t.tblTrackID == selectedAlbum.Tracks[0].tblTrackID);

                        folder += $"/{selectedAlbum.Tracks[0].SortName}";

                        // Featuring contributors are matched on tblRecordingContributorsID in the
                        // contributor table. Their tblTrackContributorsID is also used as a track
                        // ID in tblTrack, and each match is deleted.
                        foreach (Contributor contributor in selectedAlbum.Tracks[0].trackContributorsFeaturing)
                        {
                            await db.CreateTableAsync<tblTrackContributors>();
                            var tblGC = await db.Table<tblTrackContributors>()
                            .Where(tgc => tgc.tblRecordingContributorsID == contributor.tblTrackContributorsID)
                            .FirstOrDefaultAsync();

                            if (tblGC != null)
                            {
                                await db.DeleteAsync(tblGC);
                            }

                            await db.CreateTableAsync<tblTrack>();

                            var tblT = await db.Table<tblTrack>()
                            .Where(g => g.tblTrackID == contributor.tblTrackContributorsID)
                            .FirstOrDefaultAsync();

                            // Only rows with a positive track ID are deleted; a row found with ID
                            // zero or less stays.
                            if (tblT != null && tblT.tblTrackID > 0)
                            {
                                await db.DeleteAsync(tblT);
                            }
                        }
                    } else
                    {
                        // For multi-track albums the suffix is the first letter of the first
                        // track's SortName. An empty SortName or empty Tracks list throws here and
                        // ends in the catch below.
                        folder += selectedAlbum.Tracks.First().SortName.Substring(0, 1);
                    }

                    foreach (TrackViewModel track in selectedAlbum.Tracks)
                    {

                        // Recursive delete of each track's folder, for example OfflineSyncFolder +
                        // "Album/Track". A missing folder throws DirectoryNotFoundException, which
                        // is caught below and ends the whole call.
                        Directory.Delete($"{GlobalSettings.OfflineSyncFolder}{selectedAlbum.tblAlbumName}/{track.SortName}", true);

                        // This runs for every track, so in the single-track case the same
                        // contributor rows are looked up a second time. Rows already deleted above
                        // come back as null and are skipped.
                        foreach (Contributor contributor in track.trackContributorsFeaturing)
                        {
                            var tblTC = await db.Table<tblTrackContributors>()
                            .Where(tc => tc.tblTrackContributorsID == contributor.tblTrackContributorsID)
                            .FirstOrDefaultAsync();

                            if (tblTC != null)
                            {
                                await db.DeleteAsync(tblTC);
                            }

                            var tblT = await db.Table<tblTrack>()
                            .Where(g => g.tblTrackID == contributor.tblTrackContributorsID)
                            .FirstOrDefaultAsync();

                            if (tblT != null && tblT.tblTrackID > 0)
                            {
                                await db.DeleteAsync(tblT);
                            }

                        }
                    }

                    // For each remixer, the await covers the lookup and the continuation. The
                    // DeleteAsync started inside each continuation is not awaited, so those
                    // deletes may still be running when the next step begins.
                    foreach (Contributor contributor in selectedAlbum.remixerList)
                    {

                        await db.Table<tblTrackGroupContributors>()
                                    .Where(tgc => tgc.tblTrackGroupContributorsID == contributor.tblTrackGroupContributorsID)
                                    .FirstOrDefaultAsync()
                                    .ContinueWith(tblGC =>
                                    {
                                        if (tblGC != null && tblGC.Result != null)
                                        {
                                            db.DeleteAsync(tblGC.Result);
                                        }
                                    });

                        await db.Table<tblTrackContributors>()
                                    .Where(tgc => tgc.tblTrackContributorsID == contributor.tblTrackContributorsID)
                                    .FirstOrDefaultAsync()
                                    .ContinueWith(tblGC =>
                                    {
                                        if (tblGC != null && tblGC.Result != null)
                                        {
                                            db.DeleteAsync(tblGC.Result);
                                        }
                                    });

                        await db.Table<tblTrack>()
                        .Where(g => g.tblTrackID == contributor.tblTrackContributorsID)
                        .FirstOrDefaultAsync()
                        .ContinueWith(tblT =>
                        {
                            if (tblT != null && tblT.Result != null && tblT.Result.tblTrackID > 0)
                            {
                                db.DeleteAsync(tblT.Result);
                            }
                        });

                        // Album contributor rows are matched on the remixer's track-group
                        // contributor ID.
                        await db.Table<tblAlbumContributors>()
                                    .Where(tgc => tgc.tblAlbumContributorsID == contributor.tblTrackGroupContributorsID)
                                    .FirstOrDefaultAsync()
                                    .ContinueWith(tblAC =>
                                    {
                                        if (tblAC != null && tblAC.Result != null && tblAC.Result.tblAlbumContributorsID > 0)
                                        {
                                            db.DeleteAsync(tblAC.Result);
                                        }
                                    });

                        // The album row is looked up again for every remixer, although it was
                        // already deleted by ID at the start of the album loop.
                        await db.Table<tblAlbum>()
                                        .Where(tgc => tgc.tblAlbumID == selectedAlbum.tblAlbumID)
                                        .FirstOrDefaultAsync()
                                        .ContinueWith(tblA =>
                                        {
                                            if (tblA.Result != null && tblA.Result.tblAlbumID > 0)
                                            {
                                                db.DeleteAsync(tblA.Result);
                                            }
                                        });
                    }

                    if (selectedAlbum.Tracks.Count == 1)
                    {
                        // This is the same folder as the track folder removed above, so it is only
                        // deleted here if it still exists.
                        if (Directory.Exists($@"{GlobalSettings.OfflineSyncFolder + selectedAlbum.tblAlbumName}/{selectedAlbum.Tracks.First().SortName}"))
                            Directory.Delete($@"{GlobalSettings.OfflineSyncFolder + selectedAlbum.tblAlbumName}/{selectedAlbum.Tracks.First().SortName}");
                    } else
                    {
                        // Non-recursive delete of the letter folder, for example SortName "Zebra"
                        // gives OfflineSyncFolder + "Album/Z". It throws if that folder still
                        // holds other tracks' folders, and the outer catch then returns Exception.
                        Directory.Delete($@"{GlobalSettings.OfflineSyncFolder + selectedAlbum.tblAlbumName}/{selectedAlbum.Tracks.First().SortName.Substring(0, 1)}");
                    }

                    try
                    {
                        // Non-recursive, so the album folder is removed only once nothing else is
                        // left in it. A failure here is swallowed so the server call still
                        // happens.
                        Directory.Delete($@"{GlobalSettings.OfflineSyncFolder + selectedAlbum.tblAlbumName}");

                    }
                    catch
                    {
                        //if it doesn't delete, no biggie
                    }

                    // The queue entry to clear is keyed by the first track's SortName, and this
                    // runs once per album.
                    DownloadQueueStatus tmp = await new APIMethodHelper().ClearDownloadQueue(CurrentUserName, selectedAlbum.Tracks.First().SortName);

                    // The result is set from the UI thread. A null response or any DLStatus other
                    // than OK maps to UnknownError.
                    activity.RunOnUiThread(() =>
                    {
                        if (tmp != null && tmp.DLStatus == DLEnum.OK)
                        {
                            tcs.TrySetResult(OfflineDeleteResult.OK);
                        }
                        else
                        {
                            tcs.TrySetResult(OfflineDeleteResult.UnknownError);
                        }
                    });

                }
                // This waits for the UI callback to complete the source. Albums processed after
                // the first still run their deletes, but their results cannot change this value.
                return await tcs.Task;
            }
            catch (Exception e)
            {
                // Database, file system and network failures all land here. Albums handled before
                // the failure stay deleted, because nothing is rolled back.
                Crashes.TrackError(e, new Dictionary<string, string> { { "NAME", CurrentUserName }, { "MSG", e.Message }, { "TRACE", e.StackTrace }, { "SEVERITY", "High" }, { "TYPE", "DELETEFAILED" } });
                Analytics.TrackEvent("DELETEFAIL", new Dictionary<string, string> { { "NAME", CurrentUserName }, { "MSG", e.Message }, { "TRACE", e.StackTrace } });
                return OfflineDeleteResult.Exception;
            }
        }
    }
}
