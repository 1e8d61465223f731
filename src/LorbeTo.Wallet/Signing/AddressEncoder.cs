using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Ethereum encodings: RLP transactions (EIP-155), personal messages and EIP-55 addresses.
/// </summary>
public static class AddressEncoder
{
    public const string MessageHeader = "\u0019Ethereum Signed Message:\n";

    public sealed class SignatureParts
    {
        public SignatureParts(byte[] r, byte[] s, BigInteger v)
        {
            this.R = r;
            this.S = s;
            this.V = v;
        }

        public byte[] R { get; }

        public byte[] S { get; }

        public BigInteger V { get; }
    }

    /// <summary>
    /// Checksums a 40-digit hex address (EIP-55) and prefixes it with 0x.
    /// </summary>
    public static string Encode(string hex)
    {
        string lower = StripPrefix(hex).ToLowerInvariant();
        byte[] hash = BufferExtensions.ComputeKeccak256(Encoding.ASCII.GetBytes(lower));
        var result = new StringBuilder("0x");
        for (int i = 0; i < lower.Length; i++)
        {
            int nibble = i % 2 == 0 ? hash[i / 2] >> 4 : hash[i / 2] & 0xF;
            result.Append(nibble >= 8 ? char.ToUpperInvariant(lower[i]) : lower[i]);
        }

        return result.ToString();
    }

    /// <summary>
    /// RLP of [nonce, gasPrice, gasLimit, to, value, data] followed by v, r, s when a signature is
    /// given. EIP-155 signs the form whose signature is (chainId, empty, empty).
    /// </summary>
    public static byte[] EncodeTransaction(string to, BigInteger value, BigInteger nonce, BigInteger gasPrice, BigInteger gasLimit, string data, SignatureParts signature)
    {
        var items = new List<byte[]>
        {
            EncodeItem(ToBytes(nonce)),
            EncodeItem(ToBytes(gasPrice)),
            EncodeItem(ToBytes(gasLimit)),
            EncodeItem(Convert.FromHexString(StripPrefix(to))),
            EncodeItem(ToBytes(value)),
            EncodeItem(Convert.FromHexString(StripPrefix(data)))
        };
        if (signature != null)
        {
            items.Add(EncodeItem(ToBytes(signature.V)));
            items.Add(EncodeItem(signature.R.SkipWhile(b => b == 0).ToArray()));
            items.Add(EncodeItem(signature.S.SkipWhile(b => b == 0).ToArray()));
        }

        byte[] payload = items.SelectMany(item => item).ToArray();
        return EncodeLength(payload.Length, 0xC0).Concat(payload).ToArray();
    }

    /// <summary>
    /// Signs the EIP-155 form of the transaction and returns the signed transaction as 0x hex.
    /// </summary>
    public static async Task<string> CreateProofAsync<T>(string to, BigInteger value, BigInteger nonce, BigInteger gasPrice, BigInteger gasLimit, string data, BigInteger chainId, T keys, Func<byte[], T, Task<SignatureParts>> sign)
    {
        byte[] unsigned = EncodeTransaction(to, value, nonce, gasPrice, gasLimit, data, new SignatureParts(new byte[0], new byte[0], chainId));
        SignatureParts parts = await sign(unsigned, keys).ConfigureAwait(false);
        return Hex.Encode(EncodeTransaction(to, value, nonce, gasPrice, gasLimit, data, new SignatureParts(parts.R, parts.S, parts.V + chainId * 2 + 35)), true);
    }

    /// <summary>
    /// Signs header + decimal length + message (or the message as given when it is already
    /// prepared) and returns r, s and v = 27 + recovery id.
    /// </summary>
    public static async Task<byte[]> SignMessageAsync<T>(BigInteger networkID, byte[] message, bool asHex, T keys, Func<byte[], T, Task<SignatureParts>> sign)
    {
        byte[] payload = asHex ? message : PrefixMessage(message);
        SignatureParts parts = await sign(payload, keys).ConfigureAwait(false);
        return parts.R.Concat(parts.S).Concat(new[] { (byte)(27 + (int)parts.V) }).ToArray();
    }

    /// <summary>
    /// The bytes a personal message is signed and recovered as: header + decimal byte length +
    /// the message's own bytes.
    /// </summary>
    public static byte[] PrefixMessage(byte[] message)
    {
        return Encoding.UTF8.GetBytes(MessageHeader + message.Length).Concat(message).ToArray();
    }

    private static string StripPrefix(string hex)
    {
        hex = hex ?? "";
        return hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? hex.Substring(2) : hex;
    }

    private static byte[] ToBytes(BigInteger value)
    {
        return value.IsZero ? new byte[0] : value.ToByteArray(true, true);
    }

    private static byte[] EncodeItem(byte[] bytes)
    {
        if (bytes.Length == 1 && bytes[0] < 0x80)
        {
            return bytes;
        }

        return EncodeLength(bytes.Length, 0x80).Concat(bytes).ToArray();
    }

    private static byte[] EncodeLength(int length, byte offset)
    {
        if (length < 56)
        {
            return new[] { (byte)(offset + length) };
        }

        byte[] lengthBytes = ToBytes(length);
        return new[] { (byte)(offset + 55 + lengthBytes.Length) }.Concat(lengthBytes).ToArray();
    }
}
