using System.Collections;
using Android.Text;
using Android.Widget;

public interface ICharSource
{
}

public partial class CharSequenceTextWatcher
{
    private readonly TextView view;

    public CharSequenceTextWatcher(TextView view)
    {
        this.view = view;
        view.AddTextChangedListener(this);
    }

    public int Count => GetLength();

    public char this[int index] => GetSource().CharAt(index);

    public Java.Lang.ICharSequence GetSource()
    {
        return view?.TextFormatted;
    }

    public int GetLength()
    {
        return GetSource()?.Length() ?? 0;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void AfterTextChanged(IEditable s)
    {
    }

    public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
    {
    }

    public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
    {
    }
}
