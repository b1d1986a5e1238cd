/*
 * Loads the layout of this StackLayout from XAML at runtime and binds each named element to the
 * field of the same name, for use by the rest of the partial class. The lookups run in this order:
 * the _prev, _date and _next controls; four clickable stack layouts, each with one Label and one
 * Image; a points grid with its labels; a container with three numbered pairs of _d and _v labels;
 * and a summary container with its labels.
 */
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
	public partial class ActivitySummary : StackLayout, IDataSubscriber
	{
	    /// <summary>
	    /// Must run before any code touches the fields below, because until then each of these
	    /// reference fields is null.
	    /// </summary>
	    private void __InitComponentRuntime()
	    {
	        // Loading comes first because it builds the element tree and name scope that every
	        // FindByName call below searches.
	        global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::Miberio.ActivitySummary));
	        // Each lookup uses the x:Name given in the XAML. A name missing from the XAML leaves
	        // its field null rather than failing here.
	        _prev = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8ClickableLabel> (this, "_prev");
	        _date = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8DatePicker> (this, "_date");
	        _next = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8ClickableLabel> (this, "_next");
	        // _steps, _duration, _calories and _distance are each looked up as a clickable stack
	        // layout, followed by one Label and one Image.
	        _steps = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8ClickableStackLayout> (this, "_steps");
	        _today_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_today_v");
	        _today_t = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image> (this, "_today_t");
	        _duration = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8ClickableStackLayout> (this, "_duration");
	        _duration_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_duration_v");
	        _duration_t = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image> (this, "_duration_t");
	        _calories = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8ClickableStackLayout> (this, "_calories");
	        _calories_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_calories_v");
	        _calories_t = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image> (this, "_calories_t");
	        _distance = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Miberio.Activ8ClickableStackLayout> (this, "_distance");
	        _distance_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_distance_v");
	        _distance_t = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image> (this, "_distance_t");
	        // The points grid is looked up first, then _points and the three labels that follow
	        // it.
	        _points_grid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "_points_grid");
	        _points = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_points");
	        _gold = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_gold");
	        _silver = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_silver");
	        _bronze = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_bronze");
	        // _last3_container holds three numbered pairs of _d and _v labels.
	        _last3_container = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "_last3_container");
	        _recstep1_d = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_recstep1_d");
	        _recstep1_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_recstep1_v");
	        _recstep2_d = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_recstep2_d");
	        _recstep2_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_recstep2_v");
	        _recstep3_d = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_recstep3_d");
	        _recstep3_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_recstep3_v");
	        // The last group is _summary_container, with _average_v and the _least and _most label
	        // pairs.
	        _summary_container = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "_summary_container");
	        _average_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_average_v");
	        _least_d = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_least_d");
	        _least_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_least_v");
	        _most_d = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_most_d");
	        _most_v = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "_most_v");

	    }
	}
}
