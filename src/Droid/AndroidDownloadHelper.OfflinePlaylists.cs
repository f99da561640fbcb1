/*
 * Reads the current user's offline playlists from the local SQLite store and turns them into view
 * models. File paths are rebuilt from the user's library folders. The first method lists every
 * unexpired playlist. The second loads one playlist by resource, then its tracks, then each
 * track's contributors. Both methods query through sqlite-net async tables and hand the outcome
 * through a TaskCompletionSource, which the caller awaits. Every failure path resolves to an empty
 * model rather than throwing.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Square.Picasso;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Essentials;
using RestSharp;
using Newtonsoft.Json.Linq;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// Returns the current user's playlists whose ExpirationDate is later than the current UTC
        /// time, newest UpdatedDate first; yields an empty list when there are none or the query
        /// fails.
        /// </summary>
        public static async Task<List<PlaylistViewModel>> GetPlaylistFromOfflineContent()
        {
            // The result is set inside the query continuation or the catch block, and the method
            // returns by awaiting this task; TrySetResult keeps the first value set.
            var tcs = new TaskCompletionSource<List<PlaylistViewModel>>();
            var currentUserName = AndroidUserDefaultSetting.GetUserName();
            var rootLib = OfflineHelper.GetLibraryPath();
            // Artwork is stored under a per-user "Playlist" image folder, so stored file names are
            // joined to this path, e.g. imagePath plus "a.jpg" gives imagePath/a.jpg.
            var imagePath = OfflineHelper.GetImagePath(currentUserName, rootLib, "Playlist");

            try
            {
                var dbo = OfflineHelper.OpenDbAsync();
                // Creating the table first means a fresh database yields an empty result instead
                // of failing on a missing table.
                await dbo.CreateTableAsync<tblPlaylist>();
                // Awaiting the ContinueWith task waits for the mapping below to run. If the query
                // faults, reading tblP.Result throws inside the continuation, the await rethrows
                // it and the catch block supplies the empty list.
                await dbo.Table<tblPlaylist>().OrderByDescending(p => p.UpdatedDate).Where(p => p.UserName == currentUserName && p.ExpirationDate > DateTime.UtcNow).ToListAsync().ContinueWith(tblP =>
                {
                    if (tblP != null && tblP.Result != null && tblP.Result.Count > 0)
                    {
                        // Every offline playlist is shown with add-to, rename and delete menu
                        // options enabled.
                        tcs.TrySetResult(tblP.Result.Select(p => new PlaylistViewModel()
                        {
                            ArtworkLowRes = Path.Combine(imagePath, p.ArtworkLowResResource),
                            MainArtwork = Path.Combine(imagePath, p.ArtworkHighResResource),
                            Name = p.Title,
                            Resource = p.Resource,
                            MenuAddTo = true,
                            MenuRename = true,
                            MenuDelete = true
                        }).ToList());
                    }
                    else
                        tcs.TrySetResult(new List<PlaylistViewModel>());
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                tcs.TrySetResult(new List<PlaylistViewModel>());
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Builds one playlist with its tracks for the given resource and current user. Unlike the
        /// listing method, this lookup does not filter on ExpirationDate.
        /// </summary>
        public static async Task<TrackListModel> GetPlaylistFromOfflineContent(string offlineresource)
        {
            var tcs = new TaskCompletionSource<TrackListModel>();
            var    currentUserName = AndroidUserDefaultSetting.GetUserName();
            var    rootLib = OfflineHelper.GetLibraryPath();
            var imagePath = OfflineHelper.GetImagePath(currentUserName, rootLib, "Playlist");
            // Audio files use the same per-user "Playlist" layout as images, so each track's
            // stored audio name is joined to this folder.
            var     audioPath = OfflineHelper.GetAudioPath(currentUserName, rootLib, "Playlist");
            try
            {
                TrackListModel tmpPlaylist = null;
                List<Tracks> tmpPlaylistTracks = null;
                var dbAsync = OfflineHelper.OpenDbAsync();
                // This synchronous connection from the async wrapper is used inside the track
                // continuation, where contributor rows are read per track without awaiting.
                SQLiteConnection dbo = dbAsync.GetConnection();
                await dbAsync.CreateTableAsync<tblPlaylist>();
                // Only the first matching row is used; a positive tblPlaylistID marks a real row.
                // When the playlist is found, it is held in tmpPlaylist with an empty track list
                // for the next step.
                await dbAsync.Table<tblPlaylist>().Where(p => p.Resource == offlineresource && p.UserName == currentUserName).FirstOrDefaultAsync().ContinueWith(tblP =>
                   {
                       if (tblP != null && tblP.Result != null && tblP.Result.tblPlaylistID > 0)
                       {
                           tmpPlaylist = new TrackListModel()
                           {
                               Artwork = new BasicInfo() { Resource = Path.Combine(imagePath, tblP.Result.ArtworkHighResResource) },
                               ArtworkLowRes = new BasicInfo() { Resource = Path.Combine(imagePath, tblP.Result.ArtworkLowResResource) },
                               Id = tblP.Result.Id,
                               Resource = tblP.Result.Resource,
                               Title = tblP.Result.Title,
                               Tracks = new List<Tracks>()
                           };
                       }
                       else
                       {
                           Console.WriteLine("Offline Resource not found.");
                           // An empty model is set here, but execution still goes on to the track
                           // query; since TrySetResult is used, any later result does not replace
                           // this one.
                           tcs.TrySetResult(new TrackListModel());
                       }
                   });

                // Track rows are linked to the playlist through tmpPlaylist.Id and are again
                // limited to the current user.
                await dbAsync.Table<tblPlaylistTrack>().Where(t => t.PlaylistID == tmpPlaylist.Id && t.UserName == currentUserName).ToListAsync().ContinueWith(t =>
                    {
                        if (t != null && t.Result != null && t.Result.Count > 0)
                        {
                            // The list is created only when track rows exist, so in the no-rows
                            // branch below it stays null.
                            tmpPlaylistTracks = new List<Tracks>();

                            foreach (var pt in t.Result)
                            {
                                Tracks track = new Tracks()
                                {
                                    Album = new BasicInfo() { Resource = pt.AlbumResource },
                                    AlbumCode = pt.AlbumCode,
                                    AlbumTitle = pt.AlbumTitle,
                                    Audio = new BasicInfo() { Resource = Path.Combine(audioPath, pt.AudioResource), StreamingLogResource = pt.StreamingLogResource },
                                    contributors = new List<Contributor>(),
                                    Disc = pt.Disc,
                                    Duration = pt.Duration,
                                    Category = pt.Category,
                                    Group = pt.Group,
                                    Seq = pt.Seq,
                                    Timing = pt.Timing,
                                    Title = pt.Title,
                                    Track = pt.Track,
                                    TrackGroupContributors = new List<Contributor>(),
                                    TrackGroupID = pt.TrackGroupID,
                                    TrackCoverOfflineHiRes= Path.Combine(imagePath, pt.TrackCoverHighRes), 
                                    TrackCoverOfflineLowRes= Path.Combine(imagePath, pt.TrackCoverLowRes)
                                };

                                // Contributors are matched on playlist, disc, track, album code
                                // and user. For example, a track with Disc 1, Track 3 and
                                // AlbumCode X takes rows with DiscNo 1, TrackNo 3 and CatalogueID
                                // X, newest UpdatedDate first.
                                var contributorRows = dbo.Table<tblPlaylistTrackContributor>().OrderByDescending(c => c.UpdatedDate)
                                    .Where(c => c.PlaylistID == pt.PlaylistID
                                    && c.DiscNo == pt.Disc
                                    && c.TrackNo == pt.Track
                                    && c.CatalogueID == pt.AlbumCode
                                    && c.UserName == currentUserName).ToList();
                                if (contributorRows != null && contributorRows.Count > 0)
                                {
                                    foreach (var c in contributorRows)
                                    {
                                        // Rows with an empty resource are skipped, so a track can
                                        // end up with fewer contributors than matching rows, or
                                        // none.
                                        if (!string.IsNullOrEmpty(c.resource))
                                        {
                                            Contributor contributor = new Contributor()
                                            {
                                                name = c.name,
                                                resource = c.resource,
                                                type = c.type
                                            };
                                            track.contributors.Add(contributor);
                                        }
                                    }
                                }

                                tmpPlaylistTracks.Add(track);
                            }

                            // A playlist with a non-empty Id is returned with its tracks;
                            // otherwise an empty TrackListModel is returned.
                            if (tmpPlaylist != null && !string.IsNullOrEmpty(tmpPlaylist.Id))
                            {
                                if (tmpPlaylistTracks != null && tmpPlaylistTracks.Count > 0)
                                {
                                    // The fresh list is replaced on the next line by the built
                                    // track list.
                                    tmpPlaylist.Tracks = new List<Tracks>();
                                    tmpPlaylist.Tracks = tmpPlaylistTracks;
                                    tcs.TrySetResult(tmpPlaylist);
                                }
                                else
                                {
                                    Console.WriteLine("Offline Tracks not found.");
                                    tmpPlaylist.Tracks = new List<Tracks>();
                                    tcs.TrySetResult(tmpPlaylist);
                                }
                            }
                            else
                            {
                                Console.WriteLine("Offline Resource is empty.");
                                tcs.TrySetResult(new TrackListModel());
                            }
                        }
                        else
                        {
                            // With no track rows, tmpPlaylistTracks is still null, so a found
                            // playlist always takes the inner else path and is returned with an
                            // empty track list.
                            if (tmpPlaylist != null && !string.IsNullOrEmpty(tmpPlaylist.Id))
                            {
                                if (tmpPlaylistTracks != null && tmpPlaylistTracks.Count > 0)
                                {
                                    tmpPlaylist.Tracks = new List<Tracks>();
                                    tmpPlaylist.Tracks = tmpPlaylistTracks;
                                    tcs.TrySetResult(tmpPlaylist);
                                }
                                else
                                {
                                    Console.WriteLine("Offline Tracks not found.");
                                    tmpPlaylist.Tracks = new List<Tracks>();
                                    tcs.TrySetResult(tmpPlaylist);
                                }
                            }
                            else
                            {
                                Console.WriteLine("Offline Resource is empty.");
                                tcs.TrySetResult(new TrackListModel());
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                // Any exception escaping the awaited queries or continuations ends here and
                // resolves the call with an empty TrackListModel, unless a result was already set.
                Console.WriteLine(ex.Message);
                tcs.TrySetResult(new TrackListModel());
            }

            // The caller receives whichever result was set first: the built playlist, an empty
            // model or the error fallback.
            return await tcs.Task;
        }
    }

}
