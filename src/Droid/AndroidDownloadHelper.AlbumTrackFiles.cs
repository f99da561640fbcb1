/*
 * Reads one downloaded album back from the local SQLite tables, deletes a chosen set of its tracks
 * with their rows and files, and reports the outcome as an OfflineDeleteResult.
 * GetOfflineAlbumAsync queries the album row first and its tracks second, each inside a
 * ContinueWith continuation. The result is a TrackListModel whose track paths point at local image
 * and audio files. DeleteTrackFilesAsync removes contributor, group and track rows for each track,
 * then the album rows. It collects the DownloadQueue entries that DeleteFiles returns for track
 * and cover files and folds them into one status. ApiResponseCodeIsSuccess turns that status back
 * into a success flag.
 */
using Android.Net;
using Android.Support.V4.Content;
using RalreLor.Droid;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using Android.Renderscripts;
using Android.Database.Sqlite;
using Javax.Security.Auth;
using Android.Media.Midi;
using Java.Util;
using static Android.Provider.Contacts;
using Android.App;
using Android.Graphics;
using Android.Support.V4.App;
using Android.App.Backup;
using Android.Graphics.Pdf;
using Android;
using Android.Runtime;
using RestSharp;
using RalreLor.Droid.RalreLorClass;

namespace RalreLor.Droid {
    using static AndroidEntityMappingHelper;
    using static AndroidUserDefaultSetting;

    public partial class AndroidDownloadHelper {

        /// <summary>
        /// DownloadQueue and DownloadQueueStatus carry these values in DLStatus. In the code below,
        /// only OK counts as success.
        /// </summary>
        public enum OfflineDeleteResult {
            OK = 200,
            Error = 500,
            UnknownError = 900
        }

        /// <summary>
        /// Returns an empty TrackListModel when CatalogueID is null or empty, or when any step
        /// throws. A match returns a model built from the unexpired album row and those of its
        /// tracks whose files are all on disk.
        /// </summary>
        public async Task<TrackListModel> GetOfflineAlbumAsync(string CatalogueID) {
            var tcs = new TaskCompletionSource<TrackListModel>();

            string currentUserName = GetUserName();
            string LibraryPath = OfflineHelper.GetLibraryPath();
            string imagePath = OfflineHelper.GetImagePath(currentUserName, LibraryPath, "Album");
            // Audio files are resolved through GetAudioPath with the album key, while images go
            // through GetImagePath.
            string audioPath = OfflineHelper.GetAudioPath(currentUserName, LibraryPath, "Album");

            try {
                if (!string.IsNullOrEmpty(CatalogueID)) {
                    var db = OfflineHelper.OpenDbAsync();
                    var dbo = OfflineHelper.OpenDb();

                    // All five tables are created before the queries, so the queries below also
                    // run on a device that has never stored an album.
                    await db.CreateTableAsync<tblAlbum>();
                    await db.CreateTableAsync<tblAlbumContributors>();

                    await db.CreateTableAsync<tblTrack>();
                    await db.CreateTableAsync<tblTrackContributors>();
                    await db.CreateTableAsync<tblTrackGroupContributors>();

                    TrackListModel tmpAlbum = new TrackListModel();
                    List<Tracks> tmpAlbumTracks = new List<Tracks>() { };

                    // When several unexpired rows for this user share the id, the most recently
                    // updated row is used.
                    var offlineAlbum = db.Table<tblAlbum>()
                        .OrderByDescending(p => p.UpdatedDate)
                        .Where(p => p.Id == CatalogueID && p.UserName == currentUserName && p.ExpirationDate > DateTime.UtcNow)
                        .FirstOrDefaultAsync()
                        .ContinueWith(tblA => {
                            if (tblA != null) {
                                tmpAlbum = new TrackListModel {
                                    Album = tblA.Result.Title,
                                    CatalogueId = tblA.Result.Id,
                                    CoverImageURL = tblA.Result.CoverURL,
                                    ThumbnailImageURL = tblA.Result.ImageURL,
                                    Description = tblA.Result.Description,
                                    DownloadExpiration = tblA.Result.ExpirationDate,
                                    ParentalAdvisory = tblA.Result.ParentalAdviory,
                                    PriceTier = tblA.Result.PriceTier,
                                    RecordLabel = tblA.Result.RecordLabel,
                                    ReleaseDate = tblA.Result.ReleaseDate,
                                    SortReleaseDate = tblA.Result.SortReleaseDate,
                                    ToneCount = tblA.Result.ToneCount,
                                    MonophonicToneCount = tblA.Result.MonophonicToneCount,
                                    PolyphonicToneCount = tblA.Result.PolyphonicToneCount,
                                    TrueToneCount = tblA.Result.TrueToneCount,
                                    VideoCount = tblA.Result.VideoCount,
                                    OfferType = tblA.Result.OfferType,
                                    AlbumContributors = new List<AlbumContributors>()
                                };

                                foreach (var c in tblA.Result.Contributors) {
                                    tmpAlbum.AlbumContributors.Add(c.ConvertTo());
                                }
                            }
                        });

                    // Awaiting the continuation task makes the album step finish before the track
                    // query starts. An exception thrown inside the continuation resurfaces at this
                    // await and is handled by the catch below.
                    await offlineAlbum;

                    // Tracks are filtered by user and expiry as well as album. They come back
                    // sorted by disc and then by track number, so disc 1 track 2 comes before disc
                    // 2 track 1.
                    var offlineAlbumTracks = db.Table<tblTrack>()
                        .OrderBy(t => t.Disc).ThenBy(t => t.Track)
                        .Where(t => t.CatalogueID == CatalogueID && t.UserName == currentUserName && t.ExpirationDate > DateTime.UtcNow)
                        .ToListAsync()
                        .ContinueWith(tblT => {
                            if (tblT != null) {

                                foreach (var _t in tblT.Result) {
                                    TrackViewModel track = new TrackViewModel(_t);
                                    track.Contributors = new List<Contributor>();

                                    foreach (var c in _t.Contributors) {
                                        track.Contributors.Add(c.ConvertTo());
                                    }

                                    track.Groups = new List<Group>();

                                    foreach (var g in _t.Groups) {
                                        Group grp = new Group(g);
                                        grp.Participants = new List<Participant>();

                                        foreach (var gc in g.Contributors) {
                                            grp.Participants.Add(gc.ConvertTo());
                                        }

                                        track.Groups.Add(grp);
                                    }

                                    track.DownloadExpiration = _t.ExpirationDate;

                                    // Only the last path segment is kept and appended to the image
                                    // folder, so "x/y/cover.jpg" becomes imagePath followed by
                                    // "cover.jpg". ThumbnailImageURL is built from ImageURL before
                                    // ImageURL itself is rewritten on the next line, so both use
                                    // the same segment.
                                    track.ThumbnailImageURL = imagePath + track.ImageURL.Split('/').Last();
                                    track.ImageURL = imagePath + track.ImageURL.Split('/').Last();
                                    track.CoverImageURL = imagePath + track.CoverImageURL.Split('/').Last();
                                    // AudioPath is appended whole, without the split used for the
                                    // other paths.
                                    track.AudioPath = audioPath + track.AudioPath;
                                    track.FileName = audioPath + track.FileName.Split('/').Last();


                                    // A track is kept only when all five local files exist. A
                                    // track missing any one of them is left out without a message.
                                    if (File.Exists(track.ThumbnailImageURL) && File.Exists(track.ImageURL) && File.Exists(track.CoverImageURL) && File.Exists(track.AudioPath) && File.Exists(track.FileName)) {
                                        tmpAlbumTracks.Add(track);            //local version first

                                    }
                                }

                                // When no track passes the file check, Tracks keeps whatever value
                                // the new model already held.
                                if (tmpAlbumTracks.Count > 0) {
                                    tmpAlbum.Tracks = tmpAlbumTracks;
                                }
                                tcs.TrySetResult(tmpAlbum);

                            }
                        });

                    await offlineAlbumTracks;

                    db = null;

                }
                else {
                    Console.WriteLine("Offline Resource is empty.");
                    tcs.TrySetResult(new TrackListModel());
                }
            }
            catch (Exception e) {
                Console.WriteLine(e.Message);
                tcs.TrySetResult(new TrackListModel());
            }

            return await tcs.Task;

        }

        /// <summary>
        /// Nothing is deleted unless DeleteMain is true. The returned value is only ever OK or
        /// UnknownError.
        /// </summary>
        public async Task<OfflineDeleteResult> DeleteTrackFilesAsync(string CurrentUserName, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks, Activity activity, bool DeleteMain = true) {
            var tcs = new TaskCompletionSource<OfflineDeleteResult>();


            // Gathers the entries from every DeleteFiles call. A single entry with DLStatus Error
            // makes the whole call report UnknownError.
            List<DownloadQueue> response = new List<DownloadQueue>() { };

            var db = OfflineHelper.OpenDbAsync();

            await db.CreateTableAsync<tblAlbum>();
            await db.CreateTableAsync<tblAlbumContributors>();

            await db.CreateTableAsync<tblTrack>();
            await db.CreateTableAsync<tblTrackContributors>();
            await db.CreateTableAsync<tblTrackGroupContributors>();

            DownloadQueueStatus tmp = new DownloadQueueStatus();


            if (selectedAlbum != null && DeleteMain) {


                //delete all the tracks in the database related to this album.
                foreach (var track in selectedTracks) {
                    //Delete Track Contributors if exists
                    await db.Table<tblTrackContributors>().Where(ct => ct.TrackID == track.TrackID).FirstOrDefaultAsync().ContinueWith(tblTC => {
                        // For each track, only the first matching row in each table is removed.
                        if (tblTC != null && tblTC.Result != null) {
                            db.DeleteAsync(tblTC.Result);
                        }
                    });

                    //Delete Track GroupContributors if exists
                    await db.Table<tblTrackGroupContributors>().Where(gc => gc.TrackID == track.TrackID).FirstOrDefaultAsync().ContinueWith(tblGC => {
                        if (tblGC != null && tblGC.Result != null) {
                            db.DeleteAsync(tblGC.Result);
                        }
                    });


                    //Delete Track if exists
                    await db.Table<tblTrack>().Where(t => t.TrackID == track.TrackID).FirstOrDefaultAsync().ContinueWith(tblT => {
                        if (tblT != null && tblT.Result != null && tblT.Result.tblTrackID > 0) {
                            db.DeleteAsync(tblT.Result);
                        }
                    });

                    //delete the files in NML_Tracks
                    var trackResponse = await DeleteFiles(CurrentUserName, track.CatalogueId, track.TrackID, activity, true);
                    // The call with true and a track id targets that track's files. The later call
                    // with false and an empty id targets the album covers. A null list from
                    // DeleteFiles is ignored.
                    if (trackResponse != null) {
                        response.AddRange(trackResponse);
                    }


                }

                //delete the album and albumcontributor records in the database
                await db.Table<tblAlbumContributors>().Where(ac => ac.CatalogueID == selectedAlbum.CatalogueId).FirstOrDefaultAsync().ContinueWith(tblAC => {
                    // Album contributor rows are matched by CatalogueID, and only the first match
                    // with a positive id is deleted.
                    if (tblAC != null && tblAC.Result != null && tblAC.Result.tblAlbumContributorsID > 0) {
                        db.DeleteAsync(tblAC.Result);
                    }
                });

                await db.Table<tblAlbum>().Where(a => a.Id == selectedAlbum.CatalogueId).FirstOrDefaultAsync().ContinueWith(tblA => {
                    if (tblA.Result != null && tblA.Result.tblAlbumID > 0) {
                        db.DeleteAsync(tblA.Result);
                    }
                });



                //delete the files in CoverImages
                var albumCoverResponse = await DeleteFiles(CurrentUserName, selectedAlbum.CatalogueId, "", activity, false);
                // Null entries are dropped here. The failure scan below also skips nulls.
                if (albumCoverResponse != null) {
                    foreach (var r in albumCoverResponse) {
                        if (r != null) {
                            response.Add(r);
                        }
                    }
                }



                // Any entry with DLStatus Error turns tmp into an Error status with a reason. When
                // no entry failed, the ?? fallback gives OK.
                if (response.Count > 0) {
                    //check for failures
                    tmp = (from r in response where r != null where r.DLStatus == OfflineDeleteResult.Error select new DownloadQueueStatus {
                        DLStatus = OfflineDeleteResult.Error,
                        Reason = "Failed to delete file(s)."
                    }).ToList().FirstOrDefault() ?? new DownloadQueueStatus { DLStatus = OfflineDeleteResult.OK };

                }



            }
            else if (DeleteMain) {
                //Delete deluxe purchases
                response = await DeleteFiles(CurrentUserName, selectedAlbum.CatalogueId, "", activity, false);

                // Applies the same Error scan to the cover responses of this branch.
                if (response.Count > 0) {
                    //check for failures
                    tmp = (from r in response where r != null where r.DLStatus == OfflineDeleteResult.Error select new DownloadQueueStatus {
                        DLStatus = OfflineDeleteResult.Error,
                        Reason = "Failed to delete file(s)."
                    }).ToList().FirstOrDefault();


                }
            }

            // Any status other than OK, including a null tmp, maps to UnknownError. Error itself
            // is therefore never returned by this method.
            await Task.Run(() => {
                if (tmp != null && tmp.DLStatus == OfflineDeleteResult.OK) {
                    tcs.SetResult(OfflineDeleteResult.OK);
                }
                else {
                    tcs.SetResult(OfflineDeleteResult.UnknownError);
                }
            });



            return await tcs.Task;
        }

        /// <summary>
        /// Only OK maps to true. Error, UnknownError and any other value map to false.
        /// </summary>
        public bool ApiResponseCodeIsSuccess(OfflineDeleteResult oResult) {

            switch (oResult) {
                case OfflineDeleteResult.OK:
                    return true;
                default:
                    return false;
            }
        }

    }
}
