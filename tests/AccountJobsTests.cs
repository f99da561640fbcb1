/*
 * Drives the app end to end through AppSession, which runs the server replacement and the host
 * program as separate processes, sends host commands and returns each printed screen as text, and
 * the tests check that text by substring. ServerLog gathers what the server printed, so tests can
 * check calls such as GET /Auth/Extend and the mails it would send. Stop and Start restart the
 * host over the same data folder, so a credential saved by one run is seen by the next. The later
 * tests call the credential store and signing helpers in this process instead, after UseDevice
 * points the device at a data folder. They set static Globals fields that stay set for the rest of
 * the process. DataFile gives a changed copy of the server's data.json, passed to the server as
 * "--data FILE".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Android.StandIn;
using RalreLor.Droid;
using RestSharp;
using Xunit;

namespace RalreLor.Tests
{
    /// <summary>Start, login and the account pages, run through the host program against the server replacement.</summary>
    public class AccountJobsTests
    {
        [Fact]
        public void NewerVersionShowsTheUpdatePrompt()
        {
            // The three changes set the version, build number and broadcast flag in the server
            // data, and the first screen is expected to show the update message.
            using var app = new AppSession("--data " + DataFile(d => d["Version"]["AppVersion"] = "1.1", d => d["Version"]["AppBuildNo"] = 2,
                d => d["Version"]["BroadCastVersion"] = true));
            Assert.Contains("lblAppMessage TextView \"A new version of NML World is available.\"", app.Screen);
            // Tapping btnYes should raise a VIEW intent for the store link and close the prompt.
            Assert.Contains("android.intent.action.VIEW https://store.example/apps/nmlworld", app.Do("tap btnYes"));
            Assert.DoesNotContain("btnYes", app.Screen);
        }

        [Fact]
        public void LogsInAndLandsOnHome()
        {
            // A new session starts with an empty data folder, so the host opens on the login
            // screen.
            using var app = new AppSession();
            app.Do("type txtUserName anna");
            app.Do("type txtPassword anna-pass");
            var home = app.Do("tap btnLogin");
            Assert.Contains("== HomePage", home);
            Assert.Contains("/images/low/FNV1001.gif", home);
        }

        [Fact]
        public void NextStartLogsInBySavedCredential_AndOpensOffline()
        {
            using var app = new AppSession();
            // LogIn's default password is NAME-pass, here "anna-pass".
            app.LogIn("anna");
            Assert.Contains("== OthersPage", app.Do("tap llOthersMenu"));
            app.Stop();
            // Stop keeps the data folder, so the restarted app uses the saved credential and
            // returns to the Others page without the login screen, extending the session with the
            // server.
            Assert.Contains("name TextView \"Anna Berg\"", app.Start());
            Assert.Contains("GET /Auth/Extend -> 200", app.ServerLog.ToString());
            app.Stop();
            // With the device offline, the saved credential alone still opens the Others page with
            // the member's name.
            var offline = app.Start("--offline");
            Assert.Contains("== OthersPage", offline);
            Assert.Contains("name TextView \"Anna Berg\"", offline);
        }

        [Fact]
        public void PreviewWithoutAnAccount()
        {
            using var app = new AppSession();
            Assert.Contains("t_title TextView \"Welcome to the Preview\"", app.Do("tap btnPreview"));
            Assert.Contains("playlist_folder_title TextView \"Morning Classics\"", app.Do("tap OK"));
            app.Do("tap llHomeMenu");
            // Opens the first featured item, then track 1, which a preview user may not play.
            app.Do("item recyclerFeaturedAdditions 0");
            Assert.Contains(Messages.Gen_PreviewNML_CannotPlay, app.Do("item LoadedAlbumTracksView 1"));
            app.Do("tap OK");
            Assert.Contains("name TextView \"Preview SELBERIO World\"", app.Do("tap llOthersMenu"));
            // Logging out of preview returns to the login screen, and preview can be entered
            // again.
            Assert.Contains("== MainActivity", app.Do("tap btnLogout"));
            Assert.Contains("Welcome to the Preview", app.Do("tap btnPreview"));
        }

        [Fact]
        public void ForgottenPassword()
        {
            using var app = new AppSession();
            app.Do("tap btnForgot");
            app.Do("type txttEmail anna.example.org");
            // An address without "@" is refused with the app's validation message; OK closes the
            // dialog.
            Assert.Contains(Messages.Val_InvalidEmail, app.Do("tap btnLogin"));
            app.Do("tap OK");
            app.Do("type txttEmail anna@example.org");
            Assert.Contains("lblDescription TextView \"" + Messages.Gen_SucResetPWD, app.Do("tap btnLogin"));
            Assert.Contains("mail to anna@example.org", app.ServerLog.ToString());
            Assert.Contains("== MainActivity", app.Do("tap btnSubmit"));
        }

        [Fact]
        public void SignUpFromAnInstitutionsNetwork()
        {
            using var app = new AppSession("--data " + DataFile(d => d["Institutions"][0]["Ips"].AsArray().Add("127.0.0.1")));
            Assert.Contains("Label_University TextView \"Northfield University\"", app.Do("tap btnSignup"));
            FillAccount(app, "Hanna", "Vik", "hanna-pass");
            app.Do("type Text_ConfirmPassword other");
            Assert.Contains(Messages.Val_PwdNotMatch, app.Do("tap Button_Submit"));
            app.Do("tap OK");
            app.Do("type Text_ConfirmPassword hanna-pass");
            Assert.Contains("lblTitle TextView \"Account Created\"", app.Do("tap Button_Submit"));
            // Assert.Matches reads the text as a regular expression, so its dots match any
            // character; the literal mail line still matches.
            Assert.Matches("mail to hanna@northfield.example: activate at ralrelor://activation", app.ServerLog.ToString());
        }

        [Fact]
        public void ActivationCodeThenActivationLink()
        {
            using var app = new AppSession();
            Assert.Contains("== CodeActivation", app.Do("tap btnSignup"));
            app.Do("type txtActivationCode NFU-0000");
            Assert.Contains(Messages.API_InvalidActCode, app.Do("tap btnSubmit"));
            app.Do("tap OK");
            app.Do("type txtActivationCode NFU-2025-WELCOME");
            Assert.Contains("Label_University TextView \"Northfield University\"", app.Do("tap btnSubmit"));
            FillAccount(app, "Gus", "Park", "gus-pass");
            Assert.Contains("== ConfirmationPage", app.Do("tap Button_Submit"));
            // The mail line holds the activation link; \S+ takes it up to the next whitespace,
            // query string included.
            string link = Regex.Match(app.ServerLog.ToString(), @"ralrelor://activation\S+").Value;
            app.Stop();
            // The link is the host's last argument, which it opens the app with as a VIEW intent.
            Assert.Contains("You have successfully activated", app.Start(link));
            app.Do("tap OK");
            // The new account's user name is First.Last, as filled in above.
            app.LogIn("Gus.Park", "gus-pass");
            Assert.Contains("== HomePage", app.Screen);
        }

        [Fact]
        public void LogOutStopsPlaybackAndForgetsTheCredential()
        {
            using var app = new AppSession();
            app.LogIn("anna");
            app.Do("item recyclerFeaturedAdditions 0");
            // Playing a track puts the mini player (ivLPlayerAlbumCover) on later screens; its
            // absence after logout and a new login shows playback stopped.
            app.Do("item LoadedAlbumTracksView 1");
            Assert.Contains("ivLPlayerAlbumCover", app.Do("tap llOthersMenu"));
            Assert.Contains("== MainActivity", app.Do("tap btnLogout"));
            Assert.Contains("GET /Auth/Logout -> 200", app.ServerLog.ToString());
            app.LogIn("anna");
            Assert.DoesNotContain("ivLPlayerAlbumCover", app.Do("tap llOthersMenu"));
            app.Do("tap btnLogout");
            app.Stop();
            // After logout a restart lands on the login screen, so the saved credential is gone.
            Assert.Contains("== MainActivity", app.Start());
        }

        [Fact]
        public void SubscriptionAndStudentWarnings_ExpiredRefused()
        {
            using var app = new AppSession();
            // The data file's users differ: ben gets a 10-day expiry warning, dora a student
            // confirmation, carl is refused.
            app.LogIn("ben");
            Assert.Contains("Your subscription expires in 10 days.", app.Screen);
            app.Do("tap OK");
            app.Do("tap llOthersMenu");
            app.Do("tap btnLogout");
            app.LogIn("dora");
            Assert.Contains("t1 TextView \"Confirm Your Student Access\"", app.Screen);
            app.Do("tap OK");
            app.Do("tap llOthersMenu");
            app.Do("tap btnLogout");
            app.LogIn("carl");
            Assert.Contains(Messages.API_Login_SubscriptionExpired, app.Screen);
            Assert.Contains("== MainActivity", app.Screen);
        }

        // The rules these jobs rest on.

        [Fact]
        public void Login_RefusalsShowTheAppsMessages()
        {
            using var app = new AppSession();
            // Empty user name is refused first, then empty password, each with a dialog closed by
            // OK.
            Assert.Contains(Messages.Val_NoUserName, app.Do("tap btnLogin"));
            app.Do("tap OK");
            app.Do("type txtUserName anna");
            Assert.Contains(Messages.Val_NoPassword, app.Do("tap btnLogin"));
            app.Do("tap OK");
            foreach (var (user, pass, msg) in new[] { ("anna", "wrong", Messages.API_Login_Unauthorized),
                ("emil", "emil-pass", Messages.API_StudentLogin_Stale), ("finn", "finn-pass", Messages.API_Login_Forbidden) })
            {
                app.LogIn(user, pass);
                Assert.Contains(msg, app.Screen);
                // After each refusal the user name field is printed empty; removing "\r" lets the
                // check hold where AppendLine writes CRLF.
                Assert.Contains("txtUserName EditText\n", app.Screen.Replace("\r", ""));
                app.Do("tap OK");
            }
            // The host's "offline" command cuts the network mid-session, so the login request
            // fails with the general failure message.
            app.Do("offline");
            app.LogIn("anna");
            Assert.Contains(Messages.Gen_Failure, app.Screen);
        }

        [Fact]
        public void SavedCredential_ExpiredOrUnknownSessionIsRefused()
        {
            using var app = new AppSession();
            // The host is stopped before this process writes the credential into its data folder,
            // and started again to read it.
            app.Stop();
            SaveCredential(app.DataDir, "ben", "K1", DateTime.UtcNow.AddDays(-2));
            // An expiry two days past is refused even offline, while six hours past still opens
            // Home offline.
            Assert.Contains(Messages.API_Login_SubscriptionExpired, app.Start("--offline"));
            app.Stop();
            SaveCredential(app.DataDir, "ben", "K1", DateTime.UtcNow.AddHours(-6));
            Assert.Contains("== HomePage", app.Start("--offline"));
            app.Stop();
            // Online, the app extends the written session, the server answers 401, and the app
            // shows the unauthorized message.
            Assert.Contains(Messages.API_Login_Unauthorized, app.Start());
            Assert.Contains("GET /Auth/Extend -> 401", app.ServerLog.ToString());
        }

        [Fact]
        public void ActivationLink_TamperedOrMalformedIsRefused()
        {
            using var app = new AppSession();
            app.Stop();
            // A link whose signature doesn't match is refused by the server with 403, and the app
            // shows a general error.
            Assert.Contains("An unknown error occurred", app.Start("ralrelor://activation?s=0000&sb=NFU&u=1&st=1&e=20991231000000"));
            Assert.Contains("POST /Account/ActivateNMLUser -> 403", app.ServerLog.ToString());
            app.Stop();
            Assert.Contains("An unknown error occurred", app.Start("ralrelor://activation?s=0000&sb=NFU"));
            app.Do("tap OK");
            app.Stop();
            // A later start without a link shows no dialog, so the error is not kept.
            Assert.DoesNotContain("== dialog", app.Start());
        }

        [Fact]
        public void CredentialStore_KeepsElevenFieldsAndForgetsOnRemove()
        {
            // Runs the app's code in this process with a fresh, empty data folder.
            UseDevice();
            var s = Session("AK", "SK", "2030-01-02T03:04:05");
            AndroidKeyChainUtility.AddCredential("anna", s);
            // Eleven fields in this order; the user name goes in ninth place and the expiry's
            // colons become underscores.
            Assert.Equal(new[] { "AK", "SK", "86400", "Anna Berg", "2030-01-02T03_04_05", "AAC", "320", "Anna Berg", "anna", "Individual", "N" },
                AndroidKeyChainUtility.GetSavedCredential());
            Globals.IsFreeUser = true;
            // While IsFreeUser is true the removal keeps all eleven fields; with it false the
            // store is emptied.
            AndroidKeyChainUtility.RemoveCredential();
            Assert.Equal(11, AndroidKeyChainUtility.GetSavedCredential().Length);
            Globals.IsFreeUser = false;
            AndroidKeyChainUtility.RemoveCredential();
            Assert.Empty(AndroidKeyChainUtility.GetSavedCredential());
        }

        [Fact]
        public void Signing_StringToSignIsCanonical()
        {
            var headers = new NameValueCollection { { "Content-Type", "application/json" }, { "X-NXS-Date", "Mon, 01 Jan 2029 12:00:00 GMT" },
                { "X-NXS-Zeta", "z" }, { "x-nxs-Alpha", "a" } };
            IDictionary parsed = new Dictionary<string, object>();
            // Traced: method, an empty line, Content-Type, the X-NXS-Date value, then the other
            // x-nxs- headers lowercased and sorted (alpha before zeta), then the path with its
            // query dropped.
            Assert.Equal("GET\n\napplication/json\nMon, 01 Jan 2029 12:00:00 GMT\nx-nxs-alpha:a\nx-nxs-zeta:z\n/Auth/Extend",
                AndroidAPISigningHelper.GenerateStringToSign("GET", "/Auth/Extend?x=1", headers, new NameValueCollection(), ref parsed));
            var pars = new NameValueCollection { { "Expires", "1900000000" }, { "NXSb", "2 3" }, { "nxsA", "1" }, { "NXSAccessKeyId", "AK" }, { "p", "1" } };
            // With an Expires parameter, its value takes the date line and the x-nxs-date header
            // is not listed; the query keeps the nxs parameters except NXSAccessKeyId, lowercased
            // and sorted, with values escaped, the space as %20, and "p" is dropped.
            Assert.Equal("PUT\n\n\n1900000000\n/x?nxsa=1&nxsb=2%203",
                AndroidAPISigningHelper.GenerateStringToSign("PUT", "/x", new NameValueCollection { { "x-nxs-date", "d" } }, pars, ref parsed));
            // parsed keeps the parameter under its given case with its value.
            Assert.Equal("1", parsed["nxsA"]);
            Assert.False(parsed.Contains("NXSAccessKeyId"));
        }

        [Fact]
        public void Signing_RequestHeaderAndMediaLinkCarryTheSessionsHmac()
        {
            // Authenticate and GetSignedStreamingUrl read this static session and URL.
            Globals.session = Session("AK", "SK", "2030-01-01T00:00:00");
            Globals.API_URL = "http://api.test";
            var request = new RestRequest("/Auth/Logout", Method.GET);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("X-NXS-Date", "Mon, 01 Jan 2029 12:00:00 GMT");
            AndroidAPISigningHelper.Authenticate(new RestClient(Globals.API_URL), request);
            // The header is "NXS ", the access key, ":" and the Base64 HMAC-SHA1 of the string to
            // sign under the secret key.
            Assert.Equal("NXS AK:" + Hmac("SK", "GET\n\napplication/json\nMon, 01 Jan 2029 12:00:00 GMT\n/Auth/Logout"),
                request.Parameters.Single(p => p.Name == "Authorization").Value);

            var url = new Uri(AndroidAPI.GetSignedStreamingUrl("/Stream/FNV1001/1/1"));
            var q = System.Web.HttpUtility.ParseQueryString(url.Query);
            Assert.Equal("AK", q["NXSAccessKeyID"]);
            // Expires is now plus the session's 86400-second Window; the 10-second range allows
            // for the time the test takes.
            Assert.InRange(long.Parse(q["Expires"]) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 86390, 86400);
            Assert.Equal(q["Signature"], AndroidAPISigningHelper.GenerateSignature(url, "SK"));
            // The link's string to sign has the Expires form traced above, with no content type.
            Assert.Equal(q["Signature"], Hmac("SK", "GET\n\n\n" + q["Expires"] + "\n/Stream/FNV1001/1/1"));
        }

        static void FillAccount(AppSession app, string first, string last, string password)
        {
            app.Do("type Text_FirstName " + first);
            app.Do("type Text_LastName " + last);
            app.Do("type Text_Email " + first.ToLowerInvariant() + "@northfield.example");
            app.Do("type Text_Password " + password);
            app.Do("type Text_ConfirmPassword " + password);
        }

        /// <summary>
        /// HMAC-SHA1 over the UTF-8 bytes of key and text, given as Base64, to check the app's
        /// signatures independently.
        /// </summary>
        static string Hmac(string key, string text) =>
            Convert.ToBase64String(HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));

        /// <summary>
        /// Fields other than the keys and expiry are fixed; the credential store test expects these
        /// values.
        /// </summary>
        static SessionModel Session(string access, string secret, string expires) => new SessionModel
        {
            AccessKey = access, SecretKey = secret, Window = 86400, Subscriber = "Anna Berg", SubscriptionExpires = expires, StreamingType = "AAC",
            BitRate = "320", MemberName = "Anna Berg", SubscriberCategory = "Individual", AutoRenew = "N"
        };

        /// <summary>The device's data folder and application context, for the app's code run in this process.</summary>
        static void UseDevice(string dataDir = null)
        {
            // Without dataDir each call gives a new, empty temp folder, so nothing saved earlier
            // is seen.
            Device.DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "ralrelor-tests-" + Guid.NewGuid().ToString("N"));
            // The object is discarded; only its construction is needed.
            _ = new Android.App.Application();
        }

        /// <summary>Writes the credential a login would have left, with the given expiry, into a device's data folder.</summary>
        static void SaveCredential(string dataDir, string user, string access, DateTime expires)
        {
            // Points the device at the session's folder so the restarted host finds the
            // credential.
            UseDevice(dataDir);
            // Globals are static and shared with the other tests here, so the flag is set
            // explicitly.
            Globals.IsFreeUser = false;
            // The expiry is written in the same format Session takes, with no time zone.
            AndroidKeyChainUtility.AddCredential(user, Session(access, "S", expires.ToString("yyyy-MM-ddTHH:mm:ss")));
        }

        /// <summary>A copy of the server replacement's data file with the given changes; returns its path.</summary>
        internal static string DataFile(params Action<JsonNode>[] changes)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "RalreLor.slnx"))) dir = dir.Parent;
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "ApiServer", "data.json")));
            // Changes are applied in order to the parsed tree before it is written.
            foreach (var c in changes) c(data);
            // A new file name per call keeps sessions with different data apart.
            var file = Path.Combine(Path.GetTempPath(), "ralrelor-data-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, data.ToJsonString());
            return file;
        }
    }
}
