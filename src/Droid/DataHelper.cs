using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Xml.Serialization;

namespace RalreLor.Droid
{
    public static class DataHelper
    {
        /// <summary>
        /// Loads FeaturedNewAdditions.xml into Globals.FeaturedAdditionsData, one album per
        /// Catalogue entry. It runs to the end before returning, because HomePage reads the list
        /// right after the call. A failed load keeps the old list, or leaves an empty one.
        /// </summary>
        public static void GetFeaturedAdditionsData()
        {
            try
            {
                using (var client = new HttpClient())
                using (var stream = client.GetStreamAsync(Globals.FeaturedAdditionsURL).Result)
                {
                    var featured = (FeaturedList)new XmlSerializer(typeof(FeaturedList)).Deserialize(stream);
                    var data = new List<TrackListModel>();
                    foreach (var item in featured?.Catalogue ?? new Catalogue[0])
                    {
                        data.Add(new TrackListModel { Id = item.CatNo, Title = item.DiscTitle, AlbumCover = item.CoverName });
                    }
                    Globals.FeaturedAdditionsData = data;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("DataHelper : " + ex.Message);
                if (Globals.FeaturedAdditionsData == null)
                {
                    Globals.FeaturedAdditionsData = new List<TrackListModel>();
                }
            }
        }
    }
}
