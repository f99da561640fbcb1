/*
 * Wraps each server endpoint the Android app uses in a static async method that builds a RestSharp
 * request against Globals.API_URL, waits for RestSharp's completion callback through a
 * TaskCompletionSource, and returns the raw or typed response. Methods that run
 * CheckSessionVariables, apart from GetSignedStreamingUrl, also stamp an X-NXS-Date header and
 * pass the request through AndroidAPISigningHelper.Authenticate. GetSignedStreamingUrl instead
 * builds a signed query string itself. For free users, several paths gain Globals.Free_Prefix in
 * front. Most callbacks record an analytics event through LogApiEvent before completing the task,
 * and shared state comes from Globals (session keys, the free-user flag, the network flag) and the
 * application's Firebase tracker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Firebase.Analytics;
using Newtonsoft.Json;
using RestSharp;
using Xamarin.Essentials;

namespace RalreLor.Droid
{
    /// <summary>
    /// Stateless apart from the public path strings below: every call creates its own RestClient
    /// and request, so calls can run at the same time without sharing request objects.
    /// </summary>
    public class AndroidAPI
    {
        /// <summary>
        /// Checks the device's active network through ConnectivityManager and reports whether it is
        /// connected. It also writes the answer, inverted, into Globals.NetworkBroken.
        /// </summary>
        public static bool IfReadyToCallAPI(Android.Content.Context context)
        {
            bool flag = false;
            // ActiveNetworkInfo is null when the device has no default network, so the null test
            // must come before IsConnected is read.
            NetworkInfo activeNetworkInfo = ((ConnectivityManager)context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
            if (activeNetworkInfo != null && activeNetworkInfo.IsConnected)
            {
                flag = true;
                // The shared flag is written on both branches, so each call refreshes
                // Globals.NetworkBroken as well as returning the result.
                Globals.NetworkBroken = false;
            }
            else
            {
                flag = false;
                Globals.NetworkBroken = true;
            }
            return flag;
        }

        /// <summary>
        /// Passes only when a session exists and both its AccessKey and SecretKey are non-null;
        /// otherwise it calls NavigationUtility.GoBackToMainActivity. It neither throws nor returns
        /// a value, so the calling method carries on building its request after this call either
        /// way.
        /// </summary>
        static void CheckSessionVariables()
        {
            if (Globals.session == null || Globals.session.AccessKey == null || Globals.session.SecretKey == null)
            {
                NavigationUtility.GoBackToMainActivity();
            }
        }

        /// <summary>
        /// Sends one event to App Center, with no properties, and one to Firebase. The Firebase
        /// event is always named select_content, and the API event name goes in item_id, so
        /// different APIs can only be told apart in Firebase by that parameter.
        /// </summary>
        static void LogApiEvent(string eventName)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName, null);
            FirebaseAnalytics tracker = App.Current.QUATELORMusicApplication.GetTracker();
            Bundle bundle = new Bundle();
            bundle.PutString("item_id", eventName);
            tracker.LogEvent("select_content", bundle);
        }

        /// <summary>
        /// Same as the overload above, with the id added. It becomes the "id" property in App
        /// Center and item_name in Firebase.
        /// </summary>
        static void LogApiEvent(string eventName, string id)
        {
            // A fresh dictionary and Bundle are built for each call, so nothing carries over from
            // one event to the next.
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("id", id);
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName, properties);
            FirebaseAnalytics tracker = App.Current.QUATELORMusicApplication.GetTracker();
            Bundle bundle = new Bundle();
            bundle.PutString("item_id", eventName);
            bundle.PutString("item_name", id);
            tracker.LogEvent("select_content", bundle);
        }

        /// <summary>
        /// Relative resource paths that each RestClient resolves against Globals.API_URL. Paths
        /// ending in a slash are prefixes: something is appended after them, such as an album code,
        /// or another path is put in front of them.
        /// </summary>
        public static string Auth = "/Auth";
        public static string Login_OLD = "/Auth/Login";
        /// <summary>
        /// The path CallLogin posts to; the username, password and site fields travel as form
        /// parameters.
        /// </summary>
        public static string Login = "/Auth/NMLLogin";
        public static string AuthCode = "/Auth/Code";
        public static string ResetPWD = "/Auth/PasswordReset";
        /// <summary>
        /// Used after SearchLucidworks in CallSearch, so the combined path is "/Lucidworks/Album/",
        /// with Globals.Free_Prefix in front for free users.
        /// </summary>
        public static string SearchAlbum = "/Album/";
        public static string SearchLucidworks = "/Lucidworks";
        /// <summary>
        /// CallAlbumWithAlbumCode appends the album code to this path: an album code "X1" gives
        /// "/NMLAlbum/X1".
        /// </summary>
        public static string Album = "/NMLAlbum/";
        public static string AlbumOld = "/Album/";
        public static string PlayList = "/Playlists";
        public static string Extend = "/Auth/Extend";
        public static string LogOut = "/Auth/Logout";
        public static string GetPlayListOld = "/Playlists";
        public static string MyPlayListOld = "/Playlists/prv";
        public static string StudentPlayListOld = "/Playlists/std";
        public static string GetPlayList = "/NMLPlaylists";
        public static string MyPlayList = "/NMLPlaylists/prv";
        public static string StudentPlayList = "/NMLPlaylists/std";
        public static string CreateUserOLD = "/Account/User/SD";
        public static string CreateUser = "/Account/NMLUser/SD";
        public static string ActivateUser = "/Account/ActivateNMLUser";
        /// <summary>
        /// This path, ByRegion and ByContinent are each prefixed with Globals.Free_Prefix when
        /// Globals.IsFreeUser is set.
        /// </summary>
        public static string RecentlyAdded = "/GetNewlyAddedList";
        public static string ByRegion = "/GetCataloguesByRegion";
        public static string ByContinent = "/GetRegionsByContinent";

        // Check for latest version
        public static string CheckLatestVersion = "/Version/CheckLatest/android/nmlw";

        #region Version Check
        /// <summary>
        /// Unsigned GET with no session check and no analytics event, so it can run before any
        /// login.
        /// </summary>
        public static async Task<IRestResponse> CallCheckNewVersion()
        {
            // RestSharp's ExecuteAsync reports completion through a callback; the
            // TaskCompletionSource turns that callback into a Task the caller can await. The same
            // pattern is used by every network method below.
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestClient(Globals.API_URL);
            IRestRequest request = new RestRequest(AndroidAPI.CheckLatestVersion, Method.GET);
            request.AddHeader("Accept", "application/json");
            // RestSharp runs this callback for transport failures as well as for HTTP responses.
            // Errors therefore arrive as a response whose StatusCode, ErrorException and
            // ResponseStatus the caller must inspect, not as an exception from the await.
            client.ExecuteAsync(request, response =>
            {
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Login
        /// <summary>
        /// For Login
        /// </summary>
        /// <param name="userName"></param>
        public static async Task<IRestResponse> CallLogin(string userName, string password)
        {
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.Login, Method.POST);
            // On a POST, RestSharp sends these parameters as form fields in the body. The fixed
            // site value "nmlw" is sent by every auth-related call in this class.
            request.AddParameter("username", userName);
            request.AddParameter("password", password);
            request.AddParameter("site", "nmlw");
            request.AddHeader("Accept", "application/json");
            // The analytics event is logged inside the callback, so every attempt is recorded
            // whether the login succeeded or not. The username is not sent with the event.
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.RestRequestLoginAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// For Password reset
        /// </summary>
        /// <param name="email"></param>
        public static async Task<IRestResponse> CallPasswordReset(string email)
        {
            // Unsigned POST carrying the email address and the fixed site value; the email itself
            // is not passed to analytics.
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.ResetPWD, Method.POST);
            request.AddParameter("email", email);
            request.AddParameter("site", "nmlw");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.ResetPWDAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region CallAuthService
        /// <summary>
        /// For Calling the Auth Service
        /// </summary>
        public static async Task<IRestResponse> CallAuth()
        {
            // Because this is a GET, the site value travels in the query string, not in a body. No
            // session or signing is involved.
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.Auth, Method.GET);
            request.AddParameter("site", "nmlw");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.RestRequestIPAuthAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Create User Service
        /// <summary>
        /// For Creating User
        /// </summary>
        /// <param name="obj"></param>
        public static async Task<IRestResponse> CallCreateUser(UserModel obj)
        {
            // The session check comes first because the request is signed with the session keys
            // further down.
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.CreateUser, Method.POST);
            // The form content type matches how AddObject below sends the UserModel's properties
            // as form fields.
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            // The pattern gives an English weekday and month, a 24-hour time and a literal GMT
            // suffix. The backslash keeps the M of GMT from being read as the month specifier.
            // InvariantCulture stops the device locale from changing the names, and UtcNow keeps
            // the time in line with the GMT label.
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request.AddObject(obj);
            // Authenticate's return value replaces the local request. Everything added before this
            // line is on the request it receives, and anything added after goes onto the returned
            // object.
            request = AndroidAPISigningHelper.Authenticate(client, request);

            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.CreateUserAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Activate Code
        /// <summary>
        /// Unsigned POST with no session check. The activation code and the site value go as form
        /// fields, and only the API name is logged.
        /// </summary>
        public static async Task<IRestResponse> CallActivateCode(string activationCode)
        {
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.AuthCode, Method.POST);
            request.AddParameter("authcode", activationCode);
            request.AddParameter("site", "nmlw");
            request.AddHeader("AcceptType", "application/json");
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.RestRequestActivateCodeAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Extend 
        /// <summary>
        /// Signed GET with no body or parameters; it depends entirely on the current session keys
        /// for authentication.
        /// </summary>
        public static async Task<IRestResponse> CallExtend()
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.Extend, Method.GET);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.ExtendAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Activate User and Log Out
        /// <summary>
        /// The short parameter names are passed straight through as the s, sb, u, st and e form
        /// fields. None of them is reported to analytics.
        /// </summary>
        public static async Task<IRestResponse> CallActivateUser(string s_, string sb_, int u_, int st_, string e_)
        {
            // The int arguments u_ and st_ are handed to AddParameter as they are; RestSharp turns
            // them into their string form when it writes the form body.
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.ActivateUser, Method.POST);
            request.AddParameter("s", s_);
            request.AddParameter("sb", sb_);
            request.AddParameter("u", u_);
            request.AddParameter("st", st_);
            request.AddParameter("e", e_);
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.ActivateUserAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Signed GET. The session is checked first because signing needs the keys that this call
        /// sends to the server.
        /// </summary>
        public static async Task<IRestResponse> CallLogOut()
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(AndroidAPI.LogOut, Method.GET);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.LogOutAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Album
        /// <summary>
        /// Pages through albums: currentPageNo and perPage are sent as P and PP, and the response
        /// is deserialized into an Album.
        /// </summary>
        public static async Task<IRestResponse<Album>> CallGetAlbum(string perPage, string currentPageNo)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<Album>> tcs = new TaskCompletionSource<IRestResponse<Album>>();


            var client = new RestSharp.RestClient(Globals.API_URL);
            var finalAlbumURi = AndroidAPI.Album;
            // Free users get Globals.Free_Prefix + "/NMLAlbum/"; everyone else gets "/NMLAlbum/"
            // alone.
            if (Globals.IsFreeUser)
            {
                finalAlbumURi = Globals.Free_Prefix + AndroidAPI.Album;
            }
            IRestRequest request = new RestSharp.RestRequest(finalAlbumURi, Method.GET);
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            // Here the page parameters are added after Authenticate has returned, while
            // CallGetRecentAdditions adds them before it; whether they count in the signature
            // depends on AndroidAPISigningHelper.
            request.AddParameter("P", currentPageNo);
            request.AddParameter("PP", perPage);
            client.ExecuteAsync<Album>(request, response =>
            {
                LogApiEvent(Globals.GetAlbumAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Same shape as CallGetAlbum, but the response is deserialized as a list of
        /// AlbumListModel, and the paging parameters go on before signing.
        /// </summary>
        public static async Task<IRestResponse<List<AlbumListModel>>> CallGetRecentAdditions(string perPage, string currentPageNo)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<List<AlbumListModel>>> tcs = new TaskCompletionSource<IRestResponse<List<AlbumListModel>>>();


            var client = new RestSharp.RestClient(Globals.API_URL);
            var finalAlbumURi = AndroidAPI.RecentlyAdded;
            if (Globals.IsFreeUser)
            {
                finalAlbumURi = Globals.Free_Prefix + finalAlbumURi;
            }
            IRestRequest request = new RestSharp.RestRequest(finalAlbumURi, Method.GET);
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request.AddParameter("P", currentPageNo);
            request.AddParameter("PP", perPage);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<List<AlbumListModel>>(request, response =>
            {
                LogApiEvent(Globals.GetRecentAdditionsAPI);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        /// <summary>
        /// Adds regionid to the paging parameters. The region id is also sent to analytics as the
        /// event's id, so one region's requests can be picked out in the events.
        /// </summary>
        public static async Task<IRestResponse<List<AlbumListModel>>> GetCataloguesByRegion(string perPage, string currentPageNo, string regionID)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<List<AlbumListModel>>> tcs = new TaskCompletionSource<IRestResponse<List<AlbumListModel>>>();


            var client = new RestSharp.RestClient(Globals.API_URL);
            var finalAlbumURi = AndroidAPI.ByRegion;
            if (Globals.IsFreeUser)
            {
                finalAlbumURi = Globals.Free_Prefix + finalAlbumURi;
            }
            IRestRequest request = new RestSharp.RestRequest(finalAlbumURi, Method.GET);
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request.AddParameter("P", currentPageNo);
            request.AddParameter("PP", perPage);
            request.AddParameter("regionid", regionID);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<List<AlbumListModel>>(request, response =>
            {
                LogApiEvent(Globals.GetCataloguesByRegionAPI, regionID);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        /// <summary>
        /// Deserializes into ContinentRegionModel entries. The continent id goes out as the
        /// continent parameter and is also logged as the analytics id.
        /// </summary>
        public static async Task<IRestResponse<List<ContinentRegionModel>>> GetRegionsByContinent(string perPage, string currentPageNo, string continentID)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<List<ContinentRegionModel>>> tcs = new TaskCompletionSource<IRestResponse<List<ContinentRegionModel>>>();


            var client = new RestSharp.RestClient(Globals.API_URL);
            var finalAlbumURi = AndroidAPI.ByContinent;
            if (Globals.IsFreeUser)
            {
                finalAlbumURi = Globals.Free_Prefix + finalAlbumURi;
            }
            IRestRequest request = new RestSharp.RestRequest(finalAlbumURi, Method.GET);
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request.AddParameter("P", currentPageNo);
            request.AddParameter("PP", perPage);
            request.AddParameter("continent", continentID);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<List<ContinentRegionModel>>(request, response =>
            {
                LogApiEvent(Globals.GetRegionsByContinentAPI, continentID);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        #region Search Results

        /// <summary>
        /// Searches albums page by page. Paging uses lowercase p and pp here, unlike the uppercase
        /// P and PP in the album list calls.
        /// </summary>
        public static async Task<IRestResponse<Album>> CallSearch(string perpage, string cpageNumber, string searchtext)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<Album>> tcs = new TaskCompletionSource<IRestResponse<Album>>();


            var client = new RestSharp.RestClient(Globals.API_URL);
            // This first value survives only on the free-user branch, where Free_Prefix +
            // "/Lucidworks" is put in front of it; the other branch overwrites it with
            // "/Lucidworks/Album/".
            var finalSearchURi = AndroidAPI.SearchAlbum;
            if (Globals.IsFreeUser)
            {
                finalSearchURi = Globals.Free_Prefix + AndroidAPI.SearchLucidworks + finalSearchURi;
            }
            else
            {
                finalSearchURi = AndroidAPI.SearchLucidworks + AndroidAPI.SearchAlbum;
            }
            IRestRequest request = new RestSharp.RestRequest(finalSearchURi, Method.GET);
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            request.AddParameter("query", searchtext);
            request.AddParameter("p", cpageNumber);
            request.AddParameter("pp", perpage);
            client.ExecuteAsync<Album>(request, response =>
            {
                // The raw search text is logged as the analytics id, so every search term the user
                // types is reported.
                LogApiEvent(Globals.SearchResultAPI, searchtext);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        /// <summary>
        /// Fetches search hints from a fixed path with no free-user prefix. It returns the untyped
        /// response and logs no analytics event.
        /// </summary>
        public static async Task<IRestResponse> CallSearchHint(string searchText, string searchType)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            var client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest("/nml3search/hint", Method.GET);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            // The hint text is passed as it is; RestSharp applies the URL encoding itself.
            request.AddParameter("query", searchText);
            request.AddParameter("type", searchType);
            client.ExecuteAsync(request, response =>
            {
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        #endregion

        /// <summary>
        /// The caller passes the full relative resource path. No free-user prefix is added, and the
        /// typed response is a ResourceModel.
        /// </summary>
        public static async Task<IRestResponse<ResourceModel>> CallGetCurrentUserPlayList(string resource)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<ResourceModel>> tcs = new TaskCompletionSource<IRestResponse<ResourceModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            // The try only covers building and dispatching the request. If an exception is caught
            // here, it is set on tcs and the await below rethrows it.
            try
            {
                // CheckSessionVariables and the client creation above sit outside the try, so only
                // the steps from here on are caught.
                IRestRequest request = new RestSharp.RestRequest(resource, Method.GET);
                request.AddHeader("Accept", "application/json");
                request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
                request = AndroidAPISigningHelper.Authenticate(client, request);
                client.ExecuteAsync<ResourceModel>(request, response =>
                {
                    LogApiEvent(Globals.GetPlayListAPI, resource);
                    tcs.SetResult(response);
                });
            }
            catch (Exception e)
            {
                // The message is written to the console before the exception goes to the task, so
                // the failure shows in the device log even if the caller swallows it.
                Console.WriteLine(e.Message);
                tcs.TrySetException(e);
            }
            return await tcs.Task;
        }


        /// <summary>
        /// Sends an OPTIONS request for the given resource and returns the raw response, with no
        /// analytics event. Free users get the prefixed path and XML headers, and others get JSON
        /// headers. The caller therefore has to read the body in the format that matches
        /// Globals.IsFreeUser.
        /// </summary>
        public static async Task<IRestResponse> CallCheckUserRight(string resource)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            // Starts as the caller's resource and gains Globals.Free_Prefix only on the free-user
            // branch.
            var finalres = resource;
            if (Globals.IsFreeUser)
            {
                finalres = Globals.Free_Prefix + finalres;
                IRestRequest request = new RestSharp.RestRequest(finalres, Method.OPTIONS);
                request.AddHeader("Content-Type", "application/xml");
                request.AddHeader("Accept", "application/xml");
                request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
                request = AndroidAPISigningHelper.Authenticate(client, request);
                client.ExecuteAsync(request, response =>
                {
                    tcs.SetResult(response);
                });
            }
            else
            {
                IRestRequest request = new RestSharp.RestRequest(finalres, Method.OPTIONS);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Accept", "application/json");
                request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
                request = AndroidAPISigningHelper.Authenticate(client, request);
                client.ExecuteAsync(request, response =>
                {
                    tcs.SetResult(response);
                });
            }

            return await tcs.Task;
        }





        /// <summary>
        /// Loads an album's tracks by code and deserializes them into a list of TrackListModel.
        /// </summary>
        public static async Task<IRestResponse<List<TrackListModel>>> CallAlbumWithAlbumCode(string albumCode)
        {
            CheckSessionVariables();
            // The bit rate is read for every user but sent only to non-free users below.
            string audioBitRate = PlayersUtility.GetAudioBitRate();
            TaskCompletionSource<IRestResponse<List<TrackListModel>>> tcs = new TaskCompletionSource<IRestResponse<List<TrackListModel>>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            var finalAlbumURi = AndroidAPI.Album + albumCode;
            if (Globals.IsFreeUser)
            {
                // Builds the same path as the line above with Globals.Free_Prefix in front, for
                // example Free_Prefix + "/NMLAlbum/X1".
                finalAlbumURi = Globals.Free_Prefix + AndroidAPI.Album + albumCode;
            }
            IRestRequest request = new RestSharp.RestRequest(finalAlbumURi, Method.GET);
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            if (!Globals.IsFreeUser)
            {
                request.AddParameter("bitrate", audioBitRate);
            }
            // oscode is sent for every user, free or not, after signing, together with bitrate
            // when that is present.
            request.AddParameter("oscode", OSUtility.AOSVersion);
            client.ExecuteAsync<List<TrackListModel>>(request, response =>
            {
                LogApiEvent(Globals.GetAlbumAPI, albumCode);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// List API For nml whole sale
        /// </summary>
        /// <param name="resource"></param>
        public static async Task<IRestResponse<ResourceModel>> CallMenuItems(string resource)
        {
            // Fetches a menu or list resource as a ResourceModel, with Globals.Free_Prefix put in
            // front for free users.
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<ResourceModel>> tcs = new TaskCompletionSource<IRestResponse<ResourceModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            var finalres = resource;
            if (Globals.IsFreeUser)
            {
                finalres = Globals.Free_Prefix + resource;
            }
            IRestRequest request = new RestSharp.RestRequest(finalres, Method.GET);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<ResourceModel>(request, response =>
            {
                // Logs the caller's resource, not the prefixed path that was actually requested,
                // and logs it under the playlist event name.
                LogApiEvent(Globals.GetPlayListAPI, resource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Same request as the folder and playlist loads, but the response is returned untyped, so
        /// the caller deserializes response.Content itself. It adds bitrate for non-free users and
        /// oscode for everyone, and no free-user prefix is applied to the path.
        /// </summary>
        public static async Task<IRestResponse> CallGetFolderList_Plain(string resource)
        {
            CheckSessionVariables();
            string audioBitRate = PlayersUtility.GetAudioBitRate();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.GET);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            if (!Globals.IsFreeUser)
            {
                request.AddParameter("bitrate", audioBitRate);
            }
            request.AddParameter("oscode", OSUtility.AOSVersion);
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.GetPlayListAPI, resource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Posts one streaming-log entry to the caller's AudioResource path. The audio path is also
        /// the analytics id.
        /// </summary>
        public static async Task<IRestResponse> CreateSingleStreamingLog(string AudioResource, string PlayDate = "")
        {
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            CheckSessionVariables();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);

            IRestRequest request = new RestSharp.RestRequest(AudioResource, Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            // With the default empty PlayDate, or with null, the playdate field is left out
            // completely and is not sent as an empty value.
            if (!string.IsNullOrEmpty(PlayDate))
            {
                request.AddParameter("playdate", PlayDate);
            }

            request = AndroidAPISigningHelper.Authenticate(client, request);

            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.CreateStreamingLogAPI, AudioResource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Generate signed URL for audio Streaming.
        /// </summary>
        /// <param name="strResource"></param>
        /// <returns></returns>
        public static string GetSignedStreamingUrl(string strResource)
        {
            // Builds a signed URL locally and makes no network call. The query string carries the
            // access key, an expiry and a signature computed from the secret key.
            CheckSessionVariables();
            // The same test as CheckSessionVariables is repeated here because that method only
            // navigates and does not end this one; without it, a missing key would fail while the
            // signature is built.
            if (Globals.session == null || Globals.session.AccessKey == null || Globals.session.SecretKey == null)
            {
                return null;
            }
            // The expiry is one day after the current UTC time, in whatever integer form
            // AndroidAPISigningHelper.ToInt produces.
            int expires = AndroidAPISigningHelper.ToInt(DateTime.UtcNow.AddDays(1));
            // The signed text is GET, two empty lines, the expiry and the resource, joined by
            // newlines: for expiry E and resource "/x" it is "GET\n\n\nE\n/x". Changing this
            // layout changes the signature.
            var signature = AndroidAPISigningHelper.GenerateSignature(string.Format("{0}\n\n\n{1}\n{2}", "GET", expires.ToString(), strResource), Globals.session.SecretKey);
            // The signature is URL-encoded so any reserved characters in it, such as +, / or =,
            // survive the query string. The access key and expiry are inserted without encoding.
            var signedQuery = string.Format("?NXSAccessKeyID={0}&Expires={1}&Signature={2}", Globals.session.AccessKey, expires.ToString(), System.Web.HttpUtility.UrlEncode(signature));
            // Produces API_URL + resource + "?NXSAccessKeyID=...&Expires=...&Signature=...", so
            // strResource must start with the path separator that API_URL lacks.
            return Globals.API_URL + strResource + signedQuery;
        }

        /// <summary>
        /// Creates a folder under the given resource. Only Name is set on the model that AddObject
        /// sends as form fields, and the new folder comes back as a ResourceModel.
        /// </summary>
        public static async Task<IRestResponse<ResourceModel>> CallAddFolder(string resource, string folderName)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<ResourceModel>> tcs = new TaskCompletionSource<IRestResponse<ResourceModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            ResourceModel addFolderModel = new ResourceModel();
            addFolderModel.Name = folderName;
            request.AddObject(addFolderModel);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<ResourceModel>(request, response =>
            {
                LogApiEvent(Globals.AddFolderAPI, folderName);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Signed DELETE that asks for XML; the raw response is returned, and the deleted resource
        /// path is logged.
        /// </summary>
        public static async Task<IRestResponse> CallDeleteFolder(string resource)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.DELETE);
            request.AddHeader("Content-Type", "application/xml");
            request.AddHeader("Accept", "application/xml");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.DeleteFolderAPI, resource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// The same resource is both the PUT target and the Resource form field, with the new name
        /// in Name.
        /// </summary>
        public static async Task<IRestResponse<ResourceModel>> CallRenameFolder(string resource, string newFolderName)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<ResourceModel>> tcs = new TaskCompletionSource<IRestResponse<ResourceModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.PUT);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            ResourceModel renameFolderModel = new ResourceModel();
            renameFolderModel.Name = newFolderName;
            renameFolderModel.Resource = resource;
            request.AddObject(renameFolderModel);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<ResourceModel>(request, response =>
            {
                LogApiEvent(Globals.RenameFolderAPI, newFolderName);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Builds the same POST as CallAddPlaylistToFolder, a TrackListModel with only Title set,
        /// but deserializes the reply as a ResourceModel for the menu code. It logs under the
        /// folder event name.
        /// </summary>
        public static async Task<IRestResponse<ResourceModel>> CallAddPlaylistToFolder_ForMenu(string resource, string playlistname)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<ResourceModel>> tcs = new TaskCompletionSource<IRestResponse<ResourceModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            TrackListModel addPlaylistModel = new TrackListModel();
            addPlaylistModel.Title = playlistname;
            request.AddObject(addPlaylistModel);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<ResourceModel>(request, response =>
            {
                LogApiEvent(Globals.AddFolderAPI, playlistname);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Renames a playlist by sending Title and Resource as form fields in a signed PUT. The new
        /// name is logged as the analytics id.
        /// </summary>
        public static async Task<IRestResponse<ResourceModel>> CallRenamePlaylist(string resource, string newPlaylistName)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<ResourceModel>> tcs = new TaskCompletionSource<IRestResponse<ResourceModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.PUT);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            TrackListModel renamePlaylistModel = new TrackListModel();
            renamePlaylistModel.Title = newPlaylistName;
            renamePlaylistModel.Resource = resource;
            request.AddObject(renamePlaylistModel);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<ResourceModel>(request, response =>
            {
                LogApiEvent(Globals.RenamePlayerListAPI, newPlaylistName);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Signed DELETE with no body. The playlist path is the target and also the analytics id.
        /// </summary>
        public static async Task<IRestResponse> CallDeletePlayList(string resource)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.DELETE);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.DeletePlayerListAPI, resource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }
        /// <summary>
        /// Removes tracks by sending a JSON body in a DELETE request. The body holds the playlist
        /// title and the tracks, each identified by album code, disc and track number.
        /// </summary>
        public static async Task<IRestResponse> CallDeletePlaylistTrack(string resource, TrackListModel trackListModal)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.DELETE);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            var body = new TrackList();
            body.Title = trackListModal.Title;
            List<Track> list = new List<Track>();
            // If trackListModal.Tracks is null, this query throws ArgumentNullException before
            // anything is sent, and because the method is async the exception surfaces when the
            // returned task is awaited.
            list = (from t in trackListModal.Tracks
                    select new Track
                    {
                        title = t.Title,
                        albumcode = t.AlbumCode,
                        disc = t.Disc,
                        track = t.Track
                    }).ToList();
            body.Tracks = list;
            // RequestFormat must be set to Json before AddBody, because AddBody serializes the
            // body in the request's current format.
            request.RequestFormat = DataFormat.Json;
            request.AddBody(body);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync(request, response =>
            {
                // Logged under the update-playlist event name, the same one CallUpdatePlaylist
                // uses, with the resource as id.
                LogApiEvent(Globals.UpdatePlayListAPI, resource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Same form POST as CallAddPlaylistToFolder_ForMenu, but the reply is deserialized as a
        /// TrackListModel.
        /// </summary>
        public static async Task<IRestResponse<TrackListModel>> CallAddPlaylistToFolder(string resource, string playlistName)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse<TrackListModel>> tcs = new TaskCompletionSource<IRestResponse<TrackListModel>>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("AcceptType", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            TrackListModel addPlaylistModel = new TrackListModel();
            addPlaylistModel.Title = playlistName;
            request.AddObject(addPlaylistModel);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync<TrackListModel>(request, response =>
            {
                LogApiEvent(Globals.AddFolderAPI, playlistName);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Sends the whole track list in a JSON body with PUT; the body is built just as in
        /// CallDeletePlaylistTrack. The playlist title and each track's title, album code, disc and
        /// track number go to the resource path.
        /// </summary>
        public static async Task<IRestResponse> CallUpdatePlaylist(string resource, TrackListModel trackListModal)
        {
            CheckSessionVariables();
            TaskCompletionSource<IRestResponse> tcs = new TaskCompletionSource<IRestResponse>();
            IRestClient client = new RestSharp.RestClient(Globals.API_URL);
            IRestRequest request = new RestSharp.RestRequest(resource, Method.PUT);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-NXS-Date", DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss G\\MT", CultureInfo.InvariantCulture));
            var body = new TrackList();
            body.Title = trackListModal.Title;
            List<Track> list = new List<Track>();
            // As in the delete call, a null Tracks collection throws here before the request is
            // signed or sent.
            list = (from t in trackListModal.Tracks
                    select new Track
                    {
                        title = t.Title,
                        albumcode = t.AlbumCode,
                        disc = t.Disc,
                        track = t.Track
                    }).ToList();
            body.Tracks = list;
            request.RequestFormat = DataFormat.Json;
            request.AddBody(body);
            request = AndroidAPISigningHelper.Authenticate(client, request);
            client.ExecuteAsync(request, response =>
            {
                LogApiEvent(Globals.UpdatePlayListAPI, resource);
                tcs.SetResult(response);
            });
            return await tcs.Task;
        }

    }
}
