/*
 * Builds a file path by joining the platform documents folder with the given name, and logs the
 * result under tag a8.
 */
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Util;
using Environment = System.Environment;

namespace SelviTro.Droid
{
    public static class DocPath
    {
        public static string getDocumentPath(Context context, string name)
        {
            string fname = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            Log.Info("a8", "db file is in " + fname + "/" + name);
            return Path.Combine(fname, name);
        }
    }
}
