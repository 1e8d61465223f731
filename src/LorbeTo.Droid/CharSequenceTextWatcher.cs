using System.Collections.Generic;
using Android.Text;

public partial class CharSequenceTextWatcher : Java.Lang.Object, ICharSource, IReadOnlyList<char>, ITextWatcher
{
    public IEnumerator<char> GetEnumerator()
    {
        // A dead Java peer or detached view yields an empty sequence rather than throwing.
        if (!SvgViewExtensions.IsAlive(this) || !SvgViewExtensions.IsAlive(view) || GetSource() == null)
        {
            yield break;
        }

        // The length and source are read again on every step, so a change to the text partway
        // through is picked up.
        for (int index = 0; index < GetLength(); index++)
        {
            yield return GetSource().CharAt(index);
        }
    }
}
