/*
 * Returns name combined with the Personal special folder and logs the resulting path under the tag
 * a8.
 */
using System;
using Android.Content;
using Android.Util;

namespace SelviTro.Droid
{
	public static class DocPath
	{
		public static string getDocumentPath(Context context, string name)
		{
			string documentsPath = Environment.GetFolderPath (Environment.SpecialFolder.Personal);
			Log.Info("a8", "db file is in " + documentsPath + "/" + name);
			return System.IO.Path.Combine(documentsPath, name);
		}
	}
}
