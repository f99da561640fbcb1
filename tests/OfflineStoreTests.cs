/*
 * Calls the offline helpers directly, without the host program. The constructor gives each test a
 * fresh temporary HOME with a Documents folder. The assembly attribute turns off parallel tests,
 * since HOME is a process-wide variable that parallel tests would overwrite for one another. Track
 * builds a minimal played-track record whose audio resource holds the album and track.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalreLor;
using RalreLor.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalreLor.Tests
{
    public class OfflineStoreTests
    {
        public OfflineStoreTests()
        {
            // A GUID in the folder name gives each test instance its own home, so data from one
            // test never reaches another.
            string home = Path.Combine(Path.GetTempPath(), "ralrelor-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
        }

        static TrackGroupList Track(string album, int disc, int track) => new TrackGroupList
        {
            AlbumCode = album, AlbumTitle = "Album " + album, Disc = disc, Track = track, ID = track,
            Title = "Track " + track, Audio = new BasicInfo { Resource = "/audio/" + album + "/" + track },
            PlayerType = "Album", PlayerTypeSource = album, PlayerTypeSourceTitle = "Album " + album
        };

        [Fact]
        public async System.Threading.Tasks.Task RecentlyPlayedKeepsOneRowPerTrackNewestFirst()
        {
            // Four plays: two tracks by one user, one by another, then the first track again. The
            // first user's list is [1, 2], so a replay moves a track to the front without adding a
            // second row, and other users' plays stay out.
            OfflineHelper.UpdateRecentlyPlayed("ann", Track("A1", 1, 1));
            OfflineHelper.UpdateRecentlyPlayed("ann", Track("A1", 1, 2));
            OfflineHelper.UpdateRecentlyPlayed("bob", Track("B1", 1, 1));
            OfflineHelper.UpdateRecentlyPlayed("ann", Track("A1", 1, 1));

            var list = await OfflineHelper.GetRecentlyPlayed("ann");
            Assert.Equal(new[] { 1, 2 }, list.Select(r => r.TrackNo).ToArray());
            Assert.Equal("/audio/A1/1", list[0].AudioResource);

            // A track with a null PlayerTypeSource is not recorded, so the count stays 2; an empty
            // user name gives an empty list.
            var incomplete = Track("A1", 1, 3);
            incomplete.PlayerTypeSource = null;
            OfflineHelper.UpdateRecentlyPlayed("ann", incomplete);
            Assert.Equal(2, (await OfflineHelper.GetRecentlyPlayed("ann")).Count);
            Assert.Empty(await OfflineHelper.GetRecentlyPlayed(""));
        }

        // Downloaded files (sparse here) are sized as the server's audio would be; a download must leave 50 MB free.
        [Fact]
        public async System.Threading.Tasks.Task FreeStorageCheckKeeps50MBFree()
        {
            string lib = OfflineHelper.GetLibraryPath();
            TrackViewModel Sized(string name, long bytes)
            {
                // SetLength makes a file of the wanted size without writing its data, so the check
                // sees realistic sizes at little cost.
                using (var f = File.Create(Path.Combine(lib, name))) f.SetLength(bytes);
                return new TrackViewModel { Audio = new BasicInfo { Resource = Path.Combine(lib, name) } };
            }
            Android.StandIn.Device.FreeSpace = 60 << 20;   // 10 MB over the 50 MB kept free
            try
            {
                // Two 5 MB files use exactly the 10 MB spare and leave 50 MB free, which passes;
                // one 11 MB file would leave 49 MB and is refused. The finally block clears the
                // free-space value so later tests see the default.
                Assert.True(await AndroidDownloadHelper.CheckFreeStorage(new List<TrackViewModel> { Sized("a", 5 << 20), Sized("b", 5 << 20) }));
                Assert.False(await AndroidDownloadHelper.CheckFreeStorage(new List<TrackViewModel> { Sized("c", 11 << 20) }));
            }
            finally { Android.StandIn.Device.FreeSpace = null; }
        }
    }
}
