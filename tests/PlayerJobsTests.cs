/*
 * Tests the album page, full player, streaming logs and audio settings through the host program,
 * then checks shuffling, grouping by work and time formatting by calling the utilities directly.
 * Streams and log entries can reach the server after a command returns, so ServerLine polls the
 * log instead of reading it once. Pause, Play and Check are the exact texts the buttons show.
 * Seeks and waits are in milliseconds of the shortened audio the class summary describes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RalreLor.Droid;
using Xunit;

namespace RalreLor.Tests
{
    /// <summary>Album page, full player, streaming logs and audio settings, through the host program against the
    /// server replacement (its audio lasts 1 s per minute of a track), then the rules they rest on.</summary>
    public class PlayerJobsTests
    {
        const string Pause = "\uf04c", Play = "\uf04b", Check = "\uf00c";

        /// <summary>
        /// Unlike the other classes, this does not assert on the landing page, because one user
        /// gets a prompt after login that its test answers.
        /// </summary>
        static AppSession LoggedIn(string user)
        {
            var app = new AppSession();
            app.LogIn(user);
            return app;
        }

        /// <summary>Elgar (FNV1005): one work of three tracks, 1.75 s, 4.17 s and 5.5 s long.</summary>
        static string Elgar(AppSession app) => app.Do("item recyclerFeaturedAdditions 4");

        /// <summary>Waits (up to 5 s) for the server replacement to print a line holding every part.</summary>
        static string ServerLine(AppSession app, params string[] parts)
        {
            // Fifty tries 100 ms apart give the 5 s limit. The lock is held only while reading the
            // log, and the first matching line is returned, or null after the last try.
            for (int i = 0; i < 50; i++)
            {
                string line;
                lock (app.ServerLog) line = app.ServerLog.ToString().Split('\n').FirstOrDefault(l => parts.All(l.Contains));
                if (line != null) return line;
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public void AlbumPageShowsWorksAndPlaysATrackInTheFooter()
        {
            using var app = LoggedIn("anna");
            var album = Elgar(app);
            Assert.Contains("AlbumCover ImageView \"" + app.Url + "/images/hi/FNV1005.jpg\"", album);
            Assert.Contains("Conductor James Arden", album);
            Assert.Contains("textTitle TextView \"Variations on an Original Theme, Op. 36\"", album);
            Assert.Contains("textTitle TextView \"2. Var. IX: Nimrod\"", album);

            // Playing row 2 puts its title and the pause icon in the footer and highlights only
            // row 2. The stream request carries the default bit rate 320, album, disc, track and
            // an access key.
            var s = app.Do("item LoadedAlbumTracksView 2");
            Assert.Contains("lblTitle TextView \"Var. IX: Nimrod\"", s);
            Assert.Contains("btnPlayPause Button \"" + Pause + "\"", s);
            Assert.Contains("[2] - LinearLayout bg #", s);
            Assert.DoesNotContain("[1] - LinearLayout bg #", s);
            Assert.NotNull(ServerLine(app, "GET /Stream/320/FNV1005/1/2?NXSAccessKeyID="));
        }

        [Fact]
        public void FullPlayerPausesSeeksSkipsAdvancesAndViewsTheAlbum()
        {
            using var app = LoggedIn("anna");
            Elgar(app);
            app.Do("item LoadedAlbumTracksView 2");
            var p = app.Do("tap rlQueue");
            Assert.Contains("LabelTrackTitle TextView \"Var. IX: Nimrod\"", p);
            // The 4.17 s track shows as 00:00:04, its whole seconds.
            Assert.Contains("LabelDuration TextView \"00:00:04\"", p);
            // btnPlay toggles: the first tap pauses and shows the play icon, the second resumes.
            Assert.Contains("btnPlay Button \"" + Play + "\"", app.Do("tap btnPlay"));
            Assert.Contains("btnPlay Button \"" + Pause + "\"", app.Do("tap btnPlay"));
            // Seeks to 3 s of the 4.17 s track. Waiting 1.5 s runs past its end, so the player
            // moves to the next track.
            Assert.Contains("LabelCurrentTime TextView \"00:00:03\"", app.Do("type PlayerProgressBar 3000"));
            Assert.Contains("LabelTrackTitle TextView \"Var. XIV: Finale\"", app.Do("wait 1500"));
            Assert.Contains("LabelTrackTitle TextView \"Var. IX: Nimrod\"", app.Do("tap btnPrevious"));
            Assert.Contains("LabelTrackTitle TextView \"Var. XIV: Finale\"", app.Do("tap btnNext"));
            // Menu 2 in the player opens the album with the playing track, row 3, highlighted.
            var album = app.Do("menu 2");
            Assert.Contains("== AlbumPage", album);
            Assert.Contains("CenteredTextOnlyActionBarText TextView \"Elgar: Enigma Variations\"", album);
            Assert.Contains("[3] - LinearLayout bg #", album);
            // the next start plays the kept track
            app.Stop();
            // Clearing the log before the restart lets ServerLine match only requests from the new
            // start, and the footer plays track 3, the one kept.
            lock (app.ServerLog) app.ServerLog.Clear();
            app.Start();
            app.Do("tap btnPlayPause");
            Assert.NotNull(ServerLine(app, "GET /Stream/320/FNV1005/1/3?"));
        }

        [Fact]
        public void PlaysAreLoggedOnlineAndOfflineOnesAreUploadedAtTheNextStart()
        {
            using var app = LoggedIn("anna");
            Elgar(app);
            app.Do("item LoadedAlbumTracksView 3");
            // An online play is logged live. The track is then downloaded and played offline,
            // which logs nothing until the restart uploads the play tagged offline.
            Assert.NotNull(ServerLine(app, "streaming log: user=anna track=FNV1005/1/3", "(live)"));
            app.Do("menu 1");
            app.Do("item TrackMenuDialogView 0");
            Assert.Contains("Download Successful", app.Do("tap Continue"));
            app.Do("tap OK");
            app.Do("offline");
            app.Do("tap llPlayListMenu");
            app.Do("item list_view 1");
            app.Do("item menuListView 0");
            app.Do("item ListViewContainer 0");
            Assert.Contains("lblTitle TextView \"Theme: Andante\"", app.Do("item LoadAlbumTracks 1"));
            lock (app.ServerLog) Assert.DoesNotContain("track=FNV1005/1/1", app.ServerLog.ToString());

            app.Stop();
            app.Start();
            Assert.NotNull(ServerLine(app, "streaming log: user=anna track=FNV1005/1/1 \"Theme: Andante\"", "(offline)"));
        }

        [Fact]
        public void ChosenBitRateIsKeptAndUsedInStreamUrls()
        {
            using var app = LoggedIn("anna");
            app.Do("tap llOthersMenu");
            // Premium is checked at first; choosing standard moves the check. It stays after a
            // restart, and both the album request and the stream then use bit rate 128.
            Assert.Contains("audioset_icon_premium TextView \"" + Check + "\"", app.Do("tap Audio Settings"));
            var s = app.Do("tap audioset_row_standard");
            Assert.Contains("audioset_icon_standard TextView \"" + Check + "\"", s);
            Assert.DoesNotContain("audioset_icon_premium TextView \"" + Check + "\"", s);

            app.Stop();
            app.Start();
            app.Do("tap llOthersMenu");
            Assert.Contains("audioset_icon_standard TextView \"" + Check + "\"", app.Do("tap Audio Settings"));
            app.Do("tap llHomeMenu");
            Elgar(app);
            app.Do("item LoadedAlbumTracksView 1");
            Assert.NotNull(ServerLine(app, "GET /NMLAlbum/FNV1005?bitrate=128"));
            Assert.NotNull(ServerLine(app, "GET /Stream/128/FNV1005/1/1?"));
        }

        [Fact]
        public void PreviewUserIsToldTracksCannotPlay()
        {
            using var app = new AppSession();
            app.Do("tap btnPreview");
            app.Do("tap btn_preview_yes");
            app.Do("tap llHomeMenu");
            Elgar(app);
            // In preview mode, tapping a track shows the preview message and starts no footer
            // player.
            var s = app.Do("item LoadedAlbumTracksView 1");
            Assert.Contains("not available in preview mode", s);
            Assert.DoesNotContain("lblTitle TextView", s);
        }

        [Fact]
        public void ShuffledAlbumPlaysTheTappedTrackAndUnshufflingResumesAlbumOrderAfterAFooterPause()
        {
            using var app = LoggedIn("anna");
            app.Do("item recyclerFeaturedAdditions 0");     // Beethoven: 6 tracks of 5 to 13 s, rows 1-4 and 6-7
            app.Do("item LoadedAlbumTracksView 1");
            app.Do("tap rlQueue");
            // Shuffle is switched on in the player, then back to the album, where each tapped row
            // still plays that exact track.
            app.Do("tap btnShuffle");
            app.Do("back");
            Assert.Contains("lblTitle TextView \"III. Allegro\"", app.Do("item LoadedAlbumTracksView 3"));
            Assert.Contains("lblTitle TextView \"II. Allegretto\"", app.Do("item LoadedAlbumTracksView 7"));
            Assert.Contains("lblTitle TextView \"II. Andante con moto\"", app.Do("item LoadedAlbumTracksView 2"));
            // After a pause and resume in the footer, shuffle is switched off. Next then follows
            // album order from the track playing, which gives III. Allegro.
            app.Do("tap btnPlayPause");
            app.Do("tap btnPlayPause");
            app.Do("tap rlQueue");
            app.Do("tap btnShuffle");
            Assert.Contains("LabelTrackTitle TextView \"III. Allegro\"", app.Do("tap btnNext"));
        }

        [Fact]
        public void LastTrackStopsWithoutRepeatAndWrapsToTheFirstWithRepeat()
        {
            using var app = LoggedIn("anna");
            Elgar(app);
            app.Do("item LoadedAlbumTracksView 3");
            app.Do("tap rlQueue");
            // Seeking to 5.3 s of the 5.5 s last track ends the album. Without repeat it stays on
            // that track and shows the play icon; with repeat the same seek wraps to the first
            // track.
            var s = app.Do("type PlayerProgressBar 5300");
            Assert.Contains("LabelTrackTitle TextView \"Var. XIV: Finale\"", s);
            Assert.Contains("btnPlay Button \"" + Play + "\"", s);
            app.Do("tap btnRepeat");
            Assert.Contains("btnPlay Button \"" + Pause + "\"", app.Do("tap btnPlay"));
            app.Do("type PlayerProgressBar 5300");
            Assert.Contains("LabelTrackTitle TextView \"Theme: Andante\"", app.Do("wait 300"));
        }

        [Fact]
        public void LockedTiersAskForAnUpgradeByMailOrNameTheInstitution()
        {
            using (var app = LoggedIn("ben"))
            {
                // This user is answered yes at a post-login prompt. Premium is locked for them, so
                // the mail offer carries the inquiry subject and standard stays selected; the
                // second user sees the institution message instead.
                app.Do("tap btn_yes");
                app.Do("tap llOthersMenu");
                app.Do("tap Audio Settings");
                var s = app.Do("tap audioset_row_premium");
                Assert.Contains("Premium Quality is not included in your subscription", s);
                s = app.Do("tap Contact Customer Service");
                Assert.Contains("mailto:", s);
                Assert.Contains("Premium Quality Subscription Inquiry", s);
                Assert.Contains("audioset_icon_standard TextView \"" + Check + "\"", s);
            }
            using (var app = LoggedIn("ida"))
            {
                app.Do("tap llOthersMenu");
                app.Do("tap Audio Settings");
                Assert.Contains("set by your institution's subscription", app.Do("tap audioset_row_premium"));
            }
        }

        /// <summary>
        /// Builds a track whose sequence number also serves as its track number, ID and title. The
        /// work number sets both TrackGroupID and the group name.
        /// </summary>
        static TrackViewModel T(int seq, int work = 1, string duration = "00:01:00") => new TrackViewModel
        {
            AlbumCode = "A", Disc = 1, Track = seq, Seq = seq, ID = seq, Title = "T" + seq, TrackGroupID = work, Group = "W" + work, Duration = duration
        };

        [Fact]
        public void ShuffleListStartsWithTheChosenTrackAndHoldsEveryTrackOnce()
        {
            var list = Enumerable.Range(1, 6).Select(i => T(i)).ToList();
            // Chosen index 3 comes first, and the shuffled list holds the same sequence numbers.
            // The list with a repeated track runs on a task with a 5 s limit, so the test fails
            // instead of hanging, and from its 7 entries 6 come back.
            var shuffled = PlayersUtility.GetShuffleList(3, list);
            Assert.Same(list[3], shuffled[0]);
            Assert.Equal(list.Select(t => t.Seq).OrderBy(x => x), shuffled.Select(t => t.Seq).OrderBy(x => x));
            var twice = System.Threading.Tasks.Task.Run(() => PlayersUtility.GetShuffleList(0, list.Append(T(2)).ToList()));
            Assert.True(twice.Wait(5000), "a list holding a track twice is never shuffled");
            Assert.Equal(6, twice.Result.Count);
        }

        [Fact]
        public void TracksAreGroupedByWorkWithCountAndTotalTime()
        {
            // Tracks arrive out of order. The rows are the W1 header, T1, T2 (sorted by Seq), the
            // W2 header and T3. The W1 header counts 2 tracks and sums 3:10 + 2:55 = 6:05.
            var album = new TrackListModel { Resource = "/NMLAlbum/A", Title = "A", Tracks = new List<Tracks> { T(2, 1, "00:03:10"), T(1, 1, "00:02:55"), T(3, 2, "01:00:00") } };
            var rows = AlbumUtility.GetTrackListWithGroups(album);
            Assert.Equal(new[] { true, false, false, true, false }, rows.Select(r => r.DisplayAsWork));
            Assert.Equal(new[] { "W1", "T1", "T2", "W2", "T3" }, rows.Select(r => r.DisplayAsWork ? r.TrackGroupTitle : r.Title));
            Assert.Equal(2, rows[0].NoOfTracks);
            Assert.Equal("00:06:05", rows[0].TrackGroupDuration);
            Assert.Equal(new[] { 1, 2 }, rows[0].TGTracks.Select(t => t.Seq));
            // Work 1's tracks sit on both sides of work 2's, yet the first header still counts
            // both, 2 tracks of 1:00 + 4:00 = 5:00.
            var split = AlbumUtility.GetTrackListWithGroups(new TrackListModel { Tracks = new List<Tracks> { T(1, 1, "00:01:00"), T(2, 2), T(3, 2), T(4, 1, "00:04:00") } });
            Assert.Equal(2, split[0].NoOfTracks);
            Assert.Equal("00:05:00", split[0].TrackGroupDuration);
        }

        [Fact]
        public void PlayerTimesShowHoursMinutesSeconds()
        {
            // 3723000 ms is 3723 s, that is 1 h, 2 min and 3 s, formatted as 01:02:03.
            Assert.Equal("01:02:03", AlbumUtility.GetFormattedTime(3723000));
        }
    }
}
