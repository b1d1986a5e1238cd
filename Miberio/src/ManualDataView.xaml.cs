/*
 * A page that lists trackers for manual entry, grouped into categories. A static table maps
 * tracker names to icon names, and GetIconFor turns a name into an icon file name. The constructor
 * wires both date pickers to PickDate, which runs the view model's date command. On first
 * appearance a background task builds one TrackerCategoryView for each category that has trackers.
 * It restores each category's collapsed state from settings and then adds the trackers. Finally,
 * on the main thread, it swaps the finished list in for the busy indicator.
 */
using System;
using System.Collections.Generic;
using Miberio.Controls;
using Miberio.ViewModels;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using Miberio.Helpers;

namespace Miberio
{
    public partial class ManualDataView: Activ8ContentPage
    {
        ManualDataViewModel _vm;
        /// <summary>
        /// This is set to true only inside the main-thread callback, after the list is shown, so
        /// later appearances reuse the built list.
        /// </summary>
        bool _hasAppeared = false;

        PageHeaderView _myHeader;
        List<TrackerCategoryView>  _categories;

        /// <summary>
        /// Keys must match tracker names exactly under the default case-sensitive comparer, and
        /// names that are not listed get the custom icon. Add throws on a duplicate key, so every
        /// key here is distinct.
        /// </summary>
        static Dictionary<string, string> _iconDictionary;

        static ManualDataView()
        {
            _iconDictionary = new Dictionary<string, string>();
            _iconDictionary.Add("Steps Taken", "steps");
            _iconDictionary.Add("Weight", "scales");
            _iconDictionary.Add("Body Fat", "scales");
            _iconDictionary.Add("Bone Mass", "scales");
            _iconDictionary.Add("Muscle Mass", "scales");
            _iconDictionary.Add("Visceral Fat", "scales");
            // This key uses an en dash, so a name written with a plain hyphen will not match it.
            _iconDictionary.Add("Waist–hip ratio","tapemeasure");
            _iconDictionary.Add("Neck size", "tapemeasure");
            _iconDictionary.Add("Peak Flow", "peakflow");
            _iconDictionary.Add("Forced Exhalation Volume", "peakflow");
            _iconDictionary.Add("Oxygen Saturation", "oxygen");
            _iconDictionary.Add("Pulse Rate", "pulserate");
            _iconDictionary.Add("Blood pressure sys", "bloodpressure");
            _iconDictionary.Add("Blood pressure dia", "bloodpressure");
            _iconDictionary.Add("Temperature", "temperature");
            _iconDictionary.Add("Blood glucose", "hba1c");
            _iconDictionary.Add("HbA1c", "hba1c");
            _iconDictionary.Add("Blood Cholesterol", "cholesterol");
            _iconDictionary.Add("C-reactive protein", "protein");
            _iconDictionary.Add("INR", "inr");
            _iconDictionary.Add("P. aeruginosa #1", "lungs");
            _iconDictionary.Add("P. aeruginosa #2", "lungs");
            _iconDictionary.Add("Wellness", "wellness");
            _iconDictionary.Add("Cough", "cough");
            _iconDictionary.Add("Deep Sleep", "deepsleep");
            _iconDictionary.Add("Sleep Disturbed", "lightsleep");
            _iconDictionary.Add("Awake", "awake");
            _iconDictionary.Add("Sleep Time", "sleeptime");
            _iconDictionary.Add("Appetite", "appetite");
            _iconDictionary.Add("Breathing", "breathing");
            _iconDictionary.Add("Energy", "energy");
            _iconDictionary.Add("Room Temperature", "temperature");
        }



        public ManualDataView ()
        {
            InitializeComponent ();

            // Both pickers are looked up by their XAML names and share the same handler.
            var picker1 = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_datePicker1");
            picker1.ClickAction = PickDate;

            var picker2 = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_datePicker2");
            picker2.ClickAction = PickDate;

        }

        /// <summary>
        /// Example: "Weight" gives "ti_scales.png", and a name not in the table, such as "Mood",
        /// gives "ti_custom.png". A null name makes TryGetValue throw.
        /// </summary>
        public static string GetIconFor(string trackerName)
        {
            var dicLookup = string.Empty;
            var exists = _iconDictionary.TryGetValue(trackerName, out dicLookup);
            if (exists == true)
            {
                return "ti_" + dicLookup + ".png";
            }
            else
            {
                return "ti_custom.png";
            }
        }
        

		/// <summary>
		/// The name and args are ignored. Nothing happens when the BindingContext is not a
		/// ManualDataViewModel.
		/// </summary>
		public void PickDate(string name, string[] args)
		{
			var vm = BindingContext as ManualDataViewModel;
			if (vm != null)
			{
				vm.SelectDateCommand.Execute(null);
			}
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_hasAppeared == false)
            {
                // The busy indicator stays visible and the container hidden until the background
                // build finishes.
                _busyIndicator.IsVisible = true;
                _trackerCategoriesContainer.IsVisible = false;

                _vm = BindingContext as ManualDataViewModel;
                // The category list is read here, on the calling thread, before the background
                // task starts.
                var CategoryMapping = _vm.TrackerCategories;

                // The new stack is filled off-screen and only becomes the container's content in
                // the main-thread callback.
                var _container = new StackLayout();
                _container.Spacing = 0;

                Task.Run(() =>
                {

                    _categories = new List<TrackerCategoryView>();
                    // Categories with no custom trackers get no view at all.
                    foreach (var cat in CategoryMapping.Where(x => x.CustomTrackers.Count > 0))
                    {
                        //strip any wierd chars
                        var safeTitle = cat.Title.Replace("/", "_");
                        // Example: a title "Heart/Lung Tests" becomes "Heart_Lung_Tests", which
                        // gives the StyleId "ManualData_Heart_Lung_TestsButton_TestID".
                        safeTitle = safeTitle.Replace(" ", "_");
                        

                        var catView = new TrackerCategoryView(_vm, cat.CustomTrackers)
                        {
                            Title = cat.Title,
                            Parent = this,
                            Key = cat.Key,
                            StyleId = "ManualData_" + safeTitle + "Button_TestID",
                        };
                        _categories.Add(catView);

                        _container.Children.Add(catView);

                        // The collapsed state is saved per category key, so each category reopens
                        // the way the user left it.
                        var sticky = Helpers.Settings.IsTrackerCollapsed(catView.Key);
                        if (sticky)
                        {
                            catView.Collapse();
                        }
                        else
                        {
                            catView.Expand();
                        }
                    }


                    // Trackers are added only after every category view exists and has its
                    // collapsed or expanded state set.
                    foreach (var catView in _categories)
                    {
                        catView.AddTrackers();
                    }


                    // All changes to the visible page are marshalled back to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        _busyIndicator.IsVisible = false;   
                        _trackerCategoriesContainer.Content = _container;                
                        _trackerCategoriesContainer.IsClippedToBounds = true;
                        
                        _hasAppeared = true;

                        _trackerCategoriesContainer.IsVisible = true;

                    });
                });

            }
        }
    }
}
