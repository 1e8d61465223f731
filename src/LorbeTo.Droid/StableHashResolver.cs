using System;

/// <summary>
/// Implements <see cref="HashableBase"/>.
/// </summary>
internal class StableHashResolver : HashableBase
{
    /// <summary>
    /// The instance of <see cref="StableHashResolver"/>.
    /// </summary>
    public static readonly StableHashResolver Instance = new StableHashResolver();

    private StableHashResolver()
    {
    }

    /// <summary>
    /// Returns the hashCode of the object including null objects.
    /// </summary>
    /// <param name="source">Object the get hashCode for.</param>
    /// <returns>The hashCode of the object or 0 if null.</returns>
    public long ComputeStableHash(object source)
    {
        if (source == null)
        {
            return 0;
        }

        // Objects that are HashableValue supply their own hash through eps, skipping GetHashCode.
        if (source is HashableValue)
        {
            return ((HashableValue)source).eps();
        }

        int hashcode = source.GetHashCode();
        // Positive hashes are negated so fallback hashes are never positive. A hash of 7 becomes
        // -7, and int.MinValue stays unchanged.
        if (hashcode > 0)
            return -hashcode;
        return hashcode;
    }
}
