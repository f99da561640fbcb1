/*
 * Pushes locally recorded play logs to the server and purges offline content whose expiration time
 * has passed. SendOfflineStreamingLogs reads the user's unsent OfflineLogs rows in LogID order,
 * posts each one through AndroidAPI.CreateSingleStreamingLog, and marks a row uploaded only after
 * an OK response. DeleteExpiredTracks walks every stored album. For each of the signed-in user's
 * tracks past its UTC expiration, it removes the cover and audio files, the contributor rows keyed
 * by catalogue, disc and track, and the track row. An expired album also loses its contributor
 * rows and its own row. Both methods are async void, so callers cannot await them or observe when
 * the work ends.
 */
using System;
using System.IO;
using System.Linq;
using Android.OS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Serialization.Json;
using SQLite;
using System.Diagnostics.CodeAnalysis;


namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// A row whose post returns any status other than OK keeps Uploaded false, so a later call
        /// sends it again.
        /// </summary>
        public static async void SendOfflineStreamingLogs(string username)
        {
            try
            {
                if (!String.IsNullOrEmpty(username))
                {
                    // The async connection runs the query, while the synchronous one below writes
                    // each uploaded flag inside the continuation.
                    var db = OfflineHelper.OpenDbAsync();
                    var dbo = OfflineHelper.OpenDb();
                    // Creating the table first lets the query run on a device that has never
                    // stored a log.
                    await db.CreateTableAsync<OfflineLogs>();
                    // The async lambda yields a nested task that ContinueWith does not unwrap.
                    // Awaiting this line therefore waits only until the lambda reaches its first
                    // upload, not until every log is sent.
                    await db.Table<OfflineLogs>().OrderBy(l => l.LogID).Where(l => l.UserName == username && l.Uploaded == false).ToListAsync().ContinueWith(async tblL =>
                    {
                        if (tblL != null && tblL.Result != null && tblL.Result.Count > 0)
                        {
                            foreach (OfflineLogs log in tblL.Result)
                            {
                                // PlayedDate is sent as text with a 24-hour clock and millisecond
                                // precision.
                                var result = await AndroidAPI.CreateSingleStreamingLog(log.Audio, log.PlayedDate.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    log.Uploaded = true;
                                    // Persisting the flag straight away keeps an already-sent row
                                    // out of later queries, even if a later upload in this loop
                                    // fails.
                                    dbo.Update(log);
                                    System.Console.WriteLine($"Log Created for '{log.Audio}'");
                                }
                            }
                        }
                    });
                }

                else
                    System.Console.WriteLine($"Username is required.");
            }
            catch (Exception ex)
            {
                // Only the message is written; rows not yet flagged stay pending.
                System.Console.WriteLine(ex.Message);
            }
        }

        public static async void DeleteExpiredTracks()
        {
            try
            {
                // Track and contributor rows are limited to the signed-in user; album
                // rows are not filtered by user.
                var currentUserName = AndroidUserDefaultSetting.GetUserName();

                var db = OfflineHelper.OpenDbAsync();

                await db.CreateTableAsync<tblAlbum>();
                // Albums are read in Id order for all users, and each album is handled whether or
                // not the user has tracks in it.
                await db.Table<tblAlbum>().OrderBy(a => a.Id).ToListAsync().ContinueWith(tblA =>
                {
                    if (tblA != null && tblA.Result != null && tblA.Result.Count > 0)
                    {
                        foreach (tblAlbum album in tblA.Result)
                        {
                            // A track matches only if both AlbumCode and CatalogueID equal the
                            // album's Id. This query is started without awaiting, so the album
                            // expiry check below can run while tracks are still being processed.
                            db.Table<tblTrack>().OrderBy(t => t.Disc).ThenBy(t => t.Track).Where(t => t.UserName == currentUserName && t.AlbumCode == album.Id && t.CatalogueID == album.Id && t.ExpirationDate < DateTime.UtcNow).ToListAsync().ContinueWith(tblT =>
                            {
                                if (tblT != null && tblT.Result != null && tblT.Result.Count > 0)
                                {
                                    foreach (tblTrack track in tblT.Result)
                                    {
                                        // Covers are stored under the non-audio album directory
                                        // (false), and audio is stored under the audio one (true).
                                        DeleteOfflinePhysicalData(Path.Combine(AlbumDir(false, currentUserName, album.Id), track.TrackCoverHighRes));
                                        DeleteOfflinePhysicalData(Path.Combine(AlbumDir(false, currentUserName, album.Id), track.TrackCoverLowRes));
                                        DeleteOfflinePhysicalData(Path.Combine(AlbumDir(true, currentUserName, album.Id), track.AudioResource));

                                        // Group contributor rows belong to one track through the
                                        // catalogue, disc number and track number, plus the user.
                                        db.Table<tblTrackGroupContributors>().OrderBy(tg => tg.tblTrackGroupContributorsID).Where(tg => tg.CatalogueID == track.CatalogueID && tg.DiscNo == track.Disc && tg.TrackNo == track.Track && tg.UserName == currentUserName).ToListAsync().ContinueWith(tblTC =>
                                        {
                                            if (tblTC != null && tblTC.Result != null && tblTC.Result.Count > 0)
                                            {
                                                foreach (tblTrackGroupContributors tblTrackGroupContributor in tblTC.Result)
                                                {
                                                    db.DeleteAsync(tblTrackGroupContributor);
                                                }
                                            }
                                        });

                                        // Track contributor rows use the same four-part key as the
                                        // group rows above.
                                        db.Table<tblTrackContributors>().OrderBy(tg => tg.tblTrackContributorsID).Where(tg => tg.CatalogueID == track.CatalogueID && tg.DiscNo == track.Disc && tg.TrackNo == track.Track && tg.UserName == currentUserName).ToListAsync().ContinueWith(tblTC =>
                                        {
                                            if (tblTC != null && tblTC.Result != null && tblTC.Result.Count > 0)
                                            {
                                                foreach (tblTrackContributors tblTrackContributor in tblTC.Result)
                                                {
                                                    db.DeleteAsync(tblTrackContributor);
                                                }
                                            }
                                        });

                                        // The track row delete is queued without awaiting,
                                        // alongside the two contributor lookups, so their
                                        // completion order is not fixed.
                                        db.DeleteAsync(track);
                                    }
                                }
                            });

                            // Album expiry is checked separately from track expiry, so an album
                            // can be removed while its unexpired track rows remain.
                            if (album.ExpirationDate < DateTime.UtcNow)
                            {
                                db.Table<tblAlbumContributors>().OrderBy(tg => tg.tblAlbumContributorsID).Where(tg => tg.UserName == currentUserName && tg.CatalogueID == album.Id).ToListAsync().ContinueWith(tblTC =>
                                {
                                    if (tblTC != null && tblTC.Result != null && tblTC.Result.Count > 0)
                                    {
                                        foreach (tblAlbumContributors tblAlbumContributor in tblTC.Result)
                                        {
                                            db.DeleteAsync(tblAlbumContributor);
                                        }
                                    }
                                });
                                // The album row is deleted for every user, but only this user's
                                // album contributors are removed above.
                                db.DeleteAsync(album);
                            }
                        }
                    }
                });
            }

            catch (Exception ex)
            {
            }
        }
    }
}
