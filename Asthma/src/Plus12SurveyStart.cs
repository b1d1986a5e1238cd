using System;
using Vernacular;

using Xamarin.Forms;
using Miberio;


namespace Asthma
{
   /// <summary>(After How to use this Asthma)Starting point of Plus12 survey
   /// 
   /// Description
   /// <para>As a starting point,people are required to read through questions to know how in control of their asthma is. Once they know the answers,they could click on begin button to proceed</para>
   /// </summary>
   public partial class Plus12SurveyStart : ScrollView
	{
      /// <summary>Builds the start page
      /// 
      /// Description
      /// <para>Loads the theme resources and the layout, then hooks the begin button to the next action</para>
      /// </summary>
      /// <param name="_main_page"></param>
      /// <param name="_next_action"></param>
      public Plus12SurveyStart (Plus12SurveyPage _main_page, Action _next_action)
		{
			// Resources must be set before InitializeComponent, because the XAML uses
			// StaticResource lookups (PageBGColor, PageTextColor) that fail if the dictionary is
			// not yet in place.
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			// add the button behavior here so that the XAML parser skips it
			_next.Clicked += (sender, e) => {
				// The handler only forwards to the caller's action; _main_page is not used here,
				// and a null _next_action would throw only when Begin is pressed.
				_next_action();
			};
		}

      /// <summary>Returns the title from Vernacular
      /// 
      /// Description
      /// <para>Retrieve the string from Vernacular and then return with the request.</para>
      /// </summary>
      public string Title {
         get {
            // Looked up on every read, so the title follows the current catalog language.
            return (Catalog.GetString ("Weekly Asthma Survey"));
         }
      }
   }
}
