using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Media.Session;
using Android.OS;
using Android.Support.V4.App;

namespace RalreLor.Droid
{
    /// <summary>
    /// The background player. It plays AndroidGlobal.CurrentPlayingList from Globals.iPlayNumber with one MediaPlayer and
    /// moves on by itself when a track ends. MediaPlayer reports on the main looper, so the events reach the pages on the
    /// UI thread; the globals are updated before each event, since the handlers only re-read them.
    /// </summary>
    [Service]
    public class QUATELORMediaService : Service
    {
        MediaPlayer player;
        Context playContext;
        QUATELORMediaServiceBinder binder;

        public event EventHandler MediaEnded;
        public event EventHandler MediaPrepared;
        public event EventHandler ErrorCatched;
        public event EventHandler MediaPlayingState;

        /// <summary>None until a track is loaded (and again after Stop or an error); Buffering while it loads.</summary>
        public PlaybackStateCode MediaPlayerState { get; private set; } = PlaybackStateCode.None;

        bool Loaded => MediaPlayerState != PlaybackStateCode.None && MediaPlayerState != PlaybackStateCode.Buffering;

        /// <summary>Milliseconds.</summary>
        public int Duration => Loaded ? player.Duration : 0;
        public int Position => Loaded ? player.CurrentPosition : 0;

        public override void OnCreate()
        {
            base.OnCreate();
            player = new MediaPlayer();
            player.SetAudioStreamType(Stream.Music);
            player.Prepared += OnPrepared;
            player.Completion += OnCompletion;
            player.Error += OnError;
        }

        public override IBinder OnBind(Intent intent)
        {
            return binder ?? (binder = new QUATELORMediaServiceBinder(this));
        }

        public override void OnDestroy()
        {
            player.Release();
            base.OnDestroy();
        }

        /// <summary>
        /// Loads and starts the track at Globals.iPlayNumber. Throws when the track has no playable source (no audio, or
        /// its offline file is gone), so that the callers can tell the user.
        /// </summary>
        public void PlayCurrentTrackFromCurrentList(Context context)
        {
            var list = AndroidGlobal.CurrentPlayingList;
            if (list == null || list.Count == 0) return;
            if (Globals.iPlayNumber < 0 || Globals.iPlayNumber >= list.Count) Globals.iPlayNumber = 0;
            playContext = context ?? this;
            AndroidGlobal.CurrentPlayingTrack = list[Globals.iPlayNumber];
            // Kept like the playing list, so the next start restores the track (MainActivity reads it).
            AndroidUserDefaultSetting.SetUserDefault("CurrentPlayingTrack", Newtonsoft.Json.JsonConvert.SerializeObject(AndroidGlobal.CurrentPlayingTrack));
            player.Reset();
            MediaPlayerState = PlaybackStateCode.None;
            string source = AndroidGlobal.CurrentPlayingTrack.UrlStream;
            if (source == null) throw new InvalidOperationException("No audio for track " + AndroidGlobal.CurrentPlayingTrack.Title);
            player.SetDataSource(source);
            MediaPlayerState = PlaybackStateCode.Buffering;
            Globals.isAudioPlaying = true;
            player.PrepareAsync();
        }

        public void StartOrPause(Context context)
        {
            if (MediaPlayerState == PlaybackStateCode.Playing)
            {
                PausePlay();
            }
            else
            {
                playContext = context ?? playContext;
                StartPlay();
            }
        }

        public void PausePlay()
        {
            if (MediaPlayerState != PlaybackStateCode.Playing) return;
            player.Pause();
            SetState(PlaybackStateCode.Paused);
        }

        /// <summary>Resumes a paused track; with nothing loaded, plays the current one.</summary>
        public void StartPlay()
        {
            if (MediaPlayerState == PlaybackStateCode.Paused)
            {
                player.Start();
                SetState(PlaybackStateCode.Playing);
            }
            else if (MediaPlayerState != PlaybackStateCode.Playing && MediaPlayerState != PlaybackStateCode.Buffering)
            {
                PlayCurrentTrackFromCurrentList(playContext);
            }
        }

        /// <summary>Next and Previous wrap around the list.</summary>
        public void Next()
        {
            Skip(1);
        }

        public void Previous()
        {
            Skip(-1);
        }

        public void Stop()
        {
            player.Reset();
            MediaPlayerState = PlaybackStateCode.None;
            Globals.isAudioPlaying = false;
        }

        public Task SeekTo(int position)
        {
            if (!Loaded) return Task.CompletedTask;
            var done = new TaskCompletionSource<bool>();
            EventHandler handler = null;
            handler = (sender, e) => { player.SeekComplete -= handler; done.TrySetResult(true); };
            player.SeekComplete += handler;
            player.SeekTo(position);
            return done.Task;
        }

        void Skip(int step)
        {
            var list = AndroidGlobal.CurrentPlayingList;
            if (list == null || list.Count == 0) return;
            Globals.iPlayNumber = ((Globals.iPlayNumber + step) % list.Count + list.Count) % list.Count;
            TryPlay();
        }

        void TryPlay()
        {
            try
            {
                PlayCurrentTrackFromCurrentList(playContext);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                OnError(player, null);
            }
        }

        void SetState(PlaybackStateCode state)
        {
            MediaPlayerState = state;
            Globals.isAudioPlaying = state == PlaybackStateCode.Playing;
            MediaPlayingState?.Invoke(this, EventArgs.Empty);
        }

        void OnPrepared(object sender, EventArgs e)
        {
            player.Start();
            MediaPlayerState = PlaybackStateCode.Playing;
            Globals.isAudioPlaying = true;
            Globals.HandlingOnError = false;
            PlayersUtility.SELBERIOPlayerPlayed(playContext, true);
            MediaPrepared?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>At the end of a track the next one starts; after the last one only when the list loops.</summary>
        void OnCompletion(object sender, EventArgs e)
        {
            var list = AndroidGlobal.CurrentPlayingList;
            if (list != null && (Globals.iPlayNumber + 1 < list.Count || Globals.isPlayListLoop))
            {
                Globals.iPlayNumber = (Globals.iPlayNumber + 1) % list.Count;
                AndroidGlobal.CurrentPlayingTrack = list[Globals.iPlayNumber];
                MediaEnded?.Invoke(this, EventArgs.Empty);
                TryPlay();
            }
            else
            {
                MediaPlayerState = PlaybackStateCode.Stopped;
                Globals.isAudioPlaying = false;
                Globals.LastPlaySong = true;
                MediaEnded?.Invoke(this, EventArgs.Empty);
            }
        }

        void OnError(object sender, MediaPlayer.ErrorEventArgs e)
        {
            player.Reset();
            MediaPlayerState = PlaybackStateCode.None;
            Globals.isAudioPlaying = false;
            Globals.HandlingOnError = true;
            ErrorCatched?.Invoke(this, EventArgs.Empty);
        }
    }

    public class QUATELORMediaServiceBinder : Binder
    {
        public QUATELORMediaServiceBinder(QUATELORMediaService service)
        {
            this.Service = service;
        }

        public QUATELORMediaService Service { get; private set; }
    }

    public class QUATELORMediaServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public event EventHandler ServiceConnected;

        /// <summary>Null until the service is connected.</summary>
        public QUATELORMediaServiceBinder Binder { get; private set; }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            this.Binder = service as QUATELORMediaServiceBinder;
            if (this.Binder != null) ServiceConnected?.Invoke(this, EventArgs.Empty);
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            this.Binder = null;
        }
    }

    /// <summary>The notification of the playing track, shown on the lock screen while the device is locked.</summary>
    public static class QUATELORMediaCallbackEvent
    {
        public static void BuildLockScreenNotification()
        {
            Notify(true);
        }

        public static void CancellAllNotifcation()
        {
            NotificationManagerCompat.From(Application.Context).CancelAll();
        }

        internal static void Notify(bool onLockScreen)
        {
            var track = AndroidGlobal.CurrentPlayingTrack;
            if (track == null) return;
            var builder = new NotificationCompat.Builder(Application.Context, "QUATELORMediaService")
                .SetContentTitle(track.Title)
                .SetContentText(track.AlbumTitle)
                .SetSmallIcon(Resource.Drawable.SELBERIO_Logo)
                .SetOngoing(Globals.isAudioPlaying);
            if (onLockScreen) builder.SetVisibility(NotificationCompat.VisibilityPublic);
            NotificationManagerCompat.From(Application.Context).Notify(AndroidGlobal.NOTIFICATION_ID, builder.Build());
        }
    }

    /// <summary>For SDK 20 and below, which have no lock-screen visibility.</summary>
    public static class QUATELORMediaCallbackEventCompat
    {
        public static void BuildLockScreenNotification()
        {
            QUATELORMediaCallbackEvent.Notify(false);
        }
    }
}
