/*
 * Makes a source look four times as long by reporting four times its count and folding every
 * position back into the source with a modulo.
 */
using Android.Support.V7.Widget;

public class CyclicPagerAdapter : HeaderFooterAdapter
{
    /// <summary>
    /// For example, 5 source items give 20 positions.
    /// </summary>
    public override int ItemCount => CollectionHelper.Count(GetItemsSource()) * 4;

    public override long GetItemId(int position)
    {
        return base.GetItemId(ToSourcePosition(position));
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, ToSourcePosition(position));
    }

    public override int GetItemViewType(int position)
    {
        return base.GetItemViewType(ToSourcePosition(position));
    }

    public override object GetItem(int position)
    {
        return base.GetItem(ToSourcePosition(position));
    }

    /// <summary>
    /// For example, with 5 items position 13 maps to 13 % 5 = 3.
    /// </summary>
    private int ToSourcePosition(int position)
    {
        return position % CollectionHelper.Count(GetItemsSource());
    }
}
