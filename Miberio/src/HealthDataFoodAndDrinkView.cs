// The XAML of the hand-written InitializeComponent below, found by its resource id as XamlG would record it.
[assembly: Xamarin.Forms.Xaml.XamlResourceId("Miberio.src.HealthDataFoodAndDrinkView.xaml", "src/HealthDataFoodAndDrinkView.xaml", typeof(Miberio.HealthDataFoodAndDrinkView))]

namespace Miberio
{
	using System;
    using System.CodeDom.Compiler;
    using Miberio.Interfaces;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public class HealthDataFoodAndDrinkView : StackLayout, IActiv8Control
    {
        #region Member Variables

        private HealthDataView _parent;

        #endregion

        #region Constructors

        public HealthDataFoodAndDrinkView(HealthDataView parent)
        {
            this.InitializeComponent();

            _parent = parent;

            try
            {
                var rowView = new HealthDataFoodAndDrinkRowView(_parent, 0, "Food", "hdb_fd_food");
                base.Children.Add(rowView);

                rowView = new HealthDataFoodAndDrinkRowView(_parent, 1, "Breakfast", "hdb_fd_breakfast");
                base.Children.Add(rowView);

                rowView = new HealthDataFoodAndDrinkRowView(_parent, 2, "Lunch", "hdb_fd_lunch");
                base.Children.Add(rowView);

                rowView = new HealthDataFoodAndDrinkRowView(_parent, 3, "Dinner", "hdb_fd_dinner");
                base.Children.Add(rowView);

                rowView = new HealthDataFoodAndDrinkRowView(_parent, 4, "Snack", "hdb_fd_snack");
                base.Children.Add(rowView);

                rowView = new HealthDataFoodAndDrinkRowView(_parent, 5, "Alcoholic Drinks", "hdb_fd_alcohol");
                base.Children.Add(rowView);

                rowView = new HealthDataFoodAndDrinkRowView(_parent, 6, "Soft Drinks", "hdb_fd_soft");
                base.Children.Add(rowView);

            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region Methods

        public void Reset()
        {
            foreach (var child in base.Children)
            {
                var control = child as IActiv8Control;
                if (control != null)
                {
                    control.Reset();
                }
            }
        }

        #endregion

        #region Implementation

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(HealthDataFoodAndDrinkView));
        }

        #endregion
    }
}
