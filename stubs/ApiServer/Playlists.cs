// Stands in for the app's REST server and CDN (a local replacement), not the real one: the playlist tree, kept in memory.
using System.Text.Json;


public partial class Server
{
    Playlist FindPlaylist(int id) => D.Folders.SelectMany(f => f.Playlists).FirstOrDefault(x => x.Id == id);

    static bool Sees(Session s, Tab t, Folder f) => t.For == "all" || !s.Free &&
        (t.For == "user" ? Is(f.Owner, s.User.UserName) : Is(f.Owner, s.User.Subscriber));

    // /NMLPlaylists[/tab[/folder[/playlist]]]: GET lists or loads, OPTIONS tells the rights, POST creates (folder in a tab,
    // playlist in a folder), PUT renames (form) or adds tracks (JSON), DELETE deletes or, with a JSON body, removes tracks.
    Reply Playlists(Session s, string method, string[] seg, bool free, IFormCollection form, string body, HttpRequest req)
    {
        string root = (free ? "/Free" : "") + "/NMLPlaylists";
        var tabs = D.Tabs.Where(t => t.For == "all" || !s.Free && (t.For == "user" || t.For == "institution" && Is(s.User.Category, "Student"))).ToList();
        Tab tab = null; Folder folder = null; Playlist pl = null;
        if (seg.Length > 4 || Is(seg[0], "Playlists") && seg.Length > 1
            || seg.Length > 1 && (tab = tabs.FirstOrDefault(t => Is(t.Key, seg[1]))) == null
            || seg.Length > 2 && (folder = D.Folders.FirstOrDefault(f => f.Id.ToString() == seg[2] && f.Tab == tab.Key && Sees(s, tab, f))) == null
            || seg.Length > 3 && (pl = folder.Playlists.FirstOrDefault(x => x.Id.ToString() == seg[3])) == null)
            return Reply.NotFound;
        int level = seg.Length - 1;
        bool edit = tab?.For == "user" && !s.Free;
        string res = root + (tab == null ? "" : "/" + tab.Key) + (folder == null ? "" : "/" + folder.Id) + (pl == null ? "" : "/" + pl.Id);
        object Entry(string name, string r, bool create, bool modify, string pw, string art) => new
        {
            Name = name, Resource = r, Secure = true, CanModify = modify, ReadOnly = !create, ArtworkLowRes = art, SecuredPlaylist = pw != null,
            PlaylistPassword = pw ?? "", MenuDelete = modify, MenuRename = modify, ButtonCreateNew = create, MenuAddTo = !s.Free, AddToList = create
        };
        object List(string name, IEnumerable<object> items) => new { Name = name, Resource = res, Secure = true, ReadOnly = !edit, Resources = items };

        if (method == "OPTIONS")
            return Reply.Json(new
            {
                rGET = true, rPOST = edit && level is 1 or 2, rPUT = edit && level >= 2, rDELETE = edit && level >= 2, OptionID = res,
                MenuDelete = edit, MenuRename = edit, ButtonCreateNew = edit && level is 1 or 2, MenuAddTo = !s.Free, AddToList = edit
            });
        if (method == "GET")
            return Reply.Json(level switch
            {
                0 => List("Playlists", tabs.Select(t => Entry(t.Name, root + "/" + t.Key, t.For == "user" && !s.Free, false, null, ""))),
                1 => List(tab.Name, D.Folders.Where(f => f.Tab == tab.Key && Sees(s, tab, f)).Select(f => Entry(f.Name, res + "/" + f.Id, edit, edit, f.Password,
                        f.Playlists.SelectMany(x => x.Tracks).Select(t => "/images/low/" + t.Album + ".gif").FirstOrDefault() ?? ""))),
                2 => List(folder.Name, folder.Playlists.Select(x => Entry(x.Title, res + "/" + x.Id, edit, edit, null, $"/Media/playlist/{x.Id}/low"))),
                _ => PlaylistJson(pl, res, Rate(s, req.Query["bitrate"]), edit)
            });
        if (!edit || level < 1) return Reply.Forbidden("This playlist resource cannot be changed");
        string F(string k) => form?[k].ToString().Trim() ?? "";
        var tracks = (req.ContentType ?? "").Contains("json") && body.Length > 0 ? JsonSerializer.Deserialize<TrackListBody>(body, Data.Opt)?.Tracks : null;
        int NextId(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;
        switch (method, level)
        {
            case ("POST", 1):
                if (F("Name") == "") return Reply.Error(400, "InvalidArgument", "Folder name missing");
                var nf = new Folder { Id = NextId(D.Folders.Select(f => f.Id)), Tab = tab.Key, Owner = s.User.UserName, Name = F("Name"), Playlists = new() };
                D.Folders.Add(nf);
                return Reply.Json(new { nf.Name, Resource = res + "/" + nf.Id, Secure = true, ReadOnly = false, Resources = Array.Empty<object>() });
            case ("POST", 2):
                var title = F("Title") != "" ? F("Title") : F("Name");
                if (title == "") return Reply.Error(400, "InvalidArgument", "Playlist name missing");
                var np = new Playlist { Id = NextId(D.Folders.SelectMany(f => f.Playlists).Select(x => x.Id)), Title = title, Tracks = new() };
                folder.Playlists.Add(np);
                return Reply.Json(new { Id = np.Id.ToString(), np.Title, Name = np.Title, Resource = res + "/" + np.Id, Secure = true, ReadOnly = false, Tracks = Array.Empty<object>() });
            case ("PUT", 2):
                if (F("Name") == "") return Reply.Error(400, "InvalidArgument", "Folder name missing");
                folder.Name = F("Name");
                return Reply.Json(List(folder.Name, Array.Empty<object>()));
            case ("PUT", 3) when tracks != null:
                var add = tracks.Select(t => FindTrack(t.albumcode, t.disc.ToString(), t.track.ToString())).Where(t => t != null).ToList();
                if (add.Count == 0) return Reply.Error(400, "InvalidArgument", "No known tracks to add");
                foreach (var t in add.Where(t => !pl.Tracks.Any(x => Same(x, t))))
                    pl.Tracks.Add(new PTrack { Album = t.Album.Id, Disc = t.Disc, Track = t.Track });
                return Reply.Json(true);
            case ("PUT", 3):
                if (F("Title") == "") return Reply.Error(400, "InvalidArgument", "Playlist name missing");
                pl.Title = F("Title");
                return Reply.Json(new { Id = pl.Id.ToString(), pl.Title, Name = pl.Title, Resource = res });
            case ("DELETE", 2):
                D.Folders.Remove(folder);
                return Reply.Json(true);
            case ("DELETE", 3) when tracks != null:
                pl.Tracks.RemoveAll(x => tracks.Any(t => Is(t.albumcode, x.Album) && t.disc == x.Disc && t.track == x.Track));
                return Reply.Json(true);
            case ("DELETE", 3):
                folder.Playlists.Remove(pl);
                return Reply.Json(true);
        }
        return Reply.Error(405, "MethodNotAllowed", method + " is not allowed here");
    }

    static bool Same(PTrack x, TrackD t) => Is(x.Album, t.Album.Id) && x.Disc == t.Disc && x.Track == t.Track;

    object PlaylistJson(Playlist pl, string res, string rate, bool edit) => new
    {
        Id = pl.Id.ToString(), pl.Title, Resource = res, Category = "Playlist", Secure = true, Readonly = !edit,
        label = new { Description = D.Site.Name, Resource = "" }, contributors = Array.Empty<object>(), ReleaseDate = DateTime.UtcNow.Date,
        Artwork = new { Resource = $"/Media/playlist/{pl.Id}/hi" }, ArtworkLowRes = new { Resource = $"/Media/playlist/{pl.Id}/low" },
        Tracks = pl.Tracks.Select(r => FindTrack(r.Album, r.Disc.ToString(), r.Track.ToString())).Where(t => t != null).Select((t, i) => TrackJson(t, rate, i + 1))
    };
}
