/*
 * Models a named resource with security flags and a list of child ResourcesModel entries. Each
 * child adds flags for modification, low-res artwork, playlist password protection and which menu
 * actions apply to it.
 */
using System.Collections.Generic;

namespace RalreLor
{
    public class ResourceModel
    {
        public string Name { get; set; }
        public string Resource { get; set; }
        public bool Secure { get; set; }
        public bool ReadOnly { get; set; }
        public List<ResourcesModel> Resources { get; set; }
    }

    public class ResourcesModel
    {
        public string Name { get; set; }
        public string Resource { get; set; }
        public bool Secure { get; set; }
        public bool CanModify { get; set; }
        public bool ReadOnly { get; set; }

        public string ArtworkLowRes { get; set; }

        public bool SecuredPlaylist { get; set; }
        public string PlaylistPassword { get; set; }

        /// <summary>
        /// These flags share names with those on UserRights, but nothing here copies values between
        /// the two.
        /// </summary>
        public bool MenuDelete { get; set; }
        public bool MenuRename { get; set; }
        public bool ButtonCreateNew { get; set; }
        public bool MenuAddTo { get; set; }
        public bool AddToList { get; set; }

    }
}
