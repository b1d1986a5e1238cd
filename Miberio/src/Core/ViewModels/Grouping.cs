using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// One group of a grouped list: its key (the group header) and its items.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public Grouping(K key, IEnumerable<T> items) : base(items)
        {
            Key = key;
        }

        public K Key { get; private set; }
    }
}
