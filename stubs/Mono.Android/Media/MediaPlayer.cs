// Stands in for Android.Media.MediaPlayer: a player with no speaker; it reads the sound on Prepare and keeps its playing state.
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		string path_;
		bool prepared_;

		public bool IsPlaying { get; private set; }

		public void SetDataSource(AssetFileDescriptor afd)
		{
			path_ = afd.Path;
			prepared_ = false;
		}

		public void Prepare()
		{
			if (path_ == null)
				throw new Java.Lang.IllegalStateException("No data source");
			using (File.OpenRead(path_)) { }
			prepared_ = true;
		}

		public void Start()
		{
			if (!prepared_)
				throw new Java.Lang.IllegalStateException("Not prepared");
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
			prepared_ = false;
		}

		public void Release()
		{
			IsPlaying = false;
			prepared_ = false;
			path_ = null;
		}
	}
}
