/*
 * Builds the meal editor's whole interface in code as one vertical StackLayout: type and
 * instruction labels, an image, a good/bad choice pair, a description entry, a two-column grid of
 * nutrient editors, carb and insulin editors, a hidden error label and a done button. Colors come
 * from application resources by key, and label and button text is set through
 * Catalog.MessageProperty.
 */
using Xamarin.Forms;

using Miberio;
using Vernacular.Xaml;

namespace Daldebex
{
    public partial class MealEditorView : ScrollView, IEditorDelegate
    {
        Label _type;
        Label _instruction;
        Image _image;
        Activ8ClickableImage _good;
        Activ8ClickableImage _bad;
        Activ8Entry _description;
        InCaloriesEditor _calories;
        InGramsEditor _fat;
        InGramsEditor _satfat;
        InGramsEditor _carbohydrate;
        InGramsEditor _sugar;
        InGramsEditor _fibre;
        InGramsEditor _protein;
        InGramsEditor _salt;
        InMicroGramsEditor _vitamink;
        NoUnitEditor _carbcount;
        NoUnitEditor _insulincount;
        Label _error;
        BlueButton _done;

        public MealEditorView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            BackgroundColor = GetColor("PageBGColor");

            var layout = new StackLayout { Padding = new Thickness(10) };

            _type = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                TextColor = GetColor("PageHeaderTextColor"),
                Margin = new Thickness(0, 10, 0, 0)
            };
            layout.Children.Add(_type);

            _instruction = new Label
            {
                FontSize = 16,
                TextColor = GetColor("PageTextColor"),
                Margin = new Thickness(0, 10, 0, 15)
            };
            layout.Children.Add(_instruction);

            _image = new Image
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 0, 0, 15)
            };
            layout.Children.Add(_image);

            var choiceGrid = new Grid();
            choiceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            choiceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            choiceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            choiceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            _good = new Activ8ClickableImage
            {
                Source = ImageSource.FromFile("happy"),
                WidthRequest = 65,
                Opacity = 0.3,
                ClassId = "good"
            };
            _good.SetValue(AccessibilityEffect.AccessibilityLabelProperty, "Mark as a good choice");
            choiceGrid.Children.Add(_good, 0, 0);

            _bad = new Activ8ClickableImage
            {
                Source = ImageSource.FromFile("sad"),
                WidthRequest = 65,
                Opacity = 0.3,
                ClassId = "bad"
            };
            _bad.SetValue(AccessibilityEffect.AccessibilityLabelProperty, "Mark as a bad choice");
            choiceGrid.Children.Add(_bad, 1, 0);

            var goodLabel = CreateLabel("Good Choice", 18, "PageTextColor");
            goodLabel.HorizontalTextAlignment = TextAlignment.Center;
            choiceGrid.Children.Add(goodLabel, 0, 1);

            var badLabel = CreateLabel("Bad Choice", 18, "PageTextColor");
            badLabel.HorizontalTextAlignment = TextAlignment.Center;
            choiceGrid.Children.Add(badLabel, 1, 1);

            layout.Children.Add(choiceGrid);

            var descriptionLabel = CreateLabel("Description", 16, "PageTextColor");
            descriptionLabel.Margin = new Thickness(0, 15, 0, 0);
            layout.Children.Add(descriptionLabel);

            var descriptionHeight = new OnPlatform<double> { iOS = 30, Android = 45 };
            _description = new Activ8Entry
            {
                Keyboard = Keyboard.Text,
                BackgroundColor = GetColor("InputBoxBGColor"),
                TextColor = GetColor("InputBoxTextColor"),
                HeightRequest = descriptionHeight
            };
            layout.Children.Add(_description);

            var compositionHeader = CreateLabel("Meal Composition", 18, "PageHeaderTextColor");
            compositionHeader.HorizontalOptions = LayoutOptions.Start;
            compositionHeader.VerticalOptions = LayoutOptions.Center;
            compositionHeader.Margin = new Thickness(0, 10, 0, 0);
            layout.Children.Add(compositionHeader);

            var compositionGrid = new Grid { RowSpacing = 1, ColumnSpacing = 1 };
            for (int i = 0; i < 5; i++)
            {
                compositionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            compositionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            compositionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            _calories = new InCaloriesEditor();
            _fat = new InGramsEditor();
            _satfat = new InGramsEditor();
            _carbohydrate = new InGramsEditor();
            _sugar = new InGramsEditor();
            _fibre = new InGramsEditor();
            _protein = new InGramsEditor();
            _salt = new InGramsEditor();
            _vitamink = new InMicroGramsEditor();

            AddNutrient(compositionGrid, "Calories", _calories, 0, 0);
            AddNutrient(compositionGrid, "Fat", _fat, 0, 1);
            AddNutrient(compositionGrid, "Saturated Fat", _satfat, 1, 0);
            AddNutrient(compositionGrid, "Carbohydrate", _carbohydrate, 1, 1);
            AddNutrient(compositionGrid, "Sugar", _sugar, 2, 0);
            AddNutrient(compositionGrid, "Fibre", _fibre, 2, 1);
            AddNutrient(compositionGrid, "Protein", _protein, 3, 0);
            AddNutrient(compositionGrid, "Salt", _salt, 3, 1);
            AddNutrient(compositionGrid, "Vitamin K", _vitamink, 4, 0);

            layout.Children.Add(compositionGrid);

            var carbHeader = CreateLabel("Carb Counting (Diabetes)", 18, "PageHeaderTextColor");
            carbHeader.HorizontalOptions = LayoutOptions.Start;
            carbHeader.VerticalOptions = LayoutOptions.Center;
            carbHeader.Margin = new Thickness(0, 10, 0, 0);
            layout.Children.Add(carbHeader);

            var carbGrid = new Grid();
            carbGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            carbGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            carbGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            _carbcount = new NoUnitEditor();
            _insulincount = new NoUnitEditor();
            carbGrid.Children.Add(CreateField("Carb Count", _carbcount), 0, 0);
            carbGrid.Children.Add(CreateField("Insulin Count", _insulincount), 1, 0);

            layout.Children.Add(carbGrid);

            _error = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                IsVisible = false,
                TextColor = Colors.A8_PINK_X,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 20, 0, 0)
            };
            layout.Children.Add(_error);

            _done = new BlueButton
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 20, 0, 0)
            };
            _done.SetValue(Catalog.MessageProperty, "Record Meal");
            layout.Children.Add(_done);

            Content = layout;
        }

        private static Color GetColor(string key)
        {
            // The cast needs the resource stored under key to be a Color.
            return (Color)Application.Current.Resources[key];
        }

        private static Label CreateLabel(string message, double fontSize, string colorKey)
        {
            var label = new Label
            {
                FontSize = fontSize,
                TextColor = GetColor(colorKey)
            };
            label.SetValue(Catalog.MessageProperty, message);
            return label;
        }

        private static StackLayout CreateField(string message, DoubleUnitEditor editor)
        {
            editor.CustomBGColor = GetColor("InputBoxBGColor");
            editor.CustomTextColor = GetColor("InputBoxTextColor");

            var field = new StackLayout();
            field.Children.Add(CreateLabel(message, 16, "PageTextColor"));
            field.Children.Add(editor);
            return field;
        }

        /// <summary>
        /// Grid.Children.Add takes the column before the row. For example, Vitamin K at row 4,
        /// column 0 fills the fifth row's left cell and leaves its right cell empty.
        /// </summary>
        private static void AddNutrient(Grid grid, string message, DoubleUnitEditor editor, int row, int column)
        {
            var cell = CreateField(message, editor);
            cell.Padding = new Thickness(5, 10);
            grid.Children.Add(cell, column, row);
        }
    }
}
