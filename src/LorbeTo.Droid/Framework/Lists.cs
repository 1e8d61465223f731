using System;
using System.Collections.Generic;

public class ListItem<T>
{
    public ListItem(T item)
    {
        Item = item;
    }

    public T Item { get; }
}

public interface ISelectionSource<T>
{
    T SelectedItem { get; set; }

    event TypedEventHandler<ISelectionSource<T>, SelectionChangedEventArgs<T>> SelectedItemChanged;
}

public sealed class SelectionChangedEventArgs<T> : EventArgs
{
    public SelectionChangedEventArgs(T oldItem, T newItem)
    {
        OldItem = oldItem;
        NewItem = newItem;
    }

    public T OldItem { get; }

    public T NewItem { get; }
}

public class SelectableList<T> : ISelectionSource<T> where T : class
{
    private T _selectedItem;

    public event TypedEventHandler<ISelectionSource<T>, SelectionChangedEventArgs<T>> SelectedItemChanged;

    public IList<T> ItemsSource { get; set; } = new ObservableList<T>();

    public T SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (_selectedItem == value)
                return;
            T old = _selectedItem;
            _selectedItem = value;
            SelectedItemChanged?.Invoke(this, new SelectionChangedEventArgs<T>(old, value));
        }
    }
}

public class ItemSource<T> : ObservableList<T>
{
}

public interface IObservableValue
{
    event TypedEventHandler<IObservableValue, EventArgs> ValueChanged;
}

public sealed class BindingValue
{
}

public sealed class EmptyStateSelector
{
}

public sealed class InflaterSelector
{
}
