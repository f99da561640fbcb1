// Stands in for the Android host (Android.Media): a player that keeps time without sound, not the real thing.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;

namespace Android.Media
{
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

    /// <summary>
    /// Reads the duration from the WAV header of its source (HTTP GET, which fails while the device is offline, or file) and
    /// lets the position run with real time while started; raises Prepared, Completion and Error on the UI loop.
    /// </summary>
    public partial class MediaPlayer
    {
        enum St { Idle, Initialized, Preparing, Prepared, Started, Paused, Completed, Error, End }
        static readonly HttpClient http = new HttpClient();
        readonly object gate = new object();
        readonly Stopwatch clock = new Stopwatch();
        St state;
        string source;
        int duration, basePos, generation;
        Timer endTimer;

        public event EventHandler Prepared, Completion, SeekComplete;
        public event EventHandler<ErrorEventArgs> Error;

        public partial class ErrorEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }

        public int Duration { get { lock (gate) return state >= St.Prepared && state <= St.Completed ? duration : 0; } }
        public int CurrentPosition { get { lock (gate) return Pos(); } }
        int Pos() => Math.Min(duration, basePos + (int)clock.ElapsedMilliseconds);

        public void SetDataSource(string path)
        {
            lock (gate) { Check(state == St.Idle, "setDataSource"); source = path; state = St.Initialized; }
        }
        /// <summary>
        /// The stream type is ignored here, where Android uses it to route the sound.
        /// </summary>
        public void SetAudioStreamType(Stream streamType) { }

        public void PrepareAsync()
        {
            int gen; string src;
            lock (gate) { Check(state == St.Initialized, "prepareAsync"); state = St.Preparing; gen = generation; src = source; }
            Task.Run(() =>
            {
                int d = -1;
                try { d = ReadDuration(src); } catch (Exception e) { Console.Error.WriteLine("MediaPlayer: " + src + ": " + e.Message); }
                Device.Post(() =>
                {
                    lock (gate)
                    {
                        if (gen != generation) return;
                        if (d < 0) state = St.Error; else { duration = d; basePos = 0; clock.Reset(); state = St.Prepared; }
                    }
                    if (d < 0) RaiseError(); else Prepared?.Invoke(this, EventArgs.Empty);
                });
            });
        }

        public void Start()
        {
            lock (gate)
            {
                if (state == St.Started) return;
                Check(state == St.Prepared || state == St.Paused || state == St.Completed, "start");
                if (state == St.Completed) basePos = 0;
                state = St.Started; clock.Restart(); ScheduleEnd();
            }
        }

        public void Pause()
        {
            lock (gate)
            {
                if (state != St.Started) return;
                basePos = Pos(); clock.Reset(); state = St.Paused; CancelEnd();
            }
        }

        public void SeekTo(int msec)
        {
            lock (gate)
            {
                Check(state >= St.Prepared && state <= St.Completed, "seekTo");
                basePos = Math.Clamp(msec, 0, duration);
                if (state == St.Started) { clock.Restart(); ScheduleEnd(); }
            }
            Device.Post(() => SeekComplete?.Invoke(this, EventArgs.Empty));
        }

        public void Reset() => Clear(St.Idle);
        public void Release() => Clear(St.End);

        void Clear(St to)
        {
            lock (gate) { generation++; CancelEnd(); clock.Reset(); basePos = duration = 0; source = null; state = to; }
        }

        void ScheduleEnd()
        {
            CancelEnd();
            int gen = generation;
            endTimer = new Timer(_ => Device.Post(() =>
            {
                lock (gate)
                {
                    if (gen != generation || state != St.Started) return;
                    if (Pos() < duration) { ScheduleEnd(); return; }
                    basePos = duration; clock.Reset(); state = St.Completed; CancelEnd();
                }
                Completion?.Invoke(this, EventArgs.Empty);
            }), null, Math.Max(0, duration - Pos()), Timeout.Infinite);
        }

        void CancelEnd() { endTimer?.Dispose(); endTimer = null; }

        void RaiseError()
        {
            var e = new ErrorEventArgs();
            Error?.Invoke(this, e);
            if (!e.Handled) { lock (gate) state = St.Completed; Completion?.Invoke(this, EventArgs.Empty); }
        }

        void Check(bool ok, string call)
        {
            // This throws InvalidOperationException here, where Android's player throws
            // IllegalStateException.
            if (!ok) throw new InvalidOperationException(call + " called in state " + state);
        }

        /// <summary>Duration in ms from the WAV header of a URL (HTTP GET) or a file.</summary>
        static int ReadDuration(string src)
        {
            if (string.IsNullOrEmpty(src)) throw new IOException("no data source");
            if (src.StartsWith("http://") || src.StartsWith("https://"))
            {
                if (!Device.Online) throw new IOException("the device is offline");
                using var resp = http.Send(new HttpRequestMessage(HttpMethod.Get, src), HttpCompletionOption.ResponseHeadersRead);
                resp.EnsureSuccessStatusCode();
                using var s = resp.Content.ReadAsStream();
                return WavDuration(s);
            }
            using var f = File.OpenRead(src.StartsWith("file://") ? new System.Uri(src).LocalPath : src);
            return WavDuration(f);
        }

        /// <summary>
        /// Only WAV data gives a duration here; any other format throws, and the player goes to its
        /// error state, where Android would decode formats such as MP3.
        /// </summary>
        static int WavDuration(System.IO.Stream s)
        {
            var r = new BinaryReader(s);
            string Id() { var b = r.ReadBytes(4); if (b.Length < 4) throw new EndOfStreamException(); return Encoding.ASCII.GetString(b); }
            if (Id() != "RIFF") throw new InvalidDataException("not a WAV stream");
            r.ReadInt32();
            if (Id() != "WAVE") throw new InvalidDataException("not a WAV stream");
            long byteRate = 0;
            while (true)
            {
                string id = Id();
                long size = r.ReadUInt32();
                if (id == "data")
                {
                    if (byteRate <= 0) throw new InvalidDataException("no fmt chunk");
                    return (int)(size * 1000 / byteRate);
                }
                var chunk = r.ReadBytes((int)(size + (size & 1)));
                if (id == "fmt " && chunk.Length >= 12) byteRate = BitConverter.ToInt32(chunk, 8);
            }
        }
    }
}

namespace Android.Media.Session
{
    public enum PlaybackStateCode { None = 0, Stopped = 1, Paused = 2, Playing = 3, FastForwarding = 4, Rewinding = 5, Buffering = 6, Error = 7, Connecting = 8, SkippingToPrevious = 9, SkippingToNext = 10, SkippingToQueueItem = 11 }
}
