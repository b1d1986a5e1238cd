/*
 * A scrolling page for the first step of a weight-goal setup: it collects the user's current
 * weight and height and hands them to the parent page when Next is pressed. Two editors get their
 * shown values through GetValue, which reads the latest stored reading, sets a validity flag and
 * re-checks whether Next is enabled. Edits come back through SetValue and are stored as new data
 * points. Data and parameter notifications refresh the editors, and Shutdown ends those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using Vernacular.Xaml;
using SelviTro;
using NGraphics;

using ZXing.Net.Mobile.Forms;

namespace Miberio
{
	public partial class WeightGoalSetup1 : ScrollView, IEditorDelegate, IDataSubscriber, IParamSubscriber
	{
		private DataModel model_;
		private double current_weight_;
		private double current_height_;
		private bool weight_valid_;
		private bool height_valid_;

		public WeightGoalSetup1( WeightGoalSetup main_page )
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			model_ = CommonApp.CurrentCommonApp.getDataModel();

			MessageCenterUtils.DataUpdated( this );
			MessageCenterUtils.ParamsUpdated( this );

			// Both flags start false, so Next stays disabled until GetValue finds usable readings.
			weight_valid_ = false;
			height_valid_ = false;
			CheckNext();

			_weight_editor.SetDelegate( this, false );
			_height_editor.SetDelegate( this, false );

			_next.Clicked += delegate(object sender, EventArgs e)
			{
				main_page.Page1Finished( current_height_, current_weight_ );
			};
			_measure.Clicked += delegate(object sender, EventArgs e)
			{
				// The scales view's callback ignores its arguments and only pops itself.
				CommonApp.CurrentCommonApp.Push(new BluetoothSmartScalesView(delegate(IList<String> arg1, String arg2)
				{
					CommonApp.CurrentCommonApp.Pop();
				}), Direction.RightToLeft);
			};
		}

		private void CheckNext()
		{
			// As an example, a two-day-old weight of 70 and a height of 1.8 enable Next, but any
			// zero or negative value keeps it off.
			_next.IsEnabled = height_valid_ && weight_valid_ && current_height_ > 0 && current_weight_ > 0;
		}

		// IDataSubscriber ///////////////////////////////////////////////////

		public void DataUpdated( ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date )
		{
			// A null set means everything changed, so both editors refresh.
			if( names == null || names.Contains( "Weight" ) )
				_weight_editor.RefreshData();
			if( names == null || names.Contains( "Height" ) )
				_height_editor.RefreshData();
		}

		// IParamSubscriber //////////////////////////////////////////////////

		public void ParamsUpdated( ISet<string> names )
		{
			// Either the general units setting or the setting for this editor triggers a refresh.
			if( names == null || names.Contains( "user-units" ) || names.Contains( "user-weight-units" ) )
				_weight_editor.RefreshUnits( false );
			if( names == null || names.Contains( "user-units" ) || names.Contains( "user-height-units" ) )
				_height_editor.RefreshUnits( false );
		}

		// IEditorDelegate ///////////////////////////////////////////////////

		public double? GetValue(GenericEditor context, double? def)
		{
			if( context == _weight_editor )
			{
				NumericItem item = model_.GetLatestNumericItemForType( "Weight" );
				if( item == null )
				{
					_timestamp.Text = Vernacular.Catalog.GetString( "Never Measured", "Time of weight measurement" );
					_timestamp.TextColor = DataColors.RAG_RED.ToForms();
					weight_valid_ = false;
					CheckNext();
					return def;
				}

				_timestamp.Text = String.Format( Vernacular.Catalog.GetString( "Last Measured: {0}" ), PrettyDate.InformalDate( item.StartDate ) );

				// The age is fractional. For example, 0.5 days shows green, 3 days shows yellow,
				// and 7.0 or more shows red and marks the weight invalid. A stale reading leaves
				// current_weight_ at its earlier value.
				double days = (DateTime.Now - item.StartDate).TotalDays;
				if( days < 7 )
				{
					// Last weight is less than a week old, so fine.
					weight_valid_ = true;
					current_weight_ = item.Value;
					if( days < 1 )
						_timestamp.TextColor = DataColors.RAG_GREEN.ToForms();
					else
						_timestamp.TextColor = DataColors.RAG_YELLOW.ToForms();
				}
				else
				{
					// Last weight is a week old or more, so it's probably not correct.
					weight_valid_ = false;
					_timestamp.TextColor = DataColors.RAG_RED.ToForms();
				}
				CheckNext();
				// The stale value is still returned so the editor displays it.
				return item.Value;
			}
			else if( context == _height_editor )
			{
				NumericItem item = model_.GetLatestNumericItemForType( "Height" );
				if( item == null )
				{
					height_valid_ = false;
					CheckNext();
					return def;
				}

				height_valid_ = true;
				current_height_ = item.Value;
				CheckNext();

				return item.Value;
			}
			return def;
		}

		public double SetValue(GenericEditor context, double value)
		{
			if( context == _weight_editor )
			{
				// Each edit adds a new reading stamped with the current UTC time.
				model_.AddNumericData( SourceName.Application, "Weight", value, DateTime.UtcNow );
				return value;
			}
			else if( context == _height_editor )
			{
				model_.AddNumericData( SourceName.Application, "Height", value, DateTime.UtcNow );
				return value;
			}
			return value;
		}

		// General ///////////////////////////////////////////////////////////

		public void Shutdown()
		{
			MessageCenterUtils.Unsubscribe( this );
		}
	}
}
