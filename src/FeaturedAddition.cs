/*
 * Holds one featured item's catalogue number, disc title and cover name.
 */
namespace RalreLor
{
    public class FeaturedAddition
    {
        public string CatNo { get; set; }
        public string DiscTitle { get; set; }
        public string CoverName { get; set; }
    }
}
