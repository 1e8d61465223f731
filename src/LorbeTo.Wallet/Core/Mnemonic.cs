using System.Collections.Generic;

/// <summary>
/// The characters of a password as typed.
/// </summary>
public interface IMnemonicArray : IEnumerable<char>
{
    int GetLength();
}

public interface IMnemonicGenerator
{
}

public enum MnemonicStrength
{
    None,
    Weak,
    Strong,
    VeryStrong
}

public static class LorbeToBase
{
    /// <summary>
    /// The shortest password PasswordEvaluator rates above None.
    /// </summary>
    public const int MnemonicLength = 8;
}
