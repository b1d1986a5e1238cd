/*
 * Reads a carer/caree item's avatar bytes and profile fields from its UserParams lookup, returning
 * the caller's default whenever a key is absent.
 */
using System;

using Xamarin.Forms;

namespace Miberio
{
	public static class CarerCareeExtensions 
	{
		public static ImageSource GetAvatar(this SelviTro.CarerCareeItem login)
		{
			if (login.AvatarData != null)
				return ImageSource.FromStream(() => new System.IO.MemoryStream(login.AvatarData));
			return null;

		}

		public static string GetNickname(this SelviTro.CarerCareeItem login, string def)
		{
			string res;
			// The nickname takes priority over the first name, and the default is returned only
			// when both keys are missing.
			if (login.UserParams.TryGetValue("user-nickname", out res))
				return res;
			if (login.UserParams.TryGetValue("user-first-name", out res))
				return res;
			return def;
		}

		public static string GetFullName(this SelviTro.CarerCareeItem login, string def)
		{
			string first = "";
			string last = "";
			// Both names must be present: a first name of "Ann" with no last name returns def, not
			// "Ann ".
			if (!login.UserParams.TryGetValue("user-first-name", out first))
				return def;
			if (!login.UserParams.TryGetValue("user-last-name", out last))
				return def;
			// The names are joined with a single space, so "Ann" and "Lee" give "Ann Lee".
			return String.Format("{0} {1}", first, last);
		}


		public static string GetAddress(this SelviTro.CarerCareeItem login, string def)
		{
			string res = "";
			if (login.UserParams.TryGetValue("user-address", out res))
				return res;
			return def;
		}

		public static string GetPostcode(this SelviTro.CarerCareeItem login, string def)
		{
			string res = "";
			if (login.UserParams.TryGetValue("user-postcode", out res))
				return res;
			return def;

		}

		public static string GetPhone(this SelviTro.CarerCareeItem login, string def)
		{
			string res = "";
			if (login.UserParams.TryGetValue("user-phone", out res))
				return res;
			return def;
		}

		public static string GetRelationship(this SelviTro.CarerCareeItem login, string def)
		{
			string res = "";
			if (login.UserParams.TryGetValue("user-relationship", out res))
				return res;
			return def;
		}


		public static string GetPin(this SelviTro.CarerCareeItem login, string def)
		{
			string res = "";
			if (login.UserParams.TryGetValue("user-app-pin", out res))
				return res;
			return def;
		}

	}
}
