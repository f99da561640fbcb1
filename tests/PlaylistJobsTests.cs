/*
 * Drives an AppSession through text commands such as tap, item, type, menu and back, and checks
 * the screen text each command returns for expected views, titles and messages. LogIn signs a user
 * in, and OpenTab goes on from there into one playlist tab, so most tests start from one of these
 * two states. Each test owns its session and disposes it with using, so folders and playlists
 * created or deleted stay within that test. Steps inside a test depend on their order, because
 * each command acts on whatever screen the previous one left.
 */
using Xunit;

namespace RalreLor.Tests
{
    /// <summary>Playlist tabs, folders, playlists and their tracks, run through the host program against the server replacement.</summary>
    public class PlaylistJobsTests
    {
        /// <summary>
        /// The default user is anna. The session is returned undisposed, so the caller must dispose
        /// it, as every test does with using.
        /// </summary>
        static AppSession LogIn(string user = "anna")
        {
            var app = new AppSession();
            app.LogIn(user);
            return app;
        }

        /// <summary>Logged in as anna, opens the tab "My Playlists" (0) or "NML World Playlists" (1).</summary>
        static AppSession OpenTab(int tab)
        {
            var app = LogIn();
            // The playlist menu shows the tab list first. The index then picks a tab row by
            // position, so it relies on the tab order shown to anna.
            app.Do("tap llPlayListMenu");
            app.Do("item list_view " + tab);
            return app;
        }

        [Fact]
        public void OpensTabsFoldersPlaylistsAndPlaysAPlaylist()
        {
            using var app = LogIn();
            var tabs = app.Do("tap llPlayListMenu");
            Assert.Contains("listtabTitle TextView \"My Playlists\"", tabs);
            Assert.Contains("listtabTitle TextView \"Offline Content\"", tabs);
            // Index 0 is My Playlists, where anna's Private folder must be listed.
            var folders = app.Do("item list_view 0");
            Assert.Contains("playlist_folder_title TextView \"Private\"", folders);
            Assert.DoesNotContain("Study", folders);   // ben's folder
            // The first folder opens to its playlists, where Sunday Evening is a row title.
            Assert.Contains("playlist_folder_title TextView \"Sunday Evening\"", app.Do("item recyclerPlaylistList 0"));
            // Track rows join composer, work and movement with " : " separators.
            var tracks = app.Do("item ListViewContainer 0");
            Assert.Contains("Playlist_ActionbarTitle TextView \"Road Trip\"", tracks);
            Assert.Contains("\"Gustav Holst : The Planets, Op. 32 : Jupiter, the Bringer of Jollity\"", tracks);
            // Picking track row 1 starts playback: the player shows its title, and the server log
            // records a /Stream/ request.
            var playing = app.Do("item Playlist_ListView 1");
            Assert.Contains("lblTitle TextView \"III. Allegro\"", playing);
            Assert.Contains("/Stream/", app.ServerLog.ToString());
        }

        [Fact]
        public void CreatesRenamesAndDeletesAFolder()
        {
            using var app = OpenTab(0);
            // On the folder list, menu 1 leads to the name dialog that btnConfirm submits.
            app.Do("menu 1");
            app.Do("type txtNewPlaylistName Travel");
            // Confirming opens the new folder's page with its name as the header. Back then
            // returns to the list, where the folder now shows.
            Assert.Contains("lblHeaderTitle TextView \"Travel\"", app.Do("tap btnConfirm"));
            Assert.Contains("playlist_folder_title TextView \"Travel\"", app.Do("back"));
            // Row 2 is where the new folder lands in this session, so both rename and delete
            // address that index.
            app.Do("tap playlist_folder_menu 2");
            app.Do("tap Rename Folder");
            app.Do("type txtNewPlaylistName Journeys");
            Assert.Contains("playlist_folder_title TextView \"Journeys\"", app.Do("tap btnConfirm"));
            app.Do("tap playlist_folder_menu 2");
            app.Do("tap Delete Folder");
            // Deleting waits for Yes, and its message must be dismissed with OK before the list is
            // checked.
            Assert.Contains("The folder has been deleted.", app.Do("tap Yes"));
            Assert.DoesNotContain("Journeys", app.Do("tap OK"));
        }

        [Fact]
        public void AddsAnAlbumTrackToANewPlaylistAndRemovesIt()
        {
            using var app = LogIn();
            app.Do("tap imgRecentAdditions0");
            app.Do("item lvwRecentAdditions 1");   // Chopin: Nocturnes
            // textMenu 2 opens one track row's menu, so one track is added, unlike the album-wide
            // add in the picker password test.
            app.Do("tap textMenu 2");
            app.Do("tap Add to Playlist");
            // The two picks at row 0 move down the picker to where NewPlaylistButton is offered.
            app.Do("item TrackMenuDialogView 0");
            app.Do("item TrackMenuDialogView 0");
            app.Do("tap NewPlaylistButton");
            app.Do("type PopDialogEditShouldDisable Night Music");
            Assert.Contains("cellText TextView \"Night Music\"", app.Do("tap okbutton"));
            // The new playlist is row 2 in the picker, and picking it adds the track and names the
            // playlist.
            Assert.Contains("Track successfully added to Night Music.", app.Do("item TrackMenuDialogView 2"));
            app.Do("tap OK");
            app.Do("tap llPlayListMenu");
            app.Do("item list_view 0");
            app.Do("item recyclerPlaylistList 0");
            // The new playlist is also row 2 of folder 0 on the playlists page.
            Assert.Contains("\"Frederic Chopin : Nocturnes, Op. 9 : No. 2 in E flat major\"", app.Do("item ListViewContainer 2"));
            // listMenu 0 is the row menu of the playlist's only track.
            app.Do("tap listMenu 0");
            app.Do("tap Delete from Playlist");
            Assert.Contains("Track deleted from Night Music.", app.Do("tap Yes"));
            var empty = app.Do("tap OK");
            Assert.Contains("This playlist has no tracks yet.", empty);
            // An empty playlist shows only the empty message, without the listInstruction view.
            Assert.DoesNotContain("listInstruction", empty);
        }

        [Fact]
        public void PasswordFolderRefusesAWrongPasswordAndOpensWithTheRightOne()
        {
            using var app = OpenTab(0);
            // Row 1 is a protected folder, so opening it asks for a password instead of listing
            // its contents.
            Assert.Contains("This folder is protected.", app.Do("item recyclerPlaylistList 1"));
            app.Do("type txtPassword 999");
            var refused = app.Do("tap btnPasswordConfirm");
            Assert.Contains("The password is incorrect.", refused);
            // After a wrong password, the folders page stays on screen behind the error.
            Assert.Contains("== PlaylistFoldersPage", refused);
            app.Do("tap OK");
            app.Do("item recyclerPlaylistList 1");
            app.Do("type txtPassword 1234");
            // The right password opens the folder, which lists Secret Mix.
            Assert.Contains("playlist_folder_title TextView \"Secret Mix\"", app.Do("tap btnPasswordConfirm"));
            // renaming it asks for the password too
            app.Do("back");
            app.Do("tap playlist_folder_menu 1");
            Assert.Contains("This folder is protected.", app.Do("tap Rename Folder"));
        }

        [Fact]
        public void PickerAsksTheSecuredFolderPasswordBeforeAddingAnAlbum()
        {
            using var app = LogIn();
            app.Do("tap imgRecentAdditions0");
            app.Do("item lvwRecentAdditions 1");
            // Here menu 1 is the album page's menu, so the whole album is added, which the plural
            // message at the end reflects.
            app.Do("menu 1");
            app.Do("tap Add to Playlist");
            app.Do("item TrackMenuDialogView 0");
            Assert.Contains("This folder is protected.", app.Do("item TrackMenuDialogView 1"));   // Private
            // The picker's password dialog uses PopDialogEdit and ActionButton, not the folder
            // page's txtPassword and btnPasswordConfirm.
            app.Do("type PopDialogEdit 12");
            Assert.Contains("The password is incorrect.", app.Do("tap ActionButton"));
            app.Do("tap OK");
            app.Do("item TrackMenuDialogView 1");
            app.Do("type PopDialogEdit 1234");
            Assert.Contains("cellText TextView \"Secret Mix\"", app.Do("tap ActionButton"));
            // Secret Mix is row 0 inside the unlocked folder.
            Assert.Contains("Tracks successfully added to Secret Mix.", app.Do("item TrackMenuDialogView 0"));
        }

        [Fact]
        public void AddsThePlayingTrackFromThePlayer()
        {
            // Tab 1 is the public tab, which supplies the source track. The target is one of
            // anna's own playlists.
            using var app = OpenTab(1);
            app.Do("item recyclerPlaylistList 0");
            app.Do("item ListViewContainer 1");   // Quiet Piano
            app.Do("item Playlist_ListView 0");
            app.Do("tap rlQueue");
            app.Do("menu 1");
            app.Do("tap Add to Playlist");
            // rvRightMenu is the player's picker. Its second row-0 pick is the folder noted below,
            // and row 1 inside it is Sunday Evening.
            app.Do("item rvRightMenu 0");
            app.Do("item rvRightMenu 0");   // Favourites
            Assert.Contains("Track successfully added to Sunday Evening.", app.Do("item rvRightMenu 1"));
        }

        [Fact]
        public void CreatesAPlaylistInAFolderAndOpensItEmptyOnce()
        {
            using var app = OpenTab(0);
            app.Do("item recyclerPlaylistList 0");
            app.Do("menu 1");
            app.Do("type txtNewPlaylistName Evening Walk");
            var page = app.Do("tap btnConfirm");
            Assert.Contains("Playlist_ActionbarTitle TextView \"Evening Walk\"", page);
            // Regex.Matches counts occurrences, so the empty-playlist message must appear exactly
            // once.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(page, "This playlist has no tracks yet."));
            // Back lands on the folder's playlists, where the new playlist now shows.
            Assert.Contains("playlist_folder_title TextView \"Evening Walk\"", app.Do("back"));
        }

        [Fact]
        public void RenamesAPlaylistFromItsRowAndDeletesItFromItsPage()
        {
            using var app = OpenTab(0);
            app.Do("item recyclerPlaylistList 0");
            // Playlist rows inside a folder also carry playlist_folder_menu. Index 1 is the
            // playlist renamed here.
            app.Do("tap playlist_folder_menu 1");
            app.Do("tap Rename Playlist");
            app.Do("type txtNewPlaylistName Dusk");
            Assert.Contains("playlist_folder_title TextView \"Dusk\"", app.Do("tap btnConfirm"));
            // ListViewContainer 1 opens the renamed playlist from the same row.
            app.Do("item ListViewContainer 1");
            app.Do("menu 1");
            app.Do("tap Delete Playlist");
            Assert.Contains("The playlist has been deleted.", app.Do("tap Yes"));
            var back = app.Do("tap OK");
            // Deleting returns to the folder's playlist page, which no longer lists Dusk.
            Assert.Contains("== PlaylistItemsPage", back);
            Assert.DoesNotContain("Dusk", back);
        }

        [Fact]
        public void ReadOnlyTabOffersNoChanges()
        {
            using var app = OpenTab(1);
            // app.Screen reads the current screen without sending a command.
            Assert.DoesNotContain("playlist_folder_menu", app.Screen);
            // On the public tab, menu 1 opens no popup, either at folder level or inside a folder.
            Assert.DoesNotContain("== popup", app.Do("menu 1"));
            app.Do("item recyclerPlaylistList 0");
            Assert.DoesNotContain("== popup", app.Do("menu 1"));
            app.Do("item ListViewContainer 0");
            // On a track page, the menu offers Add to Playlist but no rename or delete.
            var menu = app.Do("menu 1");
            Assert.Contains("menu_text TextView \"Add to Playlist\"", menu);
            Assert.DoesNotContain("Rename", menu);
            Assert.DoesNotContain("Delete", menu);
            app.Do("tap Cancel");
            // The track row menu lacks Delete from Playlist. Adding from it opens the
            // TrackList_MenuList picker, where Private still needs its password.
            Assert.DoesNotContain("Delete from Playlist", app.Do("tap listMenu 0"));
            app.Do("tap Add to Playlist");
            app.Do("item TrackList_MenuList 0");
            Assert.Contains("This folder is protected.", app.Do("item TrackList_MenuList 1"));   // Private
        }

        [Fact]
        public void FolderWithoutANameIsRefused()
        {
            using var app = OpenTab(0);
            app.Do("menu 1");
            // An empty name gets an error instead of a folder, and after OK no untitled row
            // appears.
            Assert.Contains("Please enter a name for the folder.", app.Do("tap btnConfirm"));
            Assert.DoesNotContain("playlist_folder_title TextView \"\"", app.Do("tap OK"));
        }

        [Fact]
        public void PreviewUserGetsThePublicTabOnlyWithoutChanges()
        {
            // There is no LogIn here, because the preview buttons start the session without a
            // user.
            using var app = new AppSession();
            app.Do("tap btnPreview");
            app.Do("tap btn_preview_yes");
            var tabs = app.Do("tap llPlayListMenu");
            Assert.Contains("listtabTitle TextView \"NML World Playlists\"", tabs);
            // A preview session sees only the public tab, so list_view 0 is that tab rather than
            // My Playlists.
            Assert.DoesNotContain("My Playlists", tabs);
            Assert.DoesNotContain("Offline Content", tabs);
            var list = app.Do("item list_view 0");
            Assert.Contains("playlist_folder_title TextView \"Morning Classics\"", list);
            // Rows carry no folder menu, so nothing can be renamed or deleted.
            Assert.DoesNotContain("playlist_folder_menu", list);
        }
    }
}
