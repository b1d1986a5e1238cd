/*
 * Lists the doses tracked on one chosen day for one prescription category, newest first, each with
 * a delete button that asks before deleting. A date picker with previous and next buttons selects
 * the day, and a date change or a data notification mentioning "Prescription-Dose" reruns the
 * Updater. UpdateInner queries the data first and returns a delegate that later builds the list
 * from the captured results. ConfirmationButton shows its confirmation state for Delay
 * milliseconds, then restores itself and runs an optional completion action, which here deletes
 * the dose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

using SelviTro;
using Vernacular;

namespace Miberio
{
	public partial class DoseDisplay : StackLayout, IDataSubscriber
	{
		private PrescriptionManager pr_manager_;
		private Updater updater_;

		/// <summary>
		/// Matched against each prescription's type, passed to the dose query, and used in Title.
		/// </summary>
		private string category_;

		public DoseDisplay(string category, DateTime? target_date = default(DateTime?))
		{
			this.Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			category_ = category;
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.Date = (target_date ?? DateTime.Today);
			_date.Format = Vernacular.Catalog.GetString("dd-MMM-yy", "Data Display Date Format");
			// Taken once at construction, so the picker cannot select days after that moment.
			_date.MaximumDate = DateTime.Now;
			_prev.OnClickEvent += (object sender, EventArgs e) => 
			{
				_date.Date = _date.Date.AddDays(-1);
			};
			_next.OnClickEvent += (object sender, EventArgs e) => 
			{
				_date.Date = _date.Date.AddDays(1);
			};
			// DatePicker raises DateSelected whenever Date changes, so this one handler reloads
			// for picks and for the previous and next buttons. The lambda reads updater_ when it
			// fires, and the Date set above happens before it is attached, so assigning updater_
			// below is enough.
			_date.DateSelected += (object sender, DateChangedEventArgs e) => 
			{
				updater_.Run(0);
			};

			// UpdateInner is the work callback; every refresh in this class goes through Run(0).
			updater_ = new Updater("Dose Display", 20, UpdateInner);
			pr_manager_ = new PrescriptionManager();

			updater_.Run(0);

			// Paired with the Unsubscribe call that RemoveAction hands back.
			MessageCenterUtils.DataUpdated(this);
		}

		#region IDataSubscriber implementation
		public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set is treated as "anything may have changed" and forces a reload.
			if (changes == null || changes.Contains("Prescription-Dose"))
			{
				updater_.Run(0);
			}
		}

		~DoseDisplay()
		{
		}

		public Action RemoveAction
		{
			get
			{
				return () => MessageCenterUtils.Unsubscribe(this);
			}
		}
		#endregion

		/// <summary>
		/// Batches for matching prescriptions are updated before the query so it sees their current
		/// doses; the query and sort finish before the returned delegate runs, so that delegate
		/// only builds controls.
		/// </summary>
		private Action UpdateInner()
		{
			foreach (PrescriptionObject pr in pr_manager_.Prescriptions)
			{
				if (pr.type == category_)
				{
					pr_manager_.UpdateBatches(pr);
				}
			}


			DateTime start_date = _date.Date;
			// The window is one whole day: picking the 5th gives start 5th 00:00 and end 6th
			// 00:00.
			DateTime end_date = _date.Date.AddDays(1).Date;

			List<JsonItem> doses = pr_manager_.PrescriptionDoseObjectsForTimeframe(category_, start_date, end_date);
			// Arguments are compared as (y, x), which sorts descending, so the newest dose comes
			// first.
			doses.Sort((JsonItem x, JsonItem y) => DateTime.Compare(y.StartDate, x.StartDate));

			return delegate
			{
				StackLayout container = new StackLayout();
				container.HorizontalOptions = LayoutOptions.FillAndExpand;

				// With no doses the container gets a single hint label and returns before any rows
				// or dividers are added.
				if (doses.Count < 1)
				{
					var lbl = new Label()
					{
						Text = Catalog.GetString("No Readings"),
						HorizontalTextAlignment = TextAlignment.Center,
						TextColor = Theme.GetTheme().HintTextColor,
					};
					container.Children.Add(lbl);
					_container.Content = container;
					return;
				}

				foreach (JsonItem dose in doses)
				{
					// Wrap results in a stacklayout
					StackLayout sl = new StackLayout()
					{
						Orientation = StackOrientation.Horizontal,
					};
					sl.HorizontalOptions = LayoutOptions.FillAndExpand;

					Label lbl = new Label()
					{
						Text = string.Format("1 dose tracked at {0}", dose.StartDate.ToLocalTime().ToString("HH:mm")),
						TextColor = Theme.GetTheme().PageTextColor,
						FontSize = 16,
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
					};
					sl.Children.Add(lbl);

					ConfirmationButton delete_btn = new ConfirmationButton()
					{
						ActionText = "\u00A0Delete\u00A0",
						ConfirmationText = "Deleted",
						HorizontalOptions = LayoutOptions.EndAndExpand,
						VerticalOptions = LayoutOptions.Center,
					};
					if(Device.RuntimePlatform == Device.iOS)
						delete_btn.HeightRequest = 25;
					// The foreach variable is new on each iteration, so each button deletes its
					// own dose.
					delete_btn.Clicked += (object sender, EventArgs e) =>
					{
						DeleteDoseConfirm(dose, delete_btn);
					};

					sl.Children.Add(delete_btn);

					container.Children.Add(sl);

					// Add the inter-result divider
					Activ8DividingBar bar = new Activ8DividingBar();
					container.Children.Add(bar);
				}

				_container.Content = container;
			};
		}

		private async void DeleteDoseConfirm(JsonItem dose, ConfirmationButton _delete_btn)
		{
			// Taps while the button shows its confirmation text are ignored, so one button cannot
			// queue a second delete during the delay.
			if (_delete_btn.IsConfirming)
				return;

			string custom_txt = "";
			custom_txt = "\r\nAre you sure you want to delete this dose?";

			if (await Application.Current.MainPage.DisplayAlert("Delete this dose?", custom_txt, "Delete dose", "Cancel"))
			{
				// The delete is the completion action, so it runs only after the confirmation
				// delay has passed.
				_delete_btn.ShowConfirmation(DeleteDose(dose));
			}
		}

		private Action DeleteDose(JsonItem dose)
		{
			return delegate
			{
				Device.BeginInvokeOnMainThread(() =>
					{
						CommonApp.CurrentCommonApp.getDataModel().DeleteEvent(dose.Guid, -1, null);
						return;
					});
			};
		}

		public string Title
		{
			get
			{
				return string.Format("{0} doses", category_);
			}
		}
	}

	public class ConfirmationButton : BlueButton
	{
		private int delay = 1000;
		public int Delay
		{
			get
			{
				return delay;
			}

			set
			{
				// Negative values are ignored: setting -5 keeps the previous delay, initially 1000
				// ms.
				delay = (value >= 0) ? value : delay;
			}
		}

		/// <summary>
		/// Colours are read from the theme once, when the button is created.
		/// </summary>
		Color action_BGColor = Theme.GetTheme().BlueButtonBGColor;
		Color action_TextColor = Theme.GetTheme().BlueButtonTextColor;
		Color confirmation_BGColor = Theme.GetTheme().PinkButtonBGColor;
		Color confirmation_TextColor = Theme.GetTheme().PinkButtonTextColor;
		private string actionText;
		private string confirmationText;
		private string failureText;

		private bool isConfirming = false;
		public bool IsConfirming
		{
			get
			{
				return isConfirming;
			}
			set
			{
				isConfirming = value;
			}
		}

		public string ActionText
		{
			get
			{
				return actionText;
			}
			set
			{
				// Only the action text is shown immediately; the confirmation and failure texts
				// are just stored until used.
				actionText = Vernacular.Xaml.Catalog.GetString(value, Vernacular.Xaml.StringModifier.None);
				this.Text = actionText;
			}
		}

		public string ConfirmationText
		{
			get
			{
				return confirmationText;
			}
			set
			{
				confirmationText = Vernacular.Xaml.Catalog.GetString(value, Vernacular.Xaml.StringModifier.None);
			}
		}

		public string FailureText
		{
			get
			{
				return failureText;
			}
			set
			{
				failureText = Vernacular.Xaml.Catalog.GetString(value, Vernacular.Xaml.StringModifier.None);
			}
		}

		public ConfirmationButton()
		{
			// actionText is still null here; object initializers run after the constructor, and
			// the ActionText setter then supplies the real text.
			Text = actionText;
			BackgroundColor = action_BGColor;
			TextColor = action_TextColor;
		}

		public void ShowConfirmation(Action complete_action = null)
		{
			this.Text = confirmationText;
			this.BackgroundColor = confirmation_BGColor;
			this.TextColor = confirmation_TextColor;
			this.FontAttributes = FontAttributes.Bold;
			this.IsConfirming = true;

			// Delay is read at call time; after it elapses, the restore and the completion action
			// run on the main thread.
			Task.Delay(Delay).ContinueWith(delegate
			{
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
					{
						Text = actionText;
						this.BackgroundColor = action_BGColor;
						this.TextColor = action_TextColor;
						this.FontAttributes = FontAttributes.None;
						IsConfirming = false;
						if(complete_action != null)
							complete_action();
					});
			});
		}

		/// <summary>
		/// Works like ShowConfirmation but shows failureText and has no completion action.
		/// </summary>
		public void ShowFailure()
		{
			this.Text = failureText;
			this.BackgroundColor = confirmation_BGColor;
			this.TextColor = confirmation_TextColor;
			FontAttributes = FontAttributes.Bold;
			IsConfirming = true;

			Task.Delay(Delay).ContinueWith(delegate
			{
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
					{
						Text = actionText;
						this.BackgroundColor = action_BGColor;
						this.TextColor = action_TextColor;
						FontAttributes = FontAttributes.None;
						IsConfirming = false;
					});
			});
		}
	}
}
