using System;

public static partial class Hex
{
    public static string Encode(byte[] bytes, bool prefix)
    {
        string hex = Convert.ToHexString(bytes).ToLowerInvariant();
        return prefix ? "0x" + hex : hex;
    }

    public static byte[] Decode(string hex)
    {
        if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            hex = hex.Substring(2);
        }

        return Convert.FromHexString(hex);
    }
}
