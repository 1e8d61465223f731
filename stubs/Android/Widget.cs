// Stands in for Mono.Android's Android.Widget: text, edit, button, image, layout, progress, video, media controller, popup and toast widgets.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public class TextView : View
{
    readonly List<ITextWatcher> m_watchers = new List<ITextWatcher>();
    readonly Drawable[] m_compound = new Drawable[4];
    string m_text = "";

    public TextView(Context context) : base(context) { }
    public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public event EventHandler<TextChangedEventArgs> TextChanged;

    public string Text
    {
        get => m_text;
        set
        {
            string old = m_text, text = value ?? "";
            m_watchers.ForEach(w => w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, text.Length));
            m_text = text;
            TextChanged?.Invoke(this, new TextChangedEventArgs());
            m_watchers.ForEach(w => w.OnTextChanged(new Java.Lang.String(text), 0, old.Length, text.Length));
            m_watchers.ForEach(w => w.AfterTextChanged(new Editable(text)));
        }
    }

    public Java.Lang.ICharSequence TextFormatted
    {
        get => new Java.Lang.String(Text);
        set => Text = value?.ToString();
    }

    public string Hint { get; set; }
    public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();
    public float TextSize { get; private set; } = 28f;
    public int MaxLines { get; private set; } = int.MaxValue;
    public GravityFlags Gravity { get; set; }
    public PaintFlags PaintFlags { get; set; }

    public void AddTextChangedListener(ITextWatcher watcher) => m_watchers.Add(watcher);
    public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
    public void SetMaxLines(int maxLines) => MaxLines = maxLines;
    public void SetMaxWidth(int maxPixels) { }
    public void SetTypeface(Typeface tf, TypefaceStyle style) { }

    public void SetTextSize(ComplexUnitType unit, float size)
    {
        var metrics = Resources.Shared.DisplayMetrics;
        TextSize = size * (unit == ComplexUnitType.Dip ? metrics.Density : unit == ComplexUnitType.Sp ? metrics.ScaledDensity : 1);
    }

    public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom)
    {
        m_compound[0] = left;
        m_compound[1] = top;
        m_compound[2] = right;
        m_compound[3] = bottom;
    }

    public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => SetCompoundDrawables(left, top, right, bottom);
    public void SetCompoundDrawablesRelative(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawables(start, top, end, bottom);
    public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawables(start, top, end, bottom);
    public Drawable[] GetCompoundDrawables() => (Drawable[])m_compound.Clone();

    sealed class Editable : Java.Lang.String, IEditable
    {
        public Editable(string value) : base(value) { }
    }
}

public class EditText : TextView
{
    public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class Button : TextView
{
    public Button(Context context) : base(context) { }
    public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class CompoundButton : Button
{
    public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class CheckBox : CompoundButton
{
    public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class RadioButton : CompoundButton
{
    public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ImageView : View
{
    public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public ColorStateList ImageTintList { get; set; }

    public void SetImageDrawable(Drawable drawable) { }
    public void SetImageURI(Android.Net.Uri uri) { }
    public void SetMaxWidth(int maxWidth) { }
    public void SetMaxHeight(int maxHeight) { }
}

public class FrameLayout : ViewGroup
{
    public FrameLayout(Context context) : base(context) { }
    public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
}

public class LinearLayout : ViewGroup
{
    public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class RelativeLayout : ViewGroup
{
    public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ScrollView : FrameLayout
{
    public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ProgressBar : View
{
    public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public Drawable IndeterminateDrawable { get; set; } = new Drawable();
    public int Max { get; set; } = 100;
}

public class SeekBar : ProgressBar
{
    public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class VideoView : View
{
    MediaPlayer.IOnPreparedListener m_prepared;

    public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public Android.Net.Uri VideoUri { get; private set; }
    public MediaController MediaController { get; private set; }

    public MediaPlayer Player { get; private set; }

    public void SetOnPreparedListener(MediaPlayer.IOnPreparedListener listener) => m_prepared = listener;
    public void SetMediaController(MediaController controller) => MediaController = controller;

    public void SetVideoURI(Android.Net.Uri uri)
    {
        Player?.Release();
        Player = null;
        VideoUri = uri;
        Post(() =>
        {
            if (VideoUri != uri || uri == null)
                return;
            Player = new MediaPlayer();
            m_prepared?.OnPrepared(Player);
        });
    }
}

public class MediaController : FrameLayout
{
    public MediaController(Context context, bool useFastForward) : base(context) { }
    protected MediaController(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public View AnchorView { get; private set; }

    public void SetAnchorView(View view) => AnchorView = view;
}

public class PopupWindow : Java.Lang.Object
{
    // The window manager holds a showing popup, so callers that keep only a weak reference still find it.
    static readonly HashSet<PopupWindow> s_showing = new HashSet<PopupWindow>();

    public PopupWindow(View contentView, int width, int height, bool focusable) => ContentView = contentView;

    public View ContentView { get; set; }
    public View Anchor { get; private set; }
    public bool IsShowing => Anchor != null;

    public void ShowAsDropDown(View anchor, int xoff, int yoff)
    {
        Anchor = anchor;
        s_showing.Add(this);
    }

    public void Dismiss()
    {
        Anchor = null;
        s_showing.Remove(this);
    }
}

public enum ToastLength
{
    Short = 0,
    Long = 1
}

public class Toast : Java.Lang.Object
{
    static readonly List<Toast> s_shown = new List<Toast>();

    Toast(string text) => Text = text;

    public static IReadOnlyList<Toast> Shown => s_shown.ToArray();

    public string Text { get; }

    public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

    public void Show() => s_shown.Add(this);
}
