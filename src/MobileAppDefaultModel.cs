/*
 * Carries one site's app defaults. These are paired MaxRecords and PerPage limits for default,
 * recent-additions and category lists, a PerPage for search, the support address and link URLs, a
 * float SeekRate, two day counts for expiry handling, and a free-form CustomXML string.
 */
namespace RalreLor
{
    public class MobileAppDefaultModel
    {
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public int MaxRecords_Default { get; set; }
        public int PerPage_Default { get; set; }
        public int MaxRecords_RecentAdditions { get; set; }
        public int PerPage_RecentAdditions { get; set; }
        public int MaxRecords_Category { get; set; }
        public int PerPage_Category { get; set; }
        public int PerPage_Search { get; set; }
        public string SupportEmail { get; set; }
        public string AboutURL { get; set; }
        public string FAQURL { get; set; }
        public string APIURL { get; set; }
        public string CentralRepoURL { get; set; }
        public string CustomXML { get; set; }
        public float SeekRate { get; set; }
        public int AboutToExpireWarningDays { get; set; }
        public int OfflineContentExpirationDays { get; set; }
        public string PrivacyPolicyURL { get; set; }
        public string TermsOfUseURL { get; set; }
    }
}
