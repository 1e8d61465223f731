/*
 * Shows an Android alert dialog built from LayoutResourceId, binds its views to DataContext, and
 * raises StateChanged when the dialog goes away. Connect waits for the current activity, inflates
 * and binds the layout, lets subclasses finish the builder in CreateDialog, and shows the dialog.
 * OnDismiss runs when the dialog is dismissed, including through Disconnect, and also when Connect
 * fails. It notifies the handlers stored in _dismiss and then removes and drops the view.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;

public abstract class BaseDialogHost : Java.Lang.Object, IConnectable, IBindable, IDialogInterfaceOnDismissListener
{
    #region Fields

    private AlertDialog _dialog;
    private View _view;
    private object _dataContext;
    private EventHandler _dismiss;

    /// <summary>
    /// Handlers go into _dismiss, so StateChanged is raised only from OnDismiss.
    /// </summary>
    public event EventHandler StateChanged { add { AddStateChanged(value); } remove { RemoveStateChanged(value); } }

    #endregion

    #region Properties

    protected abstract int LayoutResourceId { get; }

    protected abstract bool AdjustsForSoftInput { get; }

    protected AlertDialog Dialog
    {
        get { return _dialog; }
        private set { _dialog = value; }
    }

    protected View DialogView
    {
        get { return _view; }
        private set { _view = value; }
    }

    #endregion

    #region Implementation of IBindable

    public object DataContext
    {
        get { return _dataContext; }
        set { _dataContext = value; }
    }

    #endregion

    #region Screen capture

    protected virtual bool AllowsScreenCapture => DataContext is ExemptScreenContext;

    #endregion

    #region Implementation of IDialogInterfaceOnDismissListener

    /// <summary>
    /// dialog is null when Connect failed; handlers run before DialogView is cleared, so they can
    /// still read it.
    /// </summary>
    public virtual void OnDismiss(IDialogInterface dialog)
    {
        _dismiss?.Invoke(this, EventArgs.Empty);
        ContextHelpers.TryRemoveDialogView(DialogView, true, true, true);
        DialogView = null;
    }

    #endregion

    #region Implementation of IConnectable

    public virtual async void Connect()
    {
        try
        {
            // The cast throws if the current activity is not an ActivityHost, and that failure,
            // like any below, ends in the catch.
            var activity = (ActivityHost) await SvgViewExtensions.GetOrWaitCurrentActivityAsync();
            var builder = new AlertDialog.Builder(activity);
            DialogView = ContextHelpers.GetLayoutInflater(activity).Inflate(LayoutResourceId, null);
            // Not cancelable, so back presses and touches outside the dialog do not close it.
            builder
                .SetView(DialogView)
                .SetOnDismissListener(this)
                .SetCancelable(false);
            // Bindings take DataContext as it is now; setting DataContext later only stores the
            // value.
            BindingHelpers.AddBindingsFromView(DialogView, DataContext);
            Dialog = CreateDialog(builder);
            if (!AllowsScreenCapture)
                Dialog.Window.AddFlags(WindowManagerFlags.Secure);
            if (AdjustsForSoftInput)
                Dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
            Dialog.Show();
        }
        catch (Exception)
        {
            OnDismiss(null);
        }
    }

    protected virtual AlertDialog CreateDialog(AlertDialog.Builder builder)
    {
        return builder.Create();
    }

    public virtual void Disconnect()
    {
        // Dismiss makes Android call the listener registered in Connect, which is OnDismiss.
        Dialog?.Dismiss();
        Dialog = null;
    }

    #endregion

    #region Methods

    public void AddStateChanged(EventHandler value)
    {
        // Compare-and-swap loop: the new delegate is written only if _dismiss still holds the
        // value it was built from; otherwise the loop retries with the fresh value, so concurrent
        // adds are not lost.
        EventHandler handler = _dismiss;
        EventHandler computedValue;
        do
        {
            computedValue = handler;
            var newValue = (EventHandler) Delegate.Combine(computedValue, value);
            handler = Interlocked.CompareExchange(ref _dismiss, newValue, computedValue);
        } while (handler != computedValue);
    }

    public void RemoveStateChanged(EventHandler value)
    {
        EventHandler handler = _dismiss;
        EventHandler computedValue;
        do
        {
            computedValue = handler;
            var newValue = (EventHandler) Delegate.Remove(computedValue, value);
            handler = Interlocked.CompareExchange(ref _dismiss, newValue, computedValue);
        } while (handler != computedValue);
    }

    #endregion
}
