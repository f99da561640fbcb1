/*
 * Removes the offline copies of downloaded playlists. For each materialized playlist, it clears
 * the playlist's rows from the local DownloadQueue table and asks the server, through a WCF call,
 * to drop each track's offline asset. It then deletes the playlist's local track and contributor
 * rows, optionally the playlist row itself, and its folder under Downloads. A TaskCompletionSource
 * collects the outcome, and only its first TrySetResult takes effect. If the server answers
 * anything other than DeleteOK for a track, the method returns UnknownError at once, and later
 * tracks and playlists are left untouched.
 */
using Android.App;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


using Android.Widget;
using Android.OS;
using Android.Content;
using System.IO;
using Xamarin.Essentials;
using Android.Content.Res;
using System.Linq;
using SQLite;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        public async Task<OfflineDeleteResult> RemoveOfflineTrack(string CurrentUserName, Activity activity, bool DeleteMain, List<TrackListModel> list)
        {
            TaskCompletionSource<OfflineDeleteResult> tcs = new TaskCompletionSource<OfflineDeleteResult>();

            var db = new SQLiteAsyncConnection(AndroidDatabase.dbPath(Constants.QUATELORDatabaseName), Flags);
            // Makes sure the DownloadQueue table exists before the queries below read from it;
            // CreateTableAsync leaves an existing table in place.
            await db.CreateTableAsync<DownloadQueue>();
            // Only playlists whose isMaterialized equals 1 are processed; any others in the list
            // are skipped.
            foreach (TrackListModel selectedPlaylist in list.Where(x => x.isMaterialized == 1))
            {

                // The playlist folder sits under the public Downloads directory, in a QUATELOR
                // subfolder named after the playlist.
                var playlistFolder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, Android.OS.Environment.DirectoryDownloads, "QUATELOR", selectedPlaylist.tblPlaylistName);

                List<DownloadQueue> queuedItems = await db.QueryAsync<DownloadQueue>("SELECT * FROM DownloadQueue WHERE tblplaylistid=?", selectedPlaylist.tblPlaylistID);

               foreach (DownloadQueue offlineItem in queuedItems)
               {
                    TrackViewModel track = offlineItem.track;

                    // The queue row is removed before the server is asked, so a track whose server
                    // delete then fails is no longer queued locally.
                    await db.ExecuteAsync("DELETE FROM DownloadQueue WHERE tblHexSongID = ?", track.tblHexSongID);

                    Pickaxe pickaxeDLQueue = new Pickaxe
                    {
                        task = (int)Constants.FuncCallWCFTasks.requestMusicAssetDeleteOffline,
                        UserName = App.CurrentUserName,
                        RestAPIToken = App.CurrentUserAuth.RestAPIToken,
                        SessionID = App.CurrentSession.tblSessionID,
                        PickaxeTransUID = Guid.NewGuid().ToString(),

                        data = track.tblHexSongID
                    };


                    DownloadQueueStatus queueStatus = new WCFServiceLocator().GetDownloadQueueStatus(pickaxeDLQueue);

                    // A null reply is treated as a failure, the same as any status other than
                    // DeleteOK.
                    if (queueStatus != null && queueStatus.DLStatus == Constants.DownloadAssetServerStatus.DeleteOK)
                    {
                        tcs.TrySetResult(OfflineDeleteResult.OK);
                    }
                    else
                    {
                        tcs.TrySetResult(OfflineDeleteResult.UnknownError);
                        // Returns directly. If an earlier track succeeded, the source already
                        // holds OK, but this return does not go through it.
                        return OfflineDeleteResult.UnknownError; ;
                    }
                }
                   

                    // The database rows and the folder are removed only when the playlist folder
                    // exists on disk; otherwise the playlist's tables are left as they are.
                    if (Directory.Exists(playlistFolder))
                    {
                      
                        try
                        {
                        //delete tbl tracks
              
                        await db.QueryAsync<tblPlaylistTrackContributor>("SELECT * FROM tblPlaylistTrackContributor WHERE tblPlaylistID=?", selectedPlaylist.tblPlaylistID).ContinueWith(tblC => {
                                        if (tblC != null && tblC.Result != null)
                                        {
                                           foreach (var contributor in tblC.Result)
                                           {
                                               db.DeleteAsync(contributor);
                                           }
                                        }
                            });

                       await db.QueryAsync<tblPlaylistTrack>("SELECT * FROM tblPlaylistTrack WHERE tblPlaylistID=?", selectedPlaylist.tblPlaylistID).ContinueWith(tblT => {
                                        if (tblT != null && tblT.Result != null)
                                        {
                                           foreach (var playlistTrack in tblT.Result.Where(t => t != null && t.tblPlaylistTrackID > 0))
                                           {
                                               db.DeleteAsync(playlistTrack);
                                           }
                                        }
                            });

                            // The main playlist row is looked up by owner and name. It is deleted
                            // only when DeleteMain is set and its ID is positive.
                            await db.FindWithQueryAsync<tblPlaylist>("SELECT * FROM tblPlaylist WHERE CustomerName = ? AND tblPlaylistName = ? LIMIT 1", CurrentUserName, selectedPlaylist.tblPlaylistName).ContinueWith(tblA => {
                                        if (tblA.Result != null && tblA.Result.tblPlaylistID>0 && DeleteMain)
                                        {
                                           db.DeleteAsync(tblA.Result);
                                        }

                            });

                            // The recursive delete removes the folder together with every
                            // downloaded file inside it.
                            System.IO.Directory.Delete(playlistFolder, true);
                        }
                        catch (Exception ex)
                        {

                        }
                        finally
                        {
                            // Runs whether or not the deletions above threw.
                            if (DeleteMain)
                            {
                                DependencyService.Get<IRalreLorDataService>().RemoveNotDownlaodedSongLocal(selectedPlaylist);
                            }

                            tcs.TrySetResult(OfflineDeleteResult.OK);

                        }





                    }
              
            }

            // Covers the case where no playlist was processed, for example an empty list, so the
            // awaited task still completes with OK.
            tcs.TrySetResult(OfflineDeleteResult.OK);

            return await tcs.Task;
        }
    }
}
