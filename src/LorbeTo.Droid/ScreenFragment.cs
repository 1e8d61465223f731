/*
 * Inflates one screen view, picking its layout by the runtime type of DataContext, and binds the
 * view to that context. It also handles keyboard focus, the secure window flag, and the tab and
 * list views found inside. Setting a new non-null DataContext drops the old view and calls
 * InflateView, which records the RecyclerView or TabLayout used by later calls. ContentView
 * inflates again when the kept view is no longer alive or its activity is destroyed. LoadEvent,
 * ReadyEvent and ScrollEvent hand work to Dispatcher.e().m3 to hide the keyboard, focus an input
 * field, or scroll the header list. SetupScreenAsync moves the tab layout into the app bar and
 * applies the secure flag and the first focus.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;

public class ScreenFragment : IMessageHandler<LoadEvent>, IMessageHandler<ReadyEvent>, IMessageHandler<ScrollEvent>, IMessageSource, INotifyPropertyChanged, IViewBindable, IBindable
{

    private object _dataContext;
    private bool _transitionDone;
    private bool _isActive;
    /// <summary>
    /// Set only when the context is a ListWithHeaderContext; the ScrollEvent handler scrolls it.
    /// </summary>
    private RecyclerView _recyclerView;
    /// <summary>
    /// Found only for contexts that are neither list kind; SetupScreenAsync and DetachTabLayout
    /// move it between parents.
    /// </summary>
    private TabLayout _tabLayout;
    /// <summary>
    /// When null, GetActivity falls back to ActivityHost.e() and then to
    /// ContextHelpers.GetCurrentActivity.
    /// </summary>
    private Activity _currentActivity;
    private View _view;

    #region Implementation of IBindable

    public object DataContext
    {
        get { return _dataContext; }
        set
        {
            // Setting the same context again does nothing, and a null context keeps the current
            // view; another context gets its own view.
            if (value == _dataContext)
                return;
            _dataContext = value;
            if (value != null)
            {
                // Cleared first because InflateView returns at once while a view exists.
                InflatedView = null;
                InflateView();
            }
        }
    }

    #endregion

    #region Layout

    /// <summary>
    /// Zero means no single view takes focus; HideKeyboard and ShowKeyboard then act on the
    /// activity's soft keyboard instead of on a view.
    /// </summary>
    protected int FocusViewId
    {
        get
        {
            if (DataContext is ListContext || DataContext is ListWithHeaderContext)
                return 2131230904;
            if (DataContext is PrimaryActionContext)
                return 2131230930;
            return 0;
        }
    }

    /// <summary>
    /// Checks run top to bottom and the first matching type wins. A context that matches none,
    /// including a null DataContext, throws NotSupportedException out of InflateView and the
    /// DataContext setter.
    /// </summary>
    protected int GetItemLayoutId()
    {
        if (DataContext is ContextOne)
            return 2131361963;
        if (DataContext is ContextTwo)
            return 2131361944;
        if (DataContext is ContextThree)
            return 2131361959;
        if (DataContext is ContextFour)
            return 2131361961;
        if (DataContext is ContextFive)
            return 2131361958;
        if (DataContext is ContextSix)
            return 2131362003;
        if (DataContext is ContextSeven)
            return 2131361887;
        if (DataContext is ContextEight)
            return 2131361957;
        if (DataContext is ContextNine)
            return 2131361888;
        if (DataContext is ContextTen)
            return 2131361890;
        if (DataContext is ContextEleven)
            return 2131361889;
        if (DataContext is SearchFieldContext)
            return 2131361908;
        if (DataContext is InputFieldContext)
            return 2131361907;
        if (DataContext is ContextTwelve)
            return 2131361956;
        if (DataContext is ContextThirteen)
            return 2131361924;
        if (DataContext is ContextFourteen)
            return 2131361965;
        if (DataContext is ContextFifteen)
            return 2131361964;
        if (DataContext is ContextSixteen)
            return 2131361994;
        if (DataContext is ContextSeventeen)
            return 2131361979;
        if (DataContext is ContextEighteen)
            return 2131361995;
        if (DataContext is ContextNineteen)
            return 2131361980;
        if (DataContext is ContextTwenty)
            return 2131361996;
        if (DataContext is ListContext)
            return 2131361988;
        if (DataContext is ContextTwentyOne)
            return 2131361991;
        if (DataContext is PrimaryActionContext)
            return 2131361990;
        if (DataContext is ContextTwentyTwo)
            return 2131361987;
        // These three context types share one layout.
        if (DataContext is ContextTwentyThree || DataContext is ContextTwentyFour || DataContext is ContextTwentyFive)
            return 2131361985;
        if (DataContext is ListWithHeaderContext)
            return 2131361984;
        if (DataContext is ContextTwentySix)
            return 2131361982;
        if (DataContext is ContextTwentySeven)
            return 2131361983;
        if (DataContext is ContextTwentyEight)
            return 2131361998;
        if (DataContext is ContextTwentyNine)
            return 2131361993;
        if (DataContext is ContextThirty)
            return 2131361997;
        if (DataContext is ContextThirtyOne)
            return 2131361960;
        throw new NotSupportedException();
    }

    /// <summary>
    /// Before any non-null DataContext has been set this returns null, because inflation runs again
    /// only to replace an existing view.
    /// </summary>
    public View ContentView
    {
        get
        {
            if (InflatedView != null)
            {
                if (!SvgViewExtensions.IsAlive(InflatedView) || (ContextHelpers.GetActivity(InflatedView.Context)?.IsDestroyed ?? false))
                {
                    InflatedView = null;
                    InflateView();
                }
            }
            return InflatedView;
        }
        private set { InflatedView = value; }
    }

    public Activity GetActivity()
    {
        return _currentActivity ?? ActivityHost.e() ?? ContextHelpers.GetCurrentActivity();
    }

    public void SetActivity(Activity activity)
    {
        _currentActivity = activity;
    }

    private View InflatedView
    {
        get { return _view; }
        set { _view = value; }
    }

    #endregion

    #region State

    public bool GetIsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// Only a real change has effect. Activating with a PrimaryActionContext starts the one-second
    /// wait without awaiting it, so this returns at once.
    /// </summary>
    public void SetIsActive(bool value)
    {
        if (_isActive == value)
            return;
        _isActive = value;
        if (value && DataContext is PrimaryActionContext)
            WaitForTransitionAsync();
    }

    protected virtual bool AllowsScreenCapture => DataContext is ExemptScreenContext;

    /// <summary>
    /// Detaches the view through the same helper BaseDialogHost.OnDismiss uses, but keeps
    /// InflatedView for later use.
    /// </summary>
    public void OnDismissRequested(CallContext context)
    {
        ContextHelpers.TryRemoveDialogView(InflatedView, true, true, true);
    }

    #endregion

    #region Implementation of IMessageHandler<LoadEvent>

    void IMessageHandler<LoadEvent>.Handle(object sender, LoadEvent message)
    {
        Dispatcher.e().m3(HideKeyboard, default(DispatchPriority), default(CancellationToken));
    }

    #endregion

    #region Implementation of IMessageHandler<ReadyEvent>

    void IMessageHandler<ReadyEvent>.Handle(object sender, ReadyEvent message)
    {
        Dispatcher.e().m3(FocusInputField, default(DispatchPriority), default(CancellationToken));
    }

    #endregion

    #region Implementation of IMessageHandler<ScrollEvent>

    void IMessageHandler<ScrollEvent>.Handle(object sender, ScrollEvent message)
    {
        // Only header lists scroll. The liveness check sits inside the dispatched action because
        // the view may be gone by the time it runs.
        if (!(DataContext is ListWithHeaderContext))
            return;
        Dispatcher.e().m3(() =>
        {
            if (SvgViewExtensions.IsAlive(_recyclerView))
                _recyclerView.ScrollToPosition(message.e());
        }, default(DispatchPriority), default(CancellationToken));
    }

    #endregion

    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged
    {
        add { }
        remove { }
    }

    #endregion

    #region Methods

    public async void SetupScreenAsync()
    {
        // The tab layout is removed from its current parent first, because an Android view can
        // have only one parent. It is then inserted before the app bar's last child: with two
        // children it goes to index 1, and with zero or one child it is appended.
        if (_tabLayout != null && SvgViewExtensions.IsAlive(InflatedView))
        {
            AppBarLayout appBar = InflatedView.RootView.FindViewById<AppBarLayout>(2131230769);
            if (appBar != null)
            {
                ((ViewGroup) _tabLayout.Parent)?.RemoveView(_tabLayout);
                if (appBar.ChildCount > 1)
                    appBar.AddView(_tabLayout, appBar.ChildCount - 1);
                else
                    appBar.AddView(_tabLayout);
            }
        }

        if (!SvgViewExtensions.IsAlive(InflatedView))
            return;
        Activity activity = ContextHelpers.GetActivity(InflatedView.Context);
        if (activity == null)
            return;
        if (AllowsScreenCapture)
            activity.Window.ClearFlags(WindowManagerFlags.Secure);
        else
            activity.Window.AddFlags(WindowManagerFlags.Secure);

        if (DataContext is InputFieldContext)
        {
            try
            {
                // Waits 100 ms before focusing, then checks again that the view is still alive
                // after the await.
                await Task.Delay(100);
                if (SvgViewExtensions.IsAlive(InflatedView))
                {
                    InflatedView.FindViewById(2131230796)?.RequestFocus();
                    ShowKeyboard();
                }
            }
            catch
            {
            }
            // Input fields set their own focus here and skip the FocusViewId path below.
            return;
        }
        if (FocusViewId != 0)
            ShowKeyboard();
    }

    public void DetachTabLayout()
    {
        ((ViewGroup) _tabLayout?.Parent)?.RemoveView(_tabLayout);
    }

    /// <summary>
    /// The view is inflated without a parent. It is bound once with no context, BindingTargets.e.x
    /// is set to the activity, and then it is bound again with DataContext.
    /// </summary>
    private void InflateView()
    {
        if (InflatedView != null)
            return;
        InflatedView = GetActivity().LayoutInflater.Inflate(GetItemLayoutId(), null);
        BindingHelpers.AddBindingsFromView(InflatedView, null);
        BindingHelpers.SetValue<object, object>(InflatedView, BindingTargets.e.x, GetActivity());
        BindingHelpers.AddBindingsFromView(InflatedView, DataContext);

        // List screens scroll their list to the top; header lists also keep a second RecyclerView
        // for ScrollEvent; all other screens look for a tab layout.
        if (DataContext is ListContext)
        {
            RecyclerView view = InflatedView?.FindViewById<RecyclerView>(2131231029);
            if (view != null)
                JavaSupportFacade.ScrollToTop(view);
        }
        else if (DataContext is ListWithHeaderContext)
        {
            _recyclerView = InflatedView?.FindViewById<RecyclerView>(2131230934);
            RecyclerView view = InflatedView?.FindViewById<RecyclerView>(2131231029);
            if (view != null)
                JavaSupportFacade.ScrollToTop(view);
        }
        else
        {
            _tabLayout = InflatedView?.FindViewById<TabLayout>(2131230987);
            if (_tabLayout != null)
            {
                // The tab layout's current parent is stored on it through BindingTargets.e.x
                // before SetupScreenAsync may move it.
                BindingHelpers.SetValue<object, object>(_tabLayout, BindingTargets.e.x, _tabLayout.Parent);
                ViewPager vp = InflatedView?.FindViewById<ViewPager>(2131230990);
                // With autoRefresh set to true, the tabs follow changes to the pager's adapter.
                if (vp != null)
                    _tabLayout.SetupWithViewPager(vp, true);
            }
        }
    }

    protected virtual void HideKeyboard()
    {
        if (!SvgViewExtensions.IsAlive(InflatedView))
            return;
        // With a focus view, only that view's focus is cleared and the soft keyboard call is
        // skipped.
        if (FocusViewId == 0)
        {
            SvgViewExtensions.HideSoftKeyboard(ContextHelpers.GetActivity(InflatedView.Context));
            return;
        }
        if (SvgViewExtensions.IsAlive(InflatedView))
            InflatedView.FindViewById(FocusViewId)?.ClearFocus();
    }

    protected virtual void ShowKeyboard()
    {
        if (!SvgViewExtensions.IsAlive(InflatedView))
            return;
        if (FocusViewId == 0)
        {
            SvgViewExtensions.ShowSoftKeyboard(ContextHelpers.GetActivity(InflatedView.Context));
            return;
        }
        if (!SvgViewExtensions.IsAlive(InflatedView))
            return;
        View view = InflatedView.FindViewById(FocusViewId);
        // Only a visible focus view asks for focus; a hidden or missing one is left alone.
        if (view != null && view.Visibility == ViewStates.Visible)
            view.RequestFocus();
    }

    private async Task WaitForTransitionAsync()
    {
        if (_transitionDone)
            return;
        await Task.Delay(1000);
        _transitionDone = true;
    }

    /// <summary>
    /// For a search field, an empty SearchText focuses one view and any other text focuses another.
    /// ShowKeyboard runs for every context.
    /// </summary>
    private void FocusInputField()
    {
        SearchFieldContext search = DataContext as SearchFieldContext;
        if (search != null && SvgViewExtensions.IsAlive(InflatedView))
        {
            if (string.IsNullOrEmpty(search.SearchText))
                InflatedView.FindViewById(2131230796)?.RequestFocus();
            else
                InflatedView.FindViewById(2131230921)?.RequestFocus();
        }
        else if (DataContext is InputFieldContext && SvgViewExtensions.IsAlive(InflatedView))
        {
            InflatedView.FindViewById(2131230796)?.RequestFocus();
        }
        ShowKeyboard();
    }

    #endregion
}
