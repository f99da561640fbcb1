/*
 * Reads the current user's offline album data from the local SQLite store and turns it into
 * TrackListModel objects. Both methods await a query through ContinueWith, map the rows inside the
 * continuation and set a TaskCompletionSource, then return by awaiting that source. Album and
 * contributor rows count only when they belong to the current user name and their ExpirationDate
 * lies after the current UTC time. Stored file names are joined onto per-user folders from
 * OfflineHelper, so the models carry full local paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Essentials;
using System.Security.Cryptography;
using SQLite;

namespace RalreLor.Droid
{
    public partial class AndroidDownloadHelper
    {
        /// <summary>
        /// Returns the current user's unexpired albums with the newest UpdatedDate first. When
        /// there are none, or a step throws, it returns an empty list rather than null.
        /// </summary>
        public async Task<List<TrackListModel>> GetAllAlbumAsync()
        {
            // The continuation below sets this source, and the method's result is whatever value
            // reaches it first. Every call uses TrySetResult, so a later call cannot throw on an
            // already completed source.
            TaskCompletionSource<List<TrackListModel>> tcs = new TaskCompletionSource<List<TrackListModel>>();
            string userName = AndroidUserDefaultSetting.GetUserName();

            // Cover file names stored in tblAlbum are relative to this per-user Album folder and
            // are combined with it during mapping.
            var libraryPath = OfflineHelper.GetLibraryPath();
            string imagePath = OfflineHelper.GetImagePath(userName, libraryPath, "Album");

            try
            {
                var db = OfflineHelper.OpenDbAsync();
                // Creating the table first means a store that has never saved an album gives an
                // empty result instead of a missing-table error.
                await db.CreateTableAsync<tblAlbum>();
                // The query applies both the ordering and the user and expiry filter, so an album
                // whose ExpirationDate is at or before DateTime.UtcNow is left out. Awaiting the
                // ContinueWith task also rethrows anything the continuation throws, so the catch
                // below covers the mapping too.
                await db.Table<tblAlbum>().OrderByDescending(a => a.UpdatedDate).Where(a => a.UserName == userName && a.ExpirationDate > DateTime.UtcNow).ToListAsync().ContinueWith((tblA) =>
                {
                    if (tblA != null && tblA.Result != null && tblA.Result.Count > 0)
                    {
                        List<TrackListModel> Result = new List<TrackListModel>();

                        // Each row becomes a summary model with empty contributor and track lists
                        // and Readonly set to false. For example, a row with
                        // ArtworkHighResResource "a.jpg" gets AlbumCover and Artwork.Resource both
                        // equal to Path.Combine(imagePath, "a.jpg").
                        Result = tblA.Result.Select(p => new TrackListModel
                        {
                            AlbumCover = Path.Combine(imagePath, p.ArtworkHighResResource),
                            Artwork = new BasicInfo
                            {
                                Resource = Path.Combine(imagePath, p.ArtworkHighResResource)
                            },
                            ArtworkLowRes = new BasicInfo
                            {
                                Resource = Path.Combine(imagePath, p.ArtworkLowResResource)
                            },
                            Category = p.Category,
                            Id = p.Id,
                            label = new Label
                            {
                                Description = p.label
                            },
                            PhysicalReleaseDate = p.PhysicalReleaseDate,
                            ReleaseDate = p.ReleaseDate,
                            Resource = p.Resource,
                            Title = p.Title,
                            contributors = new List<Contributor>(),
                            Tracks = new List<Tracks>(),
                            Readonly = false,
                        }).ToList();

                        tcs.TrySetResult(Result);

                    }
                    else
                    {
                        // No matching rows gives an empty list rather than null, so callers can
                        // iterate the result without a null check.
                        tcs.TrySetResult(new List<TrackListModel>());
                    }
                });

                db = null;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                // The error is only written to the console, so callers get the same empty list as
                // a user who has no albums.
                tcs.TrySetResult(new List<TrackListModel>());
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Builds one album with its contributors and tracks from the offline store. An unknown or
        /// expired CatalogueID, or one owned by another user, yields an empty TrackListModel
        /// instead of null.
        /// </summary>
        public async Task<TrackListModel> GetAlbumInfoAsync(string CatalogueID)
        {
            TaskCompletionSource<TrackListModel> tcs = new TaskCompletionSource<TrackListModel>();
            string userName = AndroidUserDefaultSetting.GetUserName();

            var libraryPath = OfflineHelper.GetLibraryPath();

            string imagePath = OfflineHelper.GetImagePath(userName, libraryPath, "Album");
            // Audio files are resolved against a separate per-user Track folder, while track cover
            // images are resolved against the Album folder in imagePath.
            string audioPath = OfflineHelper.GetImagePath(userName, libraryPath, "Track");

            try
            {
                // The two continuations share these variables. The album query fills tmpAlbum and
                // the track query fills tmpAlbumTracks, and the second continuation combines them,
                // which is why the two awaits must run in this order.
                TrackListModel tmpAlbum = null;
                List<Tracks> tmpAlbumTracks = null;
                // This synchronous connection serves the contributor lookups inside the
                // continuations. Those continuations are plain, non-async lambdas, so they cannot
                // await.
                SQLiteConnection dbo = OfflineHelper.OpenDb();

                var db = OfflineHelper.OpenDbAsync();
                await db.CreateTableAsync<tblAlbum>();

                await db.Table<tblAlbum>().Where(a => a.UserName == userName && a.Id == CatalogueID && a.ExpirationDate > DateTime.UtcNow).FirstOrDefaultAsync().ContinueWith((tblP) =>
                {
                    // A row counts as found only when it exists and its tblAlbumID key is
                    // positive.
                    if (tblP != null && tblP.Result != null && tblP.Result.tblAlbumID > 0)
                    {
                        tmpAlbum = new TrackListModel
                        {
                            Artwork = new BasicInfo
                            {
                                Resource = Path.Combine(imagePath, tblP.Result.ArtworkHighResResource)
                            },
                            ArtworkLowRes = new BasicInfo
                            {
                                Resource = Path.Combine(imagePath, tblP.Result.ArtworkLowResResource)
                            },
                            AlbumCover = Path.Combine(imagePath, tblP.Result.ArtworkHighResResource),
                            Category = tblP.Result.Category,
                            contributors = new List<Contributor>(),
                            Id = tblP.Result.Id,
                            label = new Label
                            {
                                Description = tblP.Result.label
                            },
                            PhysicalReleaseDate = tblP.Result.PhysicalReleaseDate,
                            ReleaseDate = tblP.Result.ReleaseDate,
                            Resource = tblP.Result.Resource,
                            Title = tblP.Result.Title,
                            Tracks = new List<Tracks>(),
                        };

                        // Album contributors are read in ascending tblAlbumContributorsID order.
                        // An entry is kept only when both name and type are non-empty, so of two
                        // rows where one has an empty type, just one is added.
                        var tblC = dbo.Table<tblAlbumContributors>().OrderBy(ac => ac.tblAlbumContributorsID).Where(ac => ac.UserName == userName //user
                        && ac.CatalogueID == CatalogueID //album ID
                        && ac.ExpirationDate > DateTime.UtcNow).ToList();

                        if (tblC != null && tblC.Count > 0)
                        {
                            foreach (var item in tblC)
                            {
                                if (tmpAlbum != null && !String.IsNullOrEmpty(item.name) && !String.IsNullOrEmpty(item.type))
                                {
                                    Contributor tmpContr = new Contributor
                                    {
                                        name = item.name,
                                        resource = item.resource,
                                        type = item.type
                                    };

                                    tmpAlbum.contributors.Add(tmpContr);
                                }
                            }
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Offline Resource not found.");
                        // This sets the empty result early, but execution still continues into the
                        // track query, and the later TrySetResult calls then have no effect.
                        tcs.TrySetResult(new TrackListModel());
                    }
                });

                // Tracks are matched by CatalogueID alone, without the user and expiry filters
                // used for the other tables. The query has no ordering, so tracks come back in
                // whatever order the table returns them.
                await db.Table<tblTrack>().Where(a => a.CatalogueID == CatalogueID).ToListAsync().ContinueWith((tblT) =>
                {
                    if (tblT != null && tblT.Result != null && tblT.Result.Count > 0)
                    {
                        tmpAlbumTracks = new List<Tracks>();

                        foreach (tblTrack pt in tblT.Result)
                        {
                            // Cover paths here are combined with the Album image folder, while
                            // Audio.Resource uses the Track folder. StreamingLogResource is copied
                            // unchanged.
                            Tracks Tmp = new Tracks
                            {
                                Album = new BasicInfo
                                {
                                    Resource = pt.AlbumResource
                                },
                                AlbumCode = pt.AlbumCode,
                                AlbumTitle = pt.AlbumTitle,
                                Audio = new BasicInfo
                                {
                                    Resource = Path.Combine(audioPath, pt.AudioResource),
                                    StreamingLogResource = pt.StreamingLogResource
                                },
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
                                TrackCoverOfflineHiRes = Path.Combine(imagePath, pt.TrackCoverHighRes),
                                TrackCoverOfflineLowRes = Path.Combine(imagePath, pt.TrackCoverLowRes)
                            };

                            // Per-track contributors are matched on album, disc number, track
                            // number, user and expiry, newest key first. Rows with an empty
                            // resource are skipped whatever their name.
                            var tblC = dbo.Table<tblTrackContributors>().OrderByDescending(c => c.tblTrackContributorsID).Where(c => c.CatalogueID == pt.CatalogueID //album ID
                            && c.DiscNo == pt.Disc //disc no
                            && c.TrackNo == pt.Track //track no
                            && c.UserName == userName //user
                            && c.ExpirationDate > DateTime.UtcNow).ToList();

                            if (tblC != null && tblC.Count > 0)
                            {
                                foreach (var c in tblC)
                                {
                                    if (!String.IsNullOrEmpty(c.resource))
                                    {
                                        Contributor tmpContr = new Contributor
                                        {
                                            name = c.name,
                                            resource = c.resource,
                                            type = c.type
                                        };

                                        Tmp.contributors.Add(tmpContr);
                                    }
                                }
                            }

                            // Group contributors use the same key, filters and skip rule as the
                            // per-track contributors above, but are added to
                            // TrackGroupContributors instead.
                            var tblG = dbo.Table<tblTrackGroupContributors>().OrderByDescending(c => c.tblTrackGroupContributorsID).Where(c => c.CatalogueID == pt.CatalogueID //album ID
                            && c.DiscNo == pt.Disc //disc no
                            && c.TrackNo == pt.Track //track no
                            && c.UserName == userName //user
                            && c.ExpirationDate > DateTime.UtcNow).ToList();

                            if (tblG != null && tblG.Count > 0)
                            {
                                foreach (var g in tblG)
                                {
                                    if (!String.IsNullOrEmpty(g.resource))
                                    {
                                        Contributor tmpContr = new Contributor
                                        {
                                            name = g.name,
                                            resource = g.resource,
                                            type = g.type
                                        };

                                        Tmp.TrackGroupContributors.Add(tmpContr);
                                    }
                                }
                            }

                            tmpAlbumTracks.Add(Tmp);
                        }
                    }

                    // The final result is decided only after both queries have run. An album found
                    // with a non-empty Id is returned with its tracks, or with an empty track list
                    // if none matched.
                    if (tmpAlbum != null && !String.IsNullOrEmpty(tmpAlbum.Id))
                    {
                        if (tmpAlbumTracks != null && tmpAlbumTracks.Count > 0)
                        {
                            tmpAlbum.Tracks = new List<Tracks>();
                            tmpAlbum.Tracks = tmpAlbumTracks;

                            // SetResult is reached only when nothing set the source earlier, since
                            // the album-not-found branch above runs only when tmpAlbum stays null.
                            tcs.SetResult(tmpAlbum);
                        }
                        else
                        {
                            if (tmpAlbum != null)
                            {
                                tmpAlbum.Tracks = new List<Tracks>();
                                tcs.TrySetResult(tmpAlbum);
                            }
                            else
                            {
                                tcs.TrySetResult(new TrackListModel());
                            }

                            System.Console.WriteLine("Offline Tracks not found.");
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Offline Resource is empty.");
                        // When the album was not found, this TrySetResult is ignored, because the
                        // first continuation already set an empty model.
                        tcs.TrySetResult(new TrackListModel());
                    }
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                // This is also reached when an exception escapes either continuation, since
                // awaiting the ContinueWith task rethrows it.
                tcs.TrySetResult(new TrackListModel());
            }

            return await tcs.Task;
        }
    }
}
