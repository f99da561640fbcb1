// The host program: stands in for the device. Starts the app on the stand-in of the Android host and reads the user's commands.
using System;
using System.IO;
using Android.StandIn;

string data = Path.Combine("build", "device-data"), resources = null, link = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else if (args[i] == "--resources" && i + 1 < args.Length) resources = args[++i];
    else if (args[i] == "--offline") Device.Online = false;   // the device starts with no network
    else if (args[i] == "--density" && i + 1 < args.Length) Device.Density = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
    else if (args[i] == "--help") { Console.WriteLine("Host [--data DIR] [--resources DIR] [--offline] [--density D] [LINK]\n" + Screen.Help); return 0; }
    else link = args[i];
}
if (resources == null)
    for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null && resources == null; d = d.Parent)
        if (Directory.Exists(Path.Combine(d.FullName, "src", "Droid", "Resources"))) resources = Path.Combine(d.FullName, "src", "Droid", "Resources");
if (resources == null) { Console.Error.WriteLine("src/Droid/Resources not found; give --resources DIR"); return 1; }

var intent = link == null ? null : new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(link));
Device.Boot(typeof(RalreLor.Globals).Assembly, Path.GetFullPath(resources), Path.GetFullPath(data), null, intent);
Screen.Settle();
const string EndOfScreen = "=== end of screen ===";
Console.WriteLine(Screen.Describe());
Console.WriteLine(EndOfScreen);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "quit") break;
    if (line.Trim().Length == 0) continue;
    Console.WriteLine(Screen.Run(line));
    Console.WriteLine(EndOfScreen);
}
Device.Shutdown();
return 0;
