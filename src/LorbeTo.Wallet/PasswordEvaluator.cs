/*
 * Grades a mnemonic. Anything shorter than LorbeToBase.MnemonicLength is graded None; otherwise
 * its chars are copied into a native char buffer, the buffer's handle goes to
 * NativeWalletMethods.CE, and the returned number picks the grade.
 */
using System.Collections.Generic;
using System.Linq;

public class PasswordEvaluator : IMnemonicGenerator
{
    [LorbeTo.Preserve(Conditional = true)]
    public PasswordEvaluator()
    {
    }

    public virtual bool IsLongEnough(IMnemonicArray mnemonicArray)
    {
        return mnemonicArray.GetLength() >= LorbeToBase.MnemonicLength;
    }

    /// <summary>
    /// EvaluateStrength does not call this check.
    /// </summary>
    public virtual bool HasNoEdgeSpaces(IMnemonicArray mnemonicArray)
    {
        return mnemonicArray.First() != ' ' && mnemonicArray.Last() != ' ';
    }

    public MnemonicStrength EvaluateStrength(IMnemonicArray mnemonicArray)
    {
        if (!IsLongEnough(mnemonicArray))
        {
            return MnemonicStrength.None;
        }

        double entropy;

        // The using block disposes the native copy as soon as the call returns.
        using (IBuffer<char> secureMnemonic = BufferFactory.Create<char>((IEnumerable<char>)mnemonicArray, false))
        {
            entropy = NativeWalletMethods.CE(secureMnemonic.GetByteHandle());
        }

        // Thresholds: below 16 is None, below 59 is Weak, below 127 is Strong, and anything else
        // is VeryStrong; a value of 70 gives Strong.
        if (entropy < 16d)
        {
            return MnemonicStrength.None;
        }

        if (entropy < 59d)
        {
            return MnemonicStrength.Weak;
        }

        if (entropy < 127d)
        {
            return MnemonicStrength.Strong;
        }

        return MnemonicStrength.VeryStrong;
    }
}
