using Android.Media;

namespace Miberio.Droid.Renderers
{
	/// <summary>
	/// Plays a sound file from the app's assets; a new file stops the one playing.
	/// </summary>
	public class AudioPlayerService
	{
		MediaPlayer player_;

		public void Play(string file)
		{
			if (this.player_ != null)
			{
				this.player_.Stop();
				this.player_.Release();
			}
			var afd = Android.App.Application.Context.Assets.OpenFd(file);
			this.player_ = new MediaPlayer();
			this.player_.SetDataSource(afd);
			this.player_.Prepare();
			this.player_.Start();
		}
	}
}
