#pragma warning disable 1591

namespace Asthma.Droid
{
	/// <summary>
	///  The ids of the app's other Android resources, beside the strings of Resource.designer.cs
	/// </summary>
	public partial class Resource
	{
		public partial class Attribute
		{
			public const int colorPrimaryDark = 2130771968;
		}

		public partial class Drawable
		{
			public const int ic_notif = 2130837504;
		}

		public partial class Mipmap
		{
			public const int icon = 2130903040;
		}

		public partial class Id
		{
			public const int tabsview = 2131230720;
			public const int Toolbar = 2131230721;
		}
	}
}
