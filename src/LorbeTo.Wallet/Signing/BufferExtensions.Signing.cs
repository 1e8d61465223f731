static partial class BufferExtensions
{
    public static byte[] Sha256(byte[] data)
    {
        byte[] hash = new byte[32];
        NativeWalletMethods.CalculateSha256(data, (nuint)data.Length, hash);
        return hash;
    }

    /// <summary>
    /// BLAKE2b-256.
    /// </summary>
    public static byte[] Hash(byte[] data)
    {
        byte[] hash = new byte[32];
        NativeWalletMethods.WalletBlake2b(data, (nuint)data.Length, hash, 32);
        return hash;
    }
}
