/*
 * Maps URLs to files in the app's cache directory and deletes its direct entries on Clear. Both
 * constructors create that directory when absent. Files are named by the URL's string hash, so
 * equal URLs share one path.
 */
using System;
using Android.Content;
using Android.Graphics;
using Java.IO;

namespace RalreLor.Droid
{
    public class SELBERIOFileCache
    {
        public SELBERIOFileCache(Context context) {
            CreateSELBERIOFileCache(context);
        }
        public SELBERIOFileCache(Context context, long evt)
        {
            CreateSELBERIOFileCache(context);
        }

        private Java.IO.File cacheDir;
        public Java.IO.File GetFile(String url)
        {
            return new Java.IO.File(cacheDir, url.GetHashCode().ToString());
        }

        public void Clear()
        {
            Java.IO.File[] files = cacheDir.ListFiles();
            if (files == null)
            {
                return;
            }
            foreach (Java.IO.File f in files)
            {
                f.Delete();
            }
        }
        private void CreateSELBERIOFileCache(Context context)
        {
            cacheDir = context.CacheDir;
            if (!cacheDir.Exists())
            {
                cacheDir.Mkdirs();
            }
        }
    }
}
