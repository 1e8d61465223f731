/*
 * Connects connectable objects when page state is applied and keeps a static weak reference to the
 * last resumed page, so that a newer resumed page either closes that earlier page or marks it for
 * cancellation. A page carrying the cancel marker throws OperationCanceledException on its next
 * ApplyState instead of connecting. A back press whose command parameter carries AddingHeader
 * sends the task to the background and reports the press as not handled.
 */
using System;
using System.Threading.Tasks;

public class CancelableNavigationHandler : PageHandlerBase<IConnectable>
{
    /// <summary>
    /// Static, so it is shared by every handler instance. Weak, so the recorded page can still be
    /// collected.
    /// </summary>
    private static WeakReference _wr;

    /// <summary>
    /// Marker set on a superseded page that was not yet active. ApplyState checks it first and
    /// aborts.
    /// </summary>
    private static readonly StateKey<object> CancelKey = new StateKey<object>("dwvi", false);
    /// <summary>
    /// Set on a page once it has resumed through ApplyState. A later page closes such a page
    /// outright rather than only marking it.
    /// </summary>
    private static readonly StateKey<object> ActiveKey = new StateKey<object>("iwvi", false);
    
    public CancelableNavigationHandler(ServiceContainer container, NavigationService navigationService, PageStateStore stateStore, PageFactory pageFactory, PageOptions options) : base(container, navigationService, stateStore, pageFactory, options)
    {
    }

    protected override Task<bool> HandleBackPressed(CallContext context)
    {
        // Failures while moving the task back are swallowed. False is returned either way, so the
        // base back handling is skipped.
        if (context.GetCommandParameter<bool>(NavigationKeys.AddingHeader))
        {
            try
            {
                ContextHelpers.GetCurrentActivity()?.MoveTaskToBack(true);
            }
            catch
            {
                // ignored
            }
            return CompletedTask.False;
        }
        
        return base.HandleBackPressed(context);
    }

    protected override void ApplyState(IConnectable connectable, bool value, CallContext context)
    {
        // Checked before anything else, so a cancelled page never reaches Connect.
        if (GetPage().GetContext().GetState().Contains(StateKey<object>.ToKey(CancelKey)))
        {
            throw new OperationCanceledException();
        }

        var page = GetPage() as ResumablePage;
        if (page != null && page.IsResumed())
        {
            var previousPage = _wr?.Target as ResumablePage;
            if (previousPage != null && !previousPage.IsDisposed())
            {
                // A previous page that had become active is closed now. One that never became
                // active only gets the cancel marker, and it fails on its own next ApplyState.
                if (previousPage.GetContext().GetState().Contains(StateKey<object>.ToKey(ActiveKey)))
                {
                    PageNavigator.Close(previousPage, null);
                }
                else
                {
                    previousPage.GetContext().GetState().Set<object>(CancelKey, CancelKey);
                }
            }

            // Only resumed pages are marked active and recorded.
            GetPage().GetContext().GetState().Set<object>(ActiveKey, ActiveKey);
            _wr = CollectionHelper.ToWeakReference(page);
        }
        connectable.Connect();
    }

    protected override bool CanNavigate(IConnectable connectable, CallContext context)
    {
        return true;
    }

    protected override void Subscribe(IConnectable connectable, CallContext context)
    {
        connectable.StateChanged += OnStateChanged;
    }

    protected override void Unsubscribe(IConnectable connectable)
    {
        connectable.StateChanged -= OnStateChanged;
    }

    protected override void Release(IConnectable connectable)
    {
        connectable.Disconnect();
    }
}
