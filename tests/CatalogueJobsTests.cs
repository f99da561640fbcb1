/*
 * Drives a logged-in app session through the catalogue screens by sending text commands and
 * asserting on the screen dump each command returns. Some tests also assert on the server log.
 * Most tests begin with LoggedIn, then issue "tap", "item", "type", "enter", "scroll" and "menu"
 * commands. Rows counts list entries in a screen, which lets tests check page sizes, such as a
 * search page of 20 that grows to 24 after a scroll. Some tests call Stop and Start to check state
 * that survives a restart, and some switch "offline" and "online" mid-test to check the offline
 * notices.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace RalreLor.Tests
{
    /// <summary>Home, browse, recent additions, search and recently played, run through the host program against the server replacement.</summary>
    public class CatalogueJobsTests
    {
        /// <summary>
        /// Fails the test at once unless login lands on the home page, so later asserts never run
        /// against the login screen; the caller owns the returned session and disposes it with
        /// using.
        /// </summary>
        static AppSession LoggedIn(string user = "anna")
        {
            var app = new AppSession();
            Assert.Contains("== HomePage", app.LogIn(user));
            return app;
        }

        /// <summary>
        /// Counts lines that start with at least one whitespace character, then a bracketed number
        /// and a space, which is how list rows appear in the dump; Multiline lets ^ match at every
        /// line start, so two lines "  [0] ..." and "  [1] ..." give 2.
        /// </summary>
        static int Rows(string screen) => Regex.Matches(screen, @"^\s+\[\d+\] ", RegexOptions.Multiline).Count;

        [Fact]
        public void HomeShowsRecentAndFeaturedAdditions_TileOpensItsAlbum()
        {
            using var app = LoggedIn();
            // Home tiles load the low-resolution gif path and the featured cover the
            // high-resolution jpg path, both under the session's own server Url.
            Assert.Contains("imgRecentAdditions4 ImageView \"" + app.Url + "/images/low/FNV1005.gif\"", app.Screen);
            Assert.Contains("[2] - LinearLayout", app.Screen);
            Assert.Contains("imageAlbumCover ImageView \"" + app.Url + "/images/hi/FNV1003.jpg\"", app.Screen);
            Assert.Contains("textCaption TextView \"Grieg: Peer Gynt Suites\"", app.Screen);
            // Featured item 2 opens its album, and the following asserts tie the tile caption to
            // that album page's title and first track.
            var album = app.Do("item recyclerFeaturedAdditions 2");
            Assert.Contains("== AlbumPage", album);
            Assert.Contains("\"Grieg: Peer Gynt Suites\"", album);
            Assert.Contains("\"1. Morning Mood\"", album);
            // A tap on the album's scroll view must not put a null-reference message on the
            // screen.
            Assert.DoesNotContain("Object reference", app.Do("tap AlbumPageScrollView"));
            app.Stop();
            // The restart reopens the last page, the album, at a density below 1, and scrolling it
            // there must not raise a divide-by-zero.
            Assert.Contains("== AlbumPage", app.Start("--density 0.75"));
            Assert.DoesNotContain("DivideByZeroException", app.Do("scroll AlbumPageScrollView"));

            // This session's data keeps only the first three albums: the loop removes index 3
            // until Count is 3. The featured caption must still appear, so Home copes with fewer
            // albums than it has tiles.
            using var three = new AppSession("--data " + AccountJobsTests.DataFile(d => { var albums = d["Albums"].AsArray(); while (albums.Count > 3) albums.RemoveAt(3); }));
            Assert.Contains("textCaption TextView \"Grieg: Peer Gynt Suites\"", three.LogIn("anna"));
        }

        [Fact]
        public void BrowseContinentsRegionsCataloguesToAnAlbum()
        {
            using var app = LoggedIn();
            // Browse opens on the continent list, whose title and entries are checked before
            // drilling down.
            var browse = app.Do("tap llBrowseMenu");
            Assert.Contains("customToolBarTitle TextView \"Geographic Areas\"", browse);
            Assert.Contains("textView TextView \"Oceania\"", browse);
            // Continent item 3 is Europe; its regions must appear in the order matched, and
            // Central Europe shows its artwork drawable.
            var regions = app.Do("item lvwCategories 3");
            Assert.Contains("txtTitle TextView \"Europe\"", regions);
            Assert.Matches("(?s)British Isles.*Central Europe.*Nordic", regions);
            Assert.Contains("imageAlbumCover ImageView \"@drawable/centraleurope\"", regions);
            var region = app.Do("item lvwCategories 1");
            Assert.Contains("customToolBarTitle TextView \"Central Europe\"", region);
            Assert.Contains("imgCategoryArtwork ImageView \"@drawable/centraleurope\"", region);
            // Central Europe lists six albums, and item 2 of lvwNoCover is the Bach album whose
            // title then heads the album page.
            Assert.Equal(6, Rows(region));
            Assert.Contains("\"Bach: Goldberg Variations (selection)\"", region);
            var album = app.Do("item lvwNoCover 2");
            Assert.Contains("== AlbumPage", album);
            Assert.Contains("CenteredTextOnlyActionBarText TextView \"Bach: Goldberg Variations (selection)\"", album);
        }

        [Fact]
        public void RecentAdditionsListsEveryAdditionNewestFirst()
        {
            using var app = LoggedIn();
            // The recent additions row opens a page with all 24 additions at once, index 0 the
            // newest and 23 the oldest; a scroll loads nothing more, so the count stays 24.
            var recent = app.Do("tap vwRecentAdditionsRow");
            Assert.Contains("pageTitle TextView \"Recent Additions\"", recent);
            Assert.Equal(24, Rows(recent));
            Assert.Matches("(?s)\\[0\\] .*Beethoven: Symphonies.*\\[23\\] .*Handel: Messiah", recent);
            Assert.Equal(24, Rows(app.Do("scroll lvwRecentAdditions")));
            var album = app.Do("item lvwRecentAdditions 23");
            Assert.Contains("CenteredTextOnlyActionBarText TextView \"Handel: Messiah (choruses)\"", album);
        }

        [Fact]
        public void SearchAsksHintsWhileTypingShowsAPageOfResultsAndTheNextOnScroll()
        {
            using var app = LoggedIn();
            var intro = app.Do("tap llSearchMenu");
            Assert.Contains("txtSearchIntroTitle TextView \"Search the Library\"", intro);
            app.Do("type searchView a");
            // A single typed letter must already send a catalogue hint request. The log is read
            // under its own lock, as every read in these tests does.
            lock (app.ServerLog) Assert.Contains("/nml3search/hint?query=a&type=catalogue -> 200", app.ServerLog.ToString());
            // Entering the query shows a first page of 20 results. The first scroll brings the
            // total to 24 and the second adds none, so the results end at 24.
            Assert.Equal(20, Rows(app.Do("enter searchView")));
            Assert.DoesNotContain("vwSearchIntro", app.Screen);
            Assert.Equal(24, Rows(app.Do("scroll SearchResultsListView")));
            Assert.Equal(24, Rows(app.Do("scroll SearchResultsListView")));
            // Hints follow the current text. Choosing hint 1 puts its text in the box and runs
            // that search, which finds one row.
            Assert.Contains("[0] - TextView \"Chopin: Nocturnes\"", app.Do("type searchView chopin: noc"));
            Assert.Contains("[1] - TextView \"Frederic Chopin\"", app.Do("type searchView chop"));
            var hinted = app.Do("item searchView 1");
            Assert.Contains("searchView SearchView \"Frederic Chopin\"", hinted);
            Assert.Equal(1, Rows(hinted));
            app.Do("type searchView nocturnes");
            // A full-word query gives a single result, and opening row 0 shows that album's title
            // in the action bar.
            var one = app.Do("enter searchView");
            Assert.Equal(1, Rows(one));
            Assert.Contains("\"Chopin: Nocturnes\"", one);
            Assert.Contains("CenteredTextOnlyActionBarText TextView \"Chopin: Nocturnes\"", app.Do("item SearchResultsListView 0"));
        }

        [Fact]
        public void RecentlyPlayedNewestFirst_OpensAndPlays_ThenCleared()
        {
            using var app = LoggedIn();
            // Item 2 of the playlist menu is the recently played list, which is empty before
            // anything has played.
            app.Do("tap llPlayListMenu");
            Assert.Contains("\"Nothing Played Yet\"", app.Do("item list_view 2"));
            app.Do("tap llHomeMenu");
            // Plays tracks 1 and then 2 of featured album 1. Two backs leave the player and album
            // and reach the recently played list, newest first, so track 2 is at index 0.
            app.Do("item recyclerFeaturedAdditions 1");
            app.Do("item LoadedAlbumTracksView 1");
            app.Do("item LoadedAlbumTracksView 2");
            app.Do("back");
            var played = app.Do("back");
            Assert.DoesNotContain("Nothing Played Yet", played);
            Assert.Contains("NMLActionBar_Title TextView \"Recently Played\"", played);
            Assert.Matches("(?s)\\[0\\] .*\"No. 2 in E flat major\".*\\[1\\] .*\"No. 1 in B flat minor\"", played);
            // Opening the older entry plays it again, and after back it has moved to the top, so
            // the two rows swap.
            var album = app.Do("item RecentlyPlayedPage_lvwItem 1");
            Assert.Contains("== AlbumPage", album);
            Assert.Contains("lblTitle TextView \"No. 1 in B flat minor\"", album);
            Assert.Matches("(?s)\\[0\\] .*\"No. 1 in B flat minor\".*\\[1\\] .*\"No. 2 in E flat major\"", app.Do("back"));
            // Menu item 1 asks to clear the list; confirming, then OK, leaves the empty message
            // and zero rows.
            Assert.Contains("Clear your recently played list?", app.Do("menu 1"));
            Assert.Contains("Your recently played list has been cleared.", app.Do("tap CustomConfirmation_OK"));
            var empty = app.Do("tap OK");
            Assert.Contains("NMLEmptyListMessage_Title TextView \"Nothing Played Yet\"", empty);
            Assert.Equal(0, Rows(empty));
        }

        [Fact]
        public void Search_BlankQueryIsNotSent_NoMatchShowsHelp_CloseClearsBox()
        {
            using var app = LoggedIn();
            app.Do("tap llSearchMenu");
            // A query of spaces keeps the search intro on screen, because a blank query is not
            // sent.
            app.Do("type searchView    ");
            Assert.Contains("txtSearchIntroTitle", app.Do("enter searchView"));
            app.Do("type searchView zzzz");
            var none = app.Do("enter searchView");
            Assert.Contains("txtEmptyTitle TextView \"No Results\"", none);
            // The help text appears with a literal backslash-n in the dump; the C# "\\n" matches
            // that text, not a line break.
            Assert.Contains("\\n• Check the spelling.", none);
            Assert.Equal(0, Rows(none));
            // The close button resets the box to its "(Search)" placeholder and removes the
            // no-results view.
            var cleared = app.Do("tap search_close_btn");
            Assert.Contains("searchView SearchView \"(Search)\"", cleared);
            Assert.DoesNotContain("No Results", cleared);
        }

        [Fact]
        public void Search_LastQueryComesBackOnTheNextStartUntilClosed()
        {
            using var app = LoggedIn();
            app.Do("tap llSearchMenu");
            app.Do("type searchView chopin");
            app.Do("enter searchView");
            // After a restart the search page comes back with the last query and its results. Once
            // the box is closed, the next start shows only the intro.
            app.Stop();
            var back = app.Start();
            Assert.Contains("searchView SearchView \"chopin\"", back);
            Assert.Contains("\"Chopin: Nocturnes\"", back);
            app.Do("tap search_close_btn");
            app.Stop();
            var fresh = app.Start();
            Assert.Contains("== SearchPage", fresh);
            Assert.Contains("txtSearchIntroTitle", fresh);
        }

        [Fact]
        public void Catalogue_OfflineShowsTheNoticeInsteadOfLists()
        {
            using var app = LoggedIn();
            // Offline is set before browsing, so the category page shows its offline notice with
            // no rows. Opening search shows no popup; only entering a query shows the offline
            // view. Back online, the same query finds the album.
            app.Do("offline");
            app.Do("tap llBrowseMenu");
            var region = app.Do("item lvwCategories 0");
            Assert.Contains("txtWCCTitle TextView \"You Are Offline\"", region);
            Assert.Equal(0, Rows(region));
            var search = app.Do("tap llSearchMenu");
            Assert.DoesNotContain("== popup", search);
            app.Do("type searchView bach");
            Assert.Contains("txtOfflineTitle TextView \"You Are Offline\"", app.Do("enter searchView"));
            app.Do("online");
            Assert.Contains("\"Bach: Goldberg Variations (selection)\"", app.Do("enter searchView"));
        }

        [Fact]
        public void RecentlyPlayed_IsKeptPerUser()
        {
            using var app = LoggedIn();
            // A play by one user must not show up in the recently played list of the next user who
            // logs in on the same session.
            app.Do("item recyclerFeaturedAdditions 1");
            app.Do("item LoadedAlbumTracksView 1");
            app.Do("tap llOthersMenu");
            app.Do("tap btnLogout");
            app.LogIn("ida");
            app.Do("tap llPlayListMenu");
            Assert.Contains("\"Nothing Played Yet\"", app.Do("item list_view 2"));
        }

        [Fact]
        public void Preview_HomeAndSearchUseTheFreeCatalogue()
        {
            // Preview mode is entered without logging in. The log must show Home and search using
            // the /Free paths, with page sizes of 100 and 20.
            using var app = new AppSession();
            app.Do("tap btnPreview");
            app.Do("tap OK");
            var home = app.Do("tap llHomeMenu");
            Assert.Contains("imgRecentAdditions0 ImageView \"" + app.Url + "/images/low/FNV1001.gif\"", home);
            app.Do("tap llSearchMenu");
            app.Do("type searchView bach");
            Assert.Equal(2, Rows(app.Do("enter searchView")));
            lock (app.ServerLog)
            {
                Assert.Contains("GET /Free/NMLAlbum/?P=1&PP=100 -> 200", app.ServerLog.ToString());
                Assert.Contains("GET /Free/Lucidworks/Album/?query=bach&p=1&pp=20 -> 200", app.ServerLog.ToString());
            }
        }
    }
}
