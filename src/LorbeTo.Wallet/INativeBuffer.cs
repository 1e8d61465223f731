using System;

/// <summary>
/// A native buffer exposes both its raw handle and a managed byte view of the same data.
/// </summary>
internal interface INativeBuffer : IKeyOperations, IDisposable
{
    IntPtr Handle { get; }

    IBuffer<byte> Buffer { get; }

    /// <summary>
    /// Returns a new handle, separate from the Handle property.
    /// </summary>
    IntPtr CreateHandle();
}
