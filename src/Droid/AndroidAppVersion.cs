/*
 * Reads the installed package's version name and version code from the Android package manager,
 * querying package info from the application context on every call.
 */
using Android.Content.PM;
namespace RalreLor.Droid
{
	public class AndroidAppVersion
	{
		public static string GetVersion()
		{
			var context = Android.App.Application.Context;
			return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}

		public static int GetBuild()
		{
			var context = Android.App.Application.Context;
			return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;

		}
		public static string GetAppFullVersion()
		{
			var context = Android.App.Application.Context;
			PackageInfo pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
			// Combines both values, e.g. version name 1.2 and code 15 give "V1.2 (15)".
			return "V" + pInfo.VersionName + " (" + pInfo.VersionCode.ToString() + ")";
		}
	}
}
