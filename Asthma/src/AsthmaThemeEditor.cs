/*
 * Defines picker editors for the stored "user-asthma-theme" setting, plus a nickname editor with a
 * custom font. Both theme editors pass the same seven stored keys and seven localized labels to
 * ChoiceParameterEditor. On every selection change they map the selected index to one of the
 * AsthmaColors themes, apply it through Theme.SetTheme, and then send a "ThemeChanged" message.
 */
using Vernacular;
using Xamarin.Forms;
using System;
using System.Xml.Serialization;

using Exc = System.Exception;
using Miberio;

namespace Asthma
{
    public class AsthmaThemeEditor:ChoiceParameterEditor
    {
        /// <summary>
        /// Stored keys, labels and themes are matched by position. For example, index 3 is key
        /// asthma_theme_3, shown as Cucumber and applied as AsthmaColors.Cucumber in Update. Adding
        /// a theme means extending both arrays and the switch together.
        /// </summary>
        public AsthmaThemeEditor():base("user-asthma-theme", new string[] {"asthma_theme_0", "asthma_theme_1", "asthma_theme_2", "asthma_theme_3", "asthma_theme_4", "asthma_theme_5", "asthma_theme_6"},new string[] {Vernacular.Catalog.GetString("Miberio Default"), Vernacular.Catalog.GetString("Autumn Gold"), Vernacular.Catalog.GetString("Ice Blue"), Vernacular.Catalog.GetString("Cucumber"), Vernacular.Catalog.GetString("Spicy Hot"), Vernacular.Catalog.GetString("Festive"), Vernacular.Catalog.GetString("Bulldog")}) {

            this.SelectedIndexChanged += Update;
            // The font name is chosen per platform: the file name on Android, the face name on
            // iOS, and null elsewhere, which leaves the default font.
            this.FontFamily = Device.RuntimePlatform == Device.Android ? "Sniglet-Regular.ttf" : Device.RuntimePlatform == Device.iOS ? "Sniglet-Regular" : null;

        }

        /// <summary>
        /// An index outside 0–6, such as -1 when nothing is selected, matches no case, so no theme
        /// is set but "ThemeChanged" is still sent.
        /// </summary>
        private void Update(object sender, EventArgs args)
        {
            switch (this.SelectedIndex)
            {
                case 0: Miberio.Theme.SetTheme(AsthmaColors.A8Theme); break;

                case 1: Miberio.Theme.SetTheme(AsthmaColors.AutumnGold); break;

                case 2: Miberio.Theme.SetTheme(AsthmaColors.IceBlue); break;

                case 3: Miberio.Theme.SetTheme(AsthmaColors.Cucumber); break;

                case 4: Miberio.Theme.SetTheme(AsthmaColors.SpicyHot); break;

                case 5: Miberio.Theme.SetTheme(AsthmaColors.Festive); break;

                case 6: Miberio.Theme.SetTheme(AsthmaColors.Bulldog); break;

            }

            Miberio.MessageCenterUtils.Send("ThemeChanged");
        }

    }

    /// <summary>
    /// Uses the same keys, labels and index-to-theme mapping as AsthmaThemeEditor and is bound to
    /// the same "user-asthma-theme" parameter, but sets no per-platform font.
    /// </summary>
    public class ThemeEditor:ChoiceParameterEditor
    {
        public ThemeEditor():base("user-asthma-theme", new string[] {"asthma_theme_0", "asthma_theme_1", "asthma_theme_2", "asthma_theme_3", "asthma_theme_4", "asthma_theme_5", "asthma_theme_6"},new string[] {Vernacular.Catalog.GetString("Miberio Default"), Vernacular.Catalog.GetString("Autumn Gold"), Vernacular.Catalog.GetString("Ice Blue"), Vernacular.Catalog.GetString("Cucumber"), Vernacular.Catalog.GetString("Spicy Hot"), Vernacular.Catalog.GetString("Festive"), Vernacular.Catalog.GetString("Bulldog")}) {

            this.SelectedIndexChanged += Update;

        }

        private void Update(object sender, EventArgs args)
        {
            switch (this.SelectedIndex)
            {
                case 0: Miberio.Theme.SetTheme(AsthmaColors.A8Theme); break;

                case 1: Miberio.Theme.SetTheme(AsthmaColors.AutumnGold); break;

                case 2: Miberio.Theme.SetTheme(AsthmaColors.IceBlue); break;

                case 3: Miberio.Theme.SetTheme(AsthmaColors.Cucumber); break;

                case 4: Miberio.Theme.SetTheme(AsthmaColors.SpicyHot); break;

                case 5: Miberio.Theme.SetTheme(AsthmaColors.Festive); break;

                case 6: Miberio.Theme.SetTheme(AsthmaColors.Bulldog); break;

            }

            Miberio.MessageCenterUtils.Send("ThemeChanged");
        }

    }

    public class Activ8ChildNickNameEditor:NickNameEditor{

        public Activ8ChildNickNameEditor(){

            // Android here takes the file#face form of the font name, unlike the file-only name in
            // AsthmaThemeEditor; iOS takes the face name alone.
            this.FontFamily = Device.RuntimePlatform == Device.Android ? "Sniglet-Regular.ttf#Sniglet-Regular" : Device.RuntimePlatform == Device.iOS ? "Sniglet-Regular" : null;

        }

    }
}
