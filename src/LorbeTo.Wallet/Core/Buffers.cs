using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A sequence held in native memory (see BufferFactory2); Length counts its items.
/// </summary>
public interface IBuffer<T> : IEnumerable<T>, IDisposable
{
    int Length => this is IReadOnlyCollection<T> collection ? collection.Count : this.Count();

    IBufferReader<T> ToReadOnlyView();

    IBuffer<T> Clone();
}

/// <summary>
/// A managed array of the items; disposing clears it.
/// </summary>
public interface IBufferReader<T> : IDisposable
{
    T[] GetArray();
}

public interface IBufferWriter<T> : IDisposable
{
    int GetCount();

    void Append(T item);
}

public interface IBufferProvider
{
    IBuffer<T> WrapSequence<T>(IEnumerable<T> array, bool clear);
}

public interface IBufferFactory
{
}

public static class BufferFactory
{
    private static readonly IBufferProvider s_Provider = new BufferFactory2();

    public static IBufferReader<T> Create<T>(T[] array)
    {
        return new OwnedBuffer<T>(array);
    }

    public static IBuffer<T> Create<T>(IEnumerable<T> items, bool clear)
    {
        return s_Provider.WrapSequence(items, clear);
    }
}

public sealed class OwnedBuffer<T> : IBufferReader<T>
{
    private readonly T[] m_Array;

    public OwnedBuffer(T[] array)
    {
        this.m_Array = array;
    }

    public OwnedBuffer(IBuffer<T> source) : this(source.ToArray())
    {
    }

    public T[] GetArray()
    {
        return this.m_Array;
    }

    public void Dispose()
    {
        Array.Clear(this.m_Array, 0, this.m_Array.Length);
    }
}
