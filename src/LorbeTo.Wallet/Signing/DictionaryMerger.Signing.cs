using System;
using System.Globalization;

static partial class DictionaryMerger
{
    /// <summary>
    /// Whole coins to integer base units (value times ten to the decimals), truncated.
    /// </summary>
    public static ulong ToBaseUnits(decimal value, int decimals)
    {
        for (int i = 0; i < decimals; i++)
        {
            value *= 10;
        }

        return (ulong)decimal.Truncate(value);
    }

    public static string ToInvariantString(IConvertible value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
