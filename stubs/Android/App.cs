// Stands in for Mono.Android's Android.App: the application with the activity stack and launcher, activities with their lifecycle, dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App;

public enum Result
{
    Canceled = 0,
    Ok = -1
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public bool MainLauncher { get; set; }
    public string Theme { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
    public LaunchMode LaunchMode { get; set; }
    public SoftInput WindowSoftInputMode { get; set; }
    public bool ResizeableActivity { get; set; }
    public Type ParentActivity { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ApplicationAttribute : Attribute
{
    public bool Debuggable { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class IntentFilterAttribute : Attribute
{
    public IntentFilterAttribute(string[] actions) => Actions = actions;

    public string[] Actions { get; }
    public string[] Categories { get; set; }
    public bool AutoVerify { get; set; }
    public string DataScheme { get; set; }
    public string DataHost { get; set; }
    public string[] DataHosts { get; set; }
    public string[] DataPathPrefixes { get; set; }

    internal bool Matches(Intent intent)
    {
        var uri = intent.Data;
        var hosts = DataHosts ?? (DataHost == null ? null : new[] { DataHost });
        return Actions.Contains(intent.Action) && uri != null && string.Equals(DataScheme, uri.Scheme, StringComparison.OrdinalIgnoreCase)
            && (hosts == null || hosts.Contains(uri.Host, StringComparer.OrdinalIgnoreCase))
            && (DataPathPrefixes == null || DataPathPrefixes.Any(p => (uri.Path ?? "").StartsWith(p, StringComparison.Ordinal)));
    }
}

// The application and the system around it: the activity stack, the launcher, permissions, the main thread.
public class Application : ContextWrapper
{
    static Application s_app;
    static readonly List<Activity> s_stack = new List<Activity>();
    static readonly List<Intent> s_external = new List<Intent>();

    public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

    // The user's answer to a runtime permission prompt; none denies.
    public static Func<string, bool> PermissionPrompt;

    protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public static Context Context { get; private set; }
    public static SynchronizationContext SynchronizationContext => MainQueue.Context;
    public static IReadOnlyList<Activity> Activities => s_stack.ToArray();

    // Intents no activity of the app takes (they would go to other apps).
    public static IReadOnlyList<Intent> ExternalIntents => s_external.ToArray();

    public static bool IsInBackground { get; private set; }

    public virtual void OnCreate() { }

    // Creates the application on the calling thread (the main thread), sets Context and runs OnCreate.
    public static TApp Start<TApp>() where TApp : Application
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var app = typeof(TApp).GetConstructor(flags, null, Type.EmptyTypes, null) != null
            ? (TApp)Activator.CreateInstance(typeof(TApp), true)
            : (TApp)Activator.CreateInstance(typeof(TApp), flags, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
        s_app = app;
        Context = app;
        MainQueue.Execute(app.OnCreate);
        return app;
    }

    public static void Launch(Intent intent) => StartActivity(intent);

    // Runs posted work in order on the calling thread, which becomes the main thread, until the time passes.
    public static void RunMainLoop(TimeSpan time) => MainQueue.Run(time);

    public static void RunPending() => MainQueue.RunPending();

    internal static void StartActivity(Intent intent) => MainQueue.Post(() =>
    {
        var type = intent.ComponentType ?? Resolve(intent);
        if (type == null)
        {
            s_external.Add(intent);
            return;
        }
        IsInBackground = false;
        var info = type.GetCustomAttribute<ActivityAttribute>();
        var top = s_stack.LastOrDefault();
        var existing = s_stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
        if (existing != null && info != null && (info.LaunchMode == LaunchMode.SingleTask || info.LaunchMode == LaunchMode.SingleInstance || (info.LaunchMode == LaunchMode.SingleTop && existing == top)))
        {
            if (existing != top)
            {
                top.PerformPause();
                s_stack.Skip(s_stack.IndexOf(existing) + 1).ToList().ForEach(a => a.Finish());
            }
            existing.PerformNewIntent(intent);
            return;
        }
        var activity = (Activity)Activator.CreateInstance(type, true);
        activity.Intent = intent;
        activity.Window.SetSoftInputMode(info?.WindowSoftInputMode ?? SoftInput.StateUnspecified);
        top?.PerformPause();
        s_stack.Add(activity);
        activity.PerformCreate();
        if (activity.IsFinishing)
            return;
        activity.PerformStart();
        activity.PerformResume();
        top?.PerformStop();
    });

    internal static void FinishActivity(Activity activity) => MainQueue.Post(() =>
    {
        bool wasTop = s_stack.LastOrDefault() == activity;
        activity.PerformPause();
        s_stack.Remove(activity);
        if (wasTop && !IsInBackground)
        {
            s_stack.LastOrDefault()?.PerformStart();
            s_stack.LastOrDefault()?.PerformResume();
        }
        activity.PerformDestroy();
    });

    internal static void MoveToBack()
    {
        IsInBackground = true;
        s_stack.LastOrDefault()?.PerformStop();
    }

    static Type Resolve(Intent intent)
    {
        var activities = s_app.GetType().Assembly.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);
        if (intent.Data == null && (intent.Action == null || intent.Action == Intent.ActionMain))
            return activities.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        return activities.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Matches(intent)));
    }
}

public class Activity : ContextWrapper
{
    enum State { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

    State m_state;
    LayoutInflater m_inflater;

    public Activity() => Window = new Window(this);

    internal event Action<int, Result, Intent> ResultReceived;
    internal event Action Finishing;

    public virtual Intent Intent { get; set; }
    public Window Window { get; }
    public bool IsFinishing { get; private set; }
    public bool IsDestroyed => m_state == State.Destroyed;
    public IWindowManager WindowManager => Window.WindowManager;
    public LayoutInflater LayoutInflater => m_inflater ??= LayoutInflater.From(this);
    public View CurrentFocus => Window.DecorView.FindFocus();


    void Move(State from1, State from2, State to, Action callback)
    {
        if (m_state == from1 || m_state == from2)
        {
            m_state = to;
            callback();
        }
    }

    internal void PerformCreate() => Move(State.Initialized, State.Initialized, State.Created, () => OnCreate(null));
    internal void PerformStart() => Move(State.Created, State.Stopped, State.Started, OnStart);
    internal void PerformResume() => Move(State.Started, State.Paused, State.Resumed, OnResume);
    internal void PerformPause() => Move(State.Resumed, State.Resumed, State.Paused, OnPause);

    internal void PerformStop()
    {
        PerformPause();
        Move(State.Started, State.Paused, State.Stopped, OnStop);
    }

    internal void PerformDestroy()
    {
        PerformStop();
        Move(State.Created, State.Stopped, State.Destroyed, OnDestroy);
        Window.Token.Dispose();
    }

    internal void PerformNewIntent(Intent intent)
    {
        OnNewIntent(intent);
        PerformStart();
        PerformResume();
    }


    protected virtual void OnCreate(Bundle savedInstanceState) { }
    protected virtual void OnStart() { }
    protected virtual void OnResume() { }
    protected virtual void OnPause() { }
    protected virtual void OnStop() { }
    protected virtual void OnDestroy() { }
    protected virtual void OnNewIntent(Intent intent) { }
    protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
    public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    public virtual bool DispatchTouchEvent(MotionEvent ev) => false;

    public virtual void Finish()
    {
        if (IsFinishing)
            return;
        IsFinishing = true;
        Finishing?.Invoke();
        Application.FinishActivity(this);
    }

    public virtual void SetContentView(int layoutResID)
    {
        Window.ContentParent.RemoveAllViews();
        LayoutInflater.Inflate(layoutResID, Window.ContentParent, true);
    }

    public View FindViewById(int id) => Window.DecorView.FindViewById(id);
    public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

    public void StartActivityForResult(Intent intent, int requestCode) => StartActivity(intent);

    // An outside activity (a picker) answers StartActivityForResult.
    public void DeliverActivityResult(int requestCode, Result resultCode, Intent data) => MainQueue.Post(() =>
    {
        ResultReceived?.Invoke(requestCode, resultCode, data);
        OnActivityResult(requestCode, resultCode, data);
    });

    public void RequestPermissions(string[] permissions, int requestCode) => MainQueue.Post(() =>
    {
        foreach (var p in permissions)
        {
            if (Application.PermissionPrompt?.Invoke(p) == true)
                Application.GrantedPermissions.Add(p);
        }
        OnRequestPermissionsResult(requestCode, permissions, permissions.Select(CheckSelfPermission).ToArray());
    });

    public bool MoveTaskToBack(bool nonRoot)
    {
        MainQueue.Post(Application.MoveToBack);
        return true;
    }

}

public class Dialog : Java.Lang.Object, IDialogInterface
{
    static readonly List<Dialog> s_showing = new List<Dialog>();
    IDialogInterfaceOnDismissListener m_dismiss;
    bool m_cancelable = true;

    public Dialog(Context context) => Window = new Window(context);

    public static IReadOnlyList<Dialog> Showing => s_showing.ToArray();

    public event EventHandler DismissEvent;

    public Window Window { get; }
    public bool IsShowing { get; private set; }

    public void SetContentView(View view) => Window.SetContentView(view);
    public View FindViewById(int id) => Window.DecorView.FindViewById(id);
    public void SetCancelable(bool flag) => m_cancelable = flag;
    public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => m_dismiss = listener;

    public void Show()
    {
        if (!IsShowing)
            s_showing.Add(this);
        IsShowing = true;
    }

    public void Dismiss()
    {
        if (!IsShowing)
            return;
        IsShowing = false;
        s_showing.Remove(this);
        m_dismiss?.OnDismiss(this);
        DismissEvent?.Invoke(this, EventArgs.Empty);
    }

    public void Cancel() => Dismiss();

    public void OnBackPressed()
    {
        if (m_cancelable)
            Cancel();
    }
}

public class AlertDialog : Dialog
{
    readonly Dictionary<int, Android.Widget.Button> m_buttons = new Dictionary<int, Android.Widget.Button>();

    protected AlertDialog(Context context) : base(context) { }

    public string Title { get; private set; }
    public string Message { get; private set; }

    // The button for a DialogButtonType (Positive -1, Negative -2); clicking it runs its handler and dismisses.
    public Android.Widget.Button GetButton(int whichButton) => m_buttons.TryGetValue(whichButton, out var button) ? button : null;

    public class Builder : Java.Lang.Object
    {
        readonly Context m_context;
        readonly List<Action<AlertDialog>> m_setup = new List<Action<AlertDialog>>();

        public Builder(Context context) => m_context = context;

        Builder Add(Action<AlertDialog> setup)
        {
            m_setup.Add(setup);
            return this;
        }

        public Builder SetTitle(string title) => Add(d => d.Title = title);
        public Builder SetMessage(string message) => Add(d => d.Message = message);
        public Builder SetView(View view) => Add(d => d.SetContentView(view));
        public Builder SetCancelable(bool cancelable) => Add(d => d.SetCancelable(cancelable));
        public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => Add(d => d.SetOnDismissListener(listener));
        public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);
        public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

        Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler) => Add(d =>
        {
            var button = new Android.Widget.Button(m_context) { Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(d, new DialogClickEventArgs());
                d.Dismiss();
            };
            d.m_buttons[(int)which] = button;
        });

        protected virtual AlertDialog NewDialog(Context context) => new AlertDialog(context);

        public AlertDialog Create()
        {
            var dialog = NewDialog(m_context);
            m_setup.ForEach(setup => setup(dialog));
            return dialog;
        }
    }
}
