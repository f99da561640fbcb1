// Stands in for the Android host (another app taking an intent, e.g. a mail app or the chooser): describes it on the screen, not the real thing.
using System.Linq;
using System.Text;
using Android.Content;

namespace Android.StandIn
{
    public static partial class Screen
    {
        /// <summary>The intents the last command handed to other apps, one a line with the chooser's target below it.</summary>
        static void Sent(StringBuilder sb)
        {
            foreach (var i in Device.SentIntents) { sb.AppendLine("== sent to another app"); SentLine(sb, i, 1); }
        }

        static void SentLine(StringBuilder sb, Intent i, int depth)
        {
            sb.Append(' ', depth * 2).Append(i.Action);
            if (i.Data != null) sb.Append(' ').Append(i.Data);
            var e = i.Extras;
            foreach (var k in e?.KeySet().ToList() ?? new())
                if (e.Get(k) is not Intent) sb.Append(' ').Append(k.Substring(k.LastIndexOf('.') + 1).ToLowerInvariant()).Append("=\"")
                    .Append(e.Get(k) is string[] a ? string.Join(",", a) : e.Get(k)).Append('"');
            sb.AppendLine();
            if (e?.Get(Intent.ExtraIntent) is Intent t) SentLine(sb, t, depth + 1);
        }
    }
}
