/*
 * Describes the published app build for a site and OS platform, with a download URL, a message and
 * a BroadCastVersion flag.
 */
namespace RalreLor
{
    public class MobileAppVersionModel
    {
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public string AppName { get; set; }
        public string OSPlatform { get; set; }
        public string AppVersion { get; set; }
        public int AppBuildNo { get; set; }
        public string AppURL { get; set; }
        public string AppMessage { get; set; }
        public bool BroadCastVersion { get; set; }
    }

}
