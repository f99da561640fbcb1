/*
 * Describes one menu entry; MenuIcon is a single char that the menu adapter draws as a glyph.
 */
namespace RalreLor
{
    public class MenuModel
    {
        public MenuModel() { }

        public int MenuID { get; set; }
        public string MenuName { get; set; }
        public string MenuImage { get; set; }
        public char MenuIcon { get; set; }
        public string MenuResource { get; set; }
    }
}
