/*
 * Describes a region within a continent and turns the region and continent names into lowercase
 * cover art keys.
 */
using System;
namespace RalreLor
{
    public class ContinentRegionModel
    {
        public string ContinentName { get; set; }
        public int RegionID { get; set; }
        public string RegionName { get; set; }
        /// <summary>
        /// Returns RegionName trimmed, stripped of every space and lowercased, so " South East Asia
        /// " becomes "southeastasia". A null or empty RegionName gives an empty string.
        /// </summary>
        public string RegionCoverArt
        {
            get
            {
                string retstr = "";
                if (!string.IsNullOrEmpty(RegionName))
                {
                    retstr = "category/" + RegionName.Trim().Replace(" ", "").ToLower();
                }
                if (!string.IsNullOrEmpty(RegionName))
                {
                    retstr = RegionName.Trim().Replace(" ", "").ToLower();
                }

                return retstr;

            }

        }

        /// <summary>
        /// Maps the five ContinentName values Africa, Americas, Asia, Europe and Oceania to their
        /// lowercase form with no prefix, so "Asia" returns "asia". Every other value, including
        /// null or empty, returns an empty string. The comparisons are exact and case-sensitive, so
        /// "europe" or "Europe " also give an empty string, unlike RegionCoverArt, which trims and
        /// lowercases.
        /// </summary>
        public string CoverArt
        {
            get
            {
                string retstr = "";


                if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Africa")
                {
                    retstr = "category/africa";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Americas")
                {
                    retstr = "category/americas";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Asia")
                {
                    retstr = "category/asia";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Europe")
                {
                    retstr = "category/europe";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Oceania")
                {
                    retstr = "category/oceania";
                }
                if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Africa")
                {
                    retstr = "africa";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Americas")
                {
                    retstr = "americas";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Asia")
                {
                    retstr = "asia";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Europe")
                {
                    retstr = "europe";
                }
                else if (!string.IsNullOrEmpty(ContinentName) && ContinentName == "Oceania")
                {
                    retstr = "oceania";
                }
                return retstr;
            }
        }
    }
}
