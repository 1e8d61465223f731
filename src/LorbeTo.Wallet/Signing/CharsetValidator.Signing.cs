static partial class CharsetValidator
{
    /// <summary>
    /// The key of a spent coin: branch 0 when the flag is set, else 1, then its index.
    /// </summary>
    public static IKeyOperations DeriveKey(IKeyOperations keys, bool isCoinbase, uint outputIndex)
    {
        return keys.ApplyTweak(new[] { isCoinbase ? 0u : 1u, outputIndex });
    }
}
