/*
 * Extends the recycler adapter with up to two extra rows: a busy row called the footer at adapter
 * position 0, and one shared slot that shows either a busy header or a content object. The slot
 * index is counted without the footer row, so every lookup subtracts one when the footer is shown.
 * Extra rows get id -1 and use layout resource ids as view types. OnCreateViewHolder,
 * OnBindViewHolder and the recycle and attach callbacks give busy rows their own holder, which
 * tints and animates its images.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

public class HeaderFooterAdapter : RecyclerBaseAdapter
{
    /// <summary>
    /// View type returned when type lookup throws. The row then gets an empty view that is never
    /// bound.
    /// </summary>
    private const int PlaceholderViewType = -1;
    /// <summary>
    /// Layout resource ids, used both as the view type and as the layout to inflate.
    /// </summary>
    private const int BusyLayoutId = 2131361893;
    private const int ContentLayoutId = 2131361891;
    /// <summary>
    /// Divider view that is hidden inside content rows.
    /// </summary>
    private const int ContentDividerId = 2131230838;

    private object _content;
    /// <summary>
    /// Header and content share this one slot index when both are set.
    /// </summary>
    private int? _contentPosition;
    private bool _hasFooter;
    private int? _headerPosition;

    public object GetContent()
    {
        return _content;
    }

    public void SetContent(object value)
    {
        _content = value;
        if (value != null)
        {
            if (_contentPosition.HasValue)
                return;
            // Reuses the header's slot if there is one, otherwise appends after the source items.
            // A new row is inserted only when no slot existed. Otherwise the existing row is
            // reported as changed. If a slot already existed, only the stored object changes and
            // nothing is notified.
            _contentPosition = _headerPosition ?? base.ItemCount;
            if (!_headerPosition.HasValue)
            {
                NotifyItemInserted(_contentPosition.Value);
                return;
            }
            NotifyItemChanged(_contentPosition.Value);
            return;
        }

        // The row is removed only if the header does not still occupy the slot. Otherwise it is
        // redrawn as the header.
        if (_contentPosition.HasValue)
        {
            var position = _contentPosition.Value;
            _contentPosition = null;
            if (!_headerPosition.HasValue)
            {
                NotifyItemRemoved(position);
                return;
            }
            NotifyItemChanged(position);
        }
    }

    public bool HasFooter()
    {
        return _hasFooter;
    }

    public void SetFooter(bool value)
    {
        // An unchanged value returns early so inserts and removals stay paired.
        if (_hasFooter == value)
            return;
        _hasFooter = value;
        if (value)
        {
            // The footer row is always at position 0.
            NotifyItemInserted(0);
            return;
        }
        NotifyItemRemoved(0);
    }

    public bool HasHeader()
    {
        return _headerPosition.HasValue;
    }

    public void SetHeader(bool value)
    {
        if (value)
        {
            if (_headerPosition.HasValue)
                return;
            // Mirrors SetContent: it takes the content's slot if present, otherwise the position
            // after the source items.
            _headerPosition = _contentPosition ?? base.ItemCount;
            if (!_contentPosition.HasValue)
            {
                NotifyItemInserted(_headerPosition.Value);
                return;
            }
            NotifyItemChanged(_headerPosition.Value);
            return;
        }

        if (_headerPosition.HasValue)
        {
            var position = _headerPosition.Value;
            _headerPosition = null;
            if (!_contentPosition.HasValue)
            {
                NotifyItemRemoved(position);
                return;
            }
            NotifyItemChanged(position);
        }
    }

    public override int ItemCount
    {
        get
        {
            var count = base.ItemCount;
            // Header and content together add only one row, because they share the slot.
            if (HasHeader() || GetContent() != null)
                count++;
            if (HasFooter())
                count++;
            return count;
        }
    }

    public override long GetItemId(int position)
    {
        try
        {
            // Example: footer on, 3 source items, content slot at 3. Position 0 is the footer, and
            // position 4 minus 1 matches the slot. Both return -1.
            if (HasFooter() && position == 0)
                return -1;
            if (_headerPosition == position - (HasFooter() ? 1 : 0))
                return -1;
            if (_contentPosition == position - (HasFooter() ? 1 : 0))
                return -1;
            return base.GetItemId(position);
        }
        catch
        {
            return -1;
        }
    }

    public override int GetItemViewType(int position)
    {
        try
        {
            if (HasFooter() && position == 0)
                return BusyLayoutId;
            // Header is tested before content, so when both share the slot the busy layout wins.
            if (_headerPosition == position - (HasFooter() ? 1 : 0))
                return BusyLayoutId;
            if (_contentPosition == position - (HasFooter() ? 1 : 0))
                return ContentLayoutId;
            return base.GetItemViewType(position);
        }
        catch
        {
            return PlaceholderViewType;
        }
    }

    public override object GetItem(int position)
    {
        if (HasFooter())
        {
            if (position == 0)
                return null;
            position--;
        }

        if (_headerPosition.HasValue || _contentPosition.HasValue)
        {
            if (_headerPosition == position)
                return null;
            if (_contentPosition == position)
                return _content;
            // Comparisons with a null slot are false. So only items after an existing slot shift
            // back by one to reach their source index.
            if (position > _headerPosition || position > _contentPosition)
                position--;
        }

        return base.GetItem(position);
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        // Busy rows are only retinted and restarted. Placeholder rows have nothing to bind.
        if (holder is BusyViewHolder busyHolder)
        {
            busyHolder.ApplyBusyTint(GetRecyclerView());
            return;
        }

        if (holder is PlaceholderViewHolder)
            return;

        base.OnBindViewHolder(holder, position);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        if (viewType == PlaceholderViewType)
            return new PlaceholderViewHolder(new View(parent.Context));

        if (viewType == BusyLayoutId)
            return new BusyViewHolder(GetLayoutInflater().Inflate(viewType, parent, false));

        var holder = base.OnCreateViewHolder(parent, viewType);
        if (viewType == ContentLayoutId)
        {
            // Content rows hide their divider.
            holder.ItemView.FindViewById(ContentDividerId).Visibility = ViewStates.Gone;
        }
        else
        {
            // When the RecyclerView has an item bind property, a binding for it is put first in
            // the holder's binding list.
            BindingHelpers.TryGetValue<RecyclerView, string>(GetRecyclerView(), ResourceIds.RecyclerViewProperties.ItemBindProperty, out string itemBind);
            if (!string.IsNullOrEmpty(itemBind))
                (holder as RecyclerBaseAdapter.BindableViewHolder)?.GetBindings()?.Insert(0, new TagInfo.Item(holder.ItemView, itemBind, null));
        }

        return holder;
    }

    public override void OnViewRecycled(Java.Lang.Object holder)
    {
        // Busy holders stop their animation and are not passed to the base.
        if (holder is BusyViewHolder busyHolder)
        {
            busyHolder.StopBusyAnimation();
            return;
        }

        base.OnViewRecycled(holder);
    }

    public override void OnViewAttachedToWindow(Java.Lang.Object holder)
    {
        // Reattached busy rows get the tint and animation reapplied, but only while the
        // RecyclerView is alive.
        if (holder is BusyViewHolder busyHolder && SvgViewExtensions.IsAlive(GetRecyclerView()))
            busyHolder.ApplyBusyTint(GetRecyclerView());
    }

    private sealed class PlaceholderViewHolder : RecyclerView.ViewHolder
    {
        public PlaceholderViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public PlaceholderViewHolder(View itemView) : base(itemView)
        {
        }
    }

    /// <summary>
    /// Holds the spinner and its background image. The rotation animation is loaded once per
    /// holder.
    /// </summary>
    private sealed class BusyViewHolder : RecyclerView.ViewHolder
    {
        private const int BusyImageId = 2131230791;
        private const int BusyBackgroundImageId = 2131230792;
        private const int BusyAnimationId = 2130771982;

        private readonly ImageView _busyImage;
        private readonly ImageView _busyBackgroundImage;
        private readonly Animation _busyAnimation;

        private BusyViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public BusyViewHolder(View itemView) : base(itemView)
        {
            _busyImage = itemView.FindViewById<ImageView>(BusyImageId);
            _busyBackgroundImage = itemView.FindViewById<ImageView>(BusyBackgroundImageId);
            _busyAnimation = AnimationUtils.LoadAnimation(itemView.Context, BusyAnimationId);
        }

        public void ApplyBusyTint(RecyclerView recyclerView)
        {
            // The tint comes from the RecyclerView's BusyTint binding and goes to both images.
            // Only the foreground image animates.
            var tint = BindingHelpers.GetValue<View, Color>(recyclerView, IBinding<View, Color>.Get("BusyTint"));
            if (SvgViewExtensions.IsAlive(_busyBackgroundImage))
                SvgViewExtensions.SetImageTintList(_busyBackgroundImage, tint);

            if (SvgViewExtensions.IsAlive(_busyImage))
            {
                SvgViewExtensions.SetImageTintList(_busyImage, tint);
                _busyImage.StartAnimation(_busyAnimation);
            }
        }

        public void StopBusyAnimation()
        {
            if (SvgViewExtensions.IsAlive(_busyImage))
                _busyImage.ClearAnimation();
        }
    }
}
