using System.Collections.Generic;
using System.Linq;

/// <summary>
/// BIP-173 bech32: human-readable part, "1", the data in 5-bit groups and a 6-character checksum.
/// </summary>
public static class Bech32
{
    private const string Charset = "qpzry9x8gf2tvdw0s3jn54khce6mua7l";

    public static string Encode(string hrp, byte[] data)
    {
        byte[] values = ConvertBits(data, 8, 5, true);
        byte[] checksum = CreateChecksum(hrp, values);
        return hrp + "1" + new string(values.Concat(checksum).Select(v => Charset[v]).ToArray());
    }

    /// <summary>
    /// False (hrp and data left as they were) when the text is not valid bech32.
    /// </summary>
    public static bool Decode(string text, ref string hrp, ref byte[] data)
    {
        string lower = text.ToLowerInvariant();
        int separator = lower.LastIndexOf('1');
        if (text != lower && text != text.ToUpperInvariant() || separator < 1 || separator + 7 > lower.Length)
        {
            return false;
        }

        byte[] values = new byte[lower.Length - separator - 1];
        for (int i = 0; i < values.Length; i++)
        {
            int value = Charset.IndexOf(lower[separator + 1 + i]);
            if (value < 0)
            {
                return false;
            }

            values[i] = (byte)value;
        }

        string prefix = lower.Substring(0, separator);
        if (Polymod(ExpandHrp(prefix).Concat(values)) != 1)
        {
            return false;
        }

        byte[] bytes = ConvertBits(values.Take(values.Length - 6), 5, 8, false);
        if (bytes == null)
        {
            return false;
        }

        hrp = prefix;
        data = bytes;
        return true;
    }

    private static byte[] CreateChecksum(string hrp, byte[] values)
    {
        uint polymod = Polymod(ExpandHrp(hrp).Concat(values).Concat(new byte[6])) ^ 1;
        return Enumerable.Range(0, 6).Select(i => (byte)((polymod >> (5 * (5 - i))) & 31)).ToArray();
    }

    private static IEnumerable<byte> ExpandHrp(string hrp)
    {
        return hrp.Select(c => (byte)(c >> 5)).Concat(new byte[] { 0 }).Concat(hrp.Select(c => (byte)(c & 31)));
    }

    private static uint Polymod(IEnumerable<byte> values)
    {
        uint[] generator = { 0x3b6a57b2, 0x26508e6d, 0x1ea119fa, 0x3d4233dd, 0x2a1462b3 };
        uint chk = 1;
        foreach (byte value in values)
        {
            uint top = chk >> 25;
            chk = ((chk & 0x1ffffff) << 5) ^ value;
            for (int i = 0; i < 5; i++)
            {
                if (((top >> i) & 1) != 0)
                {
                    chk ^= generator[i];
                }
            }
        }

        return chk;
    }

    private static byte[] ConvertBits(IEnumerable<byte> data, int fromBits, int toBits, bool pad)
    {
        int acc = 0;
        int bits = 0;
        int maxValue = (1 << toBits) - 1;
        var result = new List<byte>();
        foreach (byte value in data)
        {
            acc = (acc << fromBits) | value;
            bits += fromBits;
            while (bits >= toBits)
            {
                bits -= toBits;
                result.Add((byte)((acc >> bits) & maxValue));
            }
        }

        if (pad && bits > 0)
        {
            result.Add((byte)((acc << (toBits - bits)) & maxValue));
        }
        else if (!pad && (bits >= fromBits || ((acc << (toBits - bits)) & maxValue) != 0))
        {
            return null;
        }

        return result.ToArray();
    }
}
