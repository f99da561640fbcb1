/*
 * Runs downloads and offline use through the host program, then checks the outcome on disk and in
 * the app's SQLite database. DownloadAlbum and DownloadPlaylist walk fixed menu paths to a
 * download, OpenOffline reaches the offline lists, Files lists downloaded file names, and Db opens
 * the database. Several tests download, stop, restart with --offline and play, to check that
 * nothing is streamed. Others change expiry dates in the database between Stop and Start to drive
 * the start-up clean-up and the upload of plays logged offline.
 */
using System;
using System.IO;
using System.Linq;
using RalreLor.Droid;
using SQLite;
using Xunit;

namespace RalreLor.Tests
{
    /// <summary>Downloads, the offline pages and the start-up clean-up, run through the host program.</summary>
    public class OfflineJobsTests
    {
        // Beethoven (FNV1001, six tracks) from Home, downloaded whole through the album page's menu.
        static string DownloadAlbum(AppSession app)
        {
            // Tapping Home first lets the helper start from any page. It returns the screen after
            // Continue, which holds the result dialog; callers tap OK before the next step.
            app.Do("tap llHomeMenu");
            app.Do("item recyclerFeaturedAdditions 0");
            app.Do("menu 1");
            app.Do("item TrackMenuDialogView 0");
            return app.Do("tap Continue");
        }

        // "Road Trip" (FNV1001/1/1, FNV1001/1/3, FNV1023/1/3) from My Playlists > Favourites.
        static string DownloadPlaylist(AppSession app)
        {
            app.Do("tap llPlayListMenu");
            // Returns the result screen after Continue; callers dismiss it with OK before further
            // navigation.
            app.Do("item list_view 0");
            app.Do("item recyclerPlaylistList 0");
            app.Do("tap playlist_folder_menu 0");
            app.Do("item PlaylistAddToListView 0");
            return app.Do("tap Continue");
        }

        // Playlists > Offline Content (tab 1 without network, 3 with) > item n (0 albums, 1 playlists).
        static string OpenOffline(AppSession app, int n, int tab = 1)
        {
            app.Do("tap llPlayListMenu");
            app.Do("item list_view " + tab);
            // n selects the albums list (0) or the playlists list (1) on the offline content page.
            return app.Do("item menuListView " + n);
        }

        static string[] Files(AppSession app, string kind)
        {
            var d = Path.Combine(app.DataDir, "Documents", "anna", kind);
            // Searches the folder for the fixed user and kind below DataDir, including subfolders,
            // and returns bare file names sorted. It gives an empty array when the folder does not
            // exist, so Assert.Empty also holds before any download.
            return Directory.Exists(d) ? Directory.GetFiles(d, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(f => f).ToArray() : new string[0];
        }

        /// <summary>
        /// Opens the app's database file directly; callers wrap it in using so each connection is
        /// closed before the session runs on.
        /// </summary>
        static SQLiteConnection Db(AppSession app) => new SQLiteConnection(Path.Combine(app.DataDir, "Documents", "Data", "quatelor.db3"));

        [Fact]
        public void DownloadsAnAlbumAndATrack_AndTellsWhatIsAlreadyThere()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            Assert.Contains("\"Download Successful\"", DownloadAlbum(app));
            // An album download stores six numbered track files plus both cover sizes, and writes
            // six track rows for this user and catalogue.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "FNV1001.gif", "FNV1001.jpg" }, Files(app, "Album"));
            using (var db = Db(app)) Assert.Equal(6, db.Table<tblTrack>().Count(t => t.UserName == "anna" && t.CatalogueID == "FNV1001"));
            app.Do("tap OK");
            // Track 1's menu on the same album offers a download again, which reports that the
            // track already exists; No declines it.
            app.Do("tap textMenu 1");
            app.Do("item TrackMenuDialogView 0");
            Assert.Contains("The track selected already exists in your Offline Content.", app.Do("tap Continue"));
            app.Do("tap No");
            app.Do("back");
            // A track from another album downloads as well and adds that album's cover image.
            app.Do("item recyclerFeaturedAdditions 1");
            app.Do("tap textMenu 1");
            app.Do("item TrackMenuDialogView 0");
            Assert.Contains("\"Download Successful\"", app.Do("tap Continue"));
            Assert.Contains("FNV1002.jpg", Files(app, "Album"));
        }

        [Fact]
        public void DownloadsAPlaylist()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            Assert.Contains("\"Download Successful\"", DownloadPlaylist(app));
            // Only files starting with "Stream" are compared, named by bit rate 320, album, disc
            // and track; cover images in the same folder are left out.
            Assert.Equal(new[] { "Stream_320_FNV1001_1_1", "Stream_320_FNV1001_1_3", "Stream_320_FNV1023_1_3" }, Files(app, "Playlist").Where(f => f.StartsWith("Stream")));
            app.Do("tap OK");
            app.Do("tap playlist_folder_menu 0");
            app.Do("item PlaylistAddToListView 0");
            // Downloading the same playlist again reports all three tracks as already there.
            Assert.Contains("3 out of 3 tracks selected already exists", app.Do("tap Continue"));
        }

        [Fact]
        public void OfflineAlbumIsListedOpenedPlayedAndDeleted()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            DownloadAlbum(app);
            app.Stop();
            app.Start("--offline");
            // The number of pieces after splitting the log on "GET /Stream" records the stream
            // requests so far. The same count after playing shows the offline track played from
            // its local file.
            int streams = app.ServerLog.ToString().Split("GET /Stream").Length;
            Assert.Contains("track_cell_album_title TextView \"Beethoven: Symphonies Nos. 5 and 7\"", OpenOffline(app, 0));
            Assert.Contains("textTitle TextView \"6. II. Allegretto\"", app.Do("item ListViewContainer 0"));
            var playing = app.Do("item LoadAlbumTracks 1");
            Assert.Contains("lblTitle TextView \"I. Allegro con brio\"", playing);
            Assert.Equal(streams, app.ServerLog.ToString().Split("GET /Stream").Length);
            app.Do("menu 1");
            app.Do("item recyclerView 0");
            // Deleting through menu 1 shows delete message 2 and removes every album file and all
            // album and track rows; OK then shows the empty list.
            Assert.Contains(Messages.OfflineMode_DeleteMessages[2], app.Do("tap Continue"));
            Assert.Empty(Files(app, "Album"));
            using (var db = Db(app)) Assert.Equal(0, db.Table<tblTrack>().Count() + db.Table<tblAlbum>().Count());
            Assert.Contains("\"No Offline Albums\"", app.Do("tap OK"));
        }

        [Fact]
        public void OfflinePlaylistIsListedOpenedPlayedAndDeleted()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            DownloadPlaylist(app);
            app.Stop();
            app.Start("--offline");
            Assert.Contains("playlist_folder_title TextView \"Road Trip\"", OpenOffline(app, 1));
            Assert.Contains("\"The Planets, Op. 32 : Jupiter, the Bringer of Jollity\"", app.Do("item listView 0"));
            Assert.Contains("lblTitle TextView \"Jupiter, the Bringer of Jollity\"", app.Do("item lstLoadedPlaylistTrackData 2"));
            // Its own file: Jupiter (7:50) lasts 7 s in the server's audio, FNV1001's track 3 (5:12) 5 s.
            Assert.Contains("LabelDuration TextView \"00:00:07\"", app.Do("tap rlQueue"));
            app.Do("back");
            app.Do("back");
            app.Do("tap playlist_folder_menu 0");
            app.Do("item listMenuView 0");
            Assert.Contains(Messages.OfflineMode_DeleteMessages[2], app.Do("tap Continue"));
            Assert.Empty(Files(app, "Playlist"));
            // Deleting the playlist empties all three playlist tables, not only the playlist row.
            using (var db = Db(app)) Assert.Equal(0, db.Table<tblPlaylist>().Count() + db.Table<tblPlaylistTrack>().Count() + db.Table<tblPlaylistTrackContributor>().Count());
            Assert.Contains("\"No Offline Playlists\"", app.Do("tap OK"));
        }

        [Fact]
        public void NextStartUploadsOfflinePlaysAndRemovesExpiredContent()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            DownloadAlbum(app);
            app.Do("tap OK");
            DownloadPlaylist(app);
            app.Stop();
            app.Start("--offline");
            OpenOffline(app, 0);
            app.Do("item ListViewContainer 0");
            app.Do("item LoadAlbumTracks 1");
            app.Stop();
            using (var db = Db(app))
            {
                // The offline start left one play waiting to upload. Album and track expiry are
                // then set one minute in the past, so the next online start uploads the play,
                // marked offline, and removes the expired album and its files.
                Assert.Equal(1, db.Table<OfflineLogs>().Count(l => !l.Uploaded));
                db.Execute("UPDATE tblAlbum SET ExpirationDate = ?", DateTime.UtcNow.AddMinutes(-1));
                db.Execute("UPDATE tblTrack SET ExpirationDate = ?", DateTime.UtcNow.AddMinutes(-1));
            }
            app.Start();
            Assert.Contains("\"I. Allegro con brio\" played=", app.ServerLog.ToString());
            Assert.Contains(" (offline)", app.ServerLog.ToString());
            Assert.Contains("\"No Offline Albums\"", OpenOffline(app, 0, 3));
            Assert.Empty(Files(app, "Album"));
            using (var db = Db(app)) Assert.Equal(0, db.Table<OfflineLogs>().Count(l => !l.Uploaded));
            // expired playlists go at a login with the form too
            app.Do("tap llOthersMenu");
            app.Do("tap btnLogout");
            using (var db = Db(app))
            {
                // Playlist expiry is changed while logged out, so the clean-up checked below runs
                // at the login with the form rather than at a start.
                db.Execute("UPDATE tblPlaylist SET ExpirationDate = ?", DateTime.UtcNow.AddMinutes(-1));
                db.Execute("UPDATE tblPlaylistTrack SET ExpirationDate = ?", DateTime.UtcNow.AddMinutes(-1));
            }
            app.LogIn("anna");
            Assert.Contains("\"No Offline Playlists\"", OpenOffline(app, 1, 3));
            Assert.Empty(Files(app, "Playlist"));
        }

        [Fact]
        public void ExpiredPlaylistTracksGoButThePlaylistStaysUntilItExpires()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            DownloadPlaylist(app);
            app.Stop();
            // Only track 1 of FNV1001 expires. After the start the playlist still opens with its
            // other tracks, that track's stream file is gone, and the album's cover image stays.
            using (var db = Db(app)) db.Execute("UPDATE tblPlaylistTrack SET ExpirationDate = ? WHERE AlbumCode = ? AND Track = ?", DateTime.UtcNow.AddMinutes(-1), "FNV1001", 1);
            app.Start();
            OpenOffline(app, 1, 3);
            var page = app.Do("item listView 0");
            Assert.Contains(": III. Allegro\"", page);
            Assert.DoesNotContain("I. Allegro con brio", page);
            Assert.DoesNotContain("Stream_320_FNV1001_1_1", Files(app, "Playlist"));
            Assert.Contains("images_hi_FNV1001.jpg", Files(app, "Playlist"));
        }

        [Fact]
        public void OfflinePlaysWaitThroughAnOfflineStartAndAreSentOnce()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            DownloadAlbum(app);
            app.Stop();
            app.Start("--offline");
            OpenOffline(app, 0);
            app.Do("item ListViewContainer 0");
            app.Do("item LoadAlbumTracks 2");
            app.Stop();
            // A second offline start must not send the waiting play. Of the two online starts,
            // only one sends it, so the log holds exactly one offline line for that track.
            app.Start("--offline");
            app.Stop();
            Assert.DoesNotContain("(offline)", app.ServerLog.ToString());
            app.Start();
            app.Stop();
            app.Start();
            Assert.Single(app.ServerLog.ToString().Split('\n'), l => l.Contains("(offline)") && l.Contains("\"II. Andante con moto\""));
        }

        [Fact]
        public void DownloadWithoutNetworkIsRefusedAndStoresNothing()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            app.Do("item recyclerFeaturedAdditions 2");
            // The album page loads online and offline mode is then switched on, so the download is
            // refused with download message 3 and no files are written.
            app.Do("offline");
            app.Do("menu 1");
            app.Do("item TrackMenuDialogView 0");
            Assert.Contains(Messages.OfflineMode_DownloadMessages[3], app.Do("tap Continue"));
            Assert.Empty(Files(app, "Album"));
        }
    }
}
