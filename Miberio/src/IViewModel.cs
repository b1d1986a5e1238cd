/*
 * A view model with a title and a SetState hook whose action is typed to a view-model class.
 */
using System;
using System.ComponentModel;

namespace Miberio
{
    public interface IViewModel : INotifyPropertyChanged
    {

        string Title { get; set; }

        void SetState<T>(Action<T> action) where T : class, IViewModel;
    }
}
