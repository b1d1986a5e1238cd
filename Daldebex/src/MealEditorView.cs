/*
 * Edits one food diary entry by reading and writing every field directly on the AddToFoodDiaryView
 * controller passed in, keeping no copy of its own. The constructor clears the good/bad choice and
 * sets the image, instruction and title text from the controller's image and meal classification.
 * It also registers this view as the delegate of eleven numeric editors, which then call GetValue
 * and SetValue with themselves as context. The good and bad images change the choice through
 * DoToggle, and the done button runs Finished, which validates before handing control back through
 * controller_.Done.
 */
using Miberio;
using System;
using SelviTro;
using Vernacular;

namespace Daldebex
{
    public partial class MealEditorView : IEditorDelegate
    {
        AddToFoodDiaryView controller_;


        public MealEditorView(AddToFoodDiaryView controller)
        {
            Resources = Miberio.Theme.GetResourceDictionary();
            controller_ = controller;
            // The choice is reset on every construction, so Finished refuses to save until the
            // user taps good or bad, even if the controller held an earlier choice.
            controller_.Meal_GoodBad = AddToFoodDiaryView.MEAL_GOODBAD.NONE;


            // The named controls used below are assigned by InitializeComponent, so none of them
            // may be touched before this call.
            InitializeComponent();

            // With an image, the description is optional, which matches the check in Finished;
            // without one, the image view is hidden and the instruction asks for a description.
            if (controller_.Meal_Image != null)
            {
                _image.Source = controller_.Meal_Image.getImage();

                _instruction.Text = Vernacular.Catalog.GetString("Choose whether this is a good or bad choice. All other fields are optional.");
            }
            else
            {
                _image.IsVisible = false;
                _instruction.Text = Vernacular.Catalog.GetString("Choose whether this is a good or bad choice and enter a description. All other fields are optional.");
            }

            // A classification not listed here leaves _type with whatever text the markup gave it.
            switch (controller_.Meal_Classification)
            {
                case TrackerValue.MEAL_TYPE.BREAKFAST: _type.Text = Catalog.GetString("Record Breakfast Meal", ""); break;
                case TrackerValue.MEAL_TYPE.LUNCH: _type.Text = Catalog.GetString("Record Lunch Meal", ""); break;
                case TrackerValue.MEAL_TYPE.DINNER: _type.Text = Catalog.GetString("Record Dinner Meal", ""); break;
                case TrackerValue.MEAL_TYPE.SNACK: _type.Text = Catalog.GetString("Record a Snack", ""); break;
                case TrackerValue.MEAL_TYPE.SOFTDRINK: _type.Text = Catalog.GetString("Record a Soft Drink", ""); break;
                case TrackerValue.MEAL_TYPE.ALCOHOL: _type.Text = Catalog.GetString("Record an Alcoholic Drink", ""); break;
            }


            // Set up delegates
            _calories.SetDelegate(this, false);
            _fat.SetDelegate(this, false);
            _satfat.SetDelegate(this, false);
            _vitamink.SetDelegate(this, false);
            _carbohydrate.SetDelegate(this, false);
            _sugar.SetDelegate(this, false);
            _fibre.SetDelegate(this, false);
            _protein.SetDelegate(this, false);
            _salt.SetDelegate(this, false);
            _carbcount.SetDelegate(this, false);
            _insulincount.SetDelegate(this, false);

            _done.Clicked += Finished;

            // Since the choice was just reset to NONE, this starts both images dimmed at 0.3
            // opacity.
            UpdateRadios();
            _good.OnClickEvent += DoToggle;
            _bad.OnClickEvent += DoToggle;

            // The description reaches the controller when the field loses focus, and Finished
            // copies it again before checking, so text still being typed is counted.
            _description.Unfocused += UpdateDescription;

        
        }


        /// <summary>
        /// The chosen option is drawn at full opacity and the other at 0.3, so with NONE both stay
        /// dim.
        /// </summary>
        void UpdateRadios()
        {
            _good.Opacity = (controller_.Meal_GoodBad == AddToFoodDiaryView.MEAL_GOODBAD.GOOD) ? 1.0 : 0.3;
            _bad.Opacity =( controller_.Meal_GoodBad == AddToFoodDiaryView.MEAL_GOODBAD.BAD) ? 1.0 : 0.3;
        }


        void UpdateDescription(object sender, EventArgs e)
        {
            controller_.Meal_Description = _description.Text;
        }

        void UpdateSave(object sender, EventArgs e)
        {

        }

            /// <summary>
            /// Only a sender whose ClassId is "bad" maps to BAD, and any other sender, including
            /// _good, maps to GOOD; tapping the option already chosen leaves it chosen.
            /// </summary>
            void DoToggle(object sender,EventArgs e)
        {
            if ((sender as Activ8ClickableImage).ClassId == "bad")
                controller_.Meal_GoodBad = AddToFoodDiaryView.MEAL_GOODBAD.BAD;
            else
                controller_.Meal_GoodBad = AddToFoodDiaryView.MEAL_GOODBAD.GOOD;

            UpdateRadios();
        }
        /// <summary>
        /// Checks run in order, good/bad first and then the image-or-description rule; the first
        /// failure shows its message in _error and returns without calling Done. For example, with
        /// no image and an empty description, the second message is shown.
        /// </summary>
        void Finished(object sender, EventArgs args)
        {
            UpdateDescription(sender, args);
            // Hiding the error first makes a message left from an earlier failed attempt disappear
            // once the entry passes.
            _error.IsVisible = false;
            if (controller_.Meal_GoodBad == AddToFoodDiaryView.MEAL_GOODBAD.NONE)
            {
                _error.Text = Catalog.GetString("You must choose whether this is a good or bad meal");
                _error.IsVisible = true;
                return;
            }

            if (controller_.Meal_Image == null)
            {
                // Only the length is checked, so a description made only of spaces is accepted.
                if (controller_.Meal_Description == null || controller_.Meal_Description.Length < 1)
                {
                    _error.Text = Catalog.GetString("You must choose an image or enter a description for this food diary entry");
                    _error.IsVisible = true;
                    return;
                }
            }

            controller_.Done();
        }


        /// <summary>
        /// The calling editor is matched by reference against each field in turn; an editor not in
        /// the list gets def back unchanged.
        /// </summary>
        public double? GetValue(GenericEditor context,double? def)
        {
            if (context == _calories) 
                return controller_.Meal_Calories;
            else if(context == _fat)
                return controller_.Meal_Fat;
            else if (context == _satfat)
                return controller_.Meal_SatFat;
            else if (context == _vitamink)
                return controller_.Meal_VitaminK;
            else if (context == _carbohydrate)
                return controller_.Meal_Carbohydrate;
            else if (context == _sugar)
                return controller_.Meal_Sugar;
            else if (context == _fibre)
                return controller_.Meal_Fibre;
            else if (context == _protein)
                return controller_.Meal_Protein;
            else if (context == _salt)
                return controller_.Meal_Salt;
            else if (context == _carbcount)
                return controller_.Meal_CarbCount;
            else if (context == _insulincount)
                return controller_.Meal_InsulinCount;

            return def;
            
        }

        /// <summary>
        /// The value is stored on the controller property matching the editor and returned
        /// unchanged; an unknown editor stores nothing but still gets value back.
        /// </summary>
        public double SetValue(GenericEditor context,double value)
        {
            if (context == _calories)
                controller_.Meal_Calories = value;
            else if (context == _fat)
                controller_.Meal_Fat = value;
            else if (context == _satfat)
                controller_.Meal_SatFat = value;
            else if (context == _vitamink)
                controller_.Meal_VitaminK = value;
            else if (context == _carbohydrate)
                controller_.Meal_Carbohydrate = value;
            else if (context == _sugar)
                controller_.Meal_Sugar = value;
            else if (context == _fibre)
                controller_.Meal_Fibre = value;
            else if (context == _protein)
                controller_.Meal_Protein = value;
            else if (context == _salt)
                controller_.Meal_Salt = value;
            else if (context == _carbcount)
                controller_.Meal_CarbCount = value;
            else if (context == _insulincount)
                controller_.Meal_InsulinCount = value;

            return value;
        }

        public Action HelpAction { get {
                return () =>
                {
                    // The title is formatted into the text before the catalog lookup, so the
                    // lookup key already contains the controller title.
                    var url = WebFactory.MakeWebPage("help/#/food", Vernacular.Catalog.GetString(string.Format("{0} Help", controller_.Title)));

                    CommonApp.CurrentCommonApp.PushDirect(url);
                };
            } }

        public void Shutdown()
        {
        }
    }
}
