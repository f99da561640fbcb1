/*
 * Holds Android-side view models for tracks, playlists and audio-settings rows, plus the
 * application class that starts and binds the media service. TrackViewModel turns a track's audio
 * resource into something playable. If the resource is in the offline library, it gives back the
 * local file path. Otherwise it builds a signed API URL from the session keys in Globals. The
 * application registers itself for activity lifecycle callbacks and binds the service once,
 * guarded by a flag. It then hands out the service through the connection's binder, which is only
 * usable after the connection callback has fired.
 */
using System;
using System.Web;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Android.Content;
using Android.Runtime;
using Android.App;
using Android.Support.V4.App;
using Android.Graphics.Drawables;
using Android.Support.V4.Media;
using Android.OS;
using Android.Graphics;
using Android.Webkit;
using UniversalImageLoader.Core;
using Android.Support.V4.Content;
using Xamarin.Essentials;

using ListView = Android.Widget.ListView;
using Android.Views.Animations;
using Android.Animation;
using Android.Media;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Android.Renderscripts;
using Java.Lang;
using static Android.Webkit.WebView;
using static Android.Support.V7.Widget.RecyclerView;
using RestSharp;
using Java.Net;
using Newtonsoft.Json;
using static Android.Support.Design.Widget.NavigationView;
using Android.Media.Session;
using Android.Net;
using static Android.Support.V4.View.ViewPager;
using Android.Views.InputMethods;
using static Android.Media.MediaPlayer;

namespace RalreLor.Droid
{
    public class TrackViewModel : TrackGroupList
    {
        /// <summary>
        /// Each read creates a new FooterPlayerView pointing at this track, and JsonIgnore keeps it
        /// out of serialized output.
        /// </summary>
        [JsonIgnore]
        public FooterPlayerView viewPlayerFooter
        {
            get
            {
                return new FooterPlayerView() { CurrentTrack = this };
            }
        }

        /// <summary>
        /// Yields null when there is no resource or when an offline-library file is missing, so
        /// callers must treat null as not playable.
        /// </summary>
        public string UrlStream
        {
            get
            {
                if (this.Audio != null && !string.IsNullOrEmpty(this.Audio.Resource))
                {
                    // A resource containing the library path counts as a downloaded file and is
                    // returned as a plain path, never signed.
                    if (this.Audio != null && this.Audio.Resource.Contains(OfflineHelper.GetLibraryPath()))
                    {
                        if (System.IO.File.Exists(this.Audio.Resource))
                        {
                            return this.Audio.Resource;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    // Expiry is one day after the current UTC time, converted by ToInt; the same
                    // value is signed and sent as Expires, so the two must match.
                    var timeStamp = AndroidAPISigningHelper.ToInt(DateTime.UtcNow.AddDays(1));
                    // The signed text is GET, two empty lines, the expiry and the resource path,
                    // joined by newlines and signed with the session secret key.
                    var signature = AndroidAPISigningHelper.GenerateSignature(string.Format("{0}\n\n\n{1}\n{2}", "GET", timeStamp.ToString(), this.Audio.Resource), Globals.session.SecretKey);

                    // The signature is URL-encoded so it can sit inside the query string.
                    var urlAuthTokens = string.Format("?NXSAccessKeyID={0}&Expires={1}&Signature={2}", Globals.session.AccessKey, timeStamp.ToString(), HttpUtility.UrlEncode(signature));
                    return Globals.API_URL + this.Audio.Resource + urlAuthTokens;
                }
                return null;
            }
        }
    }


    public class PlaylistViewModel : ResourcesModel
    {
        public string MainArtwork { get; set; }
    }

    public class AudioSettingsItem
    {
        public bool EnabledItem { get; set; }
        public bool SelectedItem { get; set; }
        public string ItemText { get; set; }
        public string ItemDescription { get; set; }
    }


    /// <summary>
    /// The Application attribute registers this class as the app's Application object.
    /// </summary>
    [Application]
    public class QUATELORMusicApplication : Application, Application.IActivityLifecycleCallbacks
    {
        QUATELORMediaServiceConnection musicConnection;
        bool isBound;
        Intent musicIntent;

        Firebase.Analytics.FirebaseAnalytics fbaSELBERIO;

        public QUATELORMusicApplication(IntPtr handle, JniHandleOwnership transfer)
           : base(handle, transfer)
        {
        
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // After this call, the OnActivity methods below are invoked for every activity, but
            // their bodies are empty.
            this.RegisterActivityLifecycleCallbacks(this);

            this.BindSELBERIOService();
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
           
            this.UnregisterActivityLifecycleCallbacks(this);
        }

        public void BindSELBERIOService()
        {
            // isBound is set as soon as BindService is called, before the connection exists, so it
            // only prevents a second start and bind.
            if (this.isBound) return;
            //link service
            this.musicIntent = new Intent(this, typeof(QUATELORMediaService));
            // Starting the service as well as binding it keeps it running after UnbindService.
            this.StartService(musicIntent);

            this.musicConnection = new QUATELORMediaServiceConnection();

            this.musicConnection.ServiceConnected += (sender, e) =>
            {
                Android.Util.Log.Debug("QUATELORMusicApplication ", "Service Conected.....");
            };

            this.BindService(this.musicIntent, this.musicConnection, Bind.AutoCreate);

            this.isBound = true;
        }

        /// <summary>
        /// Binding is asynchronous, so reading this right after BindSELBERIOService can throw until
        /// ServiceConnected has supplied the binder.
        /// </summary>
        public QUATELORMediaService QUATELORMediaService
        {
            get
            {
                if (this.musicConnection.Binder == null)
                    throw new System.Exception("not bound yet");
                else
                    return this.musicConnection.Binder.Service;
            }
        }

        /// <summary>
        /// Clearing isBound lets BindSELBERIOService bind again; the started service itself is not
        /// stopped here.
        /// </summary>
        public void UnBind()
        {
            if (isBound)
            {
                this.UnbindService(this.musicConnection);
                this.isBound = false;
            }
        }

        /// <summary>
        /// Looks up the analytics instance on every call and stores it in fbaSELBERIO, which
        /// nothing else here reads.
        /// </summary>
        public Firebase.Analytics.FirebaseAnalytics GetTracker()
        {
            this.fbaSELBERIO = Firebase.Analytics.FirebaseAnalytics.GetInstance(this);
            return this.fbaSELBERIO;
        }

        public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
        {

        }

        public void OnActivityDestroyed(Activity activity)
        {

        }

        public void OnActivityPaused(Activity activity)
        {

        }

        public void OnActivityResumed(Activity activity)
        {

        }

        public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState)
        {

        }

        public void OnActivityStarted(Activity activity)
        {

        }

        public void OnActivityStopped(Activity activity)
        {

        }
    }
}
