/*
 * Row for one MealDayEntry whose header toggles the meal's image container between shown and
 * hidden, flipping the _disclosureOn and _disclosureOff markers to match; the row starts hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class MealChoiceView : StackLayout
	{
		MealDayEntry _meal; 
		StackLayout _myImageContainer;
		Miberio.Controls.Activ8ClickableStackLayout _myHeader;
		bool _shown;

		public MealChoiceView (MealDayEntry meal)
		{
			InitializeComponent();

			_meal = meal;

			_myImageContainer = this.FindByName<StackLayout>("_imageContainer");
			_myHeader = this.FindByName<Miberio.Controls.Activ8ClickableStackLayout>("_header");
			_myHeader.ClickAction = OnShowHide;
			_shown = false;
			
			// Bindings resolve against this view's own members, such as IconSource.
			BindingContext = this;
		}

		public void OnShowHide(string action, string[] args)
		{
			// Meals without an image path ignore taps, so their row never opens.
			if (string.IsNullOrEmpty(_meal.ImagePath))
				return;

			if (!_shown)
			{
				_disclosureOn.IsVisible = true;
				_disclosureOff.IsVisible = false;
				_shown = true;
			
				_myImageContainer.IsVisible = true;
			}
			else
			{
				_disclosureOn.IsVisible = false;
				_disclosureOff.IsVisible = true;
				_shown = false;
			
				_myImageContainer.IsVisible = false;
			}
		}

		public MealDayEntry Meal
		{
			get { return _meal; }
		}

		public string IconSource
		{
			// MealTypeID 2 with a Bad status gives "mealchoice_1_0.png"; any other status ends in
			// _1.
			get { return "mealchoice_" + (_meal.MealTypeID - 1) + "_" + (_meal.MealStatus == Model.Enums.ChoiceTypes.Bad ? 0 : 1) + ".png"; }
		}
	}
}
