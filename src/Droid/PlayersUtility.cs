/*
 * Player helpers that work on the shared AndroidGlobal current track and list. They find the
 * playing track in a list, start playback at Globals.iPlayNumber, choose a bit rate, and build a
 * shuffled order that starts with the current track. SELBERIOPlayerPlayed records a played track.
 * It saves the track to recently played and, for non-free users when asked, starts a streaming log
 * that goes to the API when it is reachable or to offline storage otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace RalreLor.Droid
{
    public class PlayersUtility
    {
        //Get current playing track row No
        public static int GetRowNo(List<TrackViewModel> tracklist)
        {
            // FindIndex returns -1 when no track matches all six fields of
            // AndroidGlobal.CurrentPlayingTrack.
            return tracklist.FindIndex(tmp => tmp.AlbumCode == AndroidGlobal.CurrentPlayingTrack.AlbumCode
                           && tmp.Disc == AndroidGlobal.CurrentPlayingTrack.Disc
                           && tmp.Track == AndroidGlobal.CurrentPlayingTrack.Track
                           && tmp.ID == AndroidGlobal.CurrentPlayingTrack.ID
                           && tmp.Title == AndroidGlobal.CurrentPlayingTrack.Title
                           && tmp.DisplayAsWork == AndroidGlobal.CurrentPlayingTrack.DisplayAsWork);
        }

        /// <summary>
        /// Remotes the init player.
        /// </summary>
        public static void RemoteInitPlayer()
        {
            // CurrentPlayingTrack is set from the list entry at Globals.iPlayNumber before the
            // media service is asked to play.
            AndroidGlobal.CurrentPlayingTrack = AndroidGlobal.CurrentPlayingList[Globals.iPlayNumber];
            App.Current.QUATELORMediaService.PlayCurrentTrackFromCurrentList(Android.App.Application.Context);
        }

        /// <summary>
        /// Gets the audio bit rate.
        /// </summary>
        /// <returns>The audio bit rate.</returns>
        public static string GetAudioBitRate()
        {
            string bitrate = "";
            // The bit rate comes from the first non-empty source: the stored CurrentBitRate user
            // default, then AndroidGlobal.BitRate, then the session, and finally the fixed value
            // 064.
            if (!String.IsNullOrEmpty(AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate")))
            {
                bitrate = AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate");
            }
            else if (!String.IsNullOrEmpty(AndroidGlobal.BitRate))
            {
                bitrate = AndroidGlobal.BitRate;
            }
            else if (Globals.session != null && !String.IsNullOrEmpty(Globals.session.BitRate))
            {
                bitrate = Globals.session.BitRate;
            }
            else
            {
                bitrate = "064";
            }
            return bitrate;
        }

        /// <summary>
        /// Gets the shuffle list.
        /// </summary>
        public static List<TrackViewModel> GetShuffleList(int currentIndex, List<TrackViewModel> sourceList)
        {
            Random random = new Random();
            List<TrackViewModel> lstShuffle = new List<TrackViewModel>(sourceList.Count);
            TrackViewModel modelToAdd = new TrackViewModel();
            // The track at currentIndex is added first, so the shuffled order starts with it.
            modelToAdd = sourceList[currentIndex];
            lstShuffle.Add(modelToAdd);
            int i = 0;
            int randomNo = 0;
            // Each pass adds at most one track, so the loop ends only after every other distinct
            // track, by album code, disc and track, is added; duplicates on those keys appear once.
            int distinctCount = sourceList.Select(p => new { p.AlbumCode, p.Disc, p.Track }).Distinct().Count();
            while (i < distinctCount - 1)
            {
                if (currentIndex < 1)
                {
                    // With currentIndex 0 or below, each draw is over the whole list: Next(1,
                    // Count + 1) gives 1..Count, so index randomNo - 1 is 0..Count-1.
                    randomNo = random.Next(1, sourceList.Count + 1);
                    var tobeAdded = sourceList[randomNo - 1];
                    if (!lstShuffle.Exists(p => p.AlbumCode == tobeAdded.AlbumCode && p.Disc == tobeAdded.Disc && p.Track == tobeAdded.Track))
                    {
                        modelToAdd = sourceList[randomNo - 1];
                        lstShuffle.Add(modelToAdd);
                        i++;
                    }
                }
                else
                {
                    // Otherwise a draw first picks from before the current track: Next(1,
                    // currentIndex) gives 1..currentIndex-1, which is index 0..currentIndex-2; for
                    // currentIndex 1 the range is empty and Next returns 1, which is index 0.
                    randomNo = random.Next(1, currentIndex);
                    var tobeAdded = sourceList[randomNo - 1];
                    if (!lstShuffle.Exists(p => p.AlbumCode == tobeAdded.AlbumCode && p.Disc == tobeAdded.Disc && p.Track == tobeAdded.Track))
                    {
                        modelToAdd = sourceList[randomNo - 1];
                        lstShuffle.Add(modelToAdd);
                        i++;
                    }
                    else
                    {
                        // Only when that pick is already present is a second draw made from the
                        // rest: Next(currentIndex, Count + 1) gives indices
                        // currentIndex-1..Count-1; e.g. with currentIndex 3 and Count 5 it tries
                        // index 0..1 first, then 2..4.
                        randomNo = random.Next(currentIndex, sourceList.Count + 1);
                        tobeAdded = sourceList[randomNo - 1];
                        if (!lstShuffle.Exists(p => p.AlbumCode == tobeAdded.AlbumCode && p.Disc == tobeAdded.Disc && p.Track == tobeAdded.Track))
                        {
                            modelToAdd = sourceList[randomNo - 1];
                            lstShuffle.Add(modelToAdd);
                            i++;
                        }
                    }
                }
            }
            return lstShuffle;
        }

        public static void SELBERIOPlayerPlayed(Context context, bool CreateStreamingLog = false)
        {
            try
            {
                // The streaming log is created only when the caller asks for it and the user is
                // not free; recently played is saved either way.
                if (CreateStreamingLog && !Globals.IsFreeUser)
                {
                    // LogStreaming is async void, so it is not awaited: SaveToRecentlyPlayed runs
                    // without waiting for the log, and the log's errors are handled inside
                    // LogStreaming rather than by this catch.
                    LogStreaming(context);
                }
                SaveToRecentlyPlayed();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        private static void SaveToRecentlyPlayed()
        {
            try
            {
                OfflineHelper.UpdateRecentlyPlayed(AndroidUserDefaultSetting.GetUserName(), AndroidGlobal.CurrentPlayingTrack);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        private static async void LogStreaming(Context context)
        {
            try
            {
                // When the API is ready, StreamingLogResource is logged if it is set, otherwise
                // Audio.Resource; the console message is written only for an HTTP 200 response.
                if (AndroidAPI.IfReadyToCallAPI(context))
                {
                    if (!String.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.Audio.StreamingLogResource))
                    {
                        var result = await AndroidAPI.CreateSingleStreamingLog(AndroidGlobal.CurrentPlayingTrack.Audio.StreamingLogResource, "");
                        if (result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            System.Console.WriteLine("Log Created for '" + AndroidGlobal.CurrentPlayingTrack.Audio.StreamingLogResource + "'");
                        }
                    }
                    else
                    {
                        var result = await AndroidAPI.CreateSingleStreamingLog(AndroidGlobal.CurrentPlayingTrack.Audio.Resource, "");
                        if (result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            System.Console.WriteLine("Log Created for '" + AndroidGlobal.CurrentPlayingTrack.Audio.Resource + "'");
                        }
                    }
                }
                else
                {
                    // Offline, a log is saved only when StreamingLogResource is set; a track with
                    // only Audio.Resource records nothing.
                    if (!String.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.Audio.StreamingLogResource))
                    {
                        await OfflineHelper.SaveOfflineStreamingLog(AndroidUserDefaultSetting.GetUserName(), AndroidGlobal.CurrentPlayingTrack.Audio.StreamingLogResource);
                        System.Console.WriteLine("Log Created for '" + AndroidGlobal.CurrentPlayingTrack.Audio.StreamingLogResource + "'");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
