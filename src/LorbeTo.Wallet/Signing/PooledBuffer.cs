using System;
using System.Buffers;

/// <summary>
/// A growable buffer on an array rented from the shared pool.
/// </summary>
public struct PooledBuffer<T> : IDisposable
{
    private T[] m_Items;
    private int m_Count;

    public PooledBuffer(int capacity)
    {
        this.m_Items = ArrayPool<T>.Shared.Rent(capacity);
        this.m_Count = 0;
    }

    public void Write(ReadOnlySpan<T> items)
    {
        if (this.m_Count + items.Length > this.m_Items.Length)
        {
            T[] larger = ArrayPool<T>.Shared.Rent(Math.Max(this.m_Count + items.Length, this.m_Items.Length * 2));
            Array.Copy(this.m_Items, larger, this.m_Count);
            ArrayPool<T>.Shared.Return(this.m_Items);
            this.m_Items = larger;
        }

        items.CopyTo(this.m_Items.AsSpan(this.m_Count));
        this.m_Count += items.Length;
    }

    /// <summary>
    /// Returns what was written and empties the buffer; the result is valid until the next write.
    /// </summary>
    public ReadOnlyMemory<T> Flush()
    {
        var written = new ReadOnlyMemory<T>(this.m_Items, 0, this.m_Count);
        this.m_Count = 0;
        return written;
    }

    public void Dispose()
    {
        if (this.m_Items != null)
        {
            ArrayPool<T>.Shared.Return(this.m_Items);
            this.m_Items = null;
        }
    }
}
