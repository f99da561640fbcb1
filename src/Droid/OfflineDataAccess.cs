using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace RalreLor.Droid
{
    /// <summary>
    /// Offline playlists over src's store: the playlist, track and contributor rows, and the files
    /// in the user's Playlist Cover and Audio folders, which AndroidDownloadHelper reads and deletes.
    /// </summary>
    public static class OfflineDataAccess
    {
        /// <summary>
        /// Saves the rows of the playlist and its tracks and downloads their audio into folder and
        /// their covers. InsufficientStorage when downloading is not allowed (no free space); OK
        /// once every file is stored; otherwise the failing status.
        /// </summary>
        public static HttpStatusCode FillInDowloadQueue(bool allowDownload, string folder, TrackListModel playlist, List<TrackViewModel> tracks)
        {
            if (!allowDownload)
                return HttpStatusCode.InsufficientStorage;

            string user = AndroidUserDefaultSetting.GetUserName();
            string images = OfflineHelper.GetImagePath(user, OfflineHelper.GetLibraryPath(), "Playlist");
            Directory.CreateDirectory(images);
            Directory.CreateDirectory(folder);

            var now = DateTime.UtcNow;
            var expiry = now.AddDays(Globals.OfflineContentExpirationDays);
            var queue = new List<DownloadQueue>();

            // Queues url to dir/name, where name is resource's path with "_" for "/", so files of
            // different albums and playlists sharing dir stay apart; the name is returned.
            string Add(string dir, string resource, string url)
            {
                if (string.IsNullOrEmpty(resource) || string.IsNullOrEmpty(url))
                    return null;
                string name = new Uri(new Uri("http://localhost"), resource).AbsolutePath.Trim('/').Replace('/', '_');
                string path = Path.Combine(dir, name);
                if (!queue.Any(q => q.LocalPath == path))
                    queue.Add(new DownloadQueue { DownloadURL = url, LocalPath = path, QueueTitle = name });
                return name;
            }

            using (var db = OfflineHelper.OpenDb())
            {
                db.CreateTable<tblPlaylist>();
                db.CreateTable<tblPlaylistTrack>();
                db.CreateTable<tblPlaylistTrackContributor>();

                var p = db.Table<tblPlaylist>().Where(r => r.UserName == user && r.Id == playlist.Id).FirstOrDefault() ?? new tblPlaylist { UserName = user, Id = playlist.Id };
                p.Title = playlist.Title;
                p.Resource = playlist.Resource;
                // As with an album, an existing playlist row keeps its first save, so its expiry counts from it; its
                // track rows below are refreshed.
                if (p.tblPlaylistID == 0) p.UpdatedDate = now;
                p.ExpirationDate = p.UpdatedDate.AddDays(Globals.OfflineContentExpirationDays);
                p.ArtworkHighResResource = Add(images, playlist.Artwork?.Resource, playlist.Artwork == null ? null : AndroidAPI.GetSignedStreamingUrl(playlist.Artwork.Resource));
                p.ArtworkLowResResource = Add(images, playlist.ArtworkLowRes?.Resource, playlist.ArtworkLowRes == null ? null : AndroidAPI.GetSignedStreamingUrl(playlist.ArtworkLowRes.Resource));
                if (p.tblPlaylistID > 0) db.Update(p); else db.Insert(p);

                foreach (var track in tracks.OrderBy(t => t.Seq))
                {
                    var t = db.Table<tblPlaylistTrack>().Where(r => r.UserName == user && r.PlaylistID == playlist.Id && r.AlbumCode == track.AlbumCode && r.Disc == track.Disc && r.Track == track.Track).FirstOrDefault()
                            ?? new tblPlaylistTrack { UserName = user, PlaylistID = playlist.Id, AlbumCode = track.AlbumCode, Disc = track.Disc, Track = track.Track };
                    t.UpdatedDate = now;
                    t.ExpirationDate = expiry;
                    t.Title = track.Title;
                    t.AlbumTitle = track.AlbumTitle;
                    t.Timing = track.Timing;
                    t.Duration = track.Duration;
                    t.Group = track.Group;
                    t.Category = track.Category;
                    t.Seq = track.Seq;
                    t.TrackGroupID = track.TrackGroupID;
                    t.StreamingLogResource = track.Audio?.Resource;
                    // The playlist's resource, which PlaylistExists and DeletePlaylistAsync match.
                    t.AlbumResource = playlist.Resource;
                    t.AudioResource = Add(folder, track.Audio?.Resource, track.UrlStream);
                    t.TrackCoverHighRes = Add(images, track.TrackCoverHighRes, track.TrackCoverHighRes);
                    t.TrackCoverLowRes = Add(images, track.TrackCoverLowRes, track.TrackCoverLowRes);
                    if (t.tblPlaylistTrackID > 0) db.Update(t); else db.Insert(t);

                    db.Table<tblPlaylistTrackContributor>().Delete(c => c.UserName == user && c.PlaylistID == playlist.Id && c.CatalogueID == track.AlbumCode && c.DiscNo == track.Disc && c.TrackNo == track.Track);
                    foreach (var c in track.contributors ?? new List<Contributor>())
                        db.Insert(new tblPlaylistTrackContributor { UserName = user, UpdatedDate = now, PlaylistID = playlist.Id, CatalogueID = track.AlbumCode, DiscNo = track.Disc, TrackNo = track.Track, type = c.type, name = c.name, resource = c.resource });
                }
            }

            try
            {
                return AndroidDownloadHelper.DownloadTheQueue(queue).Result.DLStatus;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return HttpStatusCode.ServiceUnavailable;
            }
        }
    }
}
