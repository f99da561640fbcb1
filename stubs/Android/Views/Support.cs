// Stands in for the Android host (support-library widgets: RecyclerView, Toolbar, SearchView, ViewPager, TabLayout, SimpleCursorAdapter...): plain state, no rendering.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        Adapter adapter;
        public void SetAdapter(Adapter a) { adapter?.views.Remove(this); adapter = a; a?.views.Add(this); Populate(); }
        /// <summary>
        /// The layout manager is ignored, unlike Android's RecyclerView, which lays out its items
        /// through it.
        /// </summary>
        public void SetLayoutManager(LayoutManager l) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(int w, int h) => new LayoutParams(w, h);
        internal readonly List<ViewHolder> holders = new List<ViewHolder>();
        /// <summary>Creates and binds a holder for every item; the item views become the children.</summary>
        internal void Populate()
        {
            RemoveAllViews(); holders.Clear();
            for (int i = 0; i < (adapter?.ItemCount ?? 0); i++)
            {
                // Each item gets its own holder of view type 0, unlike Android, which creates
                // holders only for visible items and asks GetItemViewType for the type.
                var vh = adapter.OnCreateViewHolder(this, 0);
                holders.Add(vh); AddView(vh.ItemView);
                Bind(i);
            }
        }
        internal void Bind(int i)
        {
            holders[i].position = i;
            adapter.OnBindViewHolder(holders[i], i);
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> views = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }
        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            internal int position = -1;
            public int AdapterPosition => position;
        }
        public abstract partial class LayoutManager : Java.Lang.Object { }
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }
    public partial class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// The span count is dropped, unlike Android, which lays items out in that many columns.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }

    public partial class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public int ContentInsetStartWithNavigation { get; set; }
        public int ContentInsetEndWithActions { get; set; }
        public void SetContentInsetsAbsolute(int left, int right) { }
        public void SetTitleMargin(int start, int top, int end, int bottom) { }
    }

    /// <summary>Search field with the inner views (plate, text, icons) the app reaches by their support-library ids.</summary>
    public partial class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
            View Part(View v, string id) { v.Id = Android.StandIn.Res.Value("Id", id); v.LayoutParameters = new LinearLayout.LayoutParams(-2, -2); return v; }
            var plate = (LinearLayout)Part(new LinearLayout(context), "search_plate");
            AddView(Part(new ImageView(context), "search_mag_icon"));
            AddView(plate);
            plate.AddView(Part(new EditText(context), "search_src_text"));
            plate.AddView(Part(new ImageView(context), "search_close_btn"));
            AddView(Part(new LinearLayout(context), "submit_area"));
            AddView(suggestions = new SuggestionList(context));
            suggestions.ItemClick += (s, e) => SuggestionClick?.Invoke(this, new SuggestionClickEventArgs(e.Position));
        }
        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        /// <summary>Sets the query (QueryTextChange) and, when <paramref name="submit"/>, submits it (QueryTextSubmit); a blank query is never submitted.</summary>
        public void SetQuery(string query, bool submit)
        {
            query ??= "";
            if (Query != query) { Query = query; QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(query)); }
            if (submit && query.Trim().Length > 0) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(query));
        }
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(string newText) { NewText = newText; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(string query) { NewText = query; } public string NewText { get; } }
        public override string StandInText => string.IsNullOrEmpty(Query) ? "(" + QueryHint + ")" : Query;
        /// <summary>The suggestion rows (the drop-down under the field): shown while the field has focus and has a row.</summary>
        internal readonly ListView suggestions;
        sealed class SuggestionList : ListView
        {
            public SuggestionList(Context context) : base(context) { }
            /// <summary>
            /// Setting Visibility does nothing here, unlike an Android view: the list shows only
            /// while the search view itself is the focused view and has a row.
            /// </summary>
            public override ViewStates Visibility { get => focused == Parent && Count > 0 ? ViewStates.Visible : ViewStates.Gone; set { } }
        }
        public Android.Support.V4.Widget.SimpleCursorAdapter SuggestionsAdapter { set => suggestions.Adapter = value; }
        public event EventHandler<SuggestionClickEventArgs> SuggestionClick;
        public class SuggestionClickEventArgs : EventArgs { public SuggestionClickEventArgs(int position) { Position = position; } public int Position { get; } }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>One row per cursor row: a TextView (as Android's simple_list_item_1) under the first "to" id, showing the first "from" column.</summary>
    public partial class SimpleCursorAdapter : BaseAdapter
    {
        readonly Context context;
        readonly Android.Database.MatrixCursor cursor;
        readonly string[] from;
        readonly int[] to;
        /// <summary>
        /// Layout and flags are ignored and only the first from/to pair is bound, unlike Android,
        /// which inflates the layout and binds every pair; item ids are positions, not the cursor's
        /// _id column.
        /// </summary>
        public SimpleCursorAdapter(Context context, int layout, Android.Database.MatrixCursor c, string[] from, int[] to, int flags) { this.context = context; cursor = c; this.from = from; this.to = to; }
        public override int Count => cursor.rows.Count;
        public override long GetItemId(int position) => position;
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent) =>
            new TextView(context) { Id = to[0], Text = cursor.rows[position][Array.IndexOf(cursor.columns, from[0])]?.ToString() };
    }
}

namespace Android.Support.V4.View
{
    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        internal readonly List<ViewPager> views = new List<ViewPager>();
        public abstract int Count { get; }
        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }

    /// <summary>Pager: InstantiateItem runs for every page when the adapter is set; the pages the adapter adds are its children.</summary>
    public partial class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        PagerAdapter adapter;
        int current;
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        internal readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();
        public PagerAdapter Adapter
        {
            get => adapter;
            set { adapter?.views.Remove(this); adapter = value; value?.views.Add(this); current = 0; Populate(); }
        }
        internal void Populate()
        {
            pages.Clear();
            for (int i = 0; i < (adapter?.Count ?? 0); i++) pages.Add(adapter.InstantiateItem(this, i));
            foreach (var t in tabs) t.Populate();
        }
        public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // Out-of-range items are ignored here, where Android clamps them to the first or last
            // page.
            if (adapter == null || item < 0 || item >= adapter.Count || item == current) return;
            current = item;
            foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
            foreach (var l in listeners.ToArray()) l.OnPageScrollStateChanged(0);
        }
        public void AddOnPageChangeListener(IOnPageChangeListener l) => listeners.Add(l);
        internal readonly List<Android.Support.Design.Widget.TabLayout> tabs = new List<Android.Support.Design.Widget.TabLayout>();
        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
        public override string StandInText => adapter == null ? null : "page " + current + " of " + adapter.Count;
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>Tabs set up from a pager: one tappable tab view per page, titled by the adapter.</summary>
    public partial class TabLayout : LinearLayout
    {
        public TabLayout(Context context) : base(context) { }
        Android.Support.V4.View.ViewPager pager;
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager) => SetupWithViewPager(viewPager, true);
        /// <summary>
        /// autoRefresh is ignored: tabs are rebuilt whenever the pager's adapter is set, and no
        /// page listener is added, so unlike Android no tab tracks the selected page.
        /// </summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh)
        {
            pager?.tabs.Remove(this);
            pager = viewPager; viewPager?.tabs.Add(this);
            Populate();
        }
        internal void Populate()
        {
            RemoveAllViews();
            for (int i = 0; i < (pager?.Adapter?.Count ?? 0); i++)
            {
                int page = i;
                var tab = new TextView(Context) { Text = pager.Adapter.GetPageTitleFormatted(i)?.ToString() ?? "" };
                tab.Click += (s, e) => pager.CurrentItem = page;
                AddView(tab);
            }
        }
    }

    public partial class NavigationView : FrameLayout { public NavigationView(Context context) : base(context) { } }
}
