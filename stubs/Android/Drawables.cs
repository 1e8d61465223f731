// Stands in for Mono.Android's Android.Graphics.Drawables: plain, colour and bitmap drawables with a colour filter.

namespace Android.Graphics.Drawables;

public class Drawable : Java.Lang.Object
{
    public Color? FilterColor { get; private set; }
    public PorterDuff.Mode FilterMode { get; private set; }

    public void SetColorFilter(Color color, PorterDuff.Mode mode)
    {
        FilterColor = color;
        FilterMode = mode;
    }
}

public class ColorDrawable : Drawable
{
    public ColorDrawable(Color color) => Color = color;

    public Color Color { get; }
}

public class BitmapDrawable : Drawable
{
    public BitmapDrawable(Bitmap bitmap) => Bitmap = bitmap;

    public Bitmap Bitmap { get; }
}
