/*
 * Builds the page's whole view tree in code: a date bar with "-" and "+" labels around a date
 * picker, then a scrolling column of puff counts, technique, preventer and reliever schedules,
 * PUFFClicker devices and a hidden no-batches panel, keeping fields that the class fills in later.
 */
using System;

using Xamarin.Forms;
using Vernacular.Xaml;

namespace Miberio
{
	public partial class PuffClickerPage : StackLayout, IDataSubscriber, ILocalParamSubscriber, IBB2StatusSubscriber
	{
		Activ8ClickableLabel _prev, _next;
		Activ8DatePicker _date;
		Image _preventer_puffs_icon, _preventer_icon, _no_preventers_inner_icon, _no_relievers_inner_icon;
		Label _preventer_count, _reliever_count, _technique_label, _no_preventers, _no_preventers_inner_text, _no_relievers, _no_relievers_inner_text;
		Activ8ClickableStackLayout _preventer_puffs, _reliever_puffs, _preventer_stack, _reliever_stack;
		StackLayout _preventer_sched_stack_outer, _no_preventers_inner, _reliever_sched_stack_outer, _no_relievers_inner, _puffclickers_stack, _devices, _no_batches;
		Activ8ClickableFrame _no_puffclickers_lbl;
		BlueButton _medication_summary;
		Label _my_puffclickers_lbl;
		BlueButton _add;
		#region "Layout"
		private void InitializeComponent()
		{
			Spacing = 0;
			BackgroundColor = Color.White;

			// date navigation bar
			_prev = new Activ8ClickableLabel
			{
				StyleId = "_prev",
				Text = "-",
				TextColor = ResourceColor("DatePickerButtonsColor"),
				HeightRequest = 32,
				WidthRequest = 32,
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			_date = new Activ8DatePicker
			{
				StyleId = "_date",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = ResourceColor("DatePickerBGColor"),
				TextColor = ResourceColor("DatePickerTextColor")
			};
			_next = new Activ8ClickableLabel
			{
				StyleId = "_next",
				Text = "+",
				TextColor = ResourceColor("DatePickerButtonsColor"),
				HeightRequest = 32,
				WidthRequest = 32,
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			var dateBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = ResourceColor("DatePickerFrameColor"),
				Padding = new Thickness(5, 5, 5, 5),
				Children = { _prev, _date, _next }
			};
			Children.Add(dateBar);

			var content = new StackLayout
			{
				Padding = new Thickness(10),
				Spacing = 10
			};

			// inhaler use summary
			content.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 18,
				TextColor = ResourceColor("PageHeaderTextColor"),
				FontAttributes = FontAttributes.Bold
			}, "Inhaler Use Summary"));

			var summaryGrid = new Grid
			{
				RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(1) },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			_preventer_puffs_icon = new Image
			{
				StyleId = "_preventer_puffs_icon",
				Source = "preventer",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				HeightRequest = 36
			};
			_preventer_count = new Label
			{
				StyleId = "_preventer_count",
				Text = "--",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.EndAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 26,
				FontAttributes = FontAttributes.Bold,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(0, 0, 0, 0)
			};
			_preventer_puffs = new Activ8ClickableStackLayout
			{
				StyleId = "_preventer_puffs",
				Padding = new Thickness(0, 10, 0, 10)
			};
			Grid.SetRow(_preventer_puffs, 0);
			Grid.SetColumn(_preventer_puffs, 0);
			_preventer_puffs.Children.Add(_preventer_puffs_icon);
			_preventer_puffs.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.StartAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 16,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(0, 0, 0, 0)
			}, "Preventer Puffs"));
			_preventer_puffs.Children.Add(new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Children = { _preventer_count }
			});
			summaryGrid.Children.Add(_preventer_puffs);

			_reliever_count = new Label
			{
				StyleId = "_reliever_count",
				Text = "--",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.EndAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 26,
				FontAttributes = FontAttributes.Bold,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(0, 0, 0, 0)
			};
			_reliever_puffs = new Activ8ClickableStackLayout
			{
				StyleId = "_reliever_puffs",
				Padding = new Thickness(0, 10, 0, 10)
			};
			Grid.SetRow(_reliever_puffs, 0);
			Grid.SetColumn(_reliever_puffs, 2);
			_reliever_puffs.Children.Add(new Image
			{
				Source = "reliever",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				HeightRequest = 36
			});
			_reliever_puffs.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.StartAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 16,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(0, 0, 0, 0)
			}, "Reliever Puffs"));
			_reliever_puffs.Children.Add(new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Children = { _reliever_count }
			});
			summaryGrid.Children.Add(_reliever_puffs);

			var summaryDivider = new BoxView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Color = ResourceColor("DividingBarColor")
			};
			Grid.SetRow(summaryDivider, 0);
			Grid.SetColumn(summaryDivider, 1);
			Grid.SetColumnSpan(summaryDivider, 1);
			summaryGrid.Children.Add(summaryDivider);
			content.Children.Add(summaryGrid);

			content.Children.Add(new Activ8DividingBar { Margin = new Thickness(0, -10, 0, 0) });

			// inhaler technique
			content.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 18,
				TextColor = ResourceColor("PageHeaderTextColor"),
				FontAttributes = FontAttributes.Bold
			}, "Inhaler Technique"));
			content.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 16,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(10, 0, 0, 10)
			}, "Puffs taken with good technique in the last 7 days"));
			_technique_label = new Label
			{
				StyleId = "_technique_label",
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 32,
				FontAttributes = FontAttributes.Bold,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(10, 0, 0, 10)
			};
			content.Children.Add(_technique_label);

			content.Children.Add(new Activ8DividingBar { Margin = new Thickness(0, 0, 0, 0) });

			// puff schedule
			content.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 18,
				TextColor = ResourceColor("PageHeaderTextColor"),
				FontAttributes = FontAttributes.Bold
			}, "Puff Schedule"));
			content.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 16,
				FontAttributes = FontAttributes.Bold,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(10, 0, 0, 10)
			}, "Preventer"));

			_preventer_icon = new Image
			{
				StyleId = "_preventer_icon",
				Source = "preventer",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 36
			};
			_preventer_sched_stack_outer = new StackLayout { StyleId = "_preventer_sched_stack_outer" };
			Grid.SetRow(_preventer_sched_stack_outer, 2);
			Grid.SetColumn(_preventer_sched_stack_outer, 0);
			Grid.SetColumnSpan(_preventer_sched_stack_outer, 2);
			_no_preventers = new Label
			{
				StyleId = "_no_preventers",
				Text = "There are no Preventer inhalers set up",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 16,
				TextColor = ResourceColor("PageTextColor"),
				IsVisible = false
			};
			_no_preventers_inner_text = new Label
			{
				StyleId = "_no_preventers_inner_text",
				Text = "see more",
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 12,
				TextColor = ResourceColor("HintTextColor")
			};
			_no_preventers_inner_icon = new Image
			{
				StyleId = "_no_preventers_inner_icon",
				Source = "tap",
				HeightRequest = 24,
				Opacity = 0.6
			};
			_no_preventers_inner = new StackLayout
			{
				StyleId = "_no_preventers_inner",
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 10, 5, 5),
				Children = { _no_preventers_inner_text, _no_preventers_inner_icon }
			};
			_preventer_stack = new Activ8ClickableStackLayout
			{
				StyleId = "_preventer_stack",
				Orientation = StackOrientation.Horizontal
			};
			_preventer_stack.Children.Add(_preventer_icon);
			_preventer_stack.Children.Add(new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 0, 0, 0),
				Spacing = 0,
				Children = { _preventer_sched_stack_outer, _no_preventers, _no_preventers_inner }
			});
			content.Children.Add(_preventer_stack);

			content.Children.Add(new Activ8DividingBar());

			content.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 16,
				FontAttributes = FontAttributes.Bold,
				TextColor = ResourceColor("PageTextColor"),
				Margin = new Thickness(10, 0, 0, 10)
			}, "Reliever"));

			_reliever_sched_stack_outer = new StackLayout { StyleId = "_reliever_sched_stack_outer" };
			Grid.SetRow(_reliever_sched_stack_outer, 2);
			Grid.SetColumn(_reliever_sched_stack_outer, 0);
			Grid.SetColumnSpan(_reliever_sched_stack_outer, 2);
			_no_relievers = new Label
			{
				StyleId = "_no_relievers",
				Text = "There are no Reliever inhalers set up",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 16,
				TextColor = ResourceColor("PageTextColor"),
				IsVisible = false
			};
			_no_relievers_inner_text = new Label
			{
				StyleId = "_no_relievers_inner_text",
				Text = "see more",
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 12,
				TextColor = ResourceColor("HintTextColor")
			};
			_no_relievers_inner_icon = new Image
			{
				StyleId = "_no_relievers_inner_icon",
				Source = "tap",
				HeightRequest = 24,
				Opacity = 0.6
			};
			_no_relievers_inner = new StackLayout
			{
				StyleId = "_no_relievers_inner",
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 10, 5, 5),
				Children = { _no_relievers_inner_text, _no_relievers_inner_icon }
			};
			_reliever_stack = new Activ8ClickableStackLayout
			{
				StyleId = "_reliever_stack",
				Orientation = StackOrientation.Horizontal
			};
			_reliever_stack.Children.Add(new Image
			{
				Source = "reliever",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 36
			});
			_reliever_stack.Children.Add(new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 0, 0, 0),
				Spacing = 0,
				Children = { _reliever_sched_stack_outer, _no_relievers, _no_relievers_inner }
			});
			content.Children.Add(_reliever_stack);

			content.Children.Add(new Activ8DividingBar());

			// puffclicker devices
			_puffclickers_stack = new StackLayout
			{
				StyleId = "_puffclickers_stack",
				Orientation = StackOrientation.Vertical,
				Spacing = 10
			};
			_puffclickers_stack.Children.Add(Translated(new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 18,
				TextColor = ResourceColor("PageHeaderTextColor"),
				FontAttributes = FontAttributes.Bold
			}, "My PUFFClickers"));
			_my_puffclickers_lbl = Translated(new Label
			{
				StyleId = "_my_puffclickers_lbl",
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 16,
				TextColor = ResourceColor("PageTextColor")
			}, "All your PUFFClickers are listed below");
			_puffclickers_stack.Children.Add(_my_puffclickers_lbl);

			var addHint = new FormattedString();
			addHint.Spans.Add(new Span { Text = "Tap ", FontSize = 16 });
			addHint.Spans.Add(new Span { Text = "Add a PUFFClicker", FontSize = 16, FontAttributes = FontAttributes.Bold });
			addHint.Spans.Add(new Span { Text = " button below to assign your first PUFFClicker to a batch of medication", FontSize = 16 });
			_no_puffclickers_lbl = new Activ8ClickableFrame
			{
				StyleId = "_no_puffclickers_lbl",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(15),
				Content = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Spacing = 10,
					Children =
					{
						Translated(new Label
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.Center,
							FontSize = 16,
							TextColor = ResourceColor("PageTextColor"),
							HorizontalTextAlignment = TextAlignment.Center
						}, "You have not yet configured any PUFFClickers"),
						new Label
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.Center,
							TextColor = ResourceColor("PageTextColor"),
							HorizontalTextAlignment = TextAlignment.Center,
							FormattedText = addHint
						}
					}
				}
			};
			_puffclickers_stack.Children.Add(_no_puffclickers_lbl);
			_devices = new StackLayout { StyleId = "_devices" };
			_puffclickers_stack.Children.Add(_devices);
			_add = Translated(new BlueButton
			{
				StyleId = "_add",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 10, 0, 0)
			}, "Add a PUFFClicker");
			_puffclickers_stack.Children.Add(_add);
			content.Children.Add(_puffclickers_stack);

			// no active batches
			_medication_summary = new BlueButton
			{
				StyleId = "_medication_summary",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 10, 0, 0),
				Text = "Go to Medication Summary"
			};
			_no_batches = new StackLayout
			{
				StyleId = "_no_batches",
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				Spacing = 10,
				Children =
				{
					new Label
					{
						Text = "No active batches",
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.Center,
						FontSize = 18,
						TextColor = ResourceColor("PageHeaderTextColor"),
						FontAttributes = FontAttributes.Bold
					},
					new Label
					{
						Text = "In order to track the PUFFClicker to be used, you need to set up an active medication batch first. You can do that in the Medication Summary.",
						FontSize = 16,
						TextColor = ResourceColor("PageTextColor")
					},
					_medication_summary
				}
			};
			content.Children.Add(_no_batches);

			Children.Add(new ScrollView { Content = content });
		}
		#endregion

		#region "UI builder methods"
		static Color ResourceColor(string key)
		{
			// Throws if the key is missing or the resource is not a Color.
			return (Color)Application.Current.Resources[key];
		}

		static T Translated<T>(T element, string message) where T : BindableObject
		{
			// Attaches the untranslated message for Vernacular and returns the same element, so it
			// can wrap an initializer inline.
			element.SetValue(Catalog.MessageProperty, message);
			return element;
		}
		#endregion
	}
}
