/*
 * Carries one album entry of a catalogue listing and builds artwork and label descriptors from its
 * catalogue and label fields on each read.
 */
using System;

namespace RalreLor
{
    public class AlbumListModel
    {
        public string CatalogueID { get; set; }
        public string CatalogueName { get; set; }
        public string Category { get; set; }
        public string LabelCode { get; set; }
        public string LabelName { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string Resource { get; set; }

        /// <summary>
        /// Builds a new read-only, non-secure descriptor on every read. The trimmed CatalogueID is
        /// URL-encoded and placed between Globals.CDN_IMAGES_HI and ".jpg", so " AB 12 " yields the
        /// prefix plus "AB+12.jpg". A null CatalogueID throws.
        /// </summary>
        public BasicInfo ArtWork
        {
            get
            {
                return new BasicInfo()
                {
                    Resource = Globals.CDN_IMAGES_HI + System.Web.HttpUtility.UrlEncode(CatalogueID.Trim()) + ".jpg",
                    Secure = false,
                    Readonly = true

                };

            }
        }

        /// <summary>
        /// Built the same way, but from Globals.CDN_IMAGES_LOW with a ".gif" extension.
        /// </summary>
        public BasicInfo ArtWorkLowRes
        {
            get
            {
                return new BasicInfo()
                {
                    Resource = Globals.CDN_IMAGES_LOW + System.Web.HttpUtility.UrlEncode(CatalogueID.Trim()) + ".gif",
                    Secure = false,
                    Readonly = true

                };

            }
        }

        /// <summary>
        /// Description comes from LabelName and Resource comes from LabelCode.
        /// </summary>
        public Label label
        {
            get
            {
                return new Label()
                {
                    Description = LabelName,
                    Resource = LabelCode,
                    Secure = false,
                    Readonly = true

                };
            }
        }


    }
}
