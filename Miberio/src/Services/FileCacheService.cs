/*
 * Caches values as JSON text files, one per key, in a folder handled by a platform file service
 * from DependencyService. The constructor creates the folder if it is missing, and RemoveAll
 * recreates it, so writes can assume it exists.
 */
using System;

namespace Miberio.Services
{
	public class FileCacheService : Interfaces.ICacheService
	{
		IFileOperations _fileIO;
		const string CachePrefix = "$$Cache$$_";
		const string CacheFolder = "Activ8Cache";

		public FileCacheService ()
		{
			_fileIO = Xamarin.Forms.DependencyService.Get<IFileOperations>();

			// Make sure our cache folder exists
			if (!_fileIO.FolderExists (CacheFolder)) {
				_fileIO.CreateFolder (CacheFolder);
			}
		}

		/// <summary>
		/// The key goes into the file name as given: the key "user" maps to Activ8Cache combined
		/// with $$Cache$$_user.
		/// </summary>
		private string CacheFileName(string key){
			return _fileIO.PathCombine (CacheFolder, string.Format ("{0}{1}", CachePrefix, key));
		}

		public bool Remove (string key)
		{
			return _fileIO.Delete( CacheFileName (key) );
		}
		public bool RemoveAll(){
			bool success = false;
			_fileIO.DeleteFolder (CacheFolder);
			success = !_fileIO.FolderExists (CacheFolder);
			// Recreate for good measure
			_fileIO.CreateFolder(CacheFolder);
			return success;
		}
		/// <summary>
		/// Returns default(T), such as null or 0, when the key has no file.
		/// </summary>
		public T Get<T> (string key)
		{
			var t = default(T);
			if (_fileIO.Exists (CacheFileName (key))) {

				var jsonString = _fileIO.LoadText (CacheFileName (key));

				try {
					t = Newtonsoft.Json.JsonConvert.DeserializeObject<T> (jsonString);
				} catch (Exception ex) {
					throw ex;
				}

			}
			return t;
		}

		/// <summary>
		/// Writes only when the key has no file; for an existing entry it returns false, whereas
		/// Set overwrites.
		/// </summary>
		public bool Add<T> (string key, T value)
		{
			if (!_fileIO.Exists (CacheFileName (key))) {
				var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject (value);
				_fileIO.SaveText (CacheFileName (key), jsonString);
				return _fileIO.Exists(CacheFileName (key)); 
			}
			return false;
		}

		public bool Set<T> (string key, T value)
		{
			var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject (value);
			_fileIO.SaveText (CacheFileName (key), jsonString);
			return _fileIO.Exists(CacheFileName (key));
		}
	}
}
