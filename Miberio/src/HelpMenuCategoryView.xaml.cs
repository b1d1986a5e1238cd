using Miberio.Controls;
using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// Displays the title of the category and has a container within
    /// which to place all the titles of the contents in that category
    /// </summary>
    public partial class HelpMenuCategoryView : StackLayout
    {
        private string _categoryTitleStr;

        /// <summary>
        /// Displays the title of the category and has a container within
        /// which to place all the titles of the contents in that category
        /// </summary>
        public HelpMenuCategoryView()
        {
            // Builds the XAML children, so the title label exists before CategoryTitleStr is set.
            InitializeComponent();
        }

        /// <summary>
        /// Accepts the title of the category and puts into the title bar
        /// </summary>
        public string CategoryTitleStr
        {
            get { return _categoryTitleStr; }
            set 
            {
                // The string must match the x:Name in the XAML, and the lookup only finds the
                // label after InitializeComponent has run.
                var titleBox = this.FindByName<Activ8Label>("_categoryTitle");
                titleBox.Text = value;
                _categoryTitleStr = value;
            }
        }
    }
}
