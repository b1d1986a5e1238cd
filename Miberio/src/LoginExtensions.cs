/*
 * Turns a Login's avatar bytes into an image source, or returns null when it has none.
 */
using Xamarin.Forms;

namespace Miberio
{
	public static class LoginExtensions 
	{
		public static ImageSource GetAvatar(this SelviTro.Login login)
		{
			if (login.AvatarData != null)
				return ImageSource.FromStream(()=> new System.IO.MemoryStream(login.AvatarData));
			return null;

		}
	}
}
