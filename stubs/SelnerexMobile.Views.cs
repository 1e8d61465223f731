// Stands in for SelnerexMobile.JavaSupport's views: the camera fed frames by a test, the secure text fields, the expandable text, the swipe menu and plain layouts.
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using SelnerexMobile.JavaSupport.Interfaces;

namespace SelnerexMobile.JavaSupport;

// The camera; a test feeds it preview frames (NV21) through DeliverFrame.
public class CameraViewEx : FrameLayout
{
    ICC m_handler;
    bool m_previewing;

    public CameraViewEx(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public bool IsOpen { get; private set; }

    public bool IsPreviewing() => IsOpen && m_previewing;
    public void StartPreview() => m_previewing = IsOpen;

    // The owner's activity results reach the handler; the camera closes when the owner finishes.
    public void AddOwner(Activity activity)
    {
        activity.ResultReceived += (requestCode, resultCode, data) => m_handler?.OnActivityResult(requestCode, resultCode, data);
        activity.Finishing += Release;
    }

    public void AddCameraHandler(ICC handler)
    {
        m_handler = handler;
        Post(() =>
        {
            IsOpen = true;
            m_handler.OnCameraOpened();
        });
    }

    public void Release()
    {
        if (!IsOpen)
            return;
        IsOpen = m_previewing = false;
        m_handler?.OnCameraClosed();
    }

    public void DeliverFrame(byte[] data, int width, int height, int rotation)
    {
        if (IsPreviewing())
            m_handler.OnPreviewFrame(data, width, height, rotation);
    }
}

public class SecureEditText : EditText
{
    public SecureEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public bool IsPassword { get; set; } = true;

    public void Release() => Text = null;
}

public class SecureTextView : TextView
{
    public SecureTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class SingleLineEditText : EditText
{
    public SingleLineEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class TextViewEx : TextView
{
    public TextViewEx(Context context, IAttributeSet attrs) : base(context, attrs) { }

    // The image toggles the text between its collapsed lines and all lines, and shows or hides expandView.
    public void SetExpandView(ImageView imageView, View expandView)
    {
        int collapsed = MaxLines;
        imageView.Click += (s, e) =>
        {
            bool expand = MaxLines == collapsed;
            SetMaxLines(expand ? int.MaxValue : collapsed);
            if (expandView != null)
                expandView.Visibility = expand ? ViewStates.Visible : ViewStates.Gone;
        };
    }
}

public class HeaderImageView : ImageView
{
    public HeaderImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public object ImageCallback { get; set; }
}

public class EasySwipeMenuLayout : ViewGroup
{
    public EasySwipeMenuLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public void ResetStatus() { }
}

public class SwipeRefreshLayoutEx : Android.Support.V4.Widget.SwipeRefreshLayout
{
    public SwipeRefreshLayoutEx(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class AppBarLayoutEx : AppBarLayout
{
    public AppBarLayoutEx(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class DialogView : FrameLayout
{
    public DialogView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class AutoLinearLayout : LinearLayout
{
    public AutoLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class SecureFrameLayout : FrameLayout
{
    public SecureFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class FrameLayoutFitsSystemWindows : FrameLayout
{
    public FrameLayoutFitsSystemWindows(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class CoordinatorLayoutFitsSystemWindows : CoordinatorLayout
{
    public CoordinatorLayoutFitsSystemWindows(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class SecureNestedScrollView : Android.Support.V4.Widget.NestedScrollView
{
    public SecureNestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}
