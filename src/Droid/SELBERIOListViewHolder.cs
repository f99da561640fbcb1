using Android.Widget;
using System;

namespace RalreLor.Droid
{
    /// <summary>
    /// List view holder.
    /// </summary>
    public class SELBERIOListViewHolder : Java.Lang.Object
    {
        /// <summary>
        /// Gets or sets the album artwork.
        /// </summary>
        /// <value>The album artwork.</value>
        public ImageView AlbumArtwork { get; set; }
        /// <summary>
        /// Gets or sets the album title.
        /// </summary>
        /// <value>The album title.</value>
        public TextView AlbumTitle { get; set; }
        /// <summary>
        /// Gets or sets the location of the album cover art (URL).
        /// </summary>
        /// <value>The album URL.</value>
        public string AlbumURL { get; set; }
    }
}
