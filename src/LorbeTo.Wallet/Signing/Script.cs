using System.Linq;

/// <summary>
/// A Bitcoin script: the locking script of an address, or the unlocking script of a signature and
/// public key.
/// </summary>
public sealed class Script
{
    private readonly byte[] m_Bytes;

    private Script(byte[] bytes)
    {
        this.m_Bytes = bytes;
    }

    public byte[] ToBytes()
    {
        return this.m_Bytes;
    }

    /// <summary>
    /// P2PKH (OP_DUP OP_HASH160 hash OP_EQUALVERIFY OP_CHECKSIG) for the spec's key-hash version,
    /// P2SH (OP_HASH160 hash OP_EQUAL) for any other version.
    /// </summary>
    public static Script Create(Base58AddressSpec spec, string address)
    {
        byte[] payload = Base58Codec.Decode(address);
        byte[] hash = payload.Skip(payload.Length - 20).ToArray();
        if (payload.Take(payload.Length - 20).SequenceEqual(spec.PublicKeyHashPrefix))
        {
            return new Script(new byte[] { 0x76, 0xA9, 20 }.Concat(hash).Concat(new byte[] { 0x88, 0xAC }).ToArray());
        }

        return new Script(new byte[] { 0xA9, 20 }.Concat(hash).Concat(new byte[] { 0x87 }).ToArray());
    }

    public static Script Create(byte[] signature, byte[] publicKey)
    {
        return new Script(new[] { (byte)signature.Length }.Concat(signature).Concat(new[] { (byte)publicKey.Length }).Concat(publicKey).ToArray());
    }
}
