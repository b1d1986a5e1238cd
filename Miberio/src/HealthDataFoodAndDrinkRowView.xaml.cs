/*
 * Each food-and-drink row has three toggle buttons (good, plain and bad), and this code passes
 * every click on them to the parent HealthDataView. All three buttons share one click handler. The
 * handler works out which button was hit from the action name and passes a row-specific key and
 * that button's current state up to the parent. The constructor must run first, because it
 * attaches the handler and assigns the identifiers. Reset clears the three states.
 */
using Xamarin.Forms;
using Miberio.Controls;
using Miberio.Interfaces;

namespace Miberio
{
    public partial class HealthDataFoodAndDrinkRowView : Grid, IActiv8Control
    {
        HealthDataView _parent;

        Activ8ToggleButton _myGoodButton;
        Activ8ToggleButton _myFoodButton;
        Activ8ToggleButton _myBadButton;
        int _row;

        public HealthDataFoodAndDrinkRowView(HealthDataView parent, int row, string name, string image)
        {
            InitializeComponent();
            this._parent = parent;
            this._row = row;

            _myGoodButton = _goodButton;
            _myGoodButton.ClickAction = OnClickAction;
            // The identifier is built from the row name, so the name "Lunch" gives
            // "HealthData_LunchGoodButton_TestID".
            _myGoodButton.StyleId = "HealthData_" + name + "GoodButton_TestID";


			_myBadButton = _badButton;
            _myBadButton.ClickAction = OnClickAction;
            _myBadButton.StyleId = "HealthData_" + name + "BadButton_TestID";

			_myFoodButton = _foodButton;
			_myFoodButton.ClickAction = OnClickAction;
            _myFoodButton.StyleId = "HealthData_" + name + "Button_TestID";

            // Only the middle button shows the row's name and image; the good and bad buttons keep
            // whatever their markup sets.
            _myFoodButton.Text = name;
            _myFoodButton.Source = image;
        }

        public void OnClickAction(string action, string[] args)
        {
            switch (action)
            {
                // The key joins a prefix with the row index, so clicking the good button in row 2
                // sends "goodmeal2" with that button's state. An action name that matches no case
                // triggers no call.
                case "SelectGood": _parent.OnFoodButtonClicked("goodmeal" + _row, _myGoodButton.State); break;
                case "SelectBad": _parent.OnFoodButtonClicked("badmeal" + _row, _myBadButton.State); break;
                case "SelectFood": _parent.OnFoodButtonClicked("meal" + _row, _myFoodButton.State); break;
            }

        }

        public void Reset()
        {
            // Reset only sets the states and never calls the parent, so the parent gets no notice
            // of the cleared selections.
            _myGoodButton.State = false;
            _myFoodButton.State = false;
            _myBadButton.State = false;
        }
    }
}
