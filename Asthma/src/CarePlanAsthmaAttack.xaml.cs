/*
 * Builds the asthma-attack part of the care plan screen. It fills a contact box and hides unused
 * care-plan action rows by setting their grid rows to zero height. The constructor reads a
 * singleton flag from the page's data model to choose between next-of-kin details and carer or
 * primary-user details. Both paths send a JSON address string to PopulateAdress, and
 * CheckForBlankDetails can then style any empty contact labels.
 */
using System.Collections.Generic;
using System.Linq;
using SelviTro;
using Miberio;
using System.Text;
using Xamarin.Forms;
using Xamarin;
using Newtonsoft.Json;
using Vernacular;

namespace Asthma
{
    public partial class CarePlanAsthmaAttack : StackLayout
    {
        CarePlanPage main;
		List<Label> contact_labels;

		public string Title 
		{
			get
			{
				return Catalog.GetString("My Care Plan");
			}
		}

		public CarePlanAsthmaAttack(CarePlanPage main_)
		{
			main = main_;
			var is_singleton = main.data_model.GetBoolParameter("user-asthma-singleton");
			this.Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			contact_labels = new List<Label> () { _carer_name, _carer_relationship, _carer_phone, _carer_address_line_1, _carer_poscode };
			main.set_viewed_asthma_attack();

			if (is_singleton) 
			{
				carer_details_lbl.Text = "Next of kin details:";
				NextOfKinContact ();
			} else
			{
				CarerContact ();
			}

			// With no care plan object, this hides row 0 of the feel-better grid and row 5 of the
			// severe-signs grid, which hold the care-plan-specific actions.
			if( main.cpo == null )
			{
				_feel_better.RowDefinitions [0].Height = 0;
				_severe_signs.RowDefinitions [5].Height = 0;
				_feel_better.RowDefinitions [0].Height = 0;
				_severe_signs.RowDefinitions [5].Height = 0;
			}
			else
			{
				if (main.cpo.asthma != null) 
				{   //render actions from the care plan
					if (main.cpo.asthma.asthma_attack_reliever_dose != 0) 
					{
						_aa_puffs.Text = Catalog.Format ("Continue taking {0} puffs of my reliever inhaler when needed", main.cpo.asthma.asthma_attack_reliever_dose);
					} 
					else 
					{
						_feel_better.RowDefinitions [0].Height = 0;
					}
					if (main.cpo.asthma.peak_flow_thresholds != null) 
					{
						// Shows the third threshold, so this assumes the array holds at least
						// three entries.
						_pef_threshold.Text = Catalog.Format ("My peak flow is below {0}", main.cpo.asthma.peak_flow_thresholds [2]);
					} 
					else 
					{
						_severe_signs.RowDefinitions [5].Height = 0;
					}
				} 
				else 
				{
					//no asthma section in cpo, so don't render actions for feeling better and severe symptoms
					_severe_signs.RowDefinitions [5].Height = 0;
				}
			}	
		}

		void CarerContact()
		{
			var carers = main.data_model.GetCarers ();
			// A carer is shown only when at least one exists and GetDefaultUser returns -1. Any
			// other default user takes the next branch and shows the primary user's own
			// parameters, with "Not set" as the default text. The no-carer panel appears only when
			// there are no carers and the default user is -1.
			if (carers.Count > 0 && main.data_model.GetDefaultUser () == -1) 
			{
				var carer = carers [0];
				var _address = carer.GetAddress("");
				PopulateAdress(_address);
				_carer_name.Text = carer.GetFullName ("Carer");
				_carer_relationship.Text = carer.GetRelationship("");
				_carer_phone.Text = carer.GetPhone("");
				_carer_poscode.Text = carer.GetPostcode("");
			} 
			else if( main.data_model.GetDefaultUser () != -1) 
			{	
				var uid = main.data_model.PrimaryUser.UserId;
				var _address = main.data_model.GetParameter ("user-address", "Not set", uid);
				_carer_name.Text = main.data_model.GetParameter("user-first-name", "Not set",uid) + " " +  main.data_model.GetParameter ("user-last-name", "Not set", uid);
				_carer_relationship.Text = main.data_model.GetParameter ("user-relationship", "Not set", uid);
				_carer_phone.Text = main.data_model.GetParameter ("user-phone", "Not set", uid);
				_carer_poscode.Text = main.data_model.GetParameter("user-postcode", "Not set", uid);
				PopulateAdress(_address);
				CheckForBlankDetails ();
			} 
			else
			{
				_carer_grid.IsVisible = false;
				_no_carer_outer.IsVisible = true;
			}
		}

		//populate the contact box with next of kin details
		void NextOfKinContact()
		{
			// Row 1 of the contact grid is collapsed here. The relationship label is never filled
			// on this path, so it ends up marked as not set.
			this._carer_grid.RowDefinitions [1].Height = 0;
			var _add = main.data_model.GetParameter("user-address", "");
			_carer_name.Text = main.data_model.GetParameter("user-next-of-kin-first-name", "") + " " +  main.data_model.GetParameter ("user-next-of-kin-last-name", "");
			_carer_phone.Text = main.data_model.GetParameter("user-phone", "");
			_carer_poscode.Text = main.data_model.GetParameter("user-postcode", "");
			PopulateAdress (_add);
			CheckForBlankDetails();
		}			

		void PopulateAdress (string address)
		{
			List<Dictionary<string, object>> address_list = new List<Dictionary<string, object>>();
			try
			{
				// The address is expected to be a JSON array of objects. Text that fails to parse
				// returns early and leaves the address labels unchanged.
				address_list = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(address);
			}
			catch {
				return;
			}

			List<string> address_lines = new List<string> ();
			if (address_list != null) {
				for(int i = 0; i < address_list.Count; i++)
				{
					foreach (var e in address_list[i])
					{
						address_lines.Add ((string)e.Value);
					}
				}
				if (address_lines.Count > 0) 
				{
					_carer_address_line_1.Text = address_lines [0];
				}
				if (address_lines.Count > 1) 
				{
					_carer_address_line_2.Text = address_lines [1];
				}
				if (address_lines.Count > 2) 
				{
					_carer_address_line_3.Text = address_lines [2];
				}
				if (address_lines.Count > 3) 
				{
					_carer_country.Text = address_lines [3];
				}
			}
		}

		void CheckForBlankDetails()
		{
			foreach (var d in contact_labels)
			{
				if (string.IsNullOrWhiteSpace(d.Text)) 
				{
					d.Text = "not set";
					d.TextColor = Theme.GetTheme ().HintTextColor;
					d.FontAttributes = FontAttributes.Italic;
					d.FontSize = 14;
				}
			}
		}
    }
}
