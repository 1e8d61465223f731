using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;

public interface IActivityView
{
    ActivityMediator Mediator { get; }
}

public sealed class ActivityMediator
{
    private readonly Activity _activity;

    public ActivityMediator(Activity activity)
    {
        _activity = activity;
    }

    public bool IsDestroyed => _activity.IsDestroyed;
}

public interface IDrawerPage
{
    IWebViewHandle ResolveViewModel(CallContext context);
}

public interface IBackKeyAware
{
}

public interface ActivityRestorer
{
    void OnCreateBase(Bundle savedInstanceState);
}

public abstract class BindableActivity : Activity, IBindable
{
    private object _dataContext;

    public event TypedEventHandler<Activity, EventArgs> DataContextChanged;

    public object DataContext
    {
        get => _dataContext;
        set
        {
            if (_dataContext == value)
                return;
            _dataContext = value;
            DataContextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

public abstract class ActivityHost : BindableActivity, IActivityView, ActivityRestorer
{
    public const string ViewModelIdExtra = "ViewModelId";

    private static Activity _dialogActivity;
    private readonly int? _layoutId;

    protected Android.Support.V7.Widget.Toolbar _toolbar;

    public static TaskCompletionSource<bool> PermissionSource;

    protected ActivityHost(int? layoutId)
    {
        _layoutId = layoutId;
        Mediator = new ActivityMediator(this);
    }

    public ActivityMediator Mediator { get; }

    protected virtual bool CollectionUtilities => false;

    protected virtual bool IsFullscreen => false;

    public static void InitDialogs(Activity activity)
    {
        _dialogActivity = activity;
    }

    public static Activity e()
    {
        return _dialogActivity;
    }

    public static object GetActiveDialog()
    {
        return Dialog.Showing.Count == 0 ? null : Dialog.Showing[Dialog.Showing.Count - 1];
    }

    void ActivityRestorer.OnCreateBase(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        ContextHelpers.SetCurrentActivity(this);
        if (DataContext == null)
        {
            string id = Intent?.GetStringExtra(ViewModelIdExtra);
            DataContext = id != null ? PageStateStore.Take(id) : (this as IDrawerPage)?.ResolveViewModel(new CallContext(this));
        }
        if (this is IDataBindable<IVideoViewModel> video)
            video.SetVideoData(DataContext as IVideoViewModel);
        SetSecureFlag(!(DataContext is ExemptScreenContext));
        if (IsFullscreen)
            Window.AddFlags(WindowManagerFlags.Fullscreen);
        if (_layoutId.HasValue)
            SetContentView(_layoutId.Value);
    }

    protected override void OnResume()
    {
        base.OnResume();
        ContextHelpers.SetCurrentActivity(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ContextHelpers.ClearCurrentActivity(this);
    }

    public override void SetContentView(int layoutResID)
    {
        base.SetContentView(layoutResID);
        InitializeViews(layoutResID);
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
    {
        PermissionSource?.TrySetResult(grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted);
    }

    protected virtual bool InitializeViews(int layoutId)
    {
        if (IsDestroyed)
            return false;
        _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
        View content = FindViewById(Android.Resource.Id.Content);
        if (content != null)
            BindingHelpers.AddBindingsFromView(content, DataContext);
        return true;
    }

    public int GetStatusBarHeight()
    {
        return SvgViewExtensions.DpToIntPx(24);
    }

    protected virtual void SetSecureFlag(bool flag)
    {
        if (flag)
            Window.AddFlags(WindowManagerFlags.Secure);
        else
            Window.ClearFlags(WindowManagerFlags.Secure);
    }
}

public static class ContextHelpers
{
    private static readonly object Lock = new object();
    private static WeakReference<Activity> _current = new WeakReference<Activity>(null);
    private static bool _tracking;
    private static EventHandler _activityChanged;
    private static EventHandler _activityReady;
    private static Func<object, bool> _viewValidator = target => true;
    private static Action<View> _viewCleanup = view => { };

    public static bool SupportsHeaderPadding => (int)Build.VERSION.SdkInt >= 21;

    public static bool UseElevation => (int)Build.VERSION.SdkInt >= 21;

    public static bool IsFullScreen => SupportsHeaderPadding;

    public static Activity GetCurrentActivity()
    {
        lock (Lock)
            return _current.TryGetTarget(out Activity activity) && !activity.IsDestroyed ? activity : null;
    }

    public static Activity GetActivity(Android.Content.Context context)
    {
        return context as Activity;
    }

    public static LayoutInflater GetLayoutInflater(Activity activity)
    {
        return activity.LayoutInflater;
    }

    public static void SubscribeActivityChanged(EventHandler handler)
    {
        lock (Lock)
            _activityChanged += handler;
    }

    public static void SetTrackingEnabled(bool value)
    {
        _tracking = value;
    }

    public static void SetViewValidator(Func<object, bool> validator)
    {
        _viewValidator = validator;
    }

    public static void SetViewCleanup(Action<View> cleanup)
    {
        _viewCleanup = cleanup;
    }

    public static bool IsValidView(object target)
    {
        return _viewValidator(target);
    }

    public static void AddActivityReadyHandler(EventHandler handler)
    {
        lock (Lock)
            _activityReady += handler;
    }

    public static void RemoveActivityReadyHandler(EventHandler handler)
    {
        lock (Lock)
            _activityReady -= handler;
    }

    public static void PreserveStaticFields(Bundle savedInstanceState)
    {
    }

    public static void TryRemoveDialogView(View view, bool clearBindings, bool cleanup, bool removeFromParent)
    {
        if (view == null)
            return;
        if (clearBindings)
            BindingHelpers.AddBindingsFromView(view, null);
        if (cleanup)
            Cleanup(view);
        if (removeFromParent)
            (view.Parent as ViewGroup)?.RemoveView(view);
    }

    // Only the status bar has an inset here, above the content.
    public static void ApplyWindowInsets(View view, bool left, bool top, bool right)
    {
        int inset = top && SupportsHeaderPadding ? SvgViewExtensions.DpToIntPx(24) : 0;
        view.SetPadding(left ? 0 : view.PaddingLeft, top ? inset : view.PaddingTop, right ? 0 : view.PaddingRight, view.PaddingBottom);
    }

    internal static void SetCurrentActivity(Activity activity)
    {
        EventHandler changed;
        EventHandler ready;
        lock (Lock)
        {
            _current.TryGetTarget(out Activity previous);
            if (previous == activity)
                return;
            _current = new WeakReference<Activity>(activity);
            changed = _tracking ? _activityChanged : null;
            ready = _activityReady;
        }
        changed?.Invoke(activity, EventArgs.Empty);
        ready?.Invoke(activity, EventArgs.Empty);
    }

    internal static void ClearCurrentActivity(Activity activity)
    {
        lock (Lock)
        {
            if (_current.TryGetTarget(out Activity current) && current == activity)
                _current = new WeakReference<Activity>(null);
        }
    }

    private static void Cleanup(View view)
    {
        _viewCleanup(view);
        if (view is ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
                Cleanup(group.GetChildAt(i));
        }
    }
}

public static class ThemeColors
{
    public static uint GetScrimColor()
    {
        return 0x99000000;
    }
}
