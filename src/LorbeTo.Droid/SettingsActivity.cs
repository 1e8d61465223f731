/*
 * Acts as the launcher and single-task host activity, and receives deep links through its intent
 * filters. It shows either the main shell with a side drawer or a splash layout, chosen by the
 * DataContext type once base.OnCreate has run. The static _isAppLoaded flag keeps a second shell
 * from starting: a later instance only forwards its intent to ProcessIntent and finishes.
 * InitializeViews wires the drawer, adjusts padding for the status bar, binds NotificationCount
 * and opens the first page. OnStart then restores saved items, and incoming intents go to
 * ProcessIntent.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using LorbeTo.Droid;

[Register("c.MV")]
[Activity(MainLauncher = true, 
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, 
    LaunchMode = LaunchMode.SingleTask, 
    Theme = "@style/SelnerexTheme.SecondaryBackground", WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize,
    ResizeableActivity = false)]
[IntentFilter(new []{"android.intent.action.VIEW"},
    AutoVerify = true,
    Categories = new[] {
            "android.intent.category.DEFAULT",
            "android.intent.category.BROWSABLE"
        },
    DataScheme = "https", DataHost = "kovan.claims.example",
    DataPathPrefixes = new[] { "/claim", "/api/codes" })]
[IntentFilter(new[] { "android.intent.action.VIEW" },
    AutoVerify = false,
    Categories = new[] {
            "android.intent.category.DEFAULT",
            "android.intent.category.BROWSABLE"
        },
    DataScheme = "lorbeto",
    DataHosts = new[] { "beam", "marketplace", "link" })]
[IntentFilter(new[] { "android.intent.action.VIEW" },
    Categories = new[] {
        "android.intent.category.DEFAULT",
        "android.intent.category.BROWSABLE"
    },
    AutoVerify = true,
    DataScheme = "https", DataHost = "claims.example",
    DataPathPrefixes = new[] { "/claim", "/api/codes" })]
[IntentFilter(new[] { "android.intent.action.VIEW" },
    Categories = new[] {
        "android.intent.category.DEFAULT",
        "android.intent.category.BROWSABLE"
    },
    AutoVerify = true,
    DataScheme = "https", DataHost = "jumpnet.claims.example",
    DataPathPrefixes = new[] { "/claim", "/api/codes" })]
public class SettingsActivity : ActivityHost, IDrawerPage, IBindable, IBackKeyAware, DrawerLayout.IDrawerListener
{
    // Set only when a MainViewModel instance is created. Only such an instance clears it, in
    // Finish or OnDestroy.
    private static bool _isAppLoaded;
    
    private View _root;
    private View _menu;
    private DrawerLayout _drawerView;
    // Starts at -1 so the first value, including 0, differs from it and gets applied.
    private int _notifications = -1;

    public SettingsActivity() : base(null)
    {
    }

    protected override bool CollectionUtilities => ContextHelpers.SupportsHeaderPadding;
    
    public int NotificationCount
    {
        get => _notifications;
        set
        {
            // With no toolbar the value is not stored, so the same value is applied again once a
            // toolbar exists.
            if (_notifications == value || _toolbar == null)
                return;            
            
            _notifications = value;
            // Zero loads the menu icon asynchronously (white, 24 dp). Any other count removes the
            // navigation icon.
            if (value == 0)
            {
                SvgViewExtensions.SetSvgAsync(_toolbar, (tb, drawable) => { tb.NavigationIcon = drawable; },
                    "menu.svg", Color.White, SvgViewExtensions.DpToIntPx(24), 0);
            }
            else
            {
                _toolbar.NavigationIcon = null;                    
            }
        }
    }

    public static bool IsRunning => _isAppLoaded;

    void DrawerLayout.IDrawerListener.OnDrawerClosed(View drawerView)
    {
    }

    void DrawerLayout.IDrawerListener.OnDrawerOpened(View drawerView)
    {
    }

    void DrawerLayout.IDrawerListener.OnDrawerSlide(View drawerView, float slideOffset)
    {
        // Moves the content by the drawer's visible width. For example, an offset of 0.5 on a 600
        // px drawer shifts the root 300 px right.
        float moveFactor = slideOffset * drawerView.Width;
        _root.TranslationX = moveFactor;
    }

    void DrawerLayout.IDrawerListener.OnDrawerStateChanged(int newState)
    {
    }

    public Type GetDataType(CallContext context)
    {
        return ((ServiceProvider)Dispatcher.GetProvider()).GetActivityType();
    }

    public IWebViewHandle ResolveViewModel(CallContext context)
    {
        return ViewModelFactory.Create();
    }

    public void ToggleDrawer()
    {
        if (_drawerView.IsDrawerOpen(_menu))
        {
            _drawerView.CloseDrawer(_menu, true);
        }
        else
        {
            _drawerView.OpenDrawer(_menu, true);
        }
    }                
    
    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        // The home item toggles the drawer the same way ToggleDrawer does, and returns true to
        // consume the event.
        if (item.ItemId == Android.Resource.Id.Home)
        {
            if (_drawerView.IsDrawerOpen(_menu))
            {
                _drawerView.CloseDrawer(_menu, true);
            }
            else
            {
                _drawerView.OpenDrawer(_menu, true);
            }

            return true;
        }

        return base.OnOptionsItemSelected(item);
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        // A shell is already running, so this instance runs OnCreateBase instead of this class's
        // setup, finishes, and still passes its intent on so the link is handled.
        if (_isAppLoaded)
        {
            ((ActivityRestorer)this).OnCreateBase(savedInstanceState);
            Finish();
            ProcessIntent(Intent);
            return;
        }
        
        ContextHelpers.PreserveStaticFields(savedInstanceState);
        base.OnCreate(savedInstanceState);
        // The intent is processed before the flag and layout are set, so a launch link is handled
        // on first start.
        if (DataContext is MainViewModel)
        {
            ProcessIntent(Intent);
            _isAppLoaded = true;
            SetContentView(Resource.Layout.app_activity);
        }
        else if (DataContext is SplashViewModel)
        {
            ProcessIntent(Intent);
            SetContentView(Resource.Layout.main_activity_plain);
        }
        else
        {
            // Any other DataContext type closes the activity at once.
            Finish();
        }
    }

    protected override async void OnStart()
    {
        base.OnStart();
        // Restoring runs only for the main shell.
        if (!(DataContext is MainViewModel viewModel))
            return;

        try
        {   
            // Waits 600 ms, then restores each saved item while dialogs are tied to this activity.
            // Failures are swallowed, and the finally block always clears the dialog host.
            await Task.Delay(600);
            ActivityHost.InitDialogs(this);
            foreach (var restoreService in ((IViewModelHolder<ViewModelItem<object>>)viewModel).GetRestoreItems())
            {
                CollectionHelper.Restore(Dispatcher.GetProvider(), (IWebViewHandle)restoreService, false, null);
            }
        }
        catch
        {
            // ignored
        }
        finally
        {
            ActivityHost.InitDialogs(null);
        }
    }

    protected override bool InitializeViews(int layoutId)
    {
        if (!base.InitializeViews(layoutId))
            return false;
        if (DataContext is MainViewModel)
        {
            _root = this.FindViewById(Resource.Id.app_root);
            _menu = this.FindViewById(Resource.Id.layout_menu);
            _drawerView = FindViewById<DrawerLayout>(Resource.Id.drawer_view);
            _drawerView.AddDrawerListener(this);
            _drawerView.SetScrimColor((int)ThemeColors.GetScrimColor());
            // Uses the shorter screen side, so the menu width does not depend on orientation. For
            // example, 1080×1920 gives 1080, and the menu becomes 918 px wide (85%).
            var screenHorizontal = Math.Min(WindowManager.DefaultDisplay.Width, WindowManager.DefaultDisplay.Height);
            _menu.LayoutParameters.Width = (int)(screenHorizontal * 0.85f);
            
            if (CollectionUtilities)
            {
                // This finds the same view as _menu. Its minimum height and top padding grow by
                // the status-bar height so content clears the bar.
                var toolbarLayout = FindViewById(Resource.Id.layout_menu);
                toolbarLayout.SetMinimumHeight(toolbarLayout.MinimumHeight + GetStatusBarHeight());
                toolbarLayout.SetPadding(toolbarLayout.PaddingLeft, 
                    GetStatusBarHeight(), toolbarLayout.PaddingRight, 
                    toolbarLayout.PaddingBottom);
            }

            // Keeps NotificationCount in sync with the bound source path, which drives the
            // navigation icon setter above.
            Logger.SetBindings<SettingsActivity>(this, "NotificationCount $notifications.NotificationCount", null, null);
            // The shell opens on the drawer's first page.
            PageNavigator.Navigate(((MainViewModel)DataContext).Pages[0], null);
        }
        else
        {
            // The splash layout may not have toolbar_layout, hence the null check.
            var toolbarLayout = FindViewById(Resource.Id.toolbar_layout);
            if (CollectionUtilities && toolbarLayout != null)
                toolbarLayout.SetPadding(0,GetStatusBarHeight(), 0, 0);
        }

        return true;
    }

    public override void Finish()
    {
        // Only a MainViewModel instance clears the flag, so closing another instance leaves a
        // running shell marked as loaded.
        if (DataContext is MainViewModel)
            _isAppLoaded = false;
        base.Finish();
    }

    protected override void OnDestroy()
    {
        // Matches Finish, so the flag is also cleared when the system destroys the shell without
        // calling Finish.
        if (DataContext is MainViewModel)
            _isAppLoaded = false;
        base.OnDestroy();
    }

    protected override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        ProcessIntent(intent);
    }

    public override bool DispatchTouchEvent(MotionEvent ev)
    {
        // Only when the shell's content is ContextFour: a touch outside the focused EditText hides
        // the keyboard and moves focus to focusHandler. The touch is always passed on to base.
        if (DataContext is MainViewModel appViewModel &&
            ((IViewModelHolder<ViewModelItem<object>>)appViewModel).GetContent() is ContextFour)
        {
            var v = CurrentFocus;
            if (v is EditText)
            {
                var outRect = new Rect();
                v.GetGlobalVisibleRect(outRect);
                if (!outRect.Contains((int) ev.RawX, (int) ev.RawY))
                {
                    SvgViewExtensions.HideKeyboard(v);
                    v.RootView.FindViewById(Resource.Id.focusHandler)?.RequestFocus();
                }
            }
        }
        return (base.DispatchTouchEvent(ev));
    }

    protected override void SetSecureFlag(bool flag)
    {
        // A request to turn the secure flag on is dropped when IsOnline returns true. Requests to
        // turn it off always go through.
        if (flag && JavaSupportFacade.IsOnline())
            return;
        base.SetSecureFlag(flag);
    }
    
    private void ProcessIntent(Intent intent)
    {
        // A DeepLinkViewModel with a data URI only stores the URI string. Otherwise the router's
        // services are opened in order, and a null or empty result opens nothing.
        var container = DataContext as DeepLinkViewModel;
        if (container != null && intent.Data != null)
        {
            container.UriNavigationInfo = intent.Data.ToString();
            return;
        }

        var services = Dispatcher.GetService<IIntentRouter>(null, Array.Empty<ErrorArgument>()).GetUrlProcessorServices(intent);
        if (!CollectionHelper.IsNullOrEmpty(services))
        {
            foreach (var service in services)
            {
                PageNavigator.Navigate(service, null);
            }
        }
    }
}
