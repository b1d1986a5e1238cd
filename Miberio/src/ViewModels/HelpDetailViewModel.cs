/*
 * View model for the detail page of one help item. Setting CurrentItem copies its title and
 * subtitle and builds an embedded YouTube link from its VID. Each text property raises its own
 * change notification, then the busy notification, and does so only when the value actually
 * differs.
 */
using Miberio.Core.ViewModels;
using Miberio.Entities;

namespace Miberio.ViewModels
{
	public class HelpDetailViewModel : ViewModelBase
    {
		Entities.HelpItem _currentItem;
		string _youtubeURL = string.Empty;
		string _itemTitle = string.Empty;
		string _subTitle = string.Empty;

		public HelpDetailViewModel ()
        {
        }

		public Entities.HelpItem CurrentItem
		{
			get{ return _currentItem; }
			set
			{
				if (_currentItem != value)
				{
					_currentItem = value;
					// Setting null leaves the previous title, subtitle and link in place.
					if (_currentItem != null)
					{
						ItemTitle = _currentItem.Title;
						SubTitle = _currentItem.SubTitle;
						YoutubeURL = string.Format ("http://www.youtube.com/embed/{0}?showinfo=0", _currentItem.VID);
					}
				}
			}
		}

        public string YoutubeURL
        {
            get { return _youtubeURL; }
            set
            {
				if (_youtubeURL != value)
                {
					_youtubeURL = value;
					OnPropertyChanged ("YoutubeURL");
					OnIsBusyChanged ();
                }
            }
        }

		public string ItemTitle
		{
			get { return _itemTitle; }
			set
			{
				if (_itemTitle != value)
				{
					_itemTitle = value;
					OnPropertyChanged ("ItemTitle");
					OnIsBusyChanged ();
				}
			}
		}

		public string SubTitle
		{
			get { return _subTitle; }
			set
			{
				if (_subTitle != value)
				{
					_subTitle = value;
					OnPropertyChanged ("SubTitle");
					OnIsBusyChanged ();
				}
			}
		}
    }
}
