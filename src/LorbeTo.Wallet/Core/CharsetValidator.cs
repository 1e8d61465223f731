using System.Collections.Generic;
using System.Linq;

public static partial class CharsetValidator
{
    public static bool IsValid(IReadOnlyList<char> text)
    {
        return text.Count > 0 && text.All(c => Base58Codec.Alphabet.IndexOf(c) >= 0);
    }

    /// <summary>
    /// The base58check address of a hash160: the spec's P2PKH prefix, or the given one, then the hash.
    /// </summary>
    public static string Encode(Base58AddressSpec spec, byte[] hash, byte[] prefix)
    {
        return Base58Codec.Encode((prefix ?? spec.PublicKeyHashPrefix).Concat(hash).ToArray());
    }
}

public static class PrefixValidator
{
    /// <summary>
    /// Wallet import format keys start with 5 (uncompressed) or K / L (compressed) on mainnet, 9 or c on testnet.
    /// </summary>
    public static bool HasWifPrefix(IReadOnlyList<char> text)
    {
        return text.Count > 0 && "5KL9c".IndexOf(text[0]) >= 0;
    }
}
