/*
 * Two styled input controls, a picker and a date picker, each set in its constructor to fill and
 * expand horizontally on a light grey background. The date picker also takes its height from
 * UI.EntryHeight(), so it lines up with the other entry fields.
 */
using Xamarin.Forms;

using Miberio.Interfaces;
using Miberio.ViewModels;

using Autofac;
using Miberio;
using Miberio.Core.ViewModels;
using Miberio.Model.Entities;
using Miberio.Helpers;
using Miberio.Controls;

namespace Miberio.Controls
{
    public class Activ8Wheel : Picker
    {
       
        public Activ8Wheel()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = UI.ColorLightGrey;
        }

    }

    public class Activ8DatePicker : DatePicker
    {
        public Activ8DatePicker()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = UI.ColorLightGrey;
            HeightRequest = UI.EntryHeight();
        }

    }

}
