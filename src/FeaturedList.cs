/*
 * Maps a FeaturedList XML document for XmlSerializer. Catalogue entries sit as Catalogue elements
 * inside a CatNoList element, and each has CatNo, DiscTitle and CoverName child elements.
 */
using System;
using System.Xml.Serialization;

namespace RalreLor
{
    [XmlRoot("FeaturedList")]
    [Serializable]
    public class FeaturedList
    {
        [XmlArray("CatNoList")]
        [XmlArrayItem("Catalogue", typeof(Catalogue))]
        public Catalogue[] Catalogue { get; set; }
    }

    [Serializable]
    public class Catalogue
    {

        [XmlElement(ElementName = "CatNo")]
        public string CatNo { get; set; }

        [XmlElement(ElementName = "DiscTitle")]
        public string DiscTitle { get; set; }

        [XmlElement(ElementName = "CoverName")]
        public string CoverName { get; set; }
    }
}
