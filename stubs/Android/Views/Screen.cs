// Stands in for the Android host (the device's screen and the user's hands): describes what shows and performs the host's commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>The screen as text, and the user's commands (tap, type, item, longtap, enter, menu, back, scroll, wait, offline, online, screen).</summary>
    public static partial class Screen
    {
        public const string Help = "commands: tap ID [N]|TEXT, type ID TEXT, enter ID, item ID N, longtap ID [N], menu ITEM, back, scroll ID, wait MS, offline, online, screen, quit";

        /// <summary>The overlays (topmost first), then the current activity's visible views, one a line, indented by depth.</summary>
        public static string Describe() => Device.Run(() =>
        {
            var sb = new StringBuilder();
            for (int i = Device.Overlays.Count - 1; i >= 0; i--)
            {
                var o = Device.Overlays[i];
                if (!Device.OnTop(o)) continue;
                sb.AppendLine(PopupWindow.Of(o) != null ? "== popup" : "== dialog");
                Tree(sb, o, 1, null);
            }
            Sent(sb);
            var a = Device.CurrentActivity;
            if (a == null) return sb.Append("(no activity)").AppendLine().ToString();
            sb.Append("== ").Append(a.GetType().Name);
            if (a.Menu is StandInMenu m && m.Items.Count > 0) sb.Append("  menu: ").Append(string.Join(", ", m.Items));
            sb.AppendLine();
            foreach (var v in ((ViewGroup)a.Window.DecorView).children) Tree(sb, v, 1, null);
            return sb.ToString();
        });

        static void Tree(StringBuilder sb, View v, int depth, int? index)
        {
            if (v.Visibility != ViewStates.Visible || v.LayoutParameters is { Width: 0, Height: 0 }) return;
            sb.Append(' ', depth * 2);
            if (index != null) sb.Append('[').Append(index).Append("] ");
            sb.Append(Res.Name("Id", v.Id) ?? "-").Append(' ').Append(v.GetType().Name);
            if (!v.Enabled) sb.Append(" (disabled)");
            if (index != null && v.BackgroundColor.A > 0) sb.Append(" bg #").Append(((int)v.BackgroundColor).ToString("X8"));
            string text = v.StandInText;
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            sb.AppendLine();
            if (v is WebView wv)
            {
                var links = wv.Links;
                for (int i = 0; i < links.Length; i++) sb.Append(' ', depth * 2 + 2).Append('[').Append(i).Append("] link ").AppendLine(links[i]);
            }
            if (v is not ViewGroup g) return;
            bool list = v is AdapterView || v is RecyclerView || v is ViewPager || v is Android.Support.Design.Widget.TabLayout;
            for (int i = 0; i < g.children.Count; i++) Tree(sb, g.children[i], depth + 1, list ? i : null);
        }

        /// <summary>Performs one command on the UI thread, lets the app settle, and returns the screen.</summary>
        public static string Run(string commandLine)
        {
            var parts = (commandLine ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return Describe();
            string cmd = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : null;
            string error = null;
            Device.Run(() => Device.SentIntents.Clear());
            try
            {
                switch (cmd)
                {
                    case "screen": break;
                    case "wait": Thread.Sleep(int.Parse(arg ?? "0")); break;
                    case "offline": Device.Online = false; break;
                    case "online": Device.Online = true; break;
                    case "back": Device.Back(); break;
                    case "menu": error = Device.Run(() => Menu(string.Join(" ", parts.Skip(1)))); break;
                    case "tap": case "type": case "enter": case "item": case "longtap": case "scroll":
                        if (arg == null) { error = "usage: " + Help; break; }
                        error = Device.Run(() => Act(cmd, arg, rest, commandLine.Trim().Substring(cmd.Length).Trim()));
                        break;
                    default: error = "unknown command; " + Help; break;
                }
            }
            catch (Exception e) { error = e.GetType().Name + ": " + e.Message; }
            Settle();
            return (error != null ? "! " + error + Environment.NewLine : "") + Describe();
        }

        /// <summary>Waits until the UI loop is idle and the web pages being loaded have arrived.</summary>
        public static void Settle()
        {
            Device.WaitIdle();
            for (int i = 0; i < 300 && Volatile.Read(ref WebView.Pending) > 0; i++) { Thread.Sleep(50); Device.WaitIdle(); }
        }

        static string Act(string cmd, string arg, string rest, string all)
        {
            var v = Find(arg, cmd == "tap" && int.TryParse(rest, out int nth) ? nth : 0);
            if (v == null && cmd == "tap") v = FindText(all);
            if (v == null) return "no view " + (cmd == "tap" ? all : arg);
            int n = 0;
            if ((cmd == "item" || (cmd == "longtap" && rest != null)) && !int.TryParse(rest, out n)) return "usage: " + cmd + " ID N";
            switch (cmd)
            {
                case "tap":
                    // The MotionEvent here is built from its action alone and carries no
                    // coordinates or times, unlike Android, where a MotionEvent has no public
                    // constructor and comes from MotionEvent.obtain.
                    if (v.DispatchTouch(new MotionEvent(MotionEventActions.Down)) | v.DispatchTouch(new MotionEvent(MotionEventActions.Up))) return null;
                    if (v is WebView) return null;
                    for (var x = v; x != null; x = x.Parent as View)
                        if (x.HasClickHandler) { x.PerformClick(); return null; }
                    return "nothing answers a tap on " + arg;
                case "type":
                    if (v is SearchView sv) { sv.RequestFocus(); sv.SetQuery(rest ?? "", false); }
                    else if (v is TextView tv) { tv.RequestFocus(); tv.Text = rest ?? ""; }
                    else if (v is SeekBar sb) sb.SetProgress(int.Parse(rest ?? "0"), true);
                    else return arg + " takes no text";
                    return null;
                case "enter":
                    if (v is SearchView s) { s.SetQuery(s.Query, true); return null; }
                    // OnEditorAction returns whether anything handled the action key in this stub,
                    // unlike Android's TextView.onEditorAction, which returns nothing.
                    return v is TextView t && t.OnEditorAction(Android.Views.InputMethods.ImeAction.Done) ? null : "nothing answers the action key on " + arg;
                case "item":
                case "longtap":
                    bool longTap = cmd == "longtap";
                    if (longTap && rest == null) return v.PerformLongClick() ? null : "nothing answers a long tap on " + arg;
                    if (v is SearchView q && q.suggestions.IsShown) v = q.suggestions;
                    if (v is AdapterView av)
                    {
                        if (n < 0 || n >= av.Count) return "no item " + n;
                        var child = av.GetChildAt(n);
                        if (!longTap && av.PerformItemClick(child, n, av.GetItemIdAtPosition(n))) return null;
                        return child != null && (longTap ? child.PerformLongClick() : child.PerformClick()) ? null : "nothing answers item " + n;
                    }
                    if (v is ViewPager vp) { vp.CurrentItem = n; return null; }
                    if (v is WebView wv) { wv.FollowLink(n); return null; }
                    if (v is not ViewGroup g || n < 0 || n >= g.ChildCount) return "no item " + n;
                    return (longTap ? g.GetChildAt(n).PerformLongClick() : g.GetChildAt(n).PerformClick()) ? null : "nothing answers item " + n;
                case "scroll":
                    if (v is AbsListView lv) lv.ScrollToEnd();
                    else v.ScrollBy(0, Device.ScreenHeight / 2);
                    return null;
            }
            return null;
        }

        static string Menu(string item)
        {
            var a = Device.CurrentActivity;
            if (a == null) return "no activity";
            IMenuItem pick = null;
            if (item == "home" || item == "up") pick = new StandInMenuItem { ItemId = 16908332, Title = "home" };
            else if (a.Menu is StandInMenu m)
            {
                int id = int.TryParse(item.TrimStart('#'), out int k) ? k : Res.Value("Id", item);
                pick = m.Items.FirstOrDefault(x => x.ItemId == id || string.Equals(x.Title, item, StringComparison.OrdinalIgnoreCase));
            }
            if (pick == null) return "no menu item " + item;
            a.OnOptionsItemSelected(pick);
            return null;
        }

        /// <summary>A view by id name (the nth shown one): in the overlays (topmost first), then in the current activity.</summary>
        public static View Find(string idName, int nth = 0)
        {
            int id = int.TryParse(idName, out int k) ? k : Res.Value("Id", idName);
            return id == -1 ? null : Search(v => v.Id == id && v.IsShown && nth-- == 0);
        }
        static View FindText(string text) => Search(v => v is TextView t && t.IsShown && string.Equals(t.Text?.Trim(), text, StringComparison.OrdinalIgnoreCase));
        static View Search(Predicate<View> match)
        {
            for (int i = Device.Overlays.Count - 1; i >= 0; i--) { var v = Device.OnTop(Device.Overlays[i]) ? Device.Overlays[i].Find(match) : null; if (v != null) return v; }
            var a = Device.CurrentActivity;
            return a?.Window.DecorView.Find(match);
        }
    }
}
