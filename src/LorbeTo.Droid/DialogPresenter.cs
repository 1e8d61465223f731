/*
 * Shows a security dialog as an overlay, bound to a ResumablePage view model and using either a
 * fingerprint layout or a plain key-entry layout. Connect inflates the view, binds it and shows
 * the overlay. When the overlay reports it is shown through ISC.OS, the class marks itself
 * visible, completes _shown and runs the one-shot PendingCallback. Disconnect waits on _shown
 * before it releases the secure input and tears down. OnDismiss is the single reset path: it
 * clears the static Visible flag, raises StateChanged and removes the view.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using SelnerexMobile.JavaSupport;
using SelnerexMobile.JavaSupport.Interfaces;
using LorbeTo.Droid;

[global::Android.Runtime.Register("c.PPV")]
public sealed class DialogPresenter : Java.Lang.Object, IConnectable, IBindable, IDialogInterfaceOnDismissListener, ISC, View.IOnKeyListener
{
    /// <summary>
    /// Completed the first time the overlay reports it is shown. TrySetResult ignores later calls,
    /// and Disconnect awaits this task so teardown never runs before the dialog is up.
    /// </summary>
    private readonly TaskCompletionSource<object> _shown = new TaskCompletionSource<object>();
    private View _viewHandler;

    /// <summary>
    /// Static, so it is shared by all presenters. It runs after the next dialog of any instance is
    /// shown, then it is cleared.
    /// </summary>
    public static Action PendingCallback;
    
    private object _dataContext;
    /// <summary>
    /// Static, so it reflects whichever presenter was shown or dismissed last.
    /// </summary>
    private static bool _visible;

    public event EventHandler StateChanged;

    public DialogPresenter() { }

    public object DataContext
    {
        get => _dataContext;
        set => _dataContext = value;
    }

    /// <summary>
    /// A direct cast, so any DataContext that is not a ResumablePage throws here.
    /// </summary>
    public ResumablePage GetDataContext => (ResumablePage) DataContext;

    public static bool Visible
    {
        get => _visible;
        private set => _visible = value;
    }

    void ISC.OS()
    {
        Visible = true;

        Activity activity = ContextHelpers.GetCurrentActivity();
        
        if (activity != null)
            SvgViewExtensions.HideSoftKeyboard(activity);

        // Only the plain layout moves focus to the key_io field.
        if (!GetDataContext.UseFingerprint)
        {
            _viewHandler?.FindViewById(Resource.Id.key_io)?.RequestFocus();
        }
        
        _shown.TrySetResult(null);
        
        PendingCallback?.Invoke();
        // Cleared after the call so the callback runs at most once.
        PendingCallback = null;
    }

    public void OnDismiss(IDialogInterface dialog)
    {
        Visible = false;

        StateChanged?.Invoke(this, EventArgs.Empty);

        ContextHelpers.TryRemoveDialogView(_viewHandler, true, true, true);
        
        _viewHandler = null;
    }

    /// <summary>
    /// This is async void, so failures are caught here. Any exception ends in OnDismiss, which
    /// resets Visible and notifies listeners.
    /// </summary>
    public async void Connect()
    {
        try
        {
            var activity =
                (ActivityHost) await SvgViewExtensions.GetOrWaitCurrentActivityAsync();

            SvgViewExtensions.HideSoftKeyboard(activity);

            _viewHandler =
                ContextHelpers.GetLayoutInflater(activity).Inflate(
                    GetDataContext.UseFingerprint
                        ? Resource.Layout.wallet_security_dialog_fingerprint
                        : Resource.Layout.wallet_security_dialog, null);
            // Bindings attach before the overlay is shown, so the view shows DataContext values
            // from the start.
            BindingHelpers.AddBindingsFromView(_viewHandler, DataContext);

            JavaSupportFacade.ShowDialogOverlay(_viewHandler, activity, this, false, this, this);
        }
        catch (Exception)
        {
            OnDismiss(null);
        }
    }

    public async void Disconnect()
    {
        // A null view means the dialog was never connected or was already dismissed.
        if (_viewHandler == null)
            return;

        var dismissed = false;
        try
        {
            await _shown.Task;

            _viewHandler.FindViewById<SecureEditText>(Resource.Id.key_io)?.Release();

            JavaSupportFacade.FadeInView(_viewHandler);
            // Set before OnDismiss, so if OnDismiss throws, the catch does not call it a second
            // time.
            dismissed = true;
            OnDismiss(null);
        }
        catch
        {
            if (!dismissed)
                OnDismiss(null);
        }
    }
    
    bool View.IOnKeyListener.OnKey(View v, Keycode keyCode, KeyEvent e)
    {
        if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Up)
        {
            ((ICommandSource) GetDataContext)?.BackCommand.Execute(null);
        }
        // Consumes every key. Back is forwarded to the view model's BackCommand once, on key up.
        return true;
    }
}
