// Stands in for the support library's Android.Support.V7.Widget: toolbar, card, recycler view with adapter and layout managers, and plain layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget;

using View = Android.Views.View;

public class Toolbar : ViewGroup
{
    public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public string Title { get; set; }
    public Drawable NavigationIcon { get; set; }

    // This toolbar holds no menu, so no action view is ever expanded.
    public bool HasExpandedActionView => false;
}

public class CardView : FrameLayout
{
    public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public void SetCardBackgroundColor(int color) { }
}

public class AppCompatTextView : TextView
{
    public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class SwitchCompat : CompoundButton
{
    public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class DialogTitle : AppCompatTextView
{
    public DialogTitle(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class FitWindowsLinearLayout : LinearLayout
{
    public FitWindowsLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class FitWindowsFrameLayout : FrameLayout
{
    public FitWindowsFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ContentFrameLayout : FrameLayout
{
    public ContentFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class AlertDialogLayout : LinearLayout
{
    public AlertDialogLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ButtonBarLayout : LinearLayout
{
    public ButtonBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ActionMenuView : LinearLayout
{
    public ActionMenuView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ActionBarContextView : ViewGroup
{
    public ActionBarContextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ViewStubCompat : View
{
    public ViewStubCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class LinearSnapHelper : Java.Lang.Object
{
    public void AttachToRecyclerView(RecyclerView recyclerView) { }
}

public class DefaultItemAnimator : RecyclerView.ItemAnimator { }

public class LinearLayoutManager : RecyclerView.LayoutManager
{
    public const int Horizontal = 0;

    public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
}

public class GridLayoutManager : LinearLayoutManager
{
    public GridLayoutManager(Context context, int spanCount) : base(context, 1, false) { }
}

// Lays out a row for every item of its adapter (no virtualisation), reusing rows by view type.
public class RecyclerView : ViewGroup
{
    readonly List<ViewHolder> m_holders = new List<ViewHolder>();
    readonly List<ViewHolder> m_pool = new List<ViewHolder>();
    Adapter m_adapter;
    LayoutManager m_layout;
    bool m_layoutPending;
    ItemAnimator m_animator = new DefaultItemAnimator();
    readonly List<OnScrollListener> m_scrollListeners = new List<OnScrollListener>();

    public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public bool HasFixedSize { get; set; }

    public Adapter GetAdapter() => m_adapter;

    public void SetAdapter(Adapter adapter)
    {
        Recycle();
        m_pool.Clear();
        m_adapter?.m_views.Remove(this);
        m_adapter = adapter;
        adapter?.m_views.Add(this);
        adapter?.OnAttachedToRecyclerView(this);
        RequestItemsLayout();
    }

    public ViewHolder GetChildViewHolder(View child) => m_holders.FirstOrDefault(h => h.ItemView == child);

    public ItemAnimator GetItemAnimator() => m_animator;
    public void SetItemAnimator(ItemAnimator animator) => m_animator = animator;

    public void AddOnScrollListener(OnScrollListener listener) => m_scrollListeners.Add(listener);

    public LayoutManager GetLayoutManager() => m_layout;

    public void SetLayoutManager(LayoutManager layout) => m_layout = layout;

    // The layout manager keeps the position as its first visible one.
    public void ScrollToPosition(int position)
    {
        if (m_layout != null)
            m_layout.FirstVisiblePosition = position;
        m_scrollListeners.ForEach(l => l.OnScrolled(this, 0, position));
    }

    public void SmoothScrollToPosition(int position) => ScrollToPosition(position);

    public void SmoothScrollBy(int dx, int dy)
    {
        ScrollX += dx;
        ScrollY += dy;
    }

    internal void RequestItemsLayout()
    {
        if (m_layoutPending)
            return;
        m_layoutPending = true;
        Post(LayoutItems);
    }

    void Recycle()
    {
        foreach (var holder in m_holders)
        {
            RemoveView(holder.ItemView);
            m_adapter.OnViewRecycled(holder);
            m_pool.Add(holder);
        }
        m_holders.Clear();
    }

    void LayoutItems()
    {
        m_layoutPending = false;
        Recycle();
        for (int i = 0; i < (m_adapter?.ItemCount ?? 0); i++)
        {
            int type = m_adapter.GetItemViewType(i);
            var holder = m_pool.FirstOrDefault(h => h.ItemViewType == type);
            m_pool.Remove(holder);
            holder ??= m_adapter.OnCreateViewHolder(this, type);
            holder.ItemViewType = type;
            m_adapter.OnBindViewHolder(holder, i);
            AddView(holder.ItemView);
            m_holders.Add(holder);
            m_adapter.OnViewAttachedToWindow(holder);
        }
    }

    public abstract class OnScrollListener : Java.Lang.Object
    {
        public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
    }

    public class ItemAnimator : Java.Lang.Object { }

    public abstract class LayoutManager : Java.Lang.Object
    {
        public int FirstVisiblePosition { get; internal set; }
    }

    public abstract class Adapter : Java.Lang.Object
    {
        internal readonly List<RecyclerView> m_views = new List<RecyclerView>();

        public abstract int ItemCount { get; }
        public abstract void OnBindViewHolder(ViewHolder holder, int position);
        public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
        public virtual int GetItemViewType(int position) => 0;
        public virtual long GetItemId(int position) => -1;
        public virtual void OnViewRecycled(Java.Lang.Object holder) { }
        public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }

        public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }

        // Each change lays the rows out again; item changes are kept in Notified ("Inserted 3").
        public List<string> Notified { get; } = new List<string>();
        public void NotifyDataSetChanged() => m_views.ToList().ForEach(v => v.RequestItemsLayout());
        public void NotifyItemChanged(int position) => Notify("Changed", position);
        public void NotifyItemInserted(int position) => Notify("Inserted", position);
        public void NotifyItemRemoved(int position) => Notify("Removed", position);

        void Notify(string change, int position)
        {
            Notified.Add(change + " " + position);
            NotifyDataSetChanged();
        }
    }

    public abstract class ViewHolder : Java.Lang.Object
    {
        protected ViewHolder(View itemView) => ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
        protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public View ItemView { get; }
        public int ItemViewType { get; internal set; }
    }
}
