using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Plugin.Connectivity;
using SelnerexMobile.JavaSupport;
using Xunit;
using Uri = Android.Net.Uri;

public class ScreenTests
{
    static SettingsActivity Shell()
    {
        if (Application.Context == null)
            Application.Start<LorbeTo.Droid.WalletApplication>();
        for (int i = 0; i < 100; i++)
        {
            if (Application.Activities.LastOrDefault(a => !a.IsFinishing) is SettingsActivity { DataContext: MainViewModel } shell && ContextHelpers.GetCurrentActivity() == shell)
                return shell;
            if (i % 20 == 0)
                Application.Launch(new Intent(Intent.ActionMain));
            Application.RunMainLoop(TimeSpan.FromMilliseconds(100));
        }
        throw new TimeoutException();
    }

    static SettingsActivity Relaunch(Intent intent)
    {
        Shell().Finish();
        Pump();
        Application.Launch(intent);
        Application.RunPending();
        return Shell();
    }

    static void Pump()
    {
        Application.RunMainLoop(TimeSpan.FromMilliseconds(50));
        for (int i = 0; i < 3; i++)
            Application.RunPending();
    }

    static void OnMain(Action action)
    {
        Application.SynchronizationContext.Post(state => action(), null);
        Pump();
    }

    static void Open(IWebViewHandle page) => OnMain(() => PageNavigator.Navigate(page, null));

    static void Close(IWebViewHandle page) => OnMain(() => PageNavigator.Close(page, null));

    static void Send(object page, object message) => OnMain(() => Dispatcher.GetMessenger().Publish(page, message));

    static View Screen(Activity shell) => shell.FindViewById<ViewGroup>(Resource.Id.content_frame).GetChildAt(0);

    static InputMethodManager Keyboard(Activity a) => (InputMethodManager)a.GetSystemService(Context.InputMethodService);

    static bool Secure(Window w) => w.Attributes.Flags.HasFlag(WindowManagerFlags.Secure);

    static ViewGroup Decor(Activity a) => (ViewGroup)a.Window.DecorView;

    // A test page and view, registered as AppBootstrap registers the app's.
    static void Map<TPage, TView>(Func<TView> create, Action<TView, object> setDataContext)
    {
        Shell();
        Dispatcher.Resolve<IViewMappingProvider>().AddMapping(new ViewMappingItem(typeof(TPage), typeof(TView), "", null));
        ReflectionRegistry.AddConstructor(typeof(TView), args => create(), new Type[0]);
        ReflectionRegistry.AddSetter<object>(typeof(TView), "DataContext", true, (target, value) => setDataContext((TView)target, value));
    }

    [Fact]
    public void ShellOpensOnTheFirstDrawerPageAndARowOpensItsPage()
    {
        var shell = Relaunch(new Intent(Intent.ActionMain));
        var main = (MainViewModel)shell.DataContext;
        var wallet = Assert.IsType<ContextFourteen>(main.GetContent());
        var page = (ViewGroup)Screen(shell);
        var coins = (RecyclerView)page.GetChildAt(4);
        Assert.Equal(("0", ViewStates.Gone), (((TextView)page.GetChildAt(0)).Text, coins.Visibility));
        OnMain(() => wallet.Coins.Add(new CoinItemContext(null, null, null) { Balance = new AmountFormat(2.5m, null) }));
        Assert.Equal((ViewStates.Visible, "2.5"), (coins.Visibility, ((TextView)((ViewGroup)coins.GetChildAt(0)).GetChildAt(0)).Text));
        Assert.IsType<HeaderFooterAdapter>(coins.GetAdapter());

        var menu = shell.FindViewById(Resource.Id.layout_menu);
        var rows = (RecyclerView)((ViewGroup)menu).GetChildAt(0);
        Assert.Equal(new[] { "Wallet", "Browser", "DApps", "Settings" }, Enumerable.Range(0, rows.ChildCount).Select(i => ((TextView)rows.GetChildAt(i)).Text));
        shell.ToggleDrawer();
        OnMain(() => rows.GetChildAt(1).PerformClick());
        Assert.Same(main.Pages[1], main.GetContent());
        Assert.NotNull(Screen(shell).FindViewById(Resource.Id.web_view));
        Assert.False(shell.FindViewById<DrawerLayout>(Resource.Id.drawer_view).IsDrawerOpen(menu));
        Assert.Equal(0, shell.FindViewById(Resource.Id.app_root).TranslationX);
    }

    [Fact]
    public void MappedContextOpensItsScreen()
    {
        var shell = Shell();
        var page = new ContextOne();
        Open(page);
        Assert.Same(page, BindingHelpers.GetDataContext(Screen(shell)));
        Assert.Same(page, ((MainViewModel)shell.DataContext).GetContent());
        Assert.Null(Screen(shell).FindViewById(Resource.Id.tab_layout));
        Assert.NotNull(shell.FindViewById(Resource.Id.app_bar).FindViewById(Resource.Id.tab_layout));
        Assert.True(Secure(shell.Window));

        Open(new CapturedOne());
        Assert.Equal(2, shell.FindViewById<ViewGroup>(Resource.Id.app_bar).ChildCount);
        Assert.False(Secure(shell.Window));
        Assert.Throws<NotSupportedException>(() => PageNavigator.Navigate(new ContextThirtyEight(), null));
    }

    class CapturedOne : ContextOne, ExemptScreenContext
    {
    }

    [Fact]
    public void ContentDialogAndOverlayMappingsOpenTheirPages()
    {
        var shell = Shell();
        foreach (var page in new PageBase[] { new ContextThirtyTwo(), new ContextFortySix(), new ContextEightyThree() })
        {
            Open(page);
            Assert.Same(page, BindingHelpers.GetDataContext(Screen(shell)));
        }
    }

    [Fact]
    public void LoadAndReadyMessagesMoveKeyboardAndFocus()
    {
        var shell = Shell();
        var search = new SearchFieldContext();
        Open(search);
        var input = Screen(shell).FindViewById(Resource.Id.input_field);
        Send(search, new ReadyEvent());
        Assert.True(input.IsFocused);
        Assert.True(Keyboard(shell).IsActive(input));
        Send(search, new LoadEvent());
        Assert.False(Keyboard(shell).IsAcceptingText);
        search.SearchText = "eth";
        Send(search, new ReadyEvent());
        Assert.True(Screen(shell).FindViewById(Resource.Id.search_result).IsFocused);

        // A ready message for a screen already torn down leaves its field alone.
        var field = new InputFieldContext();
        Open(field);
        var screen = Screen(shell);
        var entry = screen.FindViewById(Resource.Id.input_field);
        entry.ClearFocus();
        screen.Dispose();
        Send(field, new ReadyEvent());
        Assert.False(entry.IsFocused);

        var list = new ListContext();
        Open(list);
        var focus = Screen(shell).FindViewById(Resource.Id.list_focus);
        Send(list, new ReadyEvent());
        Assert.True(focus.IsFocused);
        Send(list, new LoadEvent());
        Assert.False(focus.IsFocused);
    }

    [Fact]
    public void ScrollMessageScrollsTheHeaderList()
    {
        var shell = Shell();
        var page = new ListWithHeaderContext();
        Open(page);
        var header = Screen(shell).FindViewById<RecyclerView>(Resource.Id.header_list);
        var layout = new LinearLayoutManager(shell, LinearLayoutManager.Horizontal, false);
        header.SetLayoutManager(layout);
        Send(page, new ScrollEvent(5));
        Assert.Equal(5, layout.FirstVisiblePosition);
    }

    [Fact]
    public void ResumablePageShowsTheSecurityDialog()
    {
        var shell = Shell();
        int back = 0;
        var page = new ResumablePage { BackCommand = new ActionCommand(p => back++) };
        Open(page);
        var key = shell.FindViewById<SecureEditText>(Resource.Id.key_io);
        var overlay = (View)key.Parent;
        Assert.True(key.IsFocused);
        Assert.True(DialogPresenter.Visible);
        Assert.True(overlay.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back)));
        Assert.True(overlay.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back)));
        Assert.Equal(1, back);
        Assert.True(overlay.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, (Keycode)29)));

        key.Text = "secret";
        Close(page);
        Assert.Empty(key.Text);
        Assert.Null(overlay.Parent);
        Assert.False(DialogPresenter.Visible);

        int views = Decor(shell).ChildCount;
        var fingerprint = new ResumablePage { UseFingerprint = true };
        Open(fingerprint);
        Assert.Equal(views + 1, Decor(shell).ChildCount);
        Assert.Null(shell.FindViewById(Resource.Id.key_io));
        Close(fingerprint);
        Assert.Equal(views, Decor(shell).ChildCount);
    }

    [Fact]
    public void OnlyOneResumablePageStaysLive()
    {
        var shell = Shell();
        int views = Decor(shell).ChildCount;
        var first = new ResumablePage();
        var second = new ResumablePage();
        Open(first);
        Open(second);
        Assert.Equal(views + 1, Decor(shell).ChildCount);
        Assert.Same(second, BindingHelpers.GetDataContext(shell.FindViewById(Resource.Id.key_io)));

        Close(second);
        var third = new ResumablePage();
        Open(third);
        Assert.Throws<OperationCanceledException>(() => PageNavigator.Navigate(second, null));
        Assert.Same(third, BindingHelpers.GetDataContext(shell.FindViewById(Resource.Id.key_io)));

        var context = new CallContext(shell);
        context.AddParameter(NavigationKeys.AddingHeader, true);
        Assert.False(PageNavigator.GoBack(third, context).Result);
        Pump();
        Assert.True(Application.IsInBackground);
        Close(third);
        Application.Launch(new Intent(Intent.ActionMain));
        Pump();
    }

    [Fact]
    public void FailedConnectStillDismisses()
    {
        Shell();
        int changed = 0;
        var presenter = new DialogPresenter { DataContext = new object() };
        presenter.StateChanged += (s, e) => changed++;
        OnMain(presenter.Connect);
        Assert.Equal(1, changed);
        Assert.False(DialogPresenter.Visible);

        var host = new KeyDialog { DataContext = new KeyPage(), Layout = 0 };
        host.StateChanged += (s, e) => changed++;
        OnMain(host.Connect);
        Assert.Equal(2, changed);
    }

    class KeyPage : PageBase
    {
    }

    class CapturedKeyPage : KeyPage, ExemptScreenContext
    {
    }

    class KeyDialog : BaseDialogHost
    {
        public static KeyDialog Last;

        public KeyDialog() => Last = this;

        public int Layout = Resource.Layout.wallet_security_dialog;
        protected override int LayoutResourceId => Layout;
        protected override bool AdjustsForSoftInput => true;
        public Android.Support.V7.App.AlertDialog Shown => Dialog;
    }

    [Fact]
    public void DialogHostShowsItsLayoutInABoundDialog()
    {
        Map<KeyPage, KeyDialog>(() => new KeyDialog(), (view, page) => view.DataContext = page);
        var page = new KeyPage();
        Open(page);
        var dialog = KeyDialog.Last.Shown;
        int changed = 0;
        KeyDialog.Last.StateChanged += (s, e) => changed++;
        Assert.Contains(dialog, Dialog.Showing);
        Assert.False(ImagePicker.CanRefresh);
        Assert.Same(page, BindingHelpers.GetDataContext(dialog.FindViewById(Resource.Id.key_io)));
        Assert.True(Secure(dialog.Window));
        Assert.Equal(SoftInput.StateAlwaysVisible, dialog.Window.Attributes.SoftInputMode);
        dialog.OnBackPressed();
        Assert.True(dialog.IsShowing);
        Close(page);
        Assert.False(dialog.IsShowing);
        Assert.True(ImagePicker.CanRefresh);
        Assert.Equal(1, changed);

        Open(new CapturedKeyPage());
        Assert.False(Secure(KeyDialog.Last.Shown.Window));
        KeyDialog.Last.Disconnect();
    }

    [Fact]
    public void LinksOfEachFamilyOpenTheirPage()
    {
        var shell = Shell();
        foreach (var link in new[] { "lorbeto://beam/1", "lorbeto://marketplace/2", "lorbeto://link/3", "https://claims.example/claim/4", "https://kovan.claims.example/api/codes/5", "https://jumpnet.claims.example/claim/6" })
        {
            Application.Launch(new Intent(Intent.ActionView, Uri.Parse(link)));
            Pump();
            Assert.Equal(link, Link(shell));
        }

        Application.Launch(new Intent(shell, typeof(SecondShell)).SetData(Uri.Parse("lorbeto://beam/7")));
        Pump();
        Assert.DoesNotContain(Application.Activities, a => a is SecondShell);
        Assert.Equal("lorbeto://beam/7", Link(shell));

        shell = Relaunch(new Intent(Intent.ActionView, Uri.Parse("lorbeto://link/8")));
        Pump();
        Assert.Equal("lorbeto://link/8", Link(shell));
    }

    static string Link(Activity shell) => ((DeepLinkViewModel)((MainViewModel)((SettingsActivity)shell).DataContext).GetContent()).UriNavigationInfo;

    class SecondShell : SettingsActivity
    {
    }

    [Fact]
    public void SplashKeepsTheLink()
    {
        Shell().Finish();
        Pump();
        var splash = new SplashViewModel();
        Application.Launch(new Intent(Intent.ActionView, Uri.Parse("lorbeto://marketplace/9")).PutExtra(ActivityHost.ViewModelIdExtra, PageStateStore.Put(splash)));
        Pump();
        Assert.Equal("lorbeto://marketplace/9", splash.UriNavigationInfo);
        var plain = Application.Activities.Last();
        Assert.NotNull(plain.FindViewById(Resource.Id.toolbar_layout));
        plain.Finish();
        Shell();
    }

    class Home : IMenuItem
    {
        public int ItemId => Android.Resource.Id.Home;
    }

    [Fact]
    public void HomeButtonAndToggleMoveTheDrawer()
    {
        var shell = Shell();
        var drawer = shell.FindViewById<DrawerLayout>(Resource.Id.drawer_view);
        var menu = shell.FindViewById(Resource.Id.layout_menu);
        Assert.True(shell.OnOptionsItemSelected(new Home()));
        Assert.True(drawer.IsDrawerOpen(menu));
        Assert.Equal(menu.Width, shell.FindViewById(Resource.Id.app_root).TranslationX);
        shell.ToggleDrawer();
        Assert.False(drawer.IsDrawerOpen(menu));
        Assert.Equal(0, shell.FindViewById(Resource.Id.app_root).TranslationX);
    }

    [Fact]
    public void TouchOutsideFieldOfContextFourHidesKeyboard()
    {
        var shell = Shell();
        Open(new ContextFour());
        var field = Screen(shell).FindViewById(Resource.Id.input_field);
        field.RequestFocus();
        Keyboard(shell).ShowSoftInput(field, ShowFlags.Implicit);
        shell.DispatchTouchEvent(MotionEvent.Obtain(0, 0, 0, 300, 300, 0));
        Assert.False(Keyboard(shell).IsAcceptingText);
        Assert.True(shell.FindViewById(Resource.Id.focusHandler).IsFocused);
    }

    class RestoreItem : ViewModelItem<object>, IWebViewHandle
    {
        public Activity TiedTo;
    }

    class RestoreView : IViewBindable
    {
        public object DataContext { set => ((RestoreItem)value).TiedTo = ActivityHost.e(); }

        public View ContentView => new View(Application.Context);
    }

    class Network : Plugin.Connectivity.Abstractions.IConnectivity
    {
        public bool IsConnected { get; set; }
    }

    [Fact]
    public void RestoresItemsAfterStartAndSecureFlagOffWhileOnline()
    {
        Map<RestoreItem, RestoreView>(() => new RestoreView(), (view, item) => view.DataContext = item);
        var machine = CrossConnectivity.Current;
        try
        {
            CrossConnectivity.Current = new Network { IsConnected = false };
            Assert.True(Secure(Relaunch(new Intent(Intent.ActionMain)).Window));
            CrossConnectivity.Current = new Network { IsConnected = true };
            Shell().Finish();
            Pump();
            Application.Launch(new Intent(Intent.ActionMain));
            Application.RunPending();
            var shell = (SettingsActivity)Application.Activities.Last();
            // The wallet page on screen sets the flag itself; the shell's own request is dropped online.
            shell.Window.ClearFlags(WindowManagerFlags.Secure);
            typeof(SettingsActivity).GetMethod("SetSecureFlag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(shell, new object[] { true });
            Assert.False(Secure(shell.Window));
            var item = new RestoreItem();
            ((ICollection<ViewModelItem<object>>)((MainViewModel)shell.DataContext).GetRestoreItems()).Add(item);
            Application.RunMainLoop(TimeSpan.FromMilliseconds(300));
            Assert.Null(item.TiedTo);
            for (int i = 0; i < 50 && item.TiedTo == null; i++)
                Application.RunMainLoop(TimeSpan.FromMilliseconds(100));
            Assert.Same(shell, item.TiedTo);
            Assert.Null(ActivityHost.e());
        }
        finally
        {
            CrossConnectivity.Current = machine;
        }
    }
}
