// Stands in for the app's REST server and CDN (a local replacement), not the real one: the data file's shape.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;


public class Data
{
    public Site Site; public JsonElement Version; public Preview Preview; public List<string> BitRates;
    public List<User> Users; public List<Institution> Institutions; public List<Category> Categories;
    public List<Continent> Continents; public List<AlbumD> Albums; public List<Tab> Tabs; public List<Folder> Folders;

    public static readonly JsonSerializerOptions Opt = new() { IncludeFields = true, PropertyNameCaseInsensitive = true };

    public static Data Load(string file)
    {
        var d = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), Opt);
        int id = 0;
        for (int i = 0; i < d.Users.Count; i++) d.Users[i].Id = i + 1;
        foreach (var a in d.Albums)
        {
            var perDisc = new Dictionary<int, int>();
            foreach (var w in a.Works)
                foreach (var t in w.Tracks)
                {
                    t.ID = ++id; t.Work = w; t.Album = a; t.Disc = w.Disc;
                    t.Track = perDisc[w.Disc] = perDisc.GetValueOrDefault(w.Disc) + 1;
                    a.Tracks.Add(t); t.Seq = a.Tracks.Count;
                }
        }
        return d;
    }

    // "+N" / "-N" are days from today (end of that day, UTC), so the sample accounts keep their state; else a date.
    public static DateTime At(string s) => s[0] is '+' or '-'
        ? DateTime.UtcNow.Date.AddDays(int.Parse(s, CultureInfo.InvariantCulture)).AddSeconds(86399)
        : DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
}

public class Site { public string Name, SupportEmail, About; public List<Faq> Faq; public List<string> Privacy, Terms; }
public class Faq { public string Q, A; }
public class Preview { public string AccessKey, SecretKey, BitRate; }
public class User
{
    public int Id; public bool Active;
    public string UserName, Password, Name, Email, Subscriber, Category, SubscriptionEnds, AutoRenew, BitRate, StreamingType, Stale;
    public DateTime Ends => Data.At(SubscriptionEnds);
}
public class Institution { public string Code, Name, Category, SubscriptionEnds, BitRate; public List<string> Ips, Codes; }
public class Category { public int Id; public string Name; }
public class Continent { public string Name; public List<Region> Regions; }
public class Region { public int Id; public string Name; }
public class Contrib { public string type, name; }
public class AlbumD
{
    public string Id, Title, Label, LabelCode, Released, Country, Language, Cultural, Notes;
    public int CategoryId, RegionId, AddedDaysAgo; public bool Featured;
    public List<Contrib> Contributors; public List<Work> Works;
    [JsonIgnore] public List<TrackD> Tracks = new();
}
public class Work { public int Id, Disc = 1; public string Title; public List<Contrib> Contributors; public List<TrackD> Tracks; }
public class TrackD
{
    public string Title, Duration;
    [JsonIgnore] public int ID, Disc, Track, Seq; [JsonIgnore] public Work Work; [JsonIgnore] public AlbumD Album;
    public int Seconds => (int)TimeSpan.Parse(Duration, CultureInfo.InvariantCulture).TotalSeconds;
}
public class Tab { public string Key, Name, For; }   // For: "user" (own, editable), "institution" (students), "all"
public class Folder { public int Id; public string Tab, Owner, Name, Password; public List<Playlist> Playlists; }
public class Playlist { public int Id; public string Title; public List<PTrack> Tracks; }
public class PTrack { public string Album; public int Disc, Track; }
// The JSON body the app sends to add or remove playlist tracks.
public class TrackListBody { public string Title; public List<TrackRef> Tracks; }
public class TrackRef { public string title, albumcode; public int disc, track; }
