/*
 * Extends Tracks with group-level fields, so a group can be used wherever a Tracks is expected
 * while holding its member tracks in TGTracks.
 */
using System.Collections.Generic;
using System.Web;

namespace RalreLor
{
    public class TrackGroupList : Tracks
    {
        public string PlayerType { get; set; }
        public string PlayerTypeSource { get; set; }
        public string PlayerTypeSourceTitle { get; set; }
        public int TrackGroupNo { get; set; }
        public string TrackGroupTitle { get; set; }
        public string TrackGroupComposer { get; set; }
        public string TrackGroupArranger { get; set; }
        public string TrackGroupDuration { get; set; }
        public bool DisplayAsWork { get; set; }
        public int NoOfTracks { get; set; }
        /// <summary>
        /// NoOfTracks is set on its own; nothing here keeps it equal to TGTracks.Count.
        /// </summary>
        public List<Tracks> TGTracks { get; set; }

    }
}
