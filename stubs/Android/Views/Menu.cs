// Stands in for the Android host (options menus): plain items the host's user can pick; nothing is drawn.
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Views
{
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2 }
    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
    }
    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetIcon(Drawable icon);
        void SetShowAsAction(ShowAsAction action);
    }
}

namespace Android.StandIn
{
    /// <summary>The options menu an activity fills in OnCreateOptionsMenu; the host's `menu` command picks from it.</summary>
    public partial class StandInMenu : Java.Lang.Object, IMenu
    {
        public readonly List<StandInMenuItem> Items = new List<StandInMenuItem>();
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new StandInMenuItem { ItemId = itemId, Title = title }; Items.Add(i); return i; }
        public void Clear() => Items.Clear();
    }
    public partial class StandInMenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public Drawable Icon { get; set; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public void SetShowAsAction(ShowAsAction action) { }
        public override string ToString() => (string.IsNullOrEmpty(Title) ? "" : Title + " ") + "#" + ItemId + (Icon != null ? " (" + Icon.GetType().Name + ")" : "");
    }
}
