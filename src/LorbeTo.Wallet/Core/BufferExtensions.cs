public static partial class BufferExtensions
{
    public static IBufferReader<T> OpenReader<T>(this IBuffer<T> buffer)
    {
        return buffer.ToReadOnlyView();
    }

    /// <summary>
    /// A copy of the reader's bytes, still valid after the reader is disposed.
    /// </summary>
    public static byte[] GetBytes(this IBufferReader<byte> reader)
    {
        return (byte[])reader.GetArray().Clone();
    }

    public static byte[] ComputeKeccak256(byte[] data)
    {
        byte[] hash = new byte[32];
        NativeWalletMethods.CalculateKeccack256(data, (nuint)data.Length, hash);
        return hash;
    }
}
