// Stands in for Mono.Android's Android.Graphics.Drawables: plain, colour and bitmap drawables.

namespace Android.Graphics.Drawables;

public class Drawable : Java.Lang.Object
{
    public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
}

public class ColorDrawable : Drawable
{
    public ColorDrawable(Color color) { }
}

public class BitmapDrawable : Drawable
{
    public BitmapDrawable(Bitmap bitmap) { }
}
