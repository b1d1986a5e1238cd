/*
 * Implements IFileOperations on Android by delegating to System.IO. FileAsText reads a file
 * bundled in the app's assets through the Forms context. Every other method resolves its name
 * under the Personal special folder through GetLocalPath. Of these, only SaveText takes the
 * instance lock.
 */
using System;
using System.IO;
using Android.Content.Res;
using Xamarin.Forms;

namespace Miberio.Android
{
    public class FileOperations_Android : IFileOperations
    {
        /// <summary>
        /// Held only around the write in SaveText.
        /// </summary>
        private object _lock = new object();

        public FileOperations_Android()
        {

        }

        /// <summary>
        /// Any failure, such as a missing asset, is swallowed and yields an empty string, so
        /// callers can't tell a missing asset from an empty one.
        /// </summary>
        public string FileAsText(string path)
        {
            string contents = string.Empty;
            Stream stream = null;

            try
            {
                stream = Forms.Context.Assets.Open(path);
                if (stream != null)
                {
                    // Disposing the reader also disposes the asset stream it wraps.
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        contents = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
            }

            return contents;
        }

        public void SaveText(string filename, string text)
        {
            var filePath = GetLocalPath(filename);
            lock (_lock)
            {
                System.IO.File.WriteAllText(filePath, text);
            }
        }

        public string LoadText(string filename)
        {
            var filePath = GetLocalPath(filename);
            return System.IO.File.ReadAllText(filePath);
        }

        public bool Exists(string filename)
        {
            var filePath = GetLocalPath(filename);
            return System.IO.File.Exists(filePath);
        }

        /// <summary>
        /// Returns true only if the file still exists after the delete attempt. An absent or
        /// successfully removed file gives false.
        /// </summary>
        public bool Delete(string filename)
        {
            var filePath = GetLocalPath(filename);
            bool ok = false;
            // filePath is already absolute, and Path.Combine returns an absolute second argument
            // unchanged, so Exists resolves to the same file.
            ok = Exists(filePath);
            if(ok)
            {
                System.IO.File.Delete(filePath);
                ok = Exists(filePath);
            }
            return ok;
        }

        public bool FolderExists(string foldername)
        {
            string folderPath = GetLocalPath(foldername);
            return System.IO.Directory.Exists(folderPath);
        }

        public void CreateFolder(string foldername)
        {
            string folderPath = GetLocalPath(foldername);
            System.IO.Directory.CreateDirectory(folderPath);
        }

        /// <summary>
        /// Deletes recursively, contents included. The result is whether the folder still exists,
        /// so false means success. Directory.Delete throws if the folder is absent.
        /// </summary>
        public bool DeleteFolder(string foldername)
        {
            string folderPath = GetLocalPath(foldername);
            System.IO.Directory.Delete(folderPath, true);
            return System.IO.Directory.Exists(folderPath);
        }

        public string PathCombine(string path1, string path2)
        {
            return System.IO.Path.Combine(path1, path2);
        }

        /// <summary>
        /// Path.Combine("/data/.../files", "notes.txt") gives "/data/.../files/notes.txt". A rooted
        /// argument is returned as is.
        /// </summary>
        private string GetLocalPath(string path)
        {
            var documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return System.IO.Path.Combine(documentsPath, path);
        }
    }
}
