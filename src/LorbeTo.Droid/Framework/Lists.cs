using System;
using System.Collections.Generic;

public class ListItem<T>
{
}

public interface ISelectionSource<T>
{
}

public sealed class SelectionChangedEventArgs<T> : EventArgs
{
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
            _selectedItem = value;
            SelectedItemChanged?.Invoke(this, new SelectionChangedEventArgs<T>());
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
