/*
 * Holds one category's ID, name, cover art name and numeric DisplayOrder as plain settable
 * properties.
 */
namespace RalreLor
{
    public class CategoryModel
    {
        public CategoryModel() { }

        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public string CategoryArtCover { get; set; }
        public int DisplayOrder { get; set; }
    }
}
