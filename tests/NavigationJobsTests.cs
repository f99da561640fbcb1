/*
 * Exercises navigation in a logged-in session: the Others page's static pages and contact item,
 * the bottom menu bar, the back stack, and the last page restored after Stop and Start. Active
 * builds the screen line of a menu icon in its selected state, so one Contains tells which bar
 * item is marked. Restart tests rely on the session keeping its data between Stop and Start, while
 * logout clears the saved page.
 */
using Xunit;

namespace RalreLor.Tests
{
    /// <summary>The Others page's static pages and contact, the bottom menu bar, the back stack and the last page restored.</summary>
    public class NavigationJobsTests
    {
        /// <summary>
        /// Fails at once unless login lands on Home, so each test starts from the same page and
        /// stack.
        /// </summary>
        static AppSession LoggedIn()
        {
            var app = new AppSession();
            Assert.Contains("== HomePage", app.LogIn("anna"));
            return app;
        }

        /// <summary>
        /// For "Home" this yields the imgHome ImageView line with drawable MenuIconHomeS; the
        /// trailing S marks the selected icon.
        /// </summary>
        static string Active(string menu) => "img" + menu + " ImageView \"@drawable/MenuIcon" + menu + "S\"";

        [Fact]
        public void StaticPagesLoadFromTheServerAndContactOpensAnEmail()
        {
            using var app = LoggedIn();
            Assert.Contains("name TextView \"Anna Berg\"", app.Do("tap llOthersMenu"));
            // Each tuple gives the Others list index, the action bar title, the path under
            // /mobile/ and the text the page loads. Every page keeps Others marked, and back
            // returns to Others.
            foreach (var (n, title, path, text) in new[] { (1, "About NML World", "about", "About Fenvirel Music Library World"),
                (2, "FAQ", "faq", "Frequently asked questions"), (3, "Privacy Policy", "privacypolicy", "Privacy policy"), (4, "Terms of Use", "termsconditions", "Terms of use") })
            {
                var page = app.Do("item recyclerView " + n);
                Assert.Contains("== StaticPage", page);
                Assert.Contains("action_bar_title TextView \"" + title + "\"", page);
                // The page line is the requested url with its site query, then a colon and the
                // loaded text. This checks both the address asked for and that the content
                // arrived.
                Assert.Contains(app.Url + "/mobile/" + path + "?site=QUATELOR: " + text, page);
                Assert.Contains(Active("Others"), page);
                Assert.Contains("== OthersPage", app.Do("back"));
            }
            // Item 5 opens a mail chooser and a SENDTO intent with a fixed subject, while the
            // screen stays on Others.
            var mail = app.Do("item recyclerView 5");
            Assert.Contains("android.intent.action.CHOOSER title=\"Music Library Android App\"", mail);
            Assert.Contains("android.intent.action.SENDTO mailto: email=\"appsupport@classicalstream.example\" subject=\"Music Library Android App\"", mail);
            Assert.Contains("== OthersPage", mail);
        }

        [Fact]
        public void MenuBarMarksThePageBackWalksTheStackAndTheLastPageComesBack()
        {
            using var app = LoggedIn();
            Assert.Contains(Active("Home"), app.Screen);
            // Taps the four other bar items in turn. Each page must mark its own icon and leave
            // Home unmarked.
            foreach (var (id, page, menu) in new[] { ("llBrowseMenu", "BrowsePage", "Browse"), ("llSearchMenu", "SearchPage", "Search"),
                ("llPlayListMenu", "PlaylistsPage", "Playlist"), ("llOthersMenu", "OthersPage", "Others") })
            {
                var s = app.Do("tap " + id);
                Assert.Contains("== " + page, s);
                Assert.Contains(Active(menu), s);
                Assert.DoesNotContain(Active("Home"), s);
            }
            // Starting from Others, four backs pop the pages in reverse order, and each page marks
            // its own icon again.
            foreach (var (page, menu) in new[] { ("PlaylistsPage", "Playlist"), ("SearchPage", "Search"), ("BrowsePage", "Browse"), ("HomePage", "Home") })
            {
                var s = app.Do("back");
                Assert.Contains("== " + page, s);
                Assert.Contains(Active(menu), s);
            }
            // An album opened from Home is restored after a restart with Home still marked. Back
            // from the restored album reaches Home, so a restored page gets its parent.
            Assert.Contains("textTitle TextView \"Nocturnes, Op. 9\"", app.Do("item recyclerFeaturedAdditions 1"));
            app.Stop();
            var restored = app.Start();
            Assert.Contains("== AlbumPage", restored);
            Assert.Contains("textTitle TextView \"Nocturnes, Op. 9\"", restored);
            Assert.Contains(Active("Home"), restored);
            Assert.Contains("== HomePage", app.Do("back"));
        }

        [Fact]
        public void Back_AfterHomeIsReopenedFromTheMenuBar_WalksToEachEarlierPage()
        {
            using var app = LoggedIn();
            app.Do("tap llBrowseMenu");
            app.Do("tap llSearchMenu");
            Assert.Contains("== HomePage", app.Do("tap llHomeMenu"));
            Assert.Contains("== SearchPage", app.Do("back"));
            Assert.Contains("== BrowsePage", app.Do("back"));
            Assert.Contains("== HomePage", app.Do("back"));
            // Back on Home with nothing below it keeps Home on screen.
            Assert.Contains("== HomePage", app.Do("back"));
            // The current page's own button opens nothing: one back still leaves it.
            app.Do("tap llBrowseMenu");
            Assert.Contains("== BrowsePage", app.Do("tap llBrowseMenu"));
            Assert.Contains("== HomePage", app.Do("back"));
        }

        [Fact]
        public void RestoredCategoryAndStaticPages_BackGoesToTheirParentPage()
        {
            using var app = LoggedIn();
            app.Do("tap llBrowseMenu");
            app.Do("item lvwCategories 3");
            // Europe, then its item 2, opens the Nordic category page, which must come back after
            // a restart with Browse marked.
            Assert.Contains("customToolBarTitle TextView \"Nordic\"", app.Do("item lvwCategories 2"));
            app.Stop();
            var s = app.Start();
            Assert.Contains("== CategoryPage", s);
            Assert.Contains("customToolBarTitle TextView \"Nordic\"", s);
            Assert.Contains(Active("Browse"), s);
            s = app.Do("back");
            Assert.DoesNotContain("! ", s);
            // Back from the restored category reaches Browse, and the screen carries no "! " line.
            Assert.Contains("== BrowsePage", s);

            app.Do("tap llOthersMenu");
            app.Do("item recyclerView 2");
            app.Stop();
            s = app.Start();
            Assert.Contains("action_bar_title TextView \"FAQ\"", s);
            Assert.Contains(app.Url + "/mobile/faq?site=QUATELOR: Frequently asked questions", s);
            Assert.Contains(Active("Others"), s);
            // The "menu home" action from the restored FAQ page goes to Others first, and a second
            // one goes to Home, so it follows the page's parent chain.
            Assert.Contains("== OthersPage", app.Do("menu home"));
            Assert.Contains("== HomePage", app.Do("menu home"));
        }

        [Fact]
        public void StaticPage_OfflineShowsTheOfflineNoticeAndAMailLinkOpensAnEmail()
        {
            using var app = LoggedIn();
            app.Do("tap llOthersMenu");
            var s = app.Do("item recyclerView 1");
            // The About page's content lists a mailto link as row 0. Opening it sends a SENDTO
            // intent with an empty subject and stays on the static page.
            Assert.Contains("[0] link mailto:appsupport@classicalstream.example", s);
            s = app.Do("item NMLWVContent 0");
            Assert.Contains("android.intent.action.SENDTO mailto: email=\"appsupport@classicalstream.example\" subject=\"\"", s);
            Assert.Contains("== StaticPage", s);
            app.Do("back");
            app.Do("offline");
            // Offline, item 3 shows the offline header instead of the web content and offers no
            // offline-mode button.
            s = app.Do("item recyclerView 3");
            Assert.Contains("NMLTVOMHeader TextView \"You Are Offline\"", s);
            Assert.DoesNotContain("NMLWVContent", s);
            Assert.DoesNotContain("btnOfflineMode", s);
        }

        [Fact]
        public void LogOut_ForgetsTheLastPage_SoTheNextLoginOpensHome()
        {
            using var app = LoggedIn();
            app.Do("tap llOthersMenu");
            // Logout returns to MainActivity, and the next login opens Home rather than the Others
            // page last shown.
            Assert.Contains("== MainActivity", app.Do("tap btnLogout"));
            var s = app.LogIn("anna");
            Assert.Contains("== HomePage", s);
            Assert.Contains(Active("Home"), s);
        }
    }
}
