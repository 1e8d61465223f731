using System;
using System.Linq;
using System.Numerics;

/// <summary>
/// Base58check: the payload followed by the first four bytes of its double SHA-256.
/// </summary>
public static class Base58Codec
{
    internal const string Alphabet = "123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";

    public static string Encode(byte[] payload)
    {
        return EncodeRaw(payload.Concat(Checksum(payload)).ToArray());
    }

    /// <summary>
    /// Null when the text is not base58 or the checksum does not match.
    /// </summary>
    public static byte[] Decode(string text)
    {
        byte[] data = DecodeRaw(text);
        if (data == null || data.Length < 4)
        {
            return null;
        }

        byte[] payload = data.Take(data.Length - 4).ToArray();
        return Checksum(payload).SequenceEqual(data.Skip(payload.Length)) ? payload : null;
    }

    internal static string EncodeRaw(byte[] data)
    {
        var value = new BigInteger(data, true, true);
        string text = "";
        while (value > 0)
        {
            text = Alphabet[(int)(value % 58)] + text;
            value /= 58;
        }

        return new string('1', data.TakeWhile(b => b == 0).Count()) + text;
    }

    internal static byte[] DecodeRaw(string text)
    {
        BigInteger value = 0;
        foreach (char c in text)
        {
            int digit = Alphabet.IndexOf(c);
            if (digit < 0)
            {
                return null;
            }

            value = value * 58 + digit;
        }

        byte[] bytes = value.IsZero ? new byte[0] : value.ToByteArray(true, true);
        return new byte[text.TakeWhile(c => c == '1').Count()].Concat(bytes).ToArray();
    }

    private static byte[] Checksum(byte[] payload)
    {
        return BufferExtensions.Sha256(BufferExtensions.Sha256(payload)).Take(4).ToArray();
    }
}
