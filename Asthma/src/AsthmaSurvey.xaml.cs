/*
 * Code-behind for a scrolling survey view whose content is declared in XAML.
 */
using Xamarin.Forms;

namespace Asthma
{
    public partial class AsthmaSurvey : ScrollView
    {
        public AsthmaSurvey()
        {
            // Loads the paired XAML markup; it must run before named elements are used.
            InitializeComponent();
        }
    }
}
