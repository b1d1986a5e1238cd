/*
 * Builds this meal editor's content from its XAML markup and then looks up each named element,
 * storing it in the field of the same name so the rest of the partial class can reach the labels,
 * images, entry, nutrient editors, error label and done button directly. Until this method has
 * run, those fields are unset.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;
using Miberio;

namespace Daldebex
{
    public partial class MealEditorView : ScrollView, IEditorDelegate
    {
        void __InitComponentRuntime()
        {
            // This must come first, because the named elements exist in this view only after the
            // markup has been loaded into it.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this,typeof(global::Daldebex.MealEditorView));
            // Each lookup binds a field to the element registered under the same name in the
            // markup, typed as that element's control.
            _type = this.FindByName<global::Xamarin.Forms.Label> ("_type");
            _instruction = this.FindByName<global::Xamarin.Forms.Label> ("_instruction");
            _image = this.FindByName<global::Xamarin.Forms.Image> ("_image");
            _good = this.FindByName<global::Miberio.Activ8ClickableImage> ("_good");
            _bad = this.FindByName<global::Miberio.Activ8ClickableImage> ("_bad");
            _description = this.FindByName<global::Miberio.Activ8Entry> ("_description");
            _calories = this.FindByName<global::Miberio.InCaloriesEditor> ("_calories");
            _fat = this.FindByName<global::Miberio.InGramsEditor> ("_fat");
            _satfat = this.FindByName<global::Miberio.InGramsEditor> ("_satfat");
            _carbohydrate = this.FindByName<global::Miberio.InGramsEditor> ("_carbohydrate");
            _sugar = this.FindByName<global::Miberio.InGramsEditor> ("_sugar");
            _fibre = this.FindByName<global::Miberio.InGramsEditor> ("_fibre");
            _protein = this.FindByName<global::Miberio.InGramsEditor> ("_protein");
            _salt = this.FindByName<global::Miberio.InGramsEditor> ("_salt");
            _vitamink = this.FindByName<global::Miberio.InMicroGramsEditor> ("_vitamink");
            _carbcount = this.FindByName<global::Miberio.NoUnitEditor> ("_carbcount");
            _insulincount = this.FindByName<global::Miberio.NoUnitEditor> ("_insulincount");
            _error = this.FindByName<global::Xamarin.Forms.Label> ("_error");
            _done = this.FindByName<global::Miberio.BlueButton> ("_done");
        }
    }
}
