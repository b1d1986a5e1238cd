/*
 * Header bar whose child views come from XAML. The constructor looks them up by name, hides the
 * title, the action label and the action icon, and shows a blank icon. Title and Action are
 * bindable, and OnPropertyChanged sends their changes to UpdateTitle or UpdateAction, which fill
 * in the label and show it. IconSource and ActionIconSource set and show their images directly.
 * Clicks on the action label or icon pass through OnClickAction to whatever delegate is in
 * ClickAction.
 */
using System;
using Xamarin.Forms;

using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Controls;
using System.Runtime.CompilerServices;

namespace Miberio
{
	public partial class PageHeaderView : StackLayout
	{

		string _iconSource;
		string _title;
		string _action;
		string _actionIconSource;

		public delegate void ClickActionDelgate(string action, string[] args);
		/// <summary>
		/// The default is an empty string, and a null value leaves the label unchanged.
		/// </summary>
		public static readonly BindableProperty TitleProperty = BindableProperty.Create<PageHeaderView, string>(p => p.Title, string.Empty, BindingMode.OneWay);
		public static readonly BindableProperty ActionProperty = BindableProperty.Create<PageHeaderView, string>(p => p.Action, string.Empty, BindingMode.OneWay);
		Controls.Activ8ClickableLabel _actionLabel;
		Controls.Activ8ClickableImage _actionIconImage;
		Label _titleLabel;
		Activ8Image _iconImage;

		ClickActionDelgate _click_action;

		public PageHeaderView()
		{	
			InitializeComponent();

			// A failure while finding or setting up any child is swallowed and leaves the later
			// fields null, which is why the setters and update methods check for null.
			try
			{
				_actionLabel = this.FindByName<Controls.Activ8ClickableLabel>("_pageAction");
				_actionLabel.IsVisible = false;
				_actionLabel.ClickAction = OnClickAction;

				_actionIconImage = this.FindByName<Controls.Activ8ClickableImage> ("_actionIcon");
				_actionIconImage.IsVisible = false;
				_actionIconImage.ClickAction = OnClickAction;

				_titleLabel = this.FindByName<Label> ("_pageTitle");
				_titleLabel.IsVisible = false;

				_iconImage = this.FindByName<Activ8Image> ("_icon");
				_iconImage.RawSource = "icon_blank.png";

			}
			catch (Exception)
			{
				
			}

		}

		/// <summary>
		/// Does nothing when no ClickAction has been assigned.
		/// </summary>
		public void OnClickAction(string action, string[] args)
		{
			if (_click_action != null)
			{
				_click_action (action, args);
			}

		}

		public ClickActionDelgate ClickAction
		{
			get{ return _click_action; }
			set { _click_action = value; }

		}

		public string IconSource
		{

			get{ return _iconSource; }
			set 
			{ 
				_iconSource = value;

				// Setting null only clears the field and leaves the current image and its
				// visibility as they were.
				if (_iconSource == null)
				{
					return;
				}
                    
				if (_iconImage != null)
					_iconImage.RawSource = _iconSource;

				if (_iconImage != null)
					_iconImage.IsVisible = true;
			}
		}

		public string ActionIconSource
		{

			get{ return _actionIconSource; }
			set 
			{ 
				_actionIconSource = value;

				if (_actionIconSource == null)
				{
					return;
				}

				if (_actionIconImage != null)
					_actionIconImage.RawSource = _actionIconSource;

				if (_actionIconImage != null)
					_actionIconImage.IsVisible = true;
			}
		}

		public string Title
		{

			get{ return (string)GetValue (TitleProperty); }
			set { SetValue (TitleProperty, value); }
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			switch (propertyName) {

			// The name raised for the bindable properties matches their property names, so this
			// switch picks out Action and Title.
			case nameof(Action):
				UpdateAction ();
				break;

			case nameof(Title):
				UpdateTitle ();
				break;
			}
		}


		void UpdateTitle()
		{
			// Reads from the bindable store, so it shows whatever SetValue or a binding last
			// supplied.
			_title = GetValue (TitleProperty) as string;

			if (_title == null)
			{
				return;
			}
				

			if (_titleLabel != null)
				_titleLabel.Text = GetValue (TitleProperty) as string;
				
			if (_titleLabel != null)
				_titleLabel.IsVisible = true;
		}

		public string Action
		{

			get{ return (string)GetValue (ActionProperty); }
			set { SetValue (ActionProperty, value); }
		}


		void UpdateAction()
		{
			// As with the title, a null value leaves the label's text and visibility unchanged.
			_action = GetValue (ActionProperty) as string;

			if (_action == null)
			{
				return;
			}

			if (_actionLabel != null)
				_actionLabel.Text = GetValue (ActionProperty) as string;

			if (_actionLabel != null)
				_actionLabel.IsVisible = true;
		}
	}
}
