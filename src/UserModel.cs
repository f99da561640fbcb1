/*
 * Holds a user's login credentials and contact details. A separate set of boolean rights has one
 * flag per HTTP verb named in rGET to rDELETE, an OptionID, and flags for menu and list actions.
 */
namespace RalreLor
{
    public class UserModel
    {
        public string username { get; set; }
        public string password { get; set; }
        public string name { get; set; }
        public string email { get; set; }
    }

    public class UserRights
    {
        public bool rGET { get; set; }
        public bool rPOST { get; set; }
        public bool rPUT { get; set; }
        public bool rDELETE { get; set; }
        public string OptionID { get; set; }
        public bool MenuDelete { get; set; }
        public bool MenuRename { get; set; }
        public bool ButtonCreateNew { get; set; }
        public bool MenuAddTo { get; set; }
        public bool AddToList { get; set; }
    }
}
