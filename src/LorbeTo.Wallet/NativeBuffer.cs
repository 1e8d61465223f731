/*
 * Owns one native byte buffer identified by a handle and forwards every operation to
 * NativeWalletMethods. A zero handle means disposed; Free sets the handle to zero after its native
 * call, and the finalizer calls Free if Dispose was never called. The read-only flag lives only in
 * this object and blocks Append and SetAt, but not GetAt or Clone.
 */
using System;

internal sealed class NativeBuffer : IDisposable
{
    private bool readOnly;
    private nint handle;

    public NativeBuffer(nint handle)
    {
        Handle = handle;
    }

    /// <summary>
    /// A null capacity is passed to the native side as 0.
    /// </summary>
    public NativeBuffer(int? capacity = null) : this(NativeWalletMethods.S0(capacity.GetValueOrDefault()))
    {
    }

    public nint Handle
    {
        get
        {
            return handle;
        }
        private set
        {
            handle = value;
        }
    }

    public int Length
    {
        get
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("");
            }

            // Not cached: every read makes a native call, so a loop that tests Length pays for
            // that call on each pass.
            return (int)NativeWalletMethods.S1(Handle).ToUInt32();
        }
    }

    private bool IsDisposed
    {
        get
        {
            return Handle == IntPtr.Zero;
        }
    }

    public void Dispose()
    {
        Free();
        // Suppressing finalization stops the finalizer from running Free a second time after
        // Dispose.
        GC.SuppressFinalize(this);
    }

    public void Append(byte value)
    {
        // The cap allows at most 65536 bytes; the append that would make it 65537 throws.
        if (Length == 65536)
        {
            throw new ArgumentOutOfRangeException("length", "> 65536");
        }

        if (IsDisposed)
        {
            throw new ObjectDisposedException("");
        }

        if (readOnly)
        {
            throw new InvalidOperationException("read-only.");
        }

        NativeWalletMethods.S2(Handle, value);
    }

    public NativeBuffer Clone()
    {
        if (IsDisposed)
        {
            throw new ObjectDisposedException("");
        }

        // The copy gets a new handle and starts out writable, because readOnly is not carried
        // over.
        return new NativeBuffer(NativeWalletMethods.S3(Handle));
    }

    public void MakeReadOnly()
    {
        readOnly = true;
    }

    public void SetAt(int index, byte value)
    {
        // Indexes must lie within the current length, so SetAt cannot extend the buffer; only
        // Append does that.
        if (index < 0 || index >= Length)
        {
            throw new ArgumentOutOfRangeException("index", "< 0 || > length");
        }

        if (IsDisposed)
        {
            throw new ObjectDisposedException("");
        }

        if (readOnly)
        {
            throw new InvalidOperationException("read-only.");
        }

        NativeWalletMethods.S4(Handle, (nuint)index, value);
    }

    public byte GetAt(int index)
    {
        if (index < 0 || index >= Length)
        {
            throw new ArgumentOutOfRangeException("index", "< 0 || > length");
        }

        if (IsDisposed)
        {
            throw new ObjectDisposedException("");
        }

        return NativeWalletMethods.S5(Handle, (nuint)index);
    }

    private void Free()
    {
        NativeWalletMethods.S6(Handle);
        Handle = IntPtr.Zero;
    }

    ~NativeBuffer()
    {
        Free();
    }
}
