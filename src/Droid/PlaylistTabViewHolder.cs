/*
 * Holds the icon, title, container view and model of one playlist tab cell; deriving from
 * Java.Lang.Object lets an instance be passed to Android's Java-side APIs.
 */
using System;
using Android.Widget;
using Java.Lang;

namespace RalreLor.Droid
{
    public class PlaylistTabViewHolder : Java.Lang.Object
    {
        public TextView TabIcon { get; set; }
        public TextView TabTitle { get; set; }
        public MenuModel TabModel { get; set; }
        public LinearLayout TabCellContainer { get; set; }
    }
}
