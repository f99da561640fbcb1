// Stands in for the Android host (list views and their adapters): every item's view is built when the adapter is set or notified.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public abstract partial class BaseAdapter : Java.Lang.Object
    {
        internal readonly List<AdapterView> views = new List<AdapterView>();
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        BaseAdapter adapter;
        public BaseAdapter Adapter
        {
            get => adapter;
            set { adapter?.views.Remove(this); adapter = value; value?.views.Add(this); Populate(); }
        }
        public int Count => adapter?.Count ?? 0;
        /// <summary>
        /// SetSelection ignores the position here, where Android selects or scrolls to that item.
        /// </summary>
        public void SetSelection(int position) { }
        public int FirstVisiblePosition { get; protected set; }
        public int LastVisiblePosition { get; protected set; } = -1;
        /// <summary>Builds the view of every item (GetView) as the children of this list.</summary>
        internal virtual void Populate()
        {
            RemoveAllViews();
            int n = Count;
            for (int i = 0; i < n; i++)
            {
                var v = adapter.GetView(i, null, this);
                if (v != null) AddView(v);
            }
            FirstVisiblePosition = Math.Min(FirstVisiblePosition, Math.Max(0, n - 1));
            // The visible range is guessed, not measured: after populating, at least the first ten
            // items count as shown (25 items with LastVisiblePosition -1 give 9), where Android
            // counts what fits on screen.
            LastVisiblePosition = Math.Min(Math.Max(LastVisiblePosition, Math.Min(n, 10) - 1), n - 1);
        }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(position, id)); return true;
        }
        public long GetItemIdAtPosition(int position) => adapter?.GetItemId(position) ?? -1;
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position, long id) { Position = position; Id = id; }
            public int Position { get; } public long Id { get; }
        }
    }

    public abstract partial class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(int w, int h) => new LayoutParams(w, h);
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        /// <summary>The user flings the list to its end: the last item shows, the scroll settles (Idle).</summary>
        public void ScrollToEnd()
        {
            RaiseScrollState(ScrollState.TouchScroll);
            LastVisiblePosition = Count - 1;
            FirstVisiblePosition = Math.Max(0, Count - 10);
            RaiseScrollState(ScrollState.Idle);
        }
        void RaiseScrollState(ScrollState s) => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(s));
        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(ScrollState scrollState) { ScrollState = scrollState; }
            public ScrollState ScrollState { get; }
        }
        public new partial class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int w, int h) : base(w, h) { } }
    }

    public partial class ListView : AbsListView { public ListView(Context context) : base(context) { } }
}
