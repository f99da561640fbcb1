// Stands in for the app's REST server and CDN (a local replacement), not the real one: hosting and request checks.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var server = new Server(Data.Load(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")), builder.Configuration["state"]);
var app = builder.Build();
app.Run(async ctx =>
{
    var req = ctx.Request;
    var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
    var body = form == null ? await new StreamReader(req.Body).ReadToEndAsync() : "";
    Reply r;
    try { lock (server) { r = server.Handle(ctx, form, body); server.Save(); } }
    catch (Exception e) { r = Reply.Error(500, "UnknownError", e.Message); }
    Console.WriteLine($"{req.Method} {req.Path}{req.QueryString} -> {r.Status}");
    ctx.Response.StatusCode = r.Status;
    if (r.Reason != null) ctx.Features.Get<IHttpResponseFeature>().ReasonPhrase = r.Reason;
    if (r.Body == null) return;
    ctx.Response.ContentType = r.Type;
    ctx.Response.ContentLength = r.Body.Length;
    await ctx.Response.Body.WriteAsync(r.Body);
});
Console.WriteLine("ApiServer (local stand-in) ready");
app.Run();

public record Reply(int Status, string Type = null, byte[] Body = null, string Reason = null)
{
    static readonly JsonSerializerOptions Opt = new() { IncludeFields = true };
    public static Reply Json(object o, int status = 200) => new(status, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(o, Opt));
    public static Reply Text(string s, string type) => new(200, type, Encoding.UTF8.GetBytes(s));
    public static Reply Error(int status, string code, string msg, string reason = null) => Json(new { Code = code, Message = msg }, status) with { Reason = reason };
    public static Reply NotFound => Error(404, "NotFound", "No such resource");
    public static Reply Forbidden(string msg = "Forbidden") => Error(403, "AccessDenied", msg);
}

public class Session { public string Access, Secret; public User User; public Institution Inst; public bool Free; }
// What the server changes (--state FILE keeps it between runs; without it, memory only). data.json stays as shipped.
public class State { public List<User> Users; public List<Folder> Folders; public List<Session> Sessions; public byte[] LinkKey; }

public partial class Server
{
    readonly Data D;
    readonly Dictionary<string, Session> Sessions = new();
    readonly byte[] LinkKey = RandomNumberGenerator.GetBytes(20);   // signs activation links, kept in the state file
    readonly string StateFile; string saved;
    static readonly JsonSerializerOptions StateOpt = new() { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

    public Server(Data d, string stateFile)
    {
        D = d; StateFile = stateFile;
        Sessions[d.Preview.AccessKey] = new Session { Access = d.Preview.AccessKey, Secret = d.Preview.SecretKey, Free = true };
        if (StateFile == null || !File.Exists(StateFile)) return;
        var st = JsonSerializer.Deserialize<State>(saved = File.ReadAllText(StateFile), StateOpt);
        D.Users = st.Users; D.Folders = st.Folders; LinkKey = st.LinkKey;
        foreach (var s in st.Sessions) { s.Inst = D.Institutions.FirstOrDefault(i => i.Code == s.Inst?.Code); Sessions[s.Access] = s; }
    }

    // After each request: writes the state file when something changed.
    public void Save()
    {
        if (StateFile == null) return;
        var json = JsonSerializer.Serialize(new State { Users = D.Users, Folders = D.Folders, Sessions = Sessions.Values.ToList(), LinkKey = LinkKey }, StateOpt);
        if (json != saved) File.WriteAllText(StateFile, saved = json);
    }

    public static string Sign(string text, byte[] key) => Convert.ToBase64String(HMACSHA1.HashData(key, Encoding.UTF8.GetBytes(text)));
    static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static string Key(int n) => Convert.ToHexString(RandomNumberGenerator.GetBytes(n));

    Session NewSession(User u, Institution inst)
    {
        var s = new Session { Access = Key(10), Secret = Key(20), User = u, Inst = inst };
        return Sessions[s.Access] = s;
    }

    // Header form (the app's AndroidAPISigningHelper.Authenticate): "NXS key:Base64(HMAC-SHA1(secret, StringToSign))" with
    // StringToSign = METHOD \n Content-MD5 \n Content-Type \n (Expires | x-nxs-date | Date) \n sorted other x-nxs headers, the
    // path, and "?" + sorted nxs* query parameters (none from the app). 401 for an unknown key, 403 for the rest.
    Reply CheckHeader(HttpRequest req, out Session s)
    {
        s = null;
        var m = Regex.Match(req.Headers.Authorization.ToString(), @"^NXS ([^:\s]+):(\S+)$");
        if (!m.Success) return Reply.Error(403, "InvalidArgument", "NXS authorization header is invalid. Expected NxsAccessKeyId:signature");
        if (!Sessions.TryGetValue(m.Groups[1].Value, out s))
            return Reply.Error(401, "InvalidAccessKey", "NXS authorization header is invalid. Provided key did not match active session");
        string expires = req.Query["Expires"], date = !string.IsNullOrEmpty(expires) ? expires
            : req.Headers["x-nxs-date"].FirstOrDefault() ?? req.Headers.Date.FirstOrDefault();
        if (string.IsNullOrEmpty(date)) return Reply.Forbidden("NXS authentication requires a valid Date or x-nxs-date header");
        if (!string.IsNullOrEmpty(expires)) { if (CheckExpires(expires) is { } e) return e; }
        // A date the server cannot read (another device culture) is let through; a readable one must be within 15 minutes.
        else if (DateTimeOffset.TryParse(date, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out var t)
                 && Math.Abs((DateTimeOffset.UtcNow - t).TotalMinutes) > 15)
            return Reply.Error(403, "RequestTimeTooSkewed", "The difference between the request time and the current time is too large.");
        var xnxs = req.Headers.Select(h => (k: h.Key.ToLowerInvariant(), v: h.Value.ToString()))
            .Where(h => h.k.StartsWith("x-nxs") && h.k != "x-nxs-date").OrderBy(h => h.k, StringComparer.Ordinal);
        var nxs = req.Query.Where(p => p.Key.ToLowerInvariant().StartsWith("nxs") && !Is(p.Key, "NXSAccessKeyId"))
            .OrderBy(p => p.Key.ToLowerInvariant(), StringComparer.Ordinal)
            .SelectMany(p => p.Value.Select(v => p.Key.ToLowerInvariant() + "=" + Uri.EscapeUriString(v))).ToList();
        var tail = string.Concat(xnxs.Select(h => h.k + ":" + h.v + "\n")) + req.Path.Value + (nxs.Count > 0 ? "?" + string.Join("&", nxs) : "");
        // Content-Type as received; also without parameters and empty, since a body-less request may lose the header on the way.
        var ct = req.ContentType ?? "";
        foreach (var c in new[] { ct, ct.Split(';')[0].Trim(), "" }.Distinct())
            if (Sign($"{req.Method}\n{req.Headers["Content-MD5"]}\n{c}\n{date}\n{tail}", Encoding.UTF8.GetBytes(s.Secret)) == m.Groups[2].Value) return null;
        return Reply.Error(403, "SignatureDoesNotMatch", "The request signature we calculated does not match the signature you provided. Check your key and signing method.");
    }

    // Query form (signed media links): ?NXSAccessKeyID=&Expires=&Signature= over "GET\n\n\n{Expires}\n{path}" + sorted nxs* params.
    Reply CheckLink(HttpRequest req, out Session s)
    {
        s = null;
        string key = req.Query["NXSAccessKeyId"], sig = req.Query["Signature"], exp = req.Query["Expires"];
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(sig)) return Reply.Error(403, "InvalidArgument", "NXS signed link is invalid");
        if (!Sessions.TryGetValue(key, out s)) return Reply.Error(401, "InvalidAccessKey", "Provided key did not match active session");
        if (CheckExpires(exp) is { } e) return e;
        var nxs = req.Query.Where(p => p.Key.ToLowerInvariant().StartsWith("nxs") && !Is(p.Key, "NXSAccessKeyId"))
            .Select(p => p.Key.ToLowerInvariant() + "=" + p.Value).OrderBy(p => p, StringComparer.Ordinal).ToList();
        var text = $"GET\n\n\n{exp}\n{req.Path.Value}" + (nxs.Count > 0 ? "?" + string.Join("&", nxs) : "");
        return Sign(text, Encoding.UTF8.GetBytes(s.Secret)) == sig ? null
            : Reply.Error(403, "SignatureDoesNotMatch", "The request signature we calculated does not match the signature you provided.");
    }

    static Reply CheckExpires(string exp) =>
        !long.TryParse(exp, out var x) ? Reply.Forbidden("Invalid date (should be seconds since epoch)")
        : x < DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? Reply.Forbidden("Request has Expired") : null;

    public Reply Handle(HttpContext ctx, IFormCollection form, string body)
    {
        var req = ctx.Request;
        string method = req.Method, path = req.Path.Value ?? "/", p = path;
        string F(string k) => form?[k].ToString() ?? "";
        bool free = false;
        while (p.StartsWith("/Free/", StringComparison.OrdinalIgnoreCase)) { free = true; p = p[5..]; }
        var seg = p.Trim('/').Split('/');
        p = "/" + string.Join("/", seg);
        bool Get = method == "GET", Post = method == "POST";

        // Unsigned calls.
        if (Get && p.StartsWith("/Version/CheckLatest/", StringComparison.OrdinalIgnoreCase)) return Reply.Json(D.Version);
        if (Post && Is(p, "/Auth/NMLLogin"))
        {
            var u = D.Users.FirstOrDefault(x => Is(x.UserName, F("username")) && x.Password == F("password"));
            return u == null ? Reply.Error(401, "Unauthorized", "Wrong user name or password") : SessionFor(u, null);
        }
        if (Post && Is(p, "/Auth/PasswordReset"))
        {
            var u = D.Users.FirstOrDefault(x => Is(x.Email, F("email")));
            if (u == null) return Reply.NotFound;
            Console.WriteLine($"mail to {u.Email}: a link to reset the password of {u.UserName}");
            return Reply.Json(true);
        }
        if (Get && Is(p, "/Auth"))
        {
            var ip = ctx.Connection.RemoteIpAddress?.MapToIPv4().ToString();
            var inst = D.Institutions.FirstOrDefault(i => i.Ips.Contains(ip));
            return inst == null ? Reply.Error(401, "Unauthorized", "No subscribing institution at " + ip) : InstSession(inst);
        }
        if (Post && Is(p, "/Auth/Code"))
        {
            var inst = D.Institutions.FirstOrDefault(i => i.Codes.Any(c => Is(c, F("authcode").Trim())));
            return inst == null ? Reply.Error(401, "Unauthorized", "Unknown activation code") : InstSession(inst);
        }
        if (Post && Is(p, "/Account/ActivateNMLUser")) return Activate(F("s"), F("sb"), F("u"), F("st"), F("e"));
        if (Get && seg.Length == 2 && Is(seg[0], "mobile")) return Page(seg[1]);
        if (Get && Is(p, "/sharedfiles/QUATELOR/XML/FeaturedNewAdditions.xml")) return Featured();
        if (Get && seg.Length == 3 && Is(seg[0], "images"))
            return D.Albums.Any(a => a.Id == Path.GetFileNameWithoutExtension(seg[2])) ? Blank() : Reply.NotFound;

        // Signed media links.
        if (Get && (Is(seg[0], "Stream") || Is(seg[0], "Media")))
        {
            if (CheckLink(req, out var ls) is { } bad) return bad;
            if (Expired(ls) is { } ex) return ex;
            return Is(seg[0], "Stream") ? Stream(ls, seg) : seg.Length == 4 && FindPlaylist(int.TryParse(seg[2], out var pid) ? pid : 0) != null ? Blank() : Reply.NotFound;
        }

        // Signed calls.
        if (CheckHeader(req, out var s) is { } refused) return refused;
        if (Is(p, "/Auth/Extend") && Get) return s.User == null ? Reply.Error(401, "Unauthorized", "No user session") : SessionFor(s.User, s);
        if (Is(p, "/Auth/Logout") && Get) { if (!s.Free) Sessions.Remove(s.Access); return Reply.Json(true); }   // the preview key is shared
        if (Is(p, "/Account/NMLUser/SD") && Post) return CreateUser(s, F("username"), F("password"), F("name"), F("email"));
        if (s.Inst != null && s.User == null) return Reply.Forbidden("A sign-up session may only create an account");
        if (Expired(s) is { } gone) return gone;
        if (Is(p, "/nml3search/hint") && Get) return Hint(req.Query["query"], req.Query["type"]);
        if (Post && (Is(seg[0], "StreamingLog") || Is(seg[0], "Stream"))) return Log(s, seg, F("playdate"));
        if (free != s.Free) return Reply.Forbidden(free ? "Preview paths need the preview key" : "Preview key outside preview paths");
        var q = req.Query;
        int.TryParse(q["P"], out var page); int.TryParse(q["PP"], out var per);
        page = Math.Max(page, 1); per = per > 0 ? per : 20;
        if (Get && Is(seg[0], "NMLAlbum"))
            return seg.Length == 1 ? Reply.Json(AlbumPage("Albums", path, Recent(), page, per))
                : D.Albums.FirstOrDefault(a => Is(a.Id, seg[1])) is { } al ? Reply.Json(new[] { AlbumFull(al, Rate(s, q["bitrate"])) }) : Reply.NotFound;
        if (Get && Is(p, "/GetNewlyAddedList")) return Reply.Json(Paged(Recent(), page, per).Select(AlbumRow));
        if (Get && Is(p, "/GetCataloguesByRegion"))
            return D.Continents.SelectMany(c => c.Regions).Any(r => r.Id.ToString() == q["regionid"])
                ? Reply.Json(Paged(Recent().Where(a => a.RegionId.ToString() == q["regionid"]), page, per).Select(AlbumRow)) : Reply.NotFound;
        if (Get && Is(p, "/GetRegionsByContinent"))
            return D.Continents.FirstOrDefault(c => Is(c.Name, q["continent"])) is { } co
                ? Reply.Json(Paged(co.Regions, page, per).Select(r => new { ContinentName = co.Name, RegionID = r.Id, RegionName = r.Name })) : Reply.NotFound;
        if (Get && Is(p, "/Lucidworks/Album")) return Reply.Json(AlbumPage("Search", path, Search(q["query"]), page, per));
        if (Is(seg[0], "NMLPlaylists") || Is(p, "/Playlists")) return Playlists(s, method, seg, free, form, body, req);
        return Reply.NotFound;
    }

    Reply Expired(Session s) => s.User != null && s.User.Ends < DateTime.UtcNow ? Reply.Error(401, "Unauthorized", "Subscription expired") : null;

    // Login and extend: the account's state decides the status the app tells apart.
    Reply SessionFor(User u, Session keep)
    {
        if (!u.Active) return Reply.Error(403, "AccessDenied", "Account not activated yet");
        if (u.Stale == "refuse") return Reply.Error(406, "Stale", "Student account needs to be renewed through the institution");
        if (u.Ends < DateTime.UtcNow) return Reply.Error(409, "Expired", "Subscription expired", "Subscription expired");
        var s = keep ?? NewSession(u, null);
        return Reply.Json(new
        {
            AccessKey = s.Access, SecretKey = s.Secret, Window = 86400, u.Subscriber, SubscriptionExpires = u.Ends.ToString("yyyy-MM-ddTHH:mm:ss"),
            u.StreamingType, u.BitRate, MemberName = u.Name, SubscriberCategory = u.Category, u.AutoRenew, StaleWarningAccount = u.Stale == "warn"
        });
    }

    Reply InstSession(Institution i)
    {
        if (Data.At(i.SubscriptionEnds) < DateTime.UtcNow) return Reply.Error(403, "AccessDenied", "The institution's subscription has ended");
        var s = NewSession(null, i);
        return Reply.Json(new
        {
            AccessKey = s.Access, SecretKey = s.Secret, Window = 3600, Subscriber = i.Name, SubscriptionExpires = Data.At(i.SubscriptionEnds).ToString("yyyy-MM-ddTHH:mm:ss"),
            StreamingType = "AAC", i.BitRate, MemberName = "", SubscriberCategory = i.Category, AutoRenew = "N", StaleWarningAccount = false
        });
    }

    string LinkSig(string sb, string u, string st, string e) => Convert.ToHexString(HMACSHA1.HashData(LinkKey, Encoding.UTF8.GetBytes($"{sb}|{u}|{st}|{e}")))[..16];

    Reply CreateUser(Session s, string user, string pw, string name, string email)
    {
        if (s.Inst == null) return Reply.Error(403, "AccessDenied", "Accounts are created through a subscribing institution");
        if (new[] { user, pw, name, email }.Any(string.IsNullOrWhiteSpace) || !email.Contains('@')) return Reply.Error(400, "InvalidArgument", "Missing or invalid fields");
        if (Data.At(s.Inst.SubscriptionEnds) < DateTime.UtcNow) return Reply.Error(403, "AccessDenied", "The institution's subscription has ended");
        if (D.Users.Any(x => Is(x.UserName, user) || Is(x.Email, email)))
            return Reply.Error(401, "Exists", "User name or e-mail already registered", "User name or e-mail address already registered");
        var u = new User
        {
            Id = D.Users.Count + 1, UserName = user, Password = pw, Name = name, Email = email, Subscriber = s.Inst.Name, Category = s.Inst.Category,
            SubscriptionEnds = s.Inst.SubscriptionEnds, AutoRenew = "N", BitRate = s.Inst.BitRate, StreamingType = "AAC"
        };
        D.Users.Add(u);
        string st = (D.Institutions.IndexOf(s.Inst) + 1).ToString(), e = DateTime.UtcNow.AddDays(7).ToString("yyyyMMddHHmmss"), id = u.Id.ToString();
        Console.WriteLine($"mail to {email}: activate at ralrelor://activation?s={LinkSig(s.Inst.Code, id, st, e)}&sb={s.Inst.Code}&u={id}&st={st}&e={e}");
        return Reply.Json(true);
    }

    Reply Activate(string sig, string sb, string uid, string st, string e)
    {
        if (sig != LinkSig(sb, uid, st, e)) return Reply.Forbidden("Invalid activation link");
        if (!DateTime.TryParseExact(e, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out var until) || until < DateTime.UtcNow)
            return Reply.Forbidden("Activation link has expired");
        var u = D.Users.FirstOrDefault(x => x.Id.ToString() == uid);
        if (u == null) return Reply.NotFound;
        if (u.Active) return Reply.Error(401, "Activated", "Account already activated");
        u.Active = true;
        return Reply.Json(true);
    }

    Reply Log(Session s, string[] seg, string playdate)
    {
        if (s.Free) return Reply.Forbidden("Preview plays are not logged");
        var t = FindTrack(seg[^3], seg[^2], seg[^1]);
        if (t == null) return Reply.NotFound;
        Console.WriteLine($"streaming log: user={s.User.UserName} track={t.Album.Id}/{t.Disc}/{t.Track} \"{t.Title}\" played={(playdate == "" ? DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff") + " (live)" : playdate + " (offline)")}");
        return Reply.Json(true);
    }

    TrackD FindTrack(string album, string disc, string track) =>
        D.Albums.FirstOrDefault(a => Is(a.Id, album))?.Tracks.FirstOrDefault(t => t.Disc.ToString() == disc && t.Track.ToString() == track);

    // The highest tier the session may use, or the asked one when it is allowed.
    string Rate(Session s, string asked)
    {
        var max = s.Free ? D.Preview.BitRate : s.User.BitRate;
        return D.BitRates.Contains(asked) && int.Parse(asked) <= int.Parse(max) ? asked : max;
    }
}
