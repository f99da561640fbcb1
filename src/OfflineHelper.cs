/*
 * Stores each user's listening history in a local SQLite file and builds the folder paths for
 * offline cover images and audio. Every database method opens its own connection through OpenDb or
 * OpenDbAsync. Both point at the same file under the personal folder. Each method also creates the
 * table it needs first, so no setup call is required. UpdateRecentlyPlayed writes history rows,
 * GetRecentlyPlayed reads the newest back, and DeleteRecentlyPlayed clears them, all keyed by user
 * name. The async methods set a TaskCompletionSource on their branches, and their catch blocks set
 * a fallback result instead of rethrowing.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RalreLor
{
    public class OfflineHelper
    {
        /// <summary>
        /// Folder and file names; DataFolder and DataFile are joined under the personal folder by
        /// both OpenDb variants.
        /// </summary>
        private const string DataFolder = "Data";
        private const string DataFile = "quatelor.db3";
        private const string ImageFolder = "Cover";
        private const string AudioFolder = "Audio";

        /// <summary>
        /// Joins the parts in the order library, user, source type, then the fixed Cover folder;
        /// library "/lib", user "u1" and source type "Album" give "/lib/u1/Album/Cover". Nothing is
        /// created on disk here.
        /// </summary>
        public static string GetImagePath(string currentusername, string library, string sourcetype)
        {
            return System.IO.Path.Combine(library, currentusername, sourcetype, ImageFolder);
        }
        /// <summary>
        /// Same layout as GetImagePath but ending in the Audio folder, so one user's covers and
        /// audio for a source type sit side by side.
        /// </summary>
        public static string GetAudioPath(string currentusername, string library, string sourcetype)
        {
            return System.IO.Path.Combine(library, currentusername, sourcetype, AudioFolder);
        }

        /// <summary>
        /// Root under which OpenDb and OpenDbAsync place the Data folder.
        /// </summary>
        public static string GetLibraryPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Ensures the Data folder exists before connecting, because SQLite can create the database
        /// file but not a missing parent directory. Each call returns a new connection object to
        /// the same file.
        /// </summary>
        public static SQLiteAsyncConnection OpenDbAsync()
        {

            string m = GetLibraryPath();
            string dataPath = System.IO.Path.Combine(m, DataFolder);


            if (!System.IO.Directory.Exists(dataPath))
            {
                System.IO.Directory.CreateDirectory(dataPath);
            }


            return new SQLiteAsyncConnection(System.IO.Path.Combine(dataPath, DataFile));
        }

        /// <summary>
        /// Synchronous twin of OpenDbAsync with the same folder check and file;
        /// UpdateRecentlyPlayed uses it and closes it itself.
        /// </summary>
        public static SQLiteConnection OpenDb()
        {
            string m = GetLibraryPath();
            string dataPath = System.IO.Path.Combine(m, DataFolder);


            if (!System.IO.Directory.Exists(dataPath))
            {
                System.IO.Directory.CreateDirectory(dataPath);
            }

            return new SQLiteConnection(System.IO.Path.Combine(dataPath, DataFile));
        }

        /// <summary>
        /// Adds one play record stamped with the current UTC time and Uploaded set to false. An
        /// empty user name or audio resource writes nothing and yields Unauthorized, as does an
        /// exception caught below.
        /// </summary>
        public async static Task<HttpStatusCode> SaveOfflineStreamingLog(string username, string audioresource)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

            try
            {
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(audioresource))
                {
                    SQLiteAsyncConnection db = OpenDbAsync();
                    // Creating the table here lets the first write succeed on a fresh database
                    // file.
                    await db.CreateTableAsync<OfflineLogs>();

                    OfflineLogs c = new OfflineLogs { Audio = audioresource, PlayedDate = System.DateTime.UtcNow, Uploaded = false, UserName = username };
                    await db.InsertAsync(c).ContinueWith(tblL =>
                    {

                        if (tblL.IsCompleted == true)
                        {
                            tcs.TrySetResult(HttpStatusCode.OK);
                        }
                        else if (tblL.IsCanceled || tblL.IsFaulted)
                        {
                            tcs.TrySetResult(HttpStatusCode.Unauthorized);
                        }

                    });

                }
                else
                {
                    tcs.TrySetResult(HttpStatusCode.Unauthorized);
                }


            }
            catch (Exception ex)
            {
                tcs.TrySetResult(HttpStatusCode.Unauthorized);
                Console.WriteLine(ex.Message);
            }

            // Awaiting the completion source lets every branch above, the catch included, decide
            // the returned status.
            return await tcs.Task;

        }

        /// <summary>
        /// Returns up to 100 of the user's history rows, newest DatePlayed first. An empty user
        /// name, no matching rows or an exception all give an empty list rather than null, so
        /// callers can iterate the result without a null check.
        /// </summary>
        public async static Task<List<RecentlyPlayed>> GetRecentlyPlayed(string username)
        {
            TaskCompletionSource<List<RecentlyPlayed>> tmpData = new TaskCompletionSource<List<RecentlyPlayed>>();

            try
            {
                if (!string.IsNullOrEmpty(username))
                {
                    SQLiteAsyncConnection db = OpenDbAsync();
                    await db.CreateTableAsync<RecentlyPlayed>();

                    // The ordering, filter and Take become part of the SQL query, so at most 100
                    // rows for this user are read, not the whole table.
                    await db.Table<RecentlyPlayed>()
                        .OrderByDescending(r => r.DatePlayed)
                        .Where(r => r.UserName == username)
                        .Take(100)
                        .ToListAsync()
                        .ContinueWith(t =>
                        {

                            if (t.Result != null && t.Result.Count > 0)
                            {
                                tmpData.SetResult(t.Result);
                            }
                            else
                            {
                                tmpData.SetResult(new List<RecentlyPlayed>());
                            }
                        });
                }
                else
                {
                    tmpData.SetResult(new List<RecentlyPlayed>());
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                tmpData.SetResult(new List<RecentlyPlayed>());
            }

            return await tmpData.Task;
        }

        /// <summary>
        /// Records a play of one track. If the user already has a row with the same album code,
        /// disc and track, only its DatePlayed moves to now, which lifts it to the top of
        /// GetRecentlyPlayed; otherwise a new row is filled from the track. An empty user name, a
        /// null object or any empty player type string does nothing, and exceptions are only
        /// written to the console.
        /// </summary>
        public static void UpdateRecentlyPlayed(string username, TrackGroupList dataobj)
        {

            try
            {
                if (!string.IsNullOrEmpty(username) && dataobj != null
                    && !string.IsNullOrEmpty(dataobj.PlayerType)
                    && !string.IsNullOrEmpty(dataobj.PlayerTypeSource) && !string.IsNullOrEmpty(dataobj.PlayerTypeSourceTitle))
                {
                    SQLiteConnection db = OpenDb();
                    db.CreateTable<RecentlyPlayed>();

                    // Newest-first ordering makes data[0] the most recent match when duplicates
                    // exist, so that row is the one refreshed.
                    List<RecentlyPlayed> data = db.Table<RecentlyPlayed>().OrderByDescending(r => r.DatePlayed)
                                                  .Where(r => r.CatalogueID == dataobj.AlbumCode && r.UserName == username
                                                         && r.DiscNo == dataobj.Disc && r.TrackNo == dataobj.Track).ToList();



                    if (data != null && data.Count > 0)
                    {
                        data[0].DatePlayed = DateTime.UtcNow;
                        db.Update(data[0]);
                    }
                    else
                    {
                        //insert
                        RecentlyPlayed entry = new RecentlyPlayed();
                        // Cover URLs and offline cover paths are copied as they are now, so the
                        // history row can show artwork on its own later.
                        entry.UserName = username;
                        entry.DatePlayed = DateTime.UtcNow;
                        entry.PlayerType = dataobj.PlayerType;
                        entry.AudioResource = dataobj.Audio.Resource;
                        entry.CatalogueID = dataobj.AlbumCode;
                        entry.CatalogueName = dataobj.AlbumTitle;
                        entry.Timing = dataobj.Timing;
                        entry.DiscNo = dataobj.Disc;
                        entry.Duration = dataobj.Duration;
                        entry.Group = dataobj.Group;
                        entry.Seq = dataobj.Seq;
                        entry.TrackCoverHighRes = dataobj.TrackCoverHighRes;
                        entry.TrackCoverLowRes = dataobj.TrackCoverLowRes;
                        entry.TrackGroupID = dataobj.TrackGroupID;
                        entry.TrackID = dataobj.ID;
                        entry.TrackNo = dataobj.Track;
                        entry.TrackTitle = dataobj.Title;
                        entry.PlayerTypeSource = dataobj.PlayerTypeSource;
                        entry.PlayerTypeSourceTitle = dataobj.PlayerTypeSourceTitle;
                        entry.TrackCoverOfflineHighRes = dataobj.TrackCoverOfflineHiRes;
                        entry.TrackCoverOfflineLowRes = dataobj.TrackCoverOfflineLowRes;

                        db.Insert(entry);
                    }

                    db.Close();
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


        }

        /// <summary>
        /// Deletes every history row for the user and returns OK when all deletes finish. An empty
        /// user name, a user with no rows, a faulted or cancelled delete, or a caught exception
        /// yields Unauthorized.
        /// </summary>
        public async static Task<HttpStatusCode> DeleteRecentlyPlayed(string username)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();

            try
            {
                if (!string.IsNullOrEmpty(username))
                {
                    SQLiteAsyncConnection db = OpenDbAsync();
                    await db.CreateTableAsync<RecentlyPlayed>();

                    await db.Table<RecentlyPlayed>()
                            .OrderByDescending(r => r.DatePlayed)
                            .Where(r => r.UserName == username)
                            .ToListAsync().ContinueWith(t =>
                            {

                                if (t.Result != null && t.Result.Count > 0)
                                {

                                    // Deletes start together and are joined with WhenAll, so one
                                    // failed delete makes the whole result Unauthorized.
                                    List<Task> deletes = new List<Task>();
                                    foreach (RecentlyPlayed v in t.Result)
                                    {
                                        deletes.Add(db.DeleteAsync(v));
                                    }
                                    Task.WhenAll(deletes).ContinueWith(d =>
                                    {

                                        if (d.IsFaulted || d.IsCanceled)
                                        {
                                            Console.WriteLine(d.Exception?.Message);
                                            tcs.TrySetResult(HttpStatusCode.Unauthorized);
                                        }
                                        else
                                        {
                                            tcs.TrySetResult(HttpStatusCode.OK);
                                        }
                                    });
                                }
                                else
                                {
                                    // Having nothing to delete is reported the same way as a
                                    // failure.
                                    tcs.SetResult(HttpStatusCode.Unauthorized);
                                }
                            });
                }
                else
                {
                    tcs.SetResult(HttpStatusCode.Unauthorized);
                }


            }
            catch (Exception ex)
            {

                tcs.SetResult(HttpStatusCode.Unauthorized);
                Console.WriteLine(ex.Message);
            }

            return await tcs.Task;
        }
    }
}
