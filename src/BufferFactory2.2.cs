using System;
using System.Collections.Generic;

public partial class BufferFactory2 : IBufferFactory
{
    private sealed partial class CharListView : IBuffer<char>, IDisposable, IReadOnlyList<char>
    {
        public IEnumerator<char> GetEnumerator()
        {
            // The count is read again on every pass, so the enumeration follows the length as it
            // changes.
            for (int index = 0; index < GetCharCount(); index++)
            {
                yield return this[index];
            }
        }
    }

    private sealed partial class ByteListView : IBuffer<byte>, IDisposable, IReadOnlyList<byte>
    {
        public IEnumerator<byte> GetEnumerator()
        {
            // GetCount is checked on every step, so enumeration stops early if the storage
            // shrinks.
            for (int index = 0; index < GetCount(); index++)
            {
                yield return storage.GetAt(index);
            }
        }
    }
}
