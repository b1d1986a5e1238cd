/*
 * Collapsible section: tapping the header flips the content stack between visible and hidden and
 * swaps the disclosure icon between disclosure_on.png and disclosure_off.png. The constructor
 * looks up the named header, title, icon and content elements after InitializeComponent, so those
 * names must exist in the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class DisclosureView : StackLayout
	{
		string _title;
		bool _collapsed;
		Label _myTitle;
		Miberio.Controls.Activ8Image _myDisclosure;
		StackLayout _myContent;
		
		public DisclosureView ()
		{
			InitializeComponent();

			var header = this.FindByName<Miberio.Controls.Activ8ClickableStackLayout>("_header");
			header.ClickAction = OnClickAction;
			_myTitle = this.FindByName<Miberio.Controls.Activ8Label>("_categoryTitle");
			_myDisclosure = this.FindByName<Miberio.Controls.Activ8Image>("_disclosure");
			_myContent = this.FindByName<StackLayout> ("_content");
		}

		/// <summary>
		/// _collapsed starts false, so the first tap collapses the section.
		/// </summary>
		public void OnClickAction(string action, string[] args)
		{
			if (_collapsed)
			{
				Expand();
			}
			else
			{
				Collapse();
			}
		}

		public void AddContent(View view)
		{
			_myContent.Children.Add(view);
		}
		
		public string Title 
		{
			get { return _title; }
			set { _myTitle.Text = value; _title = value; }
		}
		
		public void Expand() 
		{
			_myDisclosure.RawSource = "disclosure_on.png";
			_myContent.IsVisible = true;
			_collapsed = false;
		}
		
		public void Collapse() 
		{
			_myDisclosure.RawSource = "disclosure_off.png";
			_myContent.IsVisible = false;
			_collapsed = true;
		}
		
		public bool Collapsed
		{
			get { return _collapsed;}
			// Setting the flag also applies the icon and visibility through Collapse or Expand.
			set 
			{
				_collapsed = value;

				if (_collapsed)
				{
					Collapse();
				}
				else
				{
					Expand();
				}
			}
		}
	}
}
