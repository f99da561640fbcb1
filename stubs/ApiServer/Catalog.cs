// Stands in for the app's REST server and CDN (a local replacement), not the real one: catalogue, media and pages.
using System.Net;
using System.Xml.Linq;


public partial class Server
{
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
    static Reply Blank() => new(200, "image/gif", Gif);

    IEnumerable<AlbumD> Recent() => D.Albums.OrderBy(a => a.AddedDaysAgo);
    static List<T> Paged<T>(IEnumerable<T> all, int page, int per) => all.Skip((page - 1) * per).Take(per).ToList();
    string Cat(AlbumD a) => D.Categories.FirstOrDefault(c => c.Id == a.CategoryId)?.Name ?? "";
    string RegionName(AlbumD a) => D.Continents.SelectMany(c => c.Regions).FirstOrDefault(r => r.Id == a.RegionId)?.Name ?? "";
    static DateTime Added(AlbumD a) => DateTime.UtcNow.Date.AddDays(-a.AddedDaysAgo);
    static object Label(AlbumD a) => new { Description = a.Label, Resource = a.LabelCode, Secure = false, Readonly = true };

    object AlbumRow(AlbumD a) => new { CatalogueID = a.Id, CatalogueName = a.Title, Category = Cat(a), a.LabelCode, LabelName = a.Label, UpdatedDate = Added(a), Resource = "/NMLAlbum/" + a.Id };

    object Summary(AlbumD a) => new
    {
        a.Id, a.Title, Resource = "/NMLAlbum/" + a.Id, Category = Cat(a), label = Label(a), Secure = false, Readonly = true,
        Artwork = new { Resource = "/images/hi/" + a.Id + ".jpg" }, ArtworkLowRes = new { Resource = "/images/low/" + a.Id + ".gif" }, ReleaseDate = Added(a)
    };

    object AlbumPage(string name, string path, IEnumerable<AlbumD> all, int page, int per)
    {
        var l = all.ToList();
        return new { name, resource = path, secure = false, readOnly = true, currentPage = page, pageSize = per, totalPages = (l.Count + per - 1) / per, trackLists = Paged(l, page, per).Select(Summary) };
    }

    object AlbumFull(AlbumD a, string rate) => new
    {
        a.Id, a.Title, Resource = "/NMLAlbum/" + a.Id, Category = Cat(a), label = Label(a), Secure = false, Readonly = true,
        Artwork = new { Resource = "/images/hi/" + a.Id + ".jpg" }, ArtworkLowRes = new { Resource = "/images/low/" + a.Id + ".gif" }, ReleaseDate = Added(a),
        PhysicalReleaseDate = a.Released, CountryInfo = a.Country, LanguageInfo = a.Language, CulturalInfo = a.Cultural, a.Notes,
        contributors = a.Contributors, Tracks = a.Tracks.Select(t => TrackJson(t, rate, t.Seq))
    };

    object TrackJson(TrackD t, string rate, int seq)
    {
        string at = $"{t.Album.Id}/{t.Disc}/{t.Track}";
        return new
        {
            t.ID, t.Title, AlbumCode = t.Album.Id, AlbumTitle = t.Album.Title, t.Disc, t.Track, Timing = t.Duration, t.Duration, Group = t.Work.Title,
            TrackGroupID = t.Work.Id, Seq = seq, DisplaySeq = seq, Category = Cat(t.Album),
            Audio = new { Resource = $"/Stream/{rate}/{at}", StreamingLogResource = "/StreamingLog/" + at, Secure = true, Readonly = true },
            Album = new { Resource = "/NMLAlbum/" + t.Album.Id, Secure = false, Readonly = true },
            contributors = t.Album.Contributors, TrackGroupContributors = t.Work.Contributors
        };
    }

    IEnumerable<string> Words(AlbumD a) => new[] { a.Id, a.Title, a.Label, Cat(a), RegionName(a), a.Country, a.Language, a.Cultural }
        .Concat(a.Contributors.Select(c => c.name)).Concat(a.Works.Select(w => w.Title)).Concat(a.Tracks.Select(t => t.Title));

    // Every word of the query must occur somewhere in the album's titles, names or places.
    IEnumerable<AlbumD> Search(string query)
    {
        var words = (query ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Recent().Where(a => words.Length > 0 && words.All(w => Words(a).Any(x => x?.Contains(w, StringComparison.OrdinalIgnoreCase) == true)));
    }

    // type=catalogue: album titles and names only.
    Reply Hint(string query, string type)
    {
        if (string.IsNullOrWhiteSpace(query)) return Reply.Json(Array.Empty<string>());
        var all = D.Albums.SelectMany(a => Is(type, "catalogue") ? a.Contributors.Select(c => c.name).Append(a.Title) : Words(a));
        return Reply.Json(all.Where(x => x?.Contains(query.Trim(), StringComparison.OrdinalIgnoreCase) == true).Distinct()
            .OrderBy(x => !x.StartsWith(query.Trim(), StringComparison.OrdinalIgnoreCase)).ThenBy(x => x).Take(10));
    }

    // /Stream/{rate}/{album}/{disc}/{track}: silence as 8-bit mono WAV whose byte rate equals the tier's bit rate.
    // Scaled down so a test hears a track end quickly: one second of audio per minute of the track's Duration.
    Reply Stream(Session s, string[] seg)
    {
        var t = seg.Length == 5 ? FindTrack(seg[2], seg[3], seg[4]) : null;
        if (t == null) return Reply.NotFound;
        if (Rate(s, seg[1]) != seg[1]) return Reply.Forbidden("Bit rate above the subscription's tier");
        int rate = int.Parse(seg[1]) * 125, n = Math.Max(rate / 4, (int)((long)rate * t.Seconds / 60));
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write("RIFF"u8); w.Write(36 + n); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8); w.Write("data"u8); w.Write(n);
        w.Write(Enumerable.Repeat((byte)128, n).ToArray());
        return new Reply(200, "audio/wav", ms.ToArray());
    }

    Reply Page(string name)
    {
        static string H(string x) => WebUtility.HtmlEncode(x);
        static string Paras(IEnumerable<string> l) => string.Concat(l.Select(x => $"<p>{H(x)}</p>"));
        var (title, html) = name.ToLowerInvariant() switch
        {
            "about" => ("About " + D.Site.Name, $"<p>{H(D.Site.About)}</p><p>The library holds {D.Albums.Count} albums with {D.Albums.Sum(a => a.Works.Count)} works " +
                $"and {D.Albums.Sum(a => a.Tracks.Count)} tracks from {D.Continents.Sum(c => c.Regions.Count)} regions on {D.Continents.Count} continents.</p>" +
                $"<p>Contact: <a href=\"mailto:{H(D.Site.SupportEmail)}\">{H(D.Site.SupportEmail)}</a></p>"),
            "faq" => ("Frequently asked questions", string.Concat(D.Site.Faq.Select(f => $"<h2>{H(f.Q)}</h2><p>{H(f.A)}</p>"))),
            "privacypolicy" => ("Privacy policy", Paras(D.Site.Privacy)),
            "termsconditions" => ("Terms of use", Paras(D.Site.Terms)),
            _ => (null, null)
        };
        return title == null ? Reply.NotFound
            : Reply.Text($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{H(title)}</title></head><body><h1>{H(title)}</h1>{html}</body></html>", "text/html; charset=utf-8");
    }

    // The shape src/FeaturedList.cs reads: FeaturedList/CatNoList/Catalogue{CatNo, DiscTitle, CoverName}.
    Reply Featured() => Reply.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + new XElement("FeaturedList", new XElement("CatNoList",
        Recent().Where(a => a.Featured).Select(a => new XElement("Catalogue", new XElement("CatNo", a.Id), new XElement("DiscTitle", a.Title), new XElement("CoverName", a.Id + ".jpg"))))),
        "application/xml; charset=utf-8");
}
