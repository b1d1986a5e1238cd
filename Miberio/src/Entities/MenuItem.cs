/*
 * Holds the display data for one menu entry (icon name, style text, background and selected
 * colors, label and route) and exposes a PropertyChanged event through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Net.Http;
using Xamarin.Forms;

namespace Miberio.Entities
{
    public class MenuItem : INotifyPropertyChanged
    {
        public string _iconName;
        public MenuItem()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads and writes the public _iconName field directly, so setting either one changes what
        /// the other returns.
        /// </summary>
        public string IconName
        {
            get
            {
                return _iconName;
            }
            set
            {
                _iconName = value;
            }
        }
        public string Style { get; set; }
        public Color BgColor { get; set; }
        public Color ItemSelectedColor { get; set; }
        public string Label { get; set; }
        public string Route { get; set; }
       
        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is attached,
        /// since invoking the event with no subscribers would throw.
        /// </summary>
        protected virtual void OnPropertyChanged( string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
