/*
 * Reads, renames and deletes a user's offline playlists, which are kept in a local SQLite database
 * and in per-user image and audio folders. Each method wraps its database work in a
 * TaskCompletionSource, completes it from a query continuation and then awaits it, so the caller
 * gets a single result once the chained work reports back. GetOfflinePlaylist joins a playlist
 * row, its track rows and their contributor rows into a TrackListModel whose artwork and audio
 * paths point into the local folders. RenameTblPlaylist and DeletePlaylist match rows by user name
 * and playlist resource and report OK or Unauthorized as an HttpStatusCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Linq;
using System.Threading.Tasks;
using RalreLor.Droid.Helpers;
using SQLite;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// Builds a TrackListModel for one offline playlist of the current user from the database.
        /// An empty resource, or any exception, including one raised inside an awaited
        /// continuation, yields an empty TrackListModel instead of a fault.
        /// </summary>
        public async Task<TrackListModel> GetOfflinePlaylist(string offlineresource)
        {
            // Completed from the end of the track continuation, from the empty-resource branch, or
            // from the catch block.
            TaskCompletionSource<TrackListModel> tcs = new TaskCompletionSource<TrackListModel>();
            var currentUserName = AndroidUserDefaultSetting.GetUserName();

            String LibraryPath = OfflineHelper.GetLibraryPath();
            // The local image and audio folders come from the current user and the "Playlist"
            // category, and each stored file name is later joined onto them.
            string imagePath = OfflineHelper.GetImagePath(currentUserName, LibraryPath, "Playlist");
            string audioPath = OfflineHelper.GetAudioPath(currentUserName, LibraryPath, "Playlist");
            try
            {
                if (!String.IsNullOrEmpty(offlineresource))
                {
                    // The async connection runs the queries, and the sync connection reads
                    // contributors from inside the track continuation without another await.
                    var db = OfflineHelper.OpenDbAsync();
                    var dbo = OfflineHelper.OpenDb();
                    // These calls create any missing table, so the queries below also run on a
                    // fresh database.
                    await db.CreateTableAsync<tblPlaylist>();
                    await db.CreateTableAsync<tblPlaylistTrack>();
                    await db.CreateTableAsync<tblPlaylistTrackContributor>();


                    var tmpPlaylist = new TrackListModel();
                    var tmpPlaylistTracks = new List<Tracks>();
                    var playlistRow = new tblPlaylist();
                    // Sorting by UpdatedDate descending and taking the first match picks the most
                    // recently updated unexpired row. Awaiting the continuation guarantees that
                    // playlistRow is assigned before the track query reads its Id.
                    await db.Table<tblPlaylist>()
                                    .OrderByDescending(p => p.UpdatedDate)
                                    .Where(p => p.Resource == offlineresource && p.UserName == currentUserName && p.ExpirationDate > DateTime.UtcNow)
                                    .FirstOrDefaultAsync().ContinueWith(t =>
                                    {
                                        // With no match, playlistRow stays the empty object
                                        // created above and tmpPlaylist.Playlist stays null.
                                        if (t.Result != null)
                                        {
                                            playlistRow = t.Result;
                                            //GetPlaylistRequest returns CatalogueHeaderModel while query return tblPlaylist from sqlite
                                            //need to be convert to GetPlaylistRequest
                                            tmpPlaylist.Playlist = new PlaylistHeader
                                            {
                                                Resource = t.Result.Resource,
                                                ArtworkHighResResource = t.Result.ArtworkHighResResource,
                                                ArtworkLowResResource = t.Result.ArtworkLowResResource,
                                                DateCreated = t.Result.CreateDate,
                                                Description = t.Result.Description,
                                                NumberOfTracks = t.Result.NoOfTrack,
                                                Title = t.Result.Title
                                            };
                                        }
                                    });

                    //convert to PlaylistTrackModel
                    await db.Table<tblPlaylistTrack>()
                                .OrderBy(t => t.Disc)
                                .ThenBy(t => t.Track)
                                .Where(t => t.PlaylistID == playlistRow.Id
                                && t.UserName == currentUserName && t.ExpirationDate > DateTime.UtcNow)
                                .ToListAsync().ContinueWith(t =>
                                {
                                    // Tracks are read by playlist id in disc and then track
                                    // order, and that order is kept in the returned list.
                                    List<tblPlaylistTrack> PLTData = t.Result;

                                    // An empty or null track list leaves tmpPlaylistTracks empty,
                                    // and the result is still set below.
                                    if (PLTData != null && PLTData.Count > 0)
                                    {
                                        foreach (tblPlaylistTrack trackData in PLTData)
                                        {
                                            var newtrack = new Tracks();
                                            newtrack.Album = new CatalogueHeaderModel()
                                            {
                                                ArtworkHighResResource = String.Format("{0}/{1}", imagePath, trackData.AlbumCoverHighRes),
                                                ArtworkLowResResource = String.Format("{0}/{1}", imagePath, trackData.AlbumCoverLowRes),
                                                Copyright = trackData.Copyright,
                                                CopyrightYear = int.Parse(!string.IsNullOrEmpty(trackData.CopyrightYear) ? trackData.CopyrightYear : "0"),
                                                Title = trackData.AlbumTitle
                                            };
                                            // Each track gets exactly one artist, built from its
                                            // own display text and artist code.
                                            newtrack.Artists = new List<People>() {
                                                new People()
                                                {
                                                    Name = trackData.ArtistTextDisplay,
                                                    Resource = trackData.Artist
                                                }
                                            };

                                            newtrack.AvailableLicense = trackData.AvailableLicense;
                                            newtrack.ContextID = trackData.ContextID;
                                            newtrack.Disc = trackData.Disc;
                                            // An empty Duration leaves the property at its
                                            // default. Otherwise the text must be an integer, or
                                            // the parse throws.
                                            if (!String.IsNullOrEmpty(trackData.Duration))
                                                newtrack.Duration = int.Parse(trackData.Duration);
                                            newtrack.LyricsResource = trackData.LyricsResource;
                                            newtrack.PlaylistTrackID = trackData.PlaylistTrackID;
                                            newtrack.Resource = trackData.Resource;
                                            newtrack.TrackNumber = trackData.Track;
                                            newtrack.Title = trackData.TrackTitle;
                                            newtrack.StreamAudioResource = trackData.AudioResource;
                                            newtrack.ArtworkHighResResource = String.Format("{0}/{1}", imagePath, trackData.TrackCoverHighRes);
                                            newtrack.ArtworkLowResResource = String.Format("{0}/{1}", imagePath, trackData.TrackCoverLowRes);

                                            // IsExplicit is only set when text is stored, and that
                                            // text must parse as a Boolean.
                                            if (!String.IsNullOrEmpty(trackData.IsExplicit))
                                                newtrack.IsExplicit = bool.Parse(trackData.IsExplicit);

                                            // Both preview properties point at the same downloaded
                                            // audio file in the local audio folder.
                                            newtrack.AudioPreviewResource = String.Format(@"{0}/{1}", audioPath, trackData.AudioResource);
                                            newtrack.AudioPreviewHighQualityResource = newtrack.AudioPreviewResource;

                                            // Contributors are matched by playlist and album code,
                                            // not by track, so tracks from the same album in this
                                            // playlist receive the same contributor entries.
                                            var contributors = dbo.Table<tblPlaylistTrackContributor>()
                                                             .Where(tc => tc.UserName == currentUserName && tc.PlaylistID == trackData.PlaylistID && tc.CatalogueID == trackData.AlbumCode)
                                                             .ToList();
                                            if (contributors != null)
                                            {
                                                foreach (tblPlaylistTrackContributor x in contributors)
                                                {
                                                    var newContrib = new Contributor();
                                                    newContrib.DisplayText = x.ArtistTextDisplay;
                                                    newContrib.Contributors = new List<People>();
                                                    newContrib.Contributors.Add(new People()
                                                    {
                                                        Name = x.ArtistName,
                                                        Resource = x.ArtistCode
                                                    });

                                                    // The role is stored as a pair of role code and role
                                                    // name.
                                                    newContrib.Role = new KeyValuePair<string, string>(x.RoleCode, x.RoleName);

                                                    newtrack.Contributors.Add(newContrib);
                                                }
                                            }
                                            tmpPlaylistTracks.Add(newtrack);
                                        }
                                    }

                                    // Tracks are attached only when a playlist header was found.
                                    // Otherwise the returned model has a null Playlist and the
                                    // tracks are dropped.
                                    if (tmpPlaylist.Playlist != null)
                                        tmpPlaylist.Playlist.Tracks = tmpPlaylistTracks;
                                    tcs.TrySetResult(tmpPlaylist);
                                });
                }
                else
                {
                    Console.WriteLine("Offline Resource is empty.");
                    // A missing resource is reported as an empty model, not as an error.
                    tcs.TrySetResult(new TrackListModel());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                tcs.TrySetResult(new TrackListModel());
            }
            return await tcs.Task;
        }

        //All offline catalogue playlist operation perform here
        public async Task<HttpStatusCode> RenameTblPlaylist(string username, string playlistResource, string newPlaylistName)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();
            try
            {
                // An empty user name is reported as Unauthorized without touching the database.
                if (!String.IsNullOrEmpty(username))
                {
                    //Perform local tables update for renaming playlist
                    var db = OfflineHelper.OpenDbAsync();
                    await db.CreateTableAsync<tblPlaylist>();
                    await db.Table<tblPlaylist>().Where(r => r.UserName == username && r.Resource == playlistResource)
                        .ToListAsync().ContinueWith(t =>
                        {
                            // Finding no matching rows also yields Unauthorized, so callers cannot
                            // tell this case apart from a failed update.
                            if (t.Result != null && t.Result.Count > 0)
                            {
                                foreach (tblPlaylist data in t.Result)
                                {
                                    data.Title = newPlaylistName;
                                }
                                // The result is set from the update continuation, so the
                                // caller waits for the database writes rather than just the
                                // query.
                                Task.WhenAll(t.Result.Select(data => db.UpdateAsync(data))).ContinueWith(d =>
                                {
                                    // A faulted or canceled update among the batch turns the whole
                                    // result into Unauthorized.
                                    tcs.TrySetResult(d.Status == TaskStatus.RanToCompletion ? HttpStatusCode.OK : HttpStatusCode.Unauthorized);
                                });
                            }
                            else
                                tcs.SetResult(HttpStatusCode.Unauthorized);
                        });
                }
                else
                    tcs.SetResult(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                // Only failures before the query continuation is scheduled, or failures rethrown
                // by the awaited continuation, reach this branch.
                tcs.SetResult(HttpStatusCode.Unauthorized);
                Console.WriteLine(ex.Message);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Removes a user's stored playlist rows, their track rows and the local files those rows
        /// name, and may remove the playlist's image and audio folders. It returns OK once the
        /// playlist row deletions finish, and Unauthorized for an empty user, for no matching rows,
        /// or on failure.
        /// </summary>
        public async Task<HttpStatusCode> DeletePlaylist(string currentUserName, String libraryPath, string playlistResource)
        {
            TaskCompletionSource<HttpStatusCode> tcs = new TaskCompletionSource<HttpStatusCode>();
            try
            {
                if (!String.IsNullOrEmpty(currentUserName))
                {
                    //Get Playlist Type and switch appropriately
                    Helper helper = new Helper();
                    // The playlist type, derived from the resource, selects which category folders
                    // are cleaned.
                    var playlistType = helper.GetPlaylistType(playlistResource);
                    // Only a default case exists, so every playlist type takes the same path.
                    switch (playlistType)
                    {

                        //Delete only the data created
                        default:
                            String imagePath = OfflineHelper.GetImagePath(currentUserName, libraryPath,
                                helper.GetPlaylistType(playlistType));
                            String audioPath = OfflineHelper.GetAudioPath(currentUserName, libraryPath,
                                helper.GetPlaylistType(playlistType));

                            //Delete the playlist image
                            var db = OfflineHelper.OpenDbAsync();
                            // Each folder is removed only when it holds no subfolders and no
                            // files. A folder holding anything is left in place.
                            string[] deleteFolder = new[] { imagePath, audioPath };
                            // This check runs before any file below is removed, so a folder that
                            // still holds this playlist's files when the call starts is kept.
                            foreach (var folder in deleteFolder)
                            {
                                if (Directory.Exists(folder))
                                {
                                    var subDirs = Directory.GetDirectories(folder);
                                    // A folder that has any subfolder or file is skipped, which
                                    // means the recursive delete is only ever applied to an empty
                                    // folder.
                                    if (subDirs.Any() || Directory.EnumerateFiles(folder).Any()) continue;
                                    Directory.Delete(folder, true);
                                }
                            }

                            //Delete tables for the deleted playlist
                            await db.CreateTableAsync<tblPlaylist>();
                            // Every row for this user and resource is deleted, including expired
                            // ones.
                            await db.Table<tblPlaylist>().Where(r => r.UserName == currentUserName && r.Resource == playlistResource)
                                .ToListAsync().ContinueWith(t =>
                                {
                                    // Each matched playlist row has its track rows, track files,
                                    // artwork files and the row itself removed.
                                    if (t.Result != null && t.Result.Count > 0)
                                    {
                                        var deletes = new List<Task>();
                                        foreach (tblPlaylist delData in t.Result)
                                        {
                                            db.Table<tblPlaylistTrack>().Where(pt => pt.UserName == currentUserName && pt.PlaylistID == delData.Id)
                                                .ToListAsync().ContinueWith(tblPT =>
                                                {
                                                    // The null checks on the task and on its result let
                                                    // a playlist with no tracks fall through without
                                                    // work.
                                                    if (tblPT != null && tblPT.Result != null && tblPT.Result.Count > 0)
                                                    {
                                                        foreach (tblPlaylistTrack delTrack in tblPT.Result)
                                                        {
                                                            // Cover images and audio are located by joining each
                                                            // stored file name onto the folder paths computed
                                                            // above.
                                                            DeleteOfflinePhysicalData(Path.Combine(imagePath, delTrack.TrackCoverHighRes));
                                                            DeleteOfflinePhysicalData(Path.Combine(imagePath, delTrack.TrackCoverLowRes));
                                                            DeleteOfflinePhysicalData(Path.Combine(audioPath, delTrack.AudioResource));

                                                            db.Table<tblPlaylistTrackContributor>()
                                                                .Where(tc => tc.UserName == currentUserName && tc.PlaylistID == delTrack.PlaylistID && tc.CatalogueID == delTrack.AlbumCode)
                                                                .ToListAsync().ContinueWith(tc =>
                                                                {
                                                                    if (tc.Result != null && tc.Result.Count > 0)
                                                                    {
                                                                    }
                                                                });

                                                            // Each track row deletion is started without being
                                                            // awaited or collected, so it is not part of the OK
                                                            // result.
                                                            db.DeleteAsync(delTrack);
                                                        }
                                                    }
                                                });

                                            // The playlist's own high- and low-resolution artwork
                                            // files are removed from the image folder.
                                            DeleteOfflinePhysicalData(Path.Combine(imagePath, delData.ArtworkHighResResource));
                                            DeleteOfflinePhysicalData(Path.Combine(imagePath, delData.ArtworkLowResResource));

                                            // OK is set when every playlist row deletion finishes.
                                            // Track deletions started above are not awaited before
                                            // this.
                                            deletes.Add(db.DeleteAsync(delData));
                                        }
                                        // The status comes only from the collected playlist row
                                        // deletions: OK if all of them ran to completion,
                                        // otherwise Unauthorized.
                                        Task.WhenAll(deletes).ContinueWith(d =>
                                        {
                                            tcs.TrySetResult(d.Status == TaskStatus.RanToCompletion ? HttpStatusCode.OK : HttpStatusCode.Unauthorized);
                                        });
                                    }
                                    else
                                        tcs.SetResult(HttpStatusCode.Unauthorized);
                                });
                            break;
                    }
                }
                else
                    tcs.SetResult(HttpStatusCode.Unauthorized);
            }
            catch (Exception ex)
            {
                // Exceptions thrown before the continuation completes, or rethrown by awaiting it,
                // are reported as Unauthorized.
                tcs.SetResult(HttpStatusCode.Unauthorized);
                Console.WriteLine(ex.Message);
            }
            return await tcs.Task;
        }
    }
}
