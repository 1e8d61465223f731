/// <summary>
/// Names a format CryptoContext encodes TValue to and decodes it from (TData).
/// </summary>
public sealed class FormatKey<TValue, TData> where TValue : class where TData : class
{
    public FormatKey(string name)
    {
        this.Name = name;
    }

    public string Name { get; }

    public override string ToString()
    {
        return this.Name;
    }
}

public static class FormatKeys
{
    /// <summary>
    /// Private key bytes as a Web3 Secret Storage (v3) JSON file; needs ServiceTokens.Password.
    /// </summary>
    public static readonly FormatKey<IBuffer<byte>, string> Keystore = new FormatKey<IBuffer<byte>, string>("keystore");

    /// <summary>
    /// Private key bytes as a BIP-38 encrypted key; needs ServiceTokens.Password.
    /// </summary>
    public static readonly FormatKey<IBuffer<byte>, string> Bip38 = new FormatKey<IBuffer<byte>, string>("bip38");

    /// <summary>
    /// A 78-byte serialized extended private key.
    /// </summary>
    public static readonly FormatKey<IPrivateKey, IBuffer<byte>> ExtendedPrivateKey = new FormatKey<IPrivateKey, IBuffer<byte>>("xprv-bytes");

    /// <summary>
    /// Key text (WIF or xprv) to private key bytes.
    /// </summary>
    public static readonly FormatKey<IBuffer<byte>, IBuffer<char>> KeyText = new FormatKey<IBuffer<byte>, IBuffer<char>>("key-text");

    public static readonly FormatKey<IKeyOperations, string> ExtendedPublicKey = new FormatKey<IKeyOperations, string>("xpub");

    /// <summary>
    /// A 33-byte compressed or 65-byte uncompressed secp256k1 public key.
    /// </summary>
    public static readonly FormatKey<IPublicKey, byte[]> PublicKey = new FormatKey<IPublicKey, byte[]>("public-key");
}
