// Stands in for Mono.Android's Android.Views: views, view groups, windows, the layout inflater reading the app's layout XML, key and touch events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views;

public enum ViewStates
{
    Visible = 0,
    Invisible = 4,
    Gone = 8
}

[Flags]
public enum GravityFlags
{
    Center = 17
}

[Flags]
public enum SoftInput
{
    StateUnspecified = 0,
    StateAlwaysHidden = 3,
    StateAlwaysVisible = 5,
    AdjustResize = 0x10
}

[Flags]
public enum WindowManagerFlags
{
    Fullscreen = 0x400,
    Secure = 0x2000
}

public enum Keycode
{
    Back = 4
}

public enum KeyEventActions
{
    Down = 0,
    Up = 1
}

public class KeyEvent : Java.Lang.Object
{
    public KeyEvent(KeyEventActions action, Keycode code)
    {
        Action = action;
        KeyCode = code;
    }

    public KeyEventActions Action { get; }
    public Keycode KeyCode { get; }
}

public sealed class MotionEvent : Java.Lang.Object
{
    public static MotionEvent Obtain(long downTime, long eventTime, int action, float x, float y, int metaState) => new MotionEvent { RawX = x, RawY = y };

    public float RawX { get; private set; }
    public float RawY { get; private set; }
}

public interface IMenuItem
{
    int ItemId { get; }
}

public interface IViewParent
{
}

public class InflateException : Java.Lang.Exception
{
    public InflateException(string message) : base(message) { }
}

public abstract class ViewOutlineProvider : Java.Lang.Object
{
    public abstract void GetOutline(View view, Outline outline);
}

public class View : Java.Lang.Object
{
    public const int NoId = -1;

    readonly Dictionary<int, object> m_tags = new Dictionary<int, object>();
    readonly List<IOnUnhandledKeyEventListener> m_unhandledKeyListeners = new List<IOnUnhandledKeyEventListener>();
    internal ViewGroup m_parent;
    IOnKeyListener m_keyListener;
    bool m_focused;

    public View(Context context) => Context = context;
    public View(Context context, IAttributeSet attrs) : this(context) { }
    protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public event EventHandler Click;

    public Context Context { get; }
    public int Id { get; set; } = NoId;
    public IViewParent Parent => m_parent;
    public ViewStates Visibility { get; set; }
    public object Tag { get; set; }
    public ViewGroup.LayoutParams LayoutParameters { get; set; }
    public bool Enabled { get; set; } = true;
    public float Alpha { get; set; } = 1f;
    public float TranslationX { get; set; }
    public float Elevation { get; set; }
    public bool ClipToOutline { get; set; }
    public ViewOutlineProvider OutlineProvider { get; set; }
    public int MinimumHeight { get; private set; }
    public int PaddingLeft { get; private set; }
    public int PaddingTop { get; private set; }
    public int PaddingRight { get; private set; }
    public int PaddingBottom { get; private set; }
    public int ScrollX { get; set; }
    public int ScrollY { get; set; }
    public Android.Views.Animations.Animation Animation { get; private set; }
    public bool IsFocused => m_focused;

    public View RootView
    {
        get
        {
            var view = this;
            while (view.m_parent != null)
                view = view.m_parent;
            return view;
        }
    }

    internal Window AttachedWindow => (RootView as DecorView)?.Window;
    public bool IsAttachedToWindow => AttachedWindow != null;
    public IBinder WindowToken => AttachedWindow?.Token;

    // Size from the layout parameters: a fixed size, the parent's (the screen's for a window) for match_parent, else 0.
    public int Width => Measure(true);
    public int Height => Measure(false);
    public int Left => 0;
    public int Right => Width;
    public int Bottom => Height;

    int Measure(bool horizontal)
    {
        int size = LayoutParameters == null ? ViewGroup.LayoutParams.MatchParent : horizontal ? LayoutParameters.Width : LayoutParameters.Height;
        if (size >= 0 || size != ViewGroup.LayoutParams.MatchParent)
            return Math.Max(size, 0);
        if (m_parent != null)
            return horizontal ? m_parent.Width - m_parent.PaddingLeft - m_parent.PaddingRight : m_parent.Height - m_parent.PaddingTop - m_parent.PaddingBottom;
        var metrics = Android.Content.Res.Resources.Shared.DisplayMetrics;
        return this is DecorView ? horizontal ? metrics.WidthPixels : metrics.HeightPixels : 0;
    }

    public object GetTag(int key) => m_tags.TryGetValue(key, out var tag) ? tag : null;
    public void SetTag(int key, object tag) => m_tags[key] = tag;

    public void SetPadding(int left, int top, int right, int bottom)
    {
        PaddingLeft = left;
        PaddingTop = top;
        PaddingRight = right;
        PaddingBottom = bottom;
    }

    public void SetMinimumWidth(int minWidth) { }
    public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
    public void SetBackgroundColor(Color color) { }
    public void SetBackgroundResource(int resid) { }

    public virtual View FindFocus() => m_focused ? this : null;

    public bool RequestFocus()
    {
        if (!Enabled || Visibility != ViewStates.Visible)
            return false;
        var current = RootView.FindFocus();
        if (current != this)
            current?.ClearFocus();
        m_focused = true;
        return true;
    }

    public virtual void ClearFocus() => m_focused = false;

    public virtual View FindViewById(int id) => id != NoId && Id == id ? this : null;
    public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

    public bool PerformClick()
    {
        Click?.Invoke(this, EventArgs.Empty);
        return Click != null;
    }

    public void SetOnKeyListener(IOnKeyListener listener) => m_keyListener = listener;
    public void AddOnUnhandledKeyEventListener(IOnUnhandledKeyEventListener listener) => m_unhandledKeyListeners.Add(listener);

    public virtual bool DispatchKeyEvent(KeyEvent e)
    {
        if (m_keyListener != null && m_keyListener.OnKey(this, e.KeyCode, e))
            return true;
        return m_unhandledKeyListeners.ToArray().Any(l => l.OnUnhandledKeyEvent(this, e));
    }

    public bool GetGlobalVisibleRect(Rect r)
    {
        r.Set(0, 0, Width, Height);
        for (var view = this; view != null; view = view.m_parent)
        {
            int dx = (int)view.TranslationX - view.ScrollX, dy = -view.ScrollY;
            r.Set(r.Left + dx, r.Top + dy, r.Right + dx, r.Bottom + dy);
        }
        return Visibility == ViewStates.Visible && !r.IsEmpty;
    }

    public bool Post(Action action) => new Handler().Post(action);
    public bool Post(Java.Lang.IRunnable action) => new Handler().Post(action);
    public bool PostDelayed(Action action, long delayMillis) => new Handler().PostDelayed(action, delayMillis);

    public void StartAnimation(Android.Views.Animations.Animation animation)
    {
        Animation = animation;
        animation?.Start();
    }

    public void ClearAnimation()
    {
        Animation?.Cancel();
        Animation = null;
    }

    public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

    public interface IOnKeyListener
    {
        bool OnKey(View v, Keycode keyCode, KeyEvent e);
    }

    public interface IOnUnhandledKeyEventListener
    {
        bool OnUnhandledKeyEvent(View v, KeyEvent e);
    }
}

public class ViewPropertyAnimator : Java.Lang.Object
{
    readonly View m_view;
    float? m_alpha;
    long m_duration = 300, m_delay;

    internal ViewPropertyAnimator(View view) => m_view = view;

    public ViewPropertyAnimator Alpha(float value) => Set(() => m_alpha = value);
    public ViewPropertyAnimator SetDuration(long duration) => Set(() => m_duration = duration);
    public ViewPropertyAnimator SetStartDelay(long delay) => Set(() => m_delay = delay);
    public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) => this;

    ViewPropertyAnimator Set(Action set)
    {
        set();
        return this;
    }

    public void Start() => m_view.PostDelayed(() => m_view.Alpha = m_alpha ?? m_view.Alpha, m_delay + m_duration);
}

public class ViewGroup : View, IViewParent
{
    readonly List<View> m_children = new List<View>();

    public ViewGroup(Context context) : base(context) { }
    public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
    protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public int ChildCount => m_children.Count;
    public Android.Animation.LayoutTransition LayoutTransition { get; set; }

    public View GetChildAt(int index) => index >= 0 && index < m_children.Count ? m_children[index] : null;

    public void AddView(View child) => AddView(child, -1, child.LayoutParameters);
    public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);
    public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

    public void AddView(View child, int index, LayoutParams @params)
    {
        if (child.m_parent != null)
            throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
        child.LayoutParameters = @params ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        child.m_parent = this;
        m_children.Insert(index < 0 || index > m_children.Count ? m_children.Count : index, child);
    }

    public void RemoveView(View view)
    {
        if (m_children.Remove(view))
            view.m_parent = null;
    }

    public void RemoveAllViews()
    {
        m_children.ForEach(c => c.m_parent = null);
        m_children.Clear();
    }

    public override View FindViewById(int id) => base.FindViewById(id) ?? m_children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

    public override View FindFocus() => base.FindFocus() ?? m_children.Select(c => c.FindFocus()).FirstOrDefault(f => f != null);

    public override void ClearFocus()
    {
        base.ClearFocus();
        m_children.ForEach(c => c.ClearFocus());
    }

    public class LayoutParams : Java.Lang.Object
    {
        public const int MatchParent = -1;
        public const int WrapContent = -2;

        public LayoutParams(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}

public class ViewStub : View
{
    public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

internal sealed class DecorView : FrameLayout
{
    public DecorView(Window window) : base(window.Context) => Window = window;

    public Window Window { get; }
}

public interface IWindowManager
{
    Display DefaultDisplay { get; }
}

public class Display : Java.Lang.Object, IWindowManager
{
    public Display DefaultDisplay => this;
    public int Width => Android.Content.Res.Resources.Shared.DisplayMetrics.WidthPixels;
    public int Height => Android.Content.Res.Resources.Shared.DisplayMetrics.HeightPixels;
}

public class WindowManagerLayoutParams : ViewGroup.LayoutParams
{
    public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }

    public WindowManagerFlags Flags { get; set; }
    public SoftInput SoftInputMode { get; set; }
}

public class Window : Java.Lang.Object
{
    public Window(Context context)
    {
        Context = context;
        var decor = new DecorView(this) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
        ContentParent = new FrameLayout(context) { Id = Android.Resource.Id.Content };
        decor.AddView(ContentParent, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        DecorView = decor;
    }

    public Context Context { get; }
    public View DecorView { get; }
    public IWindowManager WindowManager { get; } = new Display();
    public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
    internal FrameLayout ContentParent { get; }
    internal Binder Token { get; } = new Binder();

    public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
    public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
    public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;

    public void SetContentView(View view)
    {
        ContentParent.RemoveAllViews();
        ContentParent.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
    }
}

// Inflates the app's layout XML through the hooks the app sets at start (see the stand-ins' contract).
public class LayoutInflater : Java.Lang.Object
{
    static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

    // Layout resource id -> path of the layout's XML file.
    public static Func<int, string> LayoutPathResolver;

    // "name" of "@+id/name" or "@id/name" -> numeric id.
    public static Func<string, int> IdResolver;

    // XML tag -> view, built through the app's view-type registry.
    public static Func<string, Context, IAttributeSet, View> ViewFactory;

    LayoutInflater(Context context) => Context = context;

    public Context Context { get; }

    public static LayoutInflater From(Context context) => new LayoutInflater(context);

    public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

    public View Inflate(int resource, ViewGroup root, bool attachToRoot)
    {
        string path = LayoutPathResolver?.Invoke(resource);
        if (path == null || !File.Exists(path))
            throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
        var view = Build(XDocument.Load(path).Root);
        if (root == null || !attachToRoot)
            return view;
        root.AddView(view, view.LayoutParameters);
        return root;
    }

    View Build(XElement e)
    {
        string tag = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
        var view = ViewFactory?.Invoke(tag, Context, new XmlAttributeSet(e)) ?? throw new InflateException("Binary XML file: Error inflating class " + tag);
        string id = (string)e.Attribute(AndroidNs + "id");
        if (id != null)
            view.Id = IdResolver?.Invoke(id.Substring(id.IndexOf('/') + 1)) ?? View.NoId;
        view.LayoutParameters = new ViewGroup.LayoutParams(Dimension((string)e.Attribute(AndroidNs + "layout_width")), Dimension((string)e.Attribute(AndroidNs + "layout_height")));
        string visibility = (string)e.Attribute(AndroidNs + "visibility");
        view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
        string text = (string)e.Attribute(AndroidNs + "text");
        if (view is TextView textView && text != null && !text.StartsWith("@") && !text.StartsWith("?"))
            textView.Text = text;
        foreach (var child in e.Elements().Select(Build))
            ((ViewGroup)view).AddView(child, child.LayoutParameters);
        return view;
    }

    static int Dimension(string value)
    {
        if (value == "match_parent" || value == "fill_parent")
            return ViewGroup.LayoutParams.MatchParent;
        float scale = value == null ? 0 : value.EndsWith("dp") ? Android.Content.Res.Resources.Shared.DisplayMetrics.Density : value.EndsWith("px") ? 1 : 0;
        return scale > 0 && float.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out float number)
            ? (int)(number * scale + 0.5f) : ViewGroup.LayoutParams.WrapContent;
    }

    sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XAttribute[] m_attributes;

        public XmlAttributeSet(XElement element) => m_attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();

        public string GetAttributeValue(string namespaceURI, string name) => (string)m_attributes.FirstOrDefault(a => a.Name == XName.Get(name, namespaceURI ?? ""));
    }
}
