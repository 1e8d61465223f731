/*
 * Creates and wraps native-backed buffers of char or byte; any other element type throws
 * NotSupportedException. Every class here keeps its data in a NativeBuffer, and each char takes
 * two bytes with the low byte first, so 'A' (0x0041) is stored as 0x41, 0x00. The writer classes
 * grow by appending, while the list views fix their length at construction and only read. The
 * internal static helpers turn a native handle into a read-only view and unwrap a view back to its
 * NativeBuffer, and ByteStreamExtensions uses them to pass handles to native code.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BufferFactory2 : IBufferProvider, IBufferFactory
{
    public BufferFactory2()
    {
    }

    public IBufferWriter<T> CreateBuffer<T>(int? capacity = null)
    {
        // The double cast through object is how a concrete buffer is returned as the generic
        // interface once T has been checked at run time.
        if (typeof(T) == typeof(char))
        {
            return (IBufferWriter<T>)(object)new CharBuffer(capacity);
        }

        if (typeof(T) == typeof(byte))
        {
            return (IBufferWriter<T>)(object)new ByteBuffer(capacity);
        }

        throw new NotSupportedException();
    }

    public IBuffer<T> WrapSequence<T>(IEnumerable<T> array, bool clear)
    {
        // The view copies the sequence into its own native storage before the finally block runs,
        // so clearing the source afterwards does not affect the result.
        try
        {
            if (typeof(T) == typeof(char))
            {
                return (IBuffer<T>)(object)new CharListView((IEnumerable<char>)(object)array);
            }

            if (typeof(T) == typeof(byte))
            {
                return (IBuffer<T>)(object)new ByteListView((IEnumerable<byte>)(object)array);
            }

            throw new NotSupportedException();
        }
        finally
        {
            // Clearing happens even when wrapping throws, and only when the sequence is an actual
            // T[]; a List<T> or other enumerable is left untouched.
            if (clear)
            {
                T[] items = array as T[];
                if (items != null)
                {
                    Array.Clear(items, 0, items.Length);
                }
            }
        }
    }

    internal static IBuffer<byte> BytesFromHandle(nint handle)
    {
        // A zero handle yields null rather than an empty view, so callers must check the result.
        if (handle == IntPtr.Zero)
        {
            return null;
        }

        // The view takes over the handle: disposing the view disposes this NativeBuffer, and the
        // read-only flag blocks Append and SetAt on it.
        NativeBuffer buffer = new NativeBuffer(handle);
        buffer.MakeReadOnly();
        return new ByteListView(buffer);
    }

    internal static IBuffer<char> CharsFromHandle(nint handle)
    {
        if (handle == IntPtr.Zero)
        {
            return null;
        }

        NativeBuffer buffer = new NativeBuffer(handle);
        buffer.MakeReadOnly();
        return new CharListView(buffer);
    }

    internal static NativeBuffer UnwrapBytes(IBuffer<byte> buffer)
    {
        // Works only on views made by this class; any other IBuffer<byte> makes the cast throw
        // InvalidCastException.
        return ((ByteListView)buffer).storage;
    }

    internal static NativeBuffer UnwrapBytes(IBuffer<char> buffer)
    {
        return ((CharListView)buffer).storage;
    }

    /// <summary>
    /// Growable char writer over a byte NativeBuffer. Every access runs under lock(this) because
    /// the two-byte scratch array is reused by every read.
    /// </summary>
    private sealed class CharBuffer : IBufferWriter<char>, IDisposable
    {
        private readonly IBufferReader<byte> scratch;
        private readonly NativeBuffer buffer;

        public CharBuffer(int? capacity)
        {
            // A null capacity stays null through the multiplication; otherwise a capacity of 10
            // chars reserves 20 bytes.
            buffer = new NativeBuffer(capacity * 2);
            scratch = BufferFactory.Create<byte>(new byte[2]);
        }

        public int GetCount()
        {
            lock (this)
            {
                return buffer.Length / 2;
            }
        }

        /// <summary>
        /// Index 3 reads bytes 6 and 7, and an index past the end fails in NativeBuffer.GetAt with
        /// ArgumentOutOfRangeException. BitConverter uses the host byte order, so on little-endian
        /// hosts this returns the char that SetChar or Append wrote.
        /// </summary>
        public char GetChar(int index)
        {
            int offset = index * 2;
            lock (this)
            {
                scratch.GetArray()[0] = buffer.GetAt(offset);
                scratch.GetArray()[1] = buffer.GetAt(offset + 1);
                return BitConverter.ToChar(scratch.GetArray(), 0);
            }
        }

        /// <summary>
        /// Only overwrites an existing position, because NativeBuffer.SetAt rejects indexes at or
        /// past its length; use Append to grow the buffer.
        /// </summary>
        public void SetChar(int index, char value)
        {
            byte low = (byte)value;
            byte high = (byte)(value >> 8);
            int offset = index * 2;
            lock (this)
            {
                buffer.SetAt(offset, low);
                buffer.SetAt(offset + 1, high);
            }
        }

        public void Dispose()
        {
            buffer.Dispose();
            ((IDisposable)scratch).Dispose();
        }

        public void Append(char item)
        {
            byte low = (byte)item;
            byte high = (byte)(item >> 8);
            lock (this)
            {
                buffer.Append(low);
                buffer.Append(high);
            }
        }

        public IBuffer<char> ToCharSequence()
        {
            // The returned view shares this writer's NativeBuffer. Its length is fixed at this
            // moment, later appends are not visible through it, and disposing it disposes the
            // writer's storage.
            lock (this)
            {
                return new CharListView(buffer);
            }
        }

        public IBuffer<char> CloneToSequence()
        {
            // The copy is taken under the lock and then marked read-only, so the result is
            // independent of any later writes to this writer.
            NativeBuffer clone;
            lock (this)
            {
                clone = buffer.Clone();
            }
            clone.MakeReadOnly();
            return new CharListView(clone);
        }
    }

    /// <summary>
    /// Read-only indexed view of chars over a NativeBuffer; its length is captured in the
    /// constructor.
    /// </summary>
    private sealed class CharListView : IBuffer<char>, IDisposable, IReadOnlyList<char>
    {
        private readonly IBufferReader<byte> scratch;
        public readonly NativeBuffer storage;
        private readonly int length;

        public CharListView(IEnumerable<char> chars)
        {
            // A null sequence produces an empty, read-only view.
            storage = new NativeBuffer(null);

            if (chars != null)
                foreach (char c in chars)
                {
                    byte low = (byte)c;
                    byte high = (byte)(c >> 8);
                    storage.Append(low);
                    storage.Append(high);
                }

            storage.MakeReadOnly();
            length = storage.Length / 2;
            scratch = BufferFactory.Create<byte>(new byte[2]);
        }

        public CharListView(NativeBuffer array)
        {
            storage = array;
            length = storage.Length / 2;
            scratch = BufferFactory.Create<byte>(new byte[2]);
        }

        public int GetCharCount()
        {
            return length;
        }

        public char this[int index]
        {
            get
            {
                int offset = index * 2;
                lock (this)
                {
                    // The lock guards the shared two-byte scratch array, which both bytes are
                    // copied into before decoding.
                    scratch.GetArray()[0] = storage.GetAt(offset);
                    scratch.GetArray()[1] = storage.GetAt(offset + 1);
                    return BitConverter.ToChar(scratch.GetArray(), 0);
                }
            }
        }

        int IReadOnlyCollection<char>.Count
        {
            get
            {
                return GetCharCount();
            }
        }

        public void Dispose()
        {
            storage.Dispose();
            ((IDisposable)scratch).Dispose();
        }

        public IEnumerator<char> GetEnumerator()
        {
            for (int index = 0; index < GetCharCount(); index++)
            {
                yield return this[index];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IBufferReader<char> ToReadOnlyView()
        {
            return new OwnedBuffer<char>(this);
        }

        public IBuffer<char> Clone()
        {
            // Copies the native storage into a new view; the copy is not marked read-only here.
            return new CharListView(storage.Clone());
        }
    }

    /// <summary>
    /// Byte counterpart of CharBuffer, where each index maps one-to-one to a byte in storage.
    /// </summary>
    private sealed class ByteBuffer : IBufferWriter<byte>, IDisposable
    {
        private readonly NativeBuffer storage;

        public ByteBuffer(int? capacity)
        {
            storage = new NativeBuffer(capacity);
        }

        public int GetCount()
        {
            return storage.Length;
        }

        public byte GetByte(int index)
        {
            return storage.GetAt(index);
        }

        public void SetByte(int index, byte value)
        {
            storage.SetAt(index, value);
        }

        public void Dispose()
        {
            storage.Dispose();
        }

        public void Append(byte data)
        {
            storage.Append(data);
        }

        public IBuffer<byte> ToSequence()
        {
            // Shares storage with this writer, just as ToCharSequence does for chars.
            return new ByteListView(storage);
        }

        public IBuffer<byte> CloneSequence()
        {
            NativeBuffer clone = storage.Clone();
            clone.MakeReadOnly();
            return new ByteListView(clone);
        }
    }

    /// <summary>
    /// Read-only indexed view of bytes. Like CharListView, the constructor that takes a
    /// NativeBuffer takes ownership of it and caches its length.
    /// </summary>
    private sealed class ByteListView : IBuffer<byte>, IDisposable, IReadOnlyList<byte>
    {
        public readonly NativeBuffer storage;
        private readonly int length;

        public ByteListView(IEnumerable<byte> bytes)
        {
            storage = new NativeBuffer(null);

            if (bytes != null)
                foreach (byte c in bytes)
                {
                    storage.Append(c);
                }

            storage.MakeReadOnly();
            length = storage.Length;
        }

        public ByteListView(NativeBuffer array)
        {
            storage = array;
            length = storage.Length;
        }

        public int GetCount()
        {
            return length;
        }

        public byte this[int index]
        {
            get
            {
                return storage.GetAt(index);
            }
        }

        int IReadOnlyCollection<byte>.Count
        {
            get
            {
                return GetCount();
            }
        }

        public void Dispose()
        {
            storage.Dispose();
        }

        public IEnumerator<byte> GetEnumerator()
        {
            // Iterates up to the cached length, reading each byte through the bounds-checked
            // NativeBuffer.GetAt.
            for (int index = 0; index < GetCount(); index++)
            {
                yield return storage.GetAt(index);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IBufferReader<byte> ToReadOnlyView()
        {
            return new OwnedBuffer<byte>(this);
        }

        public IBuffer<byte> Clone()
        {
            return new ByteListView(storage.Clone());
        }
    }
}
