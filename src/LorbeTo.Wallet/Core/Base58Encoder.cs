using System.Linq;
using System.Text;

public static partial class Base58Encoder
{
    /// <summary>
    /// The SS58 account address of an Ed25519 public key: base58 of the network prefix (one byte
    /// below 64, else two), the key and the first two bytes of BLAKE2b-512("SS58PRE" + prefix + key).
    /// </summary>
    public static string Encode(byte[] publicKey, ushort prefix)
    {
        byte[] ident = prefix < 64
            ? new[] { (byte)prefix }
            : new[] { (byte)(((prefix & 0xFC) >> 2) | 0x40), (byte)((prefix >> 8) | ((prefix & 3) << 6)) };
        byte[] body = ident.Concat(publicKey).ToArray();
        byte[] preimage = Encoding.ASCII.GetBytes("SS58PRE").Concat(body).ToArray();
        byte[] hash = new byte[64];
        NativeWalletMethods.WalletBlake2b(preimage, (nuint)preimage.Length, hash, 64);
        return Base58Codec.EncodeRaw(body.Concat(hash.Take(2)).ToArray());
    }
}
