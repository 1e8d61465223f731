using System;
using System.Collections;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;

public static class TagInfo
{
    public sealed class Item
    {
        public Item(View view, string bind, object state)
        {
            View = view;
            Bind = bind;
        }

        public View View { get; }

        public string Bind { get; }
    }
}

public class RecyclerBaseAdapter : RecyclerView.Adapter
{
    private IEnumerable _itemsSource;
    private RecyclerView _recyclerView;

    public int ItemTemplateId { get; set; }

    public IEnumerable ItemsSource
    {
        get => _itemsSource;
        set
        {
            _itemsSource = value;
            if (value != null)
                BindingHelpers.Observe(value, "CollectionChanged", this, (adapter, sender, args) => ((RecyclerBaseAdapter)adapter).OnCollectionChanged(sender));
            NotifyDataSetChanged();
        }
    }

    public override int ItemCount => CollectionHelper.Count(_itemsSource);

    public IEnumerable GetItemsSource()
    {
        return _itemsSource;
    }

    public RecyclerView GetRecyclerView()
    {
        return _recyclerView;
    }

    public LayoutInflater GetLayoutInflater()
    {
        return LayoutInflater.From(_recyclerView.Context);
    }

    public virtual object GetItem(int position)
    {
        if (_itemsSource is IList list)
            return list[position];
        foreach (object item in _itemsSource)
        {
            if (position-- == 0)
                return item;
        }
        throw new ArgumentOutOfRangeException(nameof(position));
    }

    public override long GetItemId(int position)
    {
        HashableBase mapper = _recyclerView == null ? null : BindingHelpers.GetValue(_recyclerView, AttachedMembers.ObjectMembers.ItemIdMapper);
        return mapper == null ? base.GetItemId(position) : mapper.ComputeStableHash(GetItem(position));
    }

    public override int GetItemViewType(int position)
    {
        int template = ItemTemplateId;
        if (template == 0 && _recyclerView != null)
            Dispatcher.Current().TryGetValue(_recyclerView, "ItemTemplate", out template);
        return template;
    }

    public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
    {
        _recyclerView = recyclerView;
    }

    // A row click runs the list's ItemClick command with the row's item, closing the drawer the list sits in.
    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        var holder = new BindableViewHolder(GetLayoutInflater().Inflate(viewType, parent, false));
        holder.ItemView.Click += (sender, args) =>
        {
            Dispatcher.Current().TryGetValue(_recyclerView, "ItemClick", out System.Windows.Input.ICommand command);
            holder.ItemView.InvokeCommandCloseDrawer(command, BindingHelpers.GetDataContext(holder.ItemView));
        };
        return holder;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        BindingHelpers.AddBindingsFromView(holder.ItemView, GetItem(position));
        (holder as BindableViewHolder)?.ApplyBindings();
    }

    public void Attach(RecyclerView recyclerView)
    {
        recyclerView.SetAdapter(this);
    }

    private void OnCollectionChanged(object sender)
    {
        if (sender == _itemsSource)
            NotifyDataSetChanged();
    }

    public class BindableViewHolder : RecyclerView.ViewHolder
    {
        private readonly List<TagInfo.Item> _bindings = new List<TagInfo.Item>();
        private bool _applied;

        public BindableViewHolder(View itemView) : base(itemView)
        {
        }

        public List<TagInfo.Item> GetBindings()
        {
            return _bindings;
        }

        internal void ApplyBindings()
        {
            if (_applied)
                return;
            _applied = true;
            foreach (TagInfo.Item item in _bindings)
                BindingBuilder.CreateBindingsFromString(item.View, item.Bind, null, null);
        }
    }
}
