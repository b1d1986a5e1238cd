/*
 * Binds Xamarin.Forms controls to values held in the app's DataModel: string, choice, switch and
 * date parameters, and numeric values shown in chosen units. Each editor loads its value from the
 * model when it is built and again when a matching update message arrives, and writes back on a
 * user event; a refreshing_ flag stops the control's own change events from writing back a value
 * that is only being loaded. The numeric editors (PickerEditor, DoubleUnitEditor) do not touch the
 * model for their value. They go through an IEditorDelegate that reads and writes either a numeric
 * parameter or the latest tracker value. That delegate listens for update messages and calls
 * RefreshData or RefreshUnits on an editor it holds weakly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
	/// <summary>
	/// Switch that stores one of two strings in a local parameter: on_value_ when toggled on,
	/// off_value_ when off.
	/// </summary>
	public class BoolLocalParameterEditor : Switch, ILocalParamSubscriber {
		DataModel			model_;
		string				param_name_;
		/// <summary>
		/// True only while Refresh assigns IsToggled, so the Toggled event that the assignment
		/// raises does not write the loaded value back.
		/// </summary>
		bool				refreshing_;
		string				on_value_;
		string				off_value_;
		bool				def_;

		public BoolLocalParameterEditor(string param_name, string on_value, string off_value, bool def = false) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			param_name_ = param_name;
			on_value_ = on_value;
			off_value_ = off_value;
			def_ = def;
			// Update is hooked before the first Refresh, and the refreshing_ guard keeps that
			// first load from writing to the model.
			MessageCenterUtils.LocalParamsUpdated(this);
			Toggled += Update;
			Refresh();
		}

		public void LocalParamsUpdated(ISet<string> names)
		{
			// A null set means any parameter may have changed, so it always reloads.
			if(names == null || names.Contains(param_name_)) {
				Refresh();
			}
		}

		string GetSelectedValue()
		{
			if (!IsToggled) {
				return off_value_;
			}
			return on_value_;
		}

		/// <summary>
		/// True only when the stored string equals on_value_ exactly (ordinal). With on "yes" and
		/// off "no", a stored "YES" or any unknown string shows the switch off.
		/// </summary>
		bool GetIndexFor(string value)
		{
			return @on_value_.Equals(value);
		}

		void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				model_.SetLocalParameter (param_name_, GetSelectedValue ());
			}
		}

		void Refresh()
		{
			refreshing_ = true;
			try {
				// When the parameter is missing, def_ picks the fallback: true passes on_value_,
				// so the switch shows on.
				IsToggled = GetIndexFor(model_.GetLocalParameter (param_name_, def_ ? on_value_ : off_value_));
			} finally {
				refreshing_ = false;
			}
		}
	}

	/// <summary>
	/// Same behaviour as the local-parameter switch, but it uses GetParameter, SetParameter and
	/// ParamsUpdated messages.
	/// </summary>
	public class BoolParameterEditor: Switch, IParamSubscriber {
		DataModel			model_;
		string				param_name_;
		bool				refreshing_;
		string				on_value_;
		string				off_value_;
		bool				def_;

		public BoolParameterEditor(string param_name, string on_value, string off_value, bool def) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			param_name_ = param_name;
			on_value_ = on_value;
			off_value_ = off_value;
			def_ = def;
			MessageCenterUtils.ParamsUpdated(this);
			Toggled += Update;
			Refresh();
		}

		public void ParamsUpdated(ISet<string> names)
		{
			if(names == null || names.Contains(param_name_)) {
				Refresh();
			}
		}

		string GetSelectedValue()
		{
			if (!IsToggled) {
				return off_value_;
			}
			return on_value_;
		}

		bool GetIndexFor(string value)
		{
			return @on_value_.Equals(value);
		}

		void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				model_.SetParameter (param_name_, GetSelectedValue ());
			}
		}

		void Refresh()
		{
			refreshing_ = true;
			try {
				IsToggled = GetIndexFor(model_.GetParameter (param_name_, def_ ? on_value_ : off_value_));
			} finally {
				refreshing_ = false;
			}
		}
	}

	/// <summary>
	/// Picker whose labels are shown and whose parallel values are stored; labels must have at
	/// least as many entries as values, or the constructor's loop runs past its end.
	/// </summary>
	public class ChoiceParameterEditor: Activ8Picker, IParamSubscriber {
		DataModel			model_;
		string				param_name_;
		string[]			items_;
		bool				refreshing_;

		/// <summary>
		/// Refresh leaves the index at -1 when the stored value is null or empty, so this is false
		/// until a value exists.
		/// </summary>
		public bool InputValid {
			get {
				return SelectedIndex >= 0;
			}
		}

		public ChoiceParameterEditor(string param_name, string[] values, string[] labels) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			param_name_ = param_name;
			items_ = values;
			MessageCenterUtils.ParamsUpdated(this);
			for (int i = 0; i < values.Length; ++i) {
				Items.Add (@labels [i]);
			}
			SelectedIndexChanged += Update;
			Refresh();
		}

		public void ParamsUpdated(ISet<string> names)
		{
			if (names == null || names.Contains (param_name_)) {
				Refresh ();
			}
		}

		/// <summary>
		/// An index outside the values, including -1 for no selection, falls back to the first
		/// value.
		/// </summary>
		protected string GetSelectedValue() {
			var si = SelectedIndex;
			if (si < 0) {
				return items_ [0];
			}
			if (si >= items_.Length) {
				return items_ [0];
			}
			return items_ [si];
		}

		/// <summary>
		/// An unknown stored value maps to index 0. With values {"a","b"} and stored "c", the first
		/// item is shown.
		/// </summary>
		int GetIndexFor(string value)
		{
			for (int i = 0; i < items_.Length; ++i) {
				if (items_ [i] == value) {
					return i;
				}
			}
			return 0;
		}

		void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				model_.SetParameter (param_name_, GetSelectedValue ());
			}
		}

		void Refresh() {
			refreshing_ = true;
			try {
				var val = model_.GetParameter (param_name_);
				// Null or empty clears the selection (-1, invalid input), while a non-empty
				// unknown value selects the first item.
				var i = !String.IsNullOrEmpty (val) ? GetIndexFor (val) : -1;
				// Assigning only on a change avoids raising SelectedIndexChanged when the picker
				// already shows the value.
				if (i != SelectedIndex) {
					SelectedIndex = i;
				}
			} finally {
				refreshing_ = false;
			}
		}

		/// <summary>
		/// Removes the message subscription made in the constructor.
		/// </summary>
		public void Shutdown()
		{
			MessageCenterUtils.Unsubscribe (this);
		}
	}

	public class DateParameterEditor: Activ8DatePicker, IParamSubscriber {
		DataModel			model_;
		string				param_name_;
		bool				refreshing_;

		public DateParameterEditor(string param_name, DateTime min_date, DateTime max_date) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			param_name_ = param_name;
			MaximumDate = max_date;
			MinimumDate = min_date;
			// The display pattern comes from the translation catalog, so a translation can change
			// the shown format.
			Format = Vernacular.Catalog.GetString("d MMM yyyy", "Date of birth pattern");
			MessageCenterUtils.ParamsUpdated(this);
			DateSelected += Update;
			Refresh();
		}

		public void ParamsUpdated(ISet<string> names)
		{
			if (names == null || names.Contains (param_name_)) {
				Refresh ();
			}
		}

		void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				// The date is stored in UTC and shown in local time; Refresh does the reverse
				// conversion.
				model_.SetDateParameter (param_name_, Date.ToUniversalTime(), false);
			}
		}

		void Refresh() {
			refreshing_ = true;
			try {
				// MaximumDate is the fallback for a missing date, which is why the constructor
				// sets the limits before the first Refresh.
				Date = model_.GetDateParameter (param_name_, MaximumDate).ToLocalTime();
			} finally {
				refreshing_ = false;
			}
		}
	}

	/// <summary>
	/// Text entry plus alert icon. The model is written only when focus leaves the entry, while the
	/// icon is updated on every text change.
	/// </summary>
	public class StringParameterEditor: StackLayout, IParamSubscriber {
		DataModel			model_;
		string				param_name_;
		bool				refreshing_;
		Activ8Entry			main_entry_;
		Activ8ClickableImage	alert_icon_;
		string				default_;
		bool				validate_;

		public event EventHandler AlertIconTapped;

		/// <summary>
		/// Valid means the alert icon is hidden, as set by Changed.
		/// </summary>
		public bool InputValid {
			get {
				return !alert_icon_.IsVisible;
			}
		}
		public string Text {
			get{ return main_entry_.Text; }
			set{ main_entry_.Text = value; }
		}
		public string FontFamily {
			get{ return main_entry_.FontFamily; }
			set{ main_entry_.FontFamily = value; }
		}
		public Color TextColor {
			get{ return main_entry_.TextColor; }
			set{ main_entry_.TextColor = value; }
		}
		public Color BackgroundColor {
			get{ return main_entry_.BackgroundColor; }
			set{ main_entry_.BackgroundColor = value; }
		}
		public double FontSize {
			get{ return main_entry_.FontSize; }
			set{ main_entry_.FontSize = value; }
		}
		public TextAlignment HorizontalTextAlignment {
			get{ return main_entry_.HorizontalTextAlignment; }
			set{ main_entry_.HorizontalTextAlignment = value; }
		}
		public Keyboard Keyboard {
			get{ return main_entry_.Keyboard; }
			set{ main_entry_.Keyboard = value; }
		}

		public StringParameterEditor(string param_name, string placeholder, string def = null, bool validate = false) {
			default_ = def;
			validate_ = validate;
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			param_name_ = param_name;
			Orientation = StackOrientation.Horizontal;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			main_entry_ = new Activ8Entry() { HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Theme.GetTheme().InputBoxBGColor, TextColor = Theme.GetTheme().InputBoxTextColor
			};
			// The icon starts visible and stays so until a TextChanged event runs Changed.
			alert_icon_ = new Activ8ClickableImage () {
				Source = "alert_icon", HeightRequest = 37, IsVisible = true, Margin = new Thickness(0),
			};
			Children.Add (main_entry_);
			Children.Add (alert_icon_);
			main_entry_.Placeholder = placeholder;
			main_entry_.TextChanged += Changed;
			MessageCenterUtils.ParamsUpdated(this);
			main_entry_.Unfocused += Update;
			alert_icon_.OnClickEvent += (sender, e) => {
				AlertIconTapped?.Invoke(sender, e);   // raise custom event
			};
			Refresh();
			if (Device.RuntimePlatform == Device.iOS) {
				HeightRequest = 30;
				alert_icon_.HeightRequest = 22;
			}
		}

		/// <summary>
		/// The icon shows when validation gives null or an empty string. Without validation,
		/// clearing the entry shows it.
		/// </summary>
		void Changed(object sender, TextChangedEventArgs e) {
			var val = CallValidate(main_entry_.Text);
			alert_icon_.IsVisible = string.IsNullOrEmpty (val);
		}

		/// <summary>
		/// Validate runs only when validate_ is set; otherwise the text passes through unchanged.
		/// </summary>
		public string CallValidate(string value) {
			if (validate_) {
				return Validate (value);
			} else {
				return value;
			}
		}

		/// <summary>
		/// Override hook: return null to block the write in Update. An empty string is still
		/// written even though it shows the icon.
		/// </summary>
		public virtual string Validate(string value) {
			return value;
		}

		public void ParamsUpdated(ISet<string> names)
		{
			if (names == null || names.Contains (param_name_)) {
				Refresh ();
			}
		}

		/// <summary>
		/// Runs on Unfocused and may also be called from outside; refreshing_ keeps a load from
		/// being written back.
		/// </summary>
		public void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				var t = CallValidate(main_entry_.Text);
				if (t != null) {
					model_.SetParameter (param_name_, t);
				}
			}
		}

		void Refresh() {
			refreshing_ = true;
			try {
				// default_ is shown when the parameter is missing.
				main_entry_.Text = model_.GetParameter (param_name_, default_);
			} finally {
				refreshing_ = false;
			}
		}
	}

	/// <summary>
	/// Contract between numeric editors and their delegates: RefreshData reloads the value,
	/// RefreshUnits chooses the display units again, and GetUnitParam names the parameter holding
	/// the unit choice.
	/// </summary>
	public abstract class GenericEditor: StackLayout {
		public abstract void SetDelegate(IEditorDelegate value, bool strong);
		public abstract string GetUnitParam();
		public abstract void RefreshUnits(bool force=false);
		public abstract void RefreshData();
		public abstract Color CustomTextColor {
			set;
		}
		public abstract int CustomTextSize {
			set;
		}
		public abstract Color CustomBGColor {
			set;
		}
	}

	/// <summary>
	/// Picker over fixed integer values. current_value_ caches the delegate's value, where null
	/// means none is known.
	/// </summary>
	public abstract class PickerEditor: GenericEditor {
		int[]				values_;
		Activ8Picker		main_entry_;
		double?				current_value_;
		bool				refreshing_;
		protected DataModel	model_;
		/// <summary>
		/// The delegate is held weakly. _delegate_strong keeps it alive only when SetDelegate was
		/// called with strong true; the delegates hold their editor weakly too.
		/// </summary>
		WeakReference<IEditorDelegate>	_delegate;
		IEditorDelegate		_delegate_strong;

		public bool InputValid {
			get {
				return main_entry_.SelectedIndex >= 0;
			}
		}

		public override string GetUnitParam() {
			return null;
		}

		public override Color CustomTextColor {
			set {
				main_entry_.TextColor = value;
			}
		}

		public override int CustomTextSize {
			set {
			}
		}

		public override Color CustomBGColor {
			set {
				main_entry_.BackgroundColor = value;
			}
		}

		/// <summary>
		/// SetDelegate must run before a selection change or RefreshData, because _delegate is only
		/// assigned there.
		/// </summary>
		public PickerEditor(string[] labels, int[] values) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			values_ = values;
			main_entry_ = new Activ8Picker() { HorizontalOptions = LayoutOptions.FillAndExpand };
			Children.Add (main_entry_);
			main_entry_.SelectedIndexChanged += Update;

			for (int i = 0; i < values.Count(); ++i) {
				main_entry_.Items.Add (@labels [i]);
			}
			Orientation = StackOrientation.Horizontal;
		}

		public override void SetDelegate(IEditorDelegate value, bool strong) {
			_delegate = new WeakReference<IEditorDelegate> (value);
			if (strong) {
				_delegate_strong = value;
			} else {
				_delegate_strong = null;
			}
			if (value != null) {
				// A null default means a missing value caches null, so the picker shows no
				// selection.
				current_value_ = value.GetValue (this, null);
			}
		}

		/// <summary>
		/// Each layout pass selects the picker item from the cached value again.
		/// </summary>
		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			base.LayoutChildren (x, y, width, height);
			RefreshEditors ();
		}

		void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				try {
					if (main_entry_.SelectedIndex < 0) {
						// Clearing the selection caches -1 without writing through the delegate.
						current_value_ = -1;
					} else {
						IEditorDelegate del;
						if (_delegate.TryGetTarget(out del) && del != null) {
							// Writes only when the chosen value differs from the cache; the
							// delegate's return value becomes the new cache.
							var value = values_ [main_entry_.SelectedIndex];
							if (value != current_value_) {
								current_value_ = del.SetValue (this, value);
							}
						}
					}
				} catch(Exception e) {
				} finally {
					// Whatever happened in the try, the picker is set again from the cache, so a
					// failed write shows the previous value.
					RefreshEditors ();
				}
			}
		}

		public override void RefreshData() {
			// Guards the SelectedIndexChanged that RefreshEditors raises, so a load is not written
			// back.
			refreshing_ = true;
			try {
				IEditorDelegate del;
				if (_delegate.TryGetTarget(out del) && del != null) {
					var value = del.GetValue (this, null);
					if (value != current_value_) {
						current_value_ = value;
						RefreshEditors ();
					}
				}
			} finally {
				refreshing_ = false;
			}

		}

		void RefreshEditors() {
			if (current_value_ != null) {
				// The cast truncates: a cached 2.7 looks for 2. A value not in values_ clears the
				// selection.
				var curr = (int) current_value_;
				for (int i = 0; i < values_.Count(); ++i) {
					if (curr == values_ [i]) {
						main_entry_.SelectedIndex = i;
						return;
					}
				}
			}
			main_entry_.SelectedIndex = -1;
		}

		public override void RefreshUnits(bool force=false) {
			RefreshEditors ();
		}
	}

	/// <summary>
	/// Numeric editor with one or two text fields whose meaning depends on the current unit.
	/// current_value_ is in the delegate's unit, and subclasses convert to and from text for
	/// current_units_.
	/// </summary>
	public abstract class DoubleUnitEditor: GenericEditor {
		string[]			units_;
		Activ8Entry			main_entry_;
		Label				main_units_;
		Activ8Entry			aux_entry_;
		Label				aux_units_;
		Activ8ClickableImage	alert_icon_;
		string				current_units_;
		double				current_value_;
		bool				refreshing_;
		string				unit_param_;
		bool				validate_;
		protected DataModel	model_;
		WeakReference<IEditorDelegate>	_delegate;
		IEditorDelegate		_delegate_strong;
		/// <summary>
		/// Subclasses parse two texts to a value, format a value to two texts, and give two labels;
		/// a null or empty second label hides the second field.
		/// </summary>
		protected abstract double ValueFromText(string units, string t1, string t2);
		protected abstract void TextFromValue(string units, double value, out string t1, out string t2);
		protected abstract void LabelsForUnits(string units, out string t1, out string t2);

		public event EventHandler AlertIconTapped;

		public bool InputValid {
			get {
				return !alert_icon_.IsVisible;
			}
		}

		public override string GetUnitParam() {
			return unit_param_;
		}

		public override Color CustomTextColor {
			set {
				main_entry_.TextColor = value;
				aux_entry_.TextColor = value;
				main_units_.TextColor = value;
				aux_units_.TextColor = value;
			}
		}

		/// <summary>
		/// This sets the width of the unit labels, not a font size.
		/// </summary>
		public override int CustomTextSize {
			set {
				main_units_.WidthRequest = value;
				aux_units_.WidthRequest = value;
			}
		}

		public override Color CustomBGColor {
			set {
				main_entry_.BackgroundColor = value;
				aux_entry_.BackgroundColor = value;
			}
		}

		public Color CustomUnitsBGColor {
			set {
				main_units_.BackgroundColor = value;
				aux_units_.BackgroundColor = value;
			}
		}

		/// <summary>
		/// With more than one unit, the first is used for metric and the second otherwise, so at
		/// least two are needed.
		/// </summary>
		public DoubleUnitEditor(string unit_param, params string[] units) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			units_ = units;
			unit_param_ = unit_param;
			validate_ = false;
			main_entry_ = new Activ8Entry() { Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center };
			aux_entry_ = new Activ8Entry() { Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center };
			main_units_ = new Label() { VerticalOptions = LayoutOptions.Center };
			aux_units_ = new Label() { VerticalOptions = LayoutOptions.Center };
			alert_icon_ = new Activ8ClickableImage () {
				Source = "alert_icon", HeightRequest = 32, IsVisible = true,
			};
			Children.Add (main_entry_);
			Children.Add (main_units_);
			Children.Add (aux_entry_);
			Children.Add (aux_units_);
			Children.Add (alert_icon_);
			// Completed and Unfocused can both fire for one edit; the second pass finds the text
			// matching the cache and writes nothing.
			main_entry_.Completed += Update;
			aux_entry_.Completed += Update;
			main_entry_.Unfocused += Update;
			aux_entry_.Unfocused += Update;
			Orientation = StackOrientation.Horizontal;
			if (Device.RuntimePlatform == Device.iOS) {
				HeightRequest = 30;
				alert_icon_.HeightRequest = 22;
			}
			// The handlers pass the entry itself to Changed, not the event's sender.
			main_entry_.TextChanged += (sender, e) => {
				Changed(main_entry_, e);   // raise custom event
			};
			aux_entry_.TextChanged += (sender, e) => {
				Changed(aux_entry_, e);   // raise custom event
			};
			alert_icon_.OnClickEvent += (sender, e) => {
				AlertIconTapped?.Invoke(sender, e);   // raise custom event
			};
		}

		/// <summary>
		/// Cached value in the delegate's unit, set by SetDelegate, RefreshData and each accepted
		/// Update.
		/// </summary>
		public double CurrentValue {
			get{ return current_value_; }
		}

		/// <summary>
		/// Shuts down the delegate, so it stops listening for updates.
		/// </summary>
		public void Shutdown() {
			IEditorDelegate del;
			if (_delegate != null && _delegate.TryGetTarget (out del) && del != null) {
				del.Shutdown ();
			}
		}

		public override void SetDelegate(IEditorDelegate value, bool strong) {
			_delegate = new WeakReference<IEditorDelegate> (value);
			if (strong) {
				_delegate_strong = value;
			} else {
				_delegate_strong = null;
			}
			if (value != null) {
				// The 0.0 default makes a missing value show as zero.
				current_value_ = value.GetValue (this, 0.0).Value;
			}
		}

		/// <summary>
		/// Units are re-read on every layout pass, and labels and texts are rebuilt only when
		/// the unit has changed.
		/// </summary>
		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			base.LayoutChildren (x, y, width, height);
			RefreshUnits ();
		}


		/// <summary>
		/// Example: InWeightUnitsEditor with "user-weight-units" set to "stone" returns "stone". An
		/// unset or unknown value falls through to the metric check.
		/// </summary>
		string GetUnits() {
			if (units_.Length == 1) {
				return units_ [0];
			}
			if (!String.IsNullOrEmpty (unit_param_)) {
				var du = model_.GetParameter (unit_param_);
				if (du != null && units_.Contains (du)) {
					return du;
				}
			}
			if (model_.IsMetric ()) {
				return units_ [0];
			} else {
				return units_ [1];
			}
		}

		void Update(object sender, EventArgs args) {
			if (!refreshing_) {
				try {
					IEditorDelegate del;
					if (_delegate.TryGetTarget(out del) && del != null) {
						// Writes only when the texts differ from what the cached value would show
						// and the parsed value differs. Example: a cached 70 kg shows "154.3" lb,
						// which parses to 69.9894 kg; unchanged text matches, so nothing is
						// written.
						double value = ValueFromText (current_units_, main_entry_.Text, aux_entry_.Text);
						string c1, c2;
						TextFromValue (current_units_, current_value_, out c1, out c2);
						if ((c1 != main_entry_.Text || c2 != aux_entry_.Text) && value != current_value_) {
							current_value_ = del.SetValue (this, value);
						}
					}
				} catch(Exception e) {
				} finally {
					// The texts are rewritten from the cache, so unparsable input (a
					// FormatException caught above) reverts to the last value.
					RefreshEditors ();
				}
			}
		}

		public override void RefreshData() {
			// Blocks writes from the text events that RefreshEditors raises while loading.
			refreshing_ = true;
			try {
				IEditorDelegate del;
				if (_delegate.TryGetTarget(out del) && del != null) {
					var value =(double)del.GetValue (this, 0.0).Value;
					if (value != current_value_) {
						current_value_ = value;
						RefreshEditors ();
					}
				}
			} finally {
				refreshing_ = false;
			}

		}

		/// <summary>
		/// current_units_ is null until the first RefreshUnits, which a layout pass triggers;
		/// subclasses get that null until then.
		/// </summary>
		void RefreshEditors() {
			string t1, t2;
			TextFromValue (current_units_, current_value_, out t1, out t2);
			main_entry_.Text = t1;
			aux_entry_.Text = t2;
		}

		/// <summary>
		/// Without force, nothing is rebuilt unless the unit changed. A rebuild sets labels, hides
		/// the second field when its label is empty, and formats the value again.
		/// </summary>
		public override void RefreshUnits(bool force=false) {
			string unit = GetUnits ();
			if (!force && current_units_ == unit) {
				return;
			}
			current_units_ = unit;
			string t1, t2;
			LabelsForUnits (current_units_, out t1, out t2);
			main_units_.Text = t1;
			if (String.IsNullOrEmpty (t2)) {
				aux_entry_.IsVisible = false;
				aux_units_.IsVisible = false;
			} else {
				aux_units_.Text = t2;
				aux_units_.IsVisible = true;
				aux_entry_.IsVisible = true;
			}
			RefreshEditors ();
		}

		public string CallValidate(string value) {
			if (validate_) {
				return Validate (value);
			} else {
				return value;
			}
		}
		public virtual string Validate(string value) {
			return value;
		}
		/// <summary>
		/// The icon shows only when validation returns null. validate_ is set false in the
		/// constructor and not changed here, so any non-null text hides it.
		/// </summary>
		void Changed(Activ8Entry sender, TextChangedEventArgs e) {
			var val = CallValidate(sender.Text);
			alert_icon_.IsVisible = val == null;
		}
	}

	/// <summary>
	/// Delegate for the latest tracker value of one type. Writes add a new data point from the
	/// application with the current UTC time.
	/// </summary>
	public class CurrentTrackerValueDelegate : IEditorDelegate, IParamSubscriber, IDataSubscriber {
		WeakReference<GenericEditor>		editor_;
		DataModel			model_;
		string				name_;
		string				unit_param_;

		public CurrentTrackerValueDelegate(GenericEditor editor, String name) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			editor_ = new WeakReference<GenericEditor> (editor);
			name_ = name;
			// The unit parameter is read once here, so the editor must already know it.
			unit_param_ = editor.GetUnitParam ();
			MessageCenterUtils.DataUpdated (this);
			MessageCenterUtils.ParamsUpdated (this);
		}

		public void DataUpdated(ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date) {
			// Only data updates for this name, or a null set, reload the editor's value.
			if (names == null || (names.Contains(name_))) {
				GenericEditor ed;
				if (editor_.TryGetTarget (out ed)) {
					ed.RefreshData ();
				}
			}
		}

		public void ParamsUpdated(ISet<string> names)
		{
			// A change to the general "user-units" setting or to the editor's own unit parameter
			// makes the editor choose its units again.
			if (names == null || names.Contains ("user-units") || (unit_param_ != null && names.Contains(unit_param_))) {
				GenericEditor ed;
				if (editor_.TryGetTarget (out ed)) {
					ed.RefreshUnits ();
				}
			}
		}

		public double? GetValue(GenericEditor context, double? def) {
			return model_.GetLatestNumericValueForTypeNoDefaults (name_, def);
		}

		/// <summary>
		/// The value written is returned unchanged and becomes the editor's cache.
		/// </summary>
		public double SetValue(GenericEditor context, double value) {
			model_.AddNumericData (SourceName.Application, name_, value, DateTime.UtcNow);
			return value;
		}

		public void Shutdown()
		{
			MessageCenterUtils.Unsubscribe (this);
		}
	}

	/// <summary>
	/// Delegate that reads and writes one numeric parameter.
	/// </summary>
	public class CurrentParameterValueDelegate : IEditorDelegate, IParamSubscriber {
		WeakReference<GenericEditor>		editor_;
		DataModel			model_;
		string				name_;
		string				unit_param_;

		public CurrentParameterValueDelegate(GenericEditor editor, String name) {
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			editor_ = new WeakReference<GenericEditor> (editor);
			name_ = name;
			unit_param_ = editor.GetUnitParam ();
			MessageCenterUtils.ParamsUpdated (this);
		}

		public void ParamsUpdated(ISet<string> names)
		{
			// A change to the parameter itself reloads both units and value; the units go first so
			// the value is formatted in the new unit.
			if (names == null || names.Contains (name_) || names.Contains ("user-units") || (unit_param_ != null && names.Contains(unit_param_))) {
				GenericEditor ed;
				if (editor_.TryGetTarget (out ed)) {
					ed.RefreshUnits ();
					ed.RefreshData ();
				}
			}
		}

		public double? GetValue(GenericEditor context, double? def) {
			return model_.GetNumericParameterNoDefaults (name_, def);
		}

		public double SetValue(GenericEditor context, double value) {
			model_.SetNumericParameter (name_, value, false);
			return value;
		}

		public void Shutdown()
		{
			MessageCenterUtils.Unsubscribe (this);
		}
	}

	/// <summary>
	/// Passes no unit parameter and the single unit "units", so GetUnits always returns that
	/// without asking the model. The shown label comes from units_.
	/// </summary>
	public class SingleUnitEditor : DoubleUnitEditor {
		string				units_;
		protected string Format { get; private set; }

		public SingleUnitEditor(string format, string units) : base(null, "units") {
			Format = format;
			units_ = units;
		}

		protected override void LabelsForUnits (string units, out string t1, out string t2)
		{
			t1 = units_;
			t2 = null;
		}

		protected override void TextFromValue (string units, double value, out string t1, out string t2)
		{
			// Format is a .NET numeric format string; for example "F0" shows 3.6 as "4".
			t1 = value.ToString (Format);
			t2 = "";
		}

		protected override double ValueFromText (string units, string t1, string t2)
		{
			// Parsing follows the current culture; bad text throws, and Update catches it and
			// restores the text.
			return Convert.ToDouble (t1);
		}
	}

	/// <summary>
	/// Stores kilograms and shows kilograms, pounds, or stone plus pounds.
	/// </summary>
	public class InWeightUnitsEditor: DoubleUnitEditor {

		public InWeightUnitsEditor(): base("user-weight-units", "kg", "lb", "stone") {
		}

		protected override double ValueFromText (string units, string t1, string t2)
		{
			if (units == "lb") {
				// Example: "154.3" lb becomes 154.3 / 2.20462 = 69.99 kg.
				return Convert.ToDouble (t1) / 2.20462;
			} else if (units == "stone") {
				// The first field is whole stones and the second is pounds. For example, "11" and
				// "0" become 154 / 2.20462 = 69.85 kg.
				return (Convert.ToDouble (t1) * 14 + Convert.ToDouble (t2)) / 2.20462;
			} else {
				return Convert.ToDouble (t1);
			}
		}

		protected override void TextFromValue (string units, double value, out string t1, out string t2)
		{
			if (units == "lb") {
				// One decimal place means a round trip through text can shift the stored kilograms
				// slightly, so Update compares the shown texts before the values.
				t1 = String.Format ("{0:F1}", value * 2.20462);
				t2 = "";
			} else if (units == "stone") {
				// Example: 70 kg is 154.32 lb, which gives 11 stone with a remainder of 0.32,
				// shown as "11" and "0.3". A remainder such as 13.97 is shown as "14.0".
				var lb = value * 2.20462;
				var wholestone = (int)(lb / 14);
				var remainder = lb - 14 * wholestone;
				t1 = String.Format ("{0:F0}", wholestone);
				t2 = String.Format ("{0:F1}", remainder);
			} else {
				t1 = String.Format ("{0:F1}", value);
				t2 = "";
			}
		}

		protected override void LabelsForUnits(string units, out string t1, out string t2)
		{
			// Only stone has a second label, so only stone shows the second field.
			if (units == "lb") {
				t1 = Vernacular.Catalog.GetString (UnitLabels.WEIGHT_LB_SHORT);
				t2 = null;
			} else if (units == "stone") {
				t1 = Vernacular.Catalog.GetString (UnitLabels.WEIGHT_STONE_SHORT);
				t2 = Vernacular.Catalog.GetString (UnitLabels.WEIGHT_LB_SHORT);
			} else {
				t1 = Vernacular.Catalog.GetString (UnitLabels.WEIGHT_KG_SHORT);
				t2 = null;
			}
		}
	}
}
