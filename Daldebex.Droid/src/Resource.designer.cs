#pragma warning disable 1591

namespace Daldebex.Droid
{
	/// <summary>
	///  The ids of the app's Android resources (as the build's generated Resource.designer.cs holds them)
	/// </summary>
	public partial class Resource
	{
		public partial class Attribute
		{
			public const int colorPrimaryDark = 2130771968;
		}

		public partial class Drawable
		{
			public const int icon = 2130837504;
			public const int icon_coloured = 2130837505;
		}

		public partial class Layout
		{
			public const int Tabbar = 2130903040;
			public const int Toolbar = 2130903041;
		}

		/// <summary>
		///  The app's translated strings (Vernacular_P*); none is in the tree, so the catalog gives the source text.
		/// </summary>
		public partial class String
		{
		}
	}
}
