/*
 * Static helpers that turn album and track models into display data: an HTML summary of an album,
 * name lists of contributors filtered by role, and lists of TrackViewModel rows for album,
 * grouped-work and playlist screens. Contributor roles are matched by comparing each trimmed type
 * string with the names of the ComposerPersonTypes members. Every name list built in a loop joins
 * its items with " • " and then cuts the last three characters to drop the trailing separator.
 * GetAlbumMeta shows album.Category, which SetupAlbumCategory fills, and calls GetAlbumComposers
 * and GetAlbumPerformers for its contributor sections. GetTrackListWithGroups puts a work header
 * row before the first track of each work and keeps that header's track count and total duration
 * current through the duration helpers, which parse and write fixed hh:mm:ss text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalreLor.Droid
{
    /// <summary>
    /// Every member is static, so callers use the helpers without creating an AlbumUtility and no
    /// state is kept between calls.
    /// </summary>
    public class AlbumUtility
    {
        /// <summary>
        /// Section headings written by GetAlbumMeta; for composers, country, language and cultural
        /// group an "s" is appended when the value holds a "•" separator, so "Language" becomes
        /// "Languages".
        /// </summary>
        public static string HTML_LabelName = "Label";
        public static string HTML_RelDate = "Release Date";
        public static string HTML_Category = "Category";
        public static string HTML_Artists = "Artist";
        public static string HTML_Composer = "Composer";
        public static string HTML_CulturalInfo = "Cultural Group";
        public static string HTML_LanguageInfo = "Language";
        public static string HTML_CountryInfo = "Geographical Area";
        /// <summary>
        /// Opening span for each metadata section in GetAlbumMeta, 15px Fira Sans at weight 300
        /// with Helvetica as fallback; each section closes it with SPAN_SUFFIX.
        /// </summary>
        public static string HTML_PREFIX = "<span style=\"font-size: 15px;font-family:'Fira Sans',Helvetica;font-weight:300;\">";
        public static string HTML_BR = "<br/>";
        public static string SPAN_SUFFIX = "</span>";
        public static string BOLD_PREFIX = "<b>";
        public static string BOLD_SUFFIX = "</b>";
        /// <summary>
        /// Section headings are wrapped in an italic element colored rgb(255, 98, 73) inside the
        /// HTML_PREFIX span, and BLUE_SUFFIX closes that element before the value line.
        /// </summary>
        public static string BLUE_PREFIX = "<i style=\"color:rgb(255, 98, 73);\">";
        public static string BLUE_SUFFIX = "</i>";
        /// <summary>
        /// TITLE_PREFIX and ID_PREFIX use weight 500 so the id and title stand out from the
        /// weight-300 sections; ID_PREFIX also carries the heading color.
        /// </summary>
        public static string TITLE_PREFIX = "<span style=\"font-size:15px;font-family:'Fira Sans',Helvetica;font-weight:500;\">";
        public static string ID_PREFIX = "<span style=\"font-size:15px;font-family:'Fira Sans',Helvetica;font-weight:500;color:rgb(255, 98, 73);\">";

        /// <summary>
        /// Writes into album.Category the distinct track categories in the order they first appear,
        /// joined with " • ".
        /// </summary>
        public static void SetupAlbumCategory(TrackListModel album)
        {
            List<BasicInfo> listcatregory = new List<BasicInfo>();
            string categs = "";

            // With no tracks the loop is skipped and album.Category is set to an empty string.
            if (album != null && album.Tracks != null && album.Tracks.Count > 0)
            {
                foreach (Tracks trck in album.Tracks)
                {
                    // A category is added only if no earlier track had the same value; string ==
                    // is ordinal and case-sensitive. Example: tracks "Folk", "Jazz", "Folk" build
                    // "Folk • Jazz • ".
                    if (listcatregory.Where(g => g.Resource == trck.Category).FirstOrDefault() == null)
                    {
                        BasicInfo bastrckcatinfo = new BasicInfo()
                        {
                            Resource = trck.Category
                        };
                        listcatregory.Add(bastrckcatinfo);
                        categs = categs + trck.Category + " • ";
                    }
                }

            }
            // Removes the trailing " • " (three characters), so "Folk • Jazz • " becomes "Folk •
            // Jazz"; an empty string is left as it is.
            if (!string.IsNullOrEmpty(categs))
                categs = categs.Substring(0, categs.Length - 3);

            album.Category = categs;
        }

        /// <summary>
        /// Builds a complete HTML page describing the album: id and title first, then optional
        /// sections for category, composers, each performer role, country, language, cultural
        /// group, label and physical release date.
        /// </summary>
        public static string GetAlbumMeta(TrackListModel album)
        {
            // Returned unchanged when album is null, so callers get a plain message instead of
            // markup.
            string str = Messages.Album_NoAlbumInfoFound;
            if (album != null)
            {
                str = "<html><body style=\"background-color:transparent;\">";
                str += "<div style=\"text-align:center;color:rgb(255,255,255);padding:0px;margin:0px;\">";
                // The id and title are separated by a single line break, while every later section
                // starts with two so a blank line stands between sections.
                str = str + ID_PREFIX + album.Id + SPAN_SUFFIX + HTML_BR;
                str = str + TITLE_PREFIX + album.Title + SPAN_SUFFIX;
                // The category heading stays singular even when SetupAlbumCategory joined several
                // categories.
                if (!string.IsNullOrEmpty(album.Category))
                    str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_Category + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.Category + BOLD_SUFFIX + SPAN_SUFFIX;

                // Composer and performer sections are written only when the album has a
                // contributors list.
                if ( album.contributors != null)
                {
                    string strComposers = GetAlbumComposers(album);
                    // A "•" in the result means at least two names were joined, so the heading
                    // becomes "Composers".
                    if (!string.IsNullOrEmpty(strComposers))
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + (strComposers.Contains("•") ? HTML_Composer + "s" : HTML_Composer) + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + strComposers + BOLD_SUFFIX + SPAN_SUFFIX;


                    List<PerformersModel> lstPerformaners = new List<PerformersModel>();
                    lstPerformaners = GetAlbumPerformers(album);

                    if (lstPerformaners != null && lstPerformaners.Count > 0)
                    {
                        // Performer sections are sorted by PerformerType with the default string
                        // comparer; that text already carries the plural "s" from
                        // GetAlbumPerformers.
                        foreach (PerformersModel performersModel in lstPerformaners.OrderBy(s => s.PerformerType).ToList())
                        {
                            str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + performersModel.PerformerType + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + performersModel.PerformerNames + BOLD_SUFFIX + SPAN_SUFFIX;
                        }
                    }
                }
                // Country, language and cultural group follow one pattern: skipped when null or
                // empty, heading pluralized when the value contains "•".
                if (!string.IsNullOrEmpty(album.CountryInfo))
                {
                    if (album.CountryInfo.Contains("•"))
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_CountryInfo + "s" + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.CountryInfo + BOLD_SUFFIX + SPAN_SUFFIX;
                    else
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_CountryInfo + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.CountryInfo + BOLD_SUFFIX + SPAN_SUFFIX;
                }
                if (!string.IsNullOrEmpty(album.LanguageInfo))
                {
                    if (album.LanguageInfo.Contains("•"))
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_LanguageInfo + "s" + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.LanguageInfo + BOLD_SUFFIX + SPAN_SUFFIX;
                    else
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_LanguageInfo + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.LanguageInfo + BOLD_SUFFIX + SPAN_SUFFIX;
                }
                if (!string.IsNullOrEmpty(album.CulturalInfo))
                {
                    if (album.CulturalInfo.Contains("•"))
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_CulturalInfo + "s" + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.CulturalInfo + BOLD_SUFFIX + SPAN_SUFFIX;
                    else
                        str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_CulturalInfo + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.CulturalInfo + BOLD_SUFFIX + SPAN_SUFFIX;
                }
                // The label section is written whenever a label object exists and shows its
                // Description.
                if (album.label != null)
                    str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_LabelName + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.label.Description + BOLD_SUFFIX + SPAN_SUFFIX;
                if (!string.IsNullOrEmpty(album.PhysicalReleaseDate))
                    str = str + HTML_BR + HTML_BR + HTML_PREFIX + BLUE_PREFIX + HTML_RelDate + BLUE_SUFFIX + HTML_BR + BOLD_PREFIX + album.PhysicalReleaseDate + BOLD_SUFFIX + SPAN_SUFFIX;

                // The div and page are closed only inside the non-null branch, because the
                // fallback message carries no markup.
                str = str + "</div>";
                str = str + "</body></html>";
            }
            return str;
        }

        /// <summary>
        /// Mehtod to get performers and instruments played by them.
        /// </summary>
        public static List<PerformersModel> GetAlbumPerformers(TrackListModel album)
        {
            // Returns one PerformersModel per distinct trimmed role other than "Composer", in the
            // order each role first appears among the contributors; with no album or contributors
            // the list is empty, not null. Arranger, Lyricist and Author entries stay in as roles
            // here, unlike in GetTrackPerformers.
            List<PerformersModel> lstPerformaners = new List<PerformersModel>();

            if (album != null && album.contributors != null)
            {
                List<string> lstPerformerTypes = new List<string>();

                // This produces distinct non-composer roles. The grouping key is the trimmed
                // type, matching the composer filter and the lookup below.
                lstPerformerTypes = album.contributors
                                  .Where(p => p.type.Trim() != AlbumUtility.ComposerPersonTypes.Composer.ToString())
                                  .GroupBy(p => p.type.Trim()).Select(grp => grp.Key).ToList();

                // For each role the contributors are scanned again, comparing trimmed types so
                // "Piano " and "Piano" fall in one group.
                foreach (string ptype in lstPerformerTypes)
                {
                    string ListPerformers = "";
                    PerformersModel performersModel = new PerformersModel();

                    List<Contributor> lstCont = album.contributors.Where(p => p.type.Trim() == ptype).ToList();

                    // Two or more contributors pluralize the heading: "Violin" with two people
                    // becomes "Violins".
                    if (lstCont.Count > 1)
                        performersModel.PerformerType = ptype + "s";
                    else
                        performersModel.PerformerType = ptype;

                    // Names are joined in contributor order, e.g. two violinists give "A • B"
                    // after the trailing separator is cut.
                    foreach (Contributor cont in lstCont)
                    {
                        ListPerformers = ListPerformers + cont.name + " • ";
                    }
                    if (!string.IsNullOrEmpty(ListPerformers))
                        ListPerformers = ListPerformers.Substring(0, ListPerformers.Length - 3);

                    performersModel.PerformerNames = ListPerformers;

                    lstPerformaners.Add(performersModel);
                }
            }

            return lstPerformaners;
        }

        /// <summary>
        /// Joins the names of a track's work-level contributors (TrackGroupContributors) whose
        /// trimmed type is not Composer, Arranger or Lyricist; Author and every other role are
        /// kept. Comparison is ordinal and case-sensitive, so "composer" in lower case would be
        /// listed as a performer.
        /// </summary>
        public static string GetWorkPerformers(Tracks track)
        {
            string perf = "";
            if (track != null && track.TrackGroupContributors != null )
            {
                foreach (var cont in track.TrackGroupContributors)
                {
                    if (cont.type.Trim() != ComposerPersonTypes.Composer.ToString()
                        && cont.type.Trim() != ComposerPersonTypes.Arranger.ToString()
                                            && cont.type.Trim() != ComposerPersonTypes.Lyricist.ToString())
                        perf = perf + cont.name + " • ";
                }
            }

            // Drops the trailing " • "; when nothing matched, the empty string is returned.
            if (!string.IsNullOrEmpty(perf))
                perf = perf.Substring(0, perf.Length - 3);

            return perf;
        }
        /// <summary>
        /// Same filter and joining as the Tracks overload, reading TrackGroupContributors from a
        /// TrackViewModel.
        /// </summary>
        public static string GetWorkPerformers(TrackViewModel track)
        {
            string perf = "";
            if (track != null && track.TrackGroupContributors != null)
            {
                foreach (var cont in track.TrackGroupContributors)
                {
                    if (cont.type.Trim() != ComposerPersonTypes.Composer.ToString()
                        && cont.type.Trim() != ComposerPersonTypes.Arranger.ToString()
                                            && cont.type.Trim() != ComposerPersonTypes.Lyricist.ToString())
                        perf = perf + cont.name + " • ";
                }
            }

            if (!string.IsNullOrEmpty(perf))
                perf = perf.Substring(0, perf.Length - 3);

            return perf;
        }

        /// <summary>
        /// Like GetWorkPerformers, but reads the track's own contributors list instead of the
        /// work-level one, so it lists who plays on this single track.
        /// </summary>
        public static string GetTrackPerformers(Tracks track)
        {
            string perf = "";
            if (track != null && track.contributors != null)
            {
                foreach (var cont in track.contributors)
                {
                    if (cont.type.Trim() != ComposerPersonTypes.Composer.ToString()
                        && cont.type.Trim() != ComposerPersonTypes.Arranger.ToString()
                                            && cont.type.Trim() != ComposerPersonTypes.Lyricist.ToString())
                        perf = perf + cont.name + " • ";
                }
            }

            if (!string.IsNullOrEmpty(perf))
                perf = perf.Substring(0, perf.Length - 3);

            return perf;
        }
        /// <summary>
        /// Same filter and joining as the Tracks overload, reading contributors from a
        /// TrackViewModel.
        /// </summary>
        public static string GetTrackPerformers(TrackViewModel track)
        {
            string perf = "";
            if (track != null && track.contributors != null)
            {
                foreach (var cont in track.contributors)
                {
                    if (cont.type.Trim() != ComposerPersonTypes.Composer.ToString()
                        && cont.type.Trim() != ComposerPersonTypes.Arranger.ToString()
                                            && cont.type.Trim() != ComposerPersonTypes.Lyricist.ToString())
                        perf = perf + cont.name + " • ";
                }
            }

            if (!string.IsNullOrEmpty(perf))
                perf = perf.Substring(0, perf.Length - 3);

            return perf;
        }

        /// <summary>
        /// Member names are used as text through ToString and compared with contributor type
        /// strings, so renaming a member changes which contributors match.
        /// </summary>
        public enum ComposerPersonTypes
        {
            Composer,
            Lyricist,
            Arranger,
            Author,
        }

        /// <summary>
        /// Joins the names of album contributors whose trimmed type equals the name of pt, Composer
        /// by default; the result is empty when none match.
        /// </summary>
        public static string GetAlbumComposers(TrackListModel album, ComposerPersonTypes pt = ComposerPersonTypes.Composer)
        {
            string composer = "";
            string ctype = "";
            // Each defined member maps to its own name; a value outside the four members leaves
            // ctype empty, which then matches only contributors whose trimmed type is empty.
            if (pt == AlbumUtility.ComposerPersonTypes.Composer) ctype = AlbumUtility.ComposerPersonTypes.Composer.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Arranger) ctype = AlbumUtility.ComposerPersonTypes.Arranger.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Author) ctype = AlbumUtility.ComposerPersonTypes.Author.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Lyricist) ctype = AlbumUtility.ComposerPersonTypes.Lyricist.ToString();

            if (album != null && album.contributors != null)
            {

                foreach (var cont in album.contributors)
                {
                    // Equals here is ordinal and case-sensitive: with pt Composer, types
                    // "Composer" and " Composer " match but "composer" does not.
                    if (cont.type.Trim().Equals(ctype))
                        composer = composer + cont.name + " • ";
                }
            }

            if (!string.IsNullOrEmpty(composer))
                composer = composer.Substring(0, composer.Length - 3);

            return composer;
        }

        /// <summary>
        /// Same role matching as GetAlbumComposers, over the work-level TrackGroupContributors of a
        /// track; GetTrackListWithGroups calls it for each work header.
        /// </summary>
        public static string GetWorkComposers(Tracks track, ComposerPersonTypes pt = ComposerPersonTypes.Composer)
        {
            string composer = "";
            string ctype = "";
            if (pt == AlbumUtility.ComposerPersonTypes.Composer) ctype = AlbumUtility.ComposerPersonTypes.Composer.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Arranger) ctype = AlbumUtility.ComposerPersonTypes.Arranger.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Author) ctype = AlbumUtility.ComposerPersonTypes.Author.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Lyricist) ctype = AlbumUtility.ComposerPersonTypes.Lyricist.ToString();

            if (track != null && track.TrackGroupContributors != null)
            {
                foreach (var cont in track.TrackGroupContributors)
                {
                    if (cont.type.Trim().Equals(ctype))
                        composer = composer + cont.name + " • ";
                }
            }

            if (!string.IsNullOrEmpty(composer))
                composer = composer.Substring(0, composer.Length - 3);

            return composer;
        }
        /// <summary>
        /// Same role matching as GetAlbumComposers, over the track's own contributors list.
        /// </summary>
        public static string GetTrackComposers(Tracks track, ComposerPersonTypes pt = ComposerPersonTypes.Composer)
        {
            string composer = "";
            string ctype = "";
            if (pt == AlbumUtility.ComposerPersonTypes.Composer) ctype = AlbumUtility.ComposerPersonTypes.Composer.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Arranger) ctype = AlbumUtility.ComposerPersonTypes.Arranger.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Author) ctype = AlbumUtility.ComposerPersonTypes.Author.ToString();
            if (pt == AlbumUtility.ComposerPersonTypes.Lyricist) ctype = AlbumUtility.ComposerPersonTypes.Lyricist.ToString();

            if (track != null && track.contributors != null)
            {
                foreach (var cont in track.contributors)
                {
                    if (cont.type.Trim().Equals(ctype))
                        composer = composer + cont.name + " • ";
                }
            }

            if (!string.IsNullOrEmpty(composer))
                composer = composer.Substring(0, composer.Length - 3);

            return composer;
        }

        /// <summary>
        /// Formats a date as a two-digit day, an English month name and the year, e.g. day 5 of
        /// month 3 gives "05 March " followed by the year.
        /// </summary>
        public static string GetReleaseDate(DateTime releasedate)
        {
            string release = "";
            int dt = releasedate.Day;

            // PadLeft turns single-digit days into "01" to "09"; two-digit days are unchanged.
            release = dt.ToString().PadLeft(2, '0');

            dt = releasedate.Month;
            // Month names are fixed English text, not taken from the current culture; the spaces
            // around each name separate day, month and year.
            switch (dt)
            {
                case 1:
                    release = release + " January ";
                    break;
                case 2:
                    release = release + " February ";
                    break;
                case 3:
                    release = release + " March ";
                    break;
                case 4:
                    release = release + " April ";
                    break;
                case 5:
                    release = release + " May ";
                    break;
                case 6:
                    release = release + " June ";
                    break;
                case 7:
                    release = release + " July ";
                    break;
                case 8:
                    release = release + " August ";
                    break;
                case 9:
                    release = release + " September ";
                    break;
                case 10:
                    release = release + " October ";
                    break;
                case 11:
                    release = release + " November ";
                    break;
                case 12:
                    release = release + " December ";
                    break;
                default:
                    break;
            }

            // The year is appended with no padding.
            dt = releasedate.Year;
            release = release + dt.ToString();

            return release;
        }


        /// <summary>
        /// Turns a playlist into one TrackViewModel per track, sorted by Seq, with PlayerType
        /// "OfflinePlaylist" or "Playlist" and the playlist's resource and title as source.
        /// </summary>
        public static List<TrackViewModel> GetPlaylistList(TrackListModel playlist, bool offlinemode = false)
        {
            int iIndex = 1;
            List<TrackViewModel> trackViewModels = new List<TrackViewModel>();
            if (playlist != null && playlist.Tracks != null && playlist.Tracks.Count > 0)
            {
                iIndex = 1;
                // Seq is renumbered 1, 2, 3 in sorted order through iIndex++, which ToList
                // evaluates once per item in order; DisplaySeq keeps the original value, so Seq
                // values 4, 9, 12 become 1, 2, 3.
                trackViewModels = playlist.Tracks.OrderBy(t => t.Seq).Select(item => new TrackViewModel
                {
                    Album = item.Album,
                    AlbumCode = item.AlbumCode,
                    AlbumTitle = item.AlbumTitle,
                    Audio = item.Audio,
                    contributors = item.contributors,
                    Disc = item.Disc,
                    DisplayAsWork = false,
                    Duration = item.Duration,
                    Category = item.Category,
                    Group = item.Group,
                    ID = item.ID,
                    Seq = iIndex++,
                    DisplaySeq = item.Seq,
                    Timing = item.Timing,
                    Title = item.Title,
                    Track = item.Track,
                    NoOfTracks = 1,
                    TrackGroupComposer = "",
                    TrackGroupArranger = "",
                    TrackGroupDuration = "",
                    TrackGroupNo = 0,
                    TrackGroupTitle = item.Group,
                    TrackGroupID = item.TrackGroupID,
                    TrackGroupContributors = item.TrackGroupContributors,
                    PlayerType = offlinemode ? "OfflinePlaylist" : "Playlist",
                    PlayerTypeSource = playlist.Resource,
                    PlayerTypeSourceTitle = playlist.Title,
                    TrackCoverOfflineHiRes = item.TrackCoverOfflineHiRes,
                    TrackCoverOfflineLowRes = item.TrackCoverOfflineLowRes,
                }).ToList();
            }
            // With a null playlist or no tracks an empty list is returned, never null.
            return trackViewModels;
        }

        /// <summary>
        /// Builds album rows where each work (tracks sharing TrackGroupID and Group) gets a header
        /// row with DisplayAsWork true, followed by one row per track. Headers carry the work
        /// number, composer and arranger text, track count, total duration and the work's tracks in
        /// TGTracks.
        /// </summary>
        public static List<TrackViewModel> GetTrackListWithGroups(TrackListModel album, bool offlinemode = false)
        {
            int iGroupdTrackDuration = 0;
            int iNoofTracks = 0;
            int iGroupNo = 0;
            int iIndex = 0;
            List<TrackViewModel> trackViewModels = new List<TrackViewModel>();
            if (album != null && album.Tracks != null && album.Tracks.Count > 0)
            {
                // Tracks are handled in Seq order, so each work's header is created at its
                // lowest-Seq track.
                foreach (Tracks t in album.Tracks.OrderBy(t => t.Seq).ToList())
                                {

                    // The header is added before its first track row and both carry the same
                    // TrackGroupID and Group, so FirstOrDefault returns the header rather than a
                    // track row.
                    TrackViewModel lstWork = trackViewModels.Where(g => g.TrackGroupID == t.TrackGroupID && g.Group == t.Group).FirstOrDefault();
                    if (lstWork != null)
                    {
                        // The count and duration are continued from the matched work's own header,
                        // so a track of an earlier work adds to that work's totals.
                        iNoofTracks = lstWork.NoOfTracks + 1;
                        // iIndex counts only track rows, so in offline mode their Seq runs 1, 2, 3
                        // with headers skipped.
                        iIndex = iIndex + 1;

                        // Track rows use the renumbered index only when offlinemode is true;
                        // otherwise Seq stays the track's own.
                        TrackViewModel item = CloneTrack(t, offlinemode, iIndex);
                        item.DisplayAsWork = false;
                        // On a track row the group duration and title hold that single track's
                        // timing and title.
                        item.TrackGroupDuration = item.Timing;
                        item.TrackGroupTitle = item.Title;
                        if ( offlinemode)
                            item.PlayerType = "OfflineAlbum";
                        else
                            item.PlayerType = "Album";
                        item.PlayerTypeSource = album.Resource;
                        item.PlayerTypeSourceTitle = album.Title;

                        trackViewModels.Add(item);
                        // The header total is parsed back from its hh:mm:ss text and the track's
                        // Duration added: "00:03:20" plus "00:02:45" is 200 + 165 = 365 seconds,
                        // written as "00:06:05".
                        iGroupdTrackDuration = AlbumUtility.AddTime(AlbumUtility.GetSec(lstWork.TrackGroupDuration), item.Duration);

                        lstWork.TrackGroupDuration = AlbumUtility.GetTimeStr(iGroupdTrackDuration);
                        lstWork.NoOfTracks = iNoofTracks;
                        // TGTracks keeps every source track of the work in Seq order, starting
                        // from the one added with the header.
                        lstWork.TGTracks.Add(t);
                    }
                    else
                    {
                        // A new work starts: iGroupNo numbers headers from 1 and the count and
                        // duration totals restart.
                        iGroupNo = iGroupNo + 1;
                        iNoofTracks = 1;
                        iGroupdTrackDuration = 0;

                        TrackViewModel item = new TrackViewModel()
                        {
                            TrackGroupNo = iGroupNo,
                            TrackGroupTitle = t.Group
                        };

                        // Composers come first and authors are appended after a " • ", so the
                        // header shows both in one line.
                        string composer = GetWorkComposers(t, ComposerPersonTypes.Composer);

                        string author = GetWorkComposers(t, ComposerPersonTypes.Author);
                        if (!string.IsNullOrEmpty(author))
                        {
                            if (!string.IsNullOrEmpty(composer))
                                composer = composer + " • " + author;
                            else
                                composer = author;
                        }

                        item.TrackGroupComposer = composer;

                        // Arrangers and lyricists share one line, each group tagged with its role,
                        // e.g. "A - arranger(s) • B - lyricist(s)".
                        string arranger = GetWorkComposers(t, ComposerPersonTypes.Arranger);
                        if (!string.IsNullOrEmpty(arranger))
                            arranger = arranger + " - arranger(s)";

                        string ly = GetWorkComposers(t, ComposerPersonTypes.Lyricist);
                        if (!string.IsNullOrEmpty(ly))
                        {
                            ly = ly + " - lyricist(s)";
                            if (!string.IsNullOrEmpty(arranger))
                                arranger = arranger + " • " + ly;
                            else
                                arranger = ly;

                        }

                        item.TrackGroupArranger = arranger;
                        item.DisplayAsWork = true;
                        item.NoOfTracks = iNoofTracks;

                        // This overload writes track fields onto the header already built, keeping
                        // TrackGroupNo, composer and arranger text; offlinemode false keeps the
                        // header's Seq equal to the track's own.
                        item = CloneTrack(t, item, false, 1);
                        if (offlinemode)
                            item.PlayerType = "OfflineAlbum";
                        else
                            item.PlayerType = "Album";

                        // The total starts at zero, so this writes the first track's Duration back
                        // in normalized hh:mm:ss form.
                        iGroupdTrackDuration = AlbumUtility.AddTime(iGroupdTrackDuration, item.Duration);
                        item.TrackGroupDuration = AlbumUtility.GetTimeStr(iGroupdTrackDuration);

                        // The list is created here because later tracks of the work add to the
                        // header's TGTracks.
                        item.TGTracks = new List<Tracks>() { t };

                        trackViewModels.Add(item);

                        // The work's first track also gets its own row directly after the header.
                        iIndex = iIndex + 1;
                        TrackViewModel item1 = CloneTrack(t, offlinemode, iIndex);
                        item1.DisplayAsWork = false;
                        item1.TrackGroupDuration = item1.Timing;
                        item1.TrackGroupTitle = item1.Title;
                        if (offlinemode)
                            item1.PlayerType = "OfflineAlbum";
                        else
                            item1.PlayerType = "Album";
                        item1.PlayerTypeSource = album.Resource;
                        item1.PlayerTypeSourceTitle = album.Title;

                        trackViewModels.Add(item1);

                    }

                }
            }
            return trackViewModels;

        }

        /// <summary>
        /// Maps album.Tracks to rows in their stored order, with no sorting and no work headers;
        /// Seq is renumbered from 1 only in offline mode, while DisplaySeq always keeps the
        /// original.
        /// </summary>
        public static List<TrackViewModel> GetPlayList(TrackListModel album, bool offlinemode = false)
        {
            List<TrackViewModel> trackViewModels = new List<TrackViewModel>();
            int iIndex = 1;

            trackViewModels = album.Tracks.Select(item => new TrackViewModel()
            {
                Album = item.Album,
                AlbumCode = item.AlbumCode,
                Audio = item.Audio,
                Category = item.Category,
                contributors = item.contributors,
                Disc = item.Disc,
                DisplayAsWork = false,
                Duration = item.Duration,
                Group = item.Group,
                ID = item.ID,
                Seq = offlinemode ? iIndex++ : item.Seq,
                DisplaySeq = item.Seq,
                Timing = item.Timing,
                Title = item.Title,
                Track = item.Track,
                AlbumTitle = item.AlbumTitle,
                NoOfTracks = 1,
                TrackGroupComposer = "",
                TrackGroupArranger = "",
                TrackGroupDuration = "",
                TrackGroupNo = 0,
                TrackGroupTitle = item.Group,
                PlayerType = offlinemode ? "OfflineAlbum" : "Album",
                PlayerTypeSource = album.Resource,
                PlayerTypeSourceTitle = album.Title,
                TrackCoverOfflineHiRes = item.TrackCoverOfflineHiRes,
                TrackCoverOfflineLowRes = item.TrackCoverOfflineLowRes,
                TrackGroupID = item.TrackGroupID,
                TrackGroupContributors = item.TrackGroupContributors,
            }).ToList();

            return trackViewModels;
        }

        /// <summary>
        /// Adds an hh:mm:ss duration, converted by GetSec, to a running total in seconds.
        /// </summary>
        public static int AddTime(int OldSec, string ToAddTimeStr)
        {
            return OldSec + GetSec(ToAddTimeStr);
        }
        /// <summary>
        /// Reads fixed positions of "hh:mm:ss": "01:02:03" gives 3600 + 120 + 3 = 3723. Text
        /// shorter than eight characters throws ArgumentOutOfRangeException and non-digits throw
        /// FormatException.
        /// </summary>
        public static int GetSec(string TimeStr)
        {

            return 0 + 3600 * int.Parse(TimeStr.Substring(0, 2))
                    + 60 * int.Parse(TimeStr.Substring(3, 2))
                    + int.Parse(TimeStr.Substring(6, 2));
        }

        /// <summary>
        /// Splits seconds into hours, minutes and seconds, each padded to two digits: 3723 gives 1
        /// hour, (3723 - 3600) / 60 = 2 minutes and 3 seconds, "01:02:03". Fractions are dropped
        /// and hours above 99 print with more digits.
        /// </summary>
        public static string GetTimeStr(double Sec)
        {
            string TimeStr = "";
            int hour = (int)(Sec / 3600d);
            int min = (int)((Sec - hour * 3600) / 60d);
            int sec = (int)((Sec - hour * 3600) % 60d);

            TimeStr = TimeStr + hour.ToString().PadLeft(2, '0') + ":"
                            + min.ToString().PadLeft(2, '0') + ":"
                            + sec.ToString().PadLeft(2, '0');

            return TimeStr;
        }

        /// <summary>
        /// Converts milliseconds to "hh:mm:ss" using whole total hours, so times over a day keep
        /// counting: 90061000 ms gives "25:01:01".
        /// </summary>
        public static string GetFormattedTime(int value)
        {
            TimeSpan f = TimeSpan.FromMilliseconds(value);
            return string.Format("{0:00}:{1:00}:{2:00}", (int)f.TotalHours, f.Minutes, f.Seconds);
        }

        /// <summary>
        /// Creates a new TrackViewModel from a track's fields; Seq is iIndex in offline mode and
        /// the track's own Seq otherwise, and DisplaySeq is always the track's Seq. DisplayAsWork,
        /// player type and group fields are left for the caller to set.
        /// </summary>
        public static TrackViewModel CloneTrack(Tracks origItem, bool offlinemode = false, int iIndex = 1)
        {
            return new TrackViewModel()
            {
                Album = origItem.Album,
                AlbumCode = origItem.AlbumCode,
                Audio = origItem.Audio,
                Category = origItem.Category,
                contributors = origItem.contributors,
                Disc = origItem.Disc,
                Duration = origItem.Duration,
                Group = origItem.Group,
                ID = origItem.ID,
                Seq = offlinemode ? iIndex : origItem.Seq,
                DisplaySeq = origItem.Seq,
                Timing = origItem.Timing,
                Title = origItem.Title,
                Track = origItem.Track,
                AlbumTitle = origItem.AlbumTitle,
                TrackGroupID = origItem.TrackGroupID,
                TrackGroupContributors = origItem.TrackGroupContributors,
                TrackCoverOfflineHiRes = origItem.TrackCoverOfflineHiRes,
                TrackCoverOfflineLowRes = origItem.TrackCoverOfflineLowRes
            };
        }
        /// <summary>
        /// Copies the same fields as the other overload onto an existing view model and returns it,
        /// so values set earlier on that object, such as work number or composer text, are kept.
        /// </summary>
        public static TrackViewModel CloneTrack(Tracks origItem, TrackViewModel item, bool offlinemode = false, int iIndex = 1)
        {
            item.Album = origItem.Album;
            item.AlbumCode = origItem.AlbumCode;
            item.Audio = origItem.Audio;
            item.Category = origItem.Category;
            item.contributors = origItem.contributors;
            item.Disc = origItem.Disc;
            item.Duration = origItem.Duration;
            item.Group = origItem.Group;
            item.ID = origItem.ID;
            item.Seq = offlinemode ? iIndex : origItem.Seq;
            item.DisplaySeq = origItem.Seq;
            item.Timing = origItem.Timing;
            item.Title = origItem.Title;
            item.Track = origItem.Track;
            item.AlbumTitle = origItem.AlbumTitle;
            item.TrackGroupID = origItem.TrackGroupID;
            item.TrackGroupContributors = origItem.TrackGroupContributors;
            item.TrackCoverOfflineHiRes = origItem.TrackCoverOfflineHiRes;
            item.TrackCoverOfflineLowRes = origItem.TrackCoverOfflineLowRes;
            return item;
        }
    }
}
