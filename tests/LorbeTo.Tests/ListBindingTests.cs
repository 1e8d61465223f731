using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using LorbeTo.Droid;
using Xunit;
using static BindingHelpers;
using R = Resource;
using VS = Android.Views.ViewStates;
using RP = ResourceIds.RecyclerViewProperties;
using SP = ResourceIds.SeekBarProperties;
using S = SvgViewExtensions;

public class ListBindingTests
{
    static Context Ctx => Application.Context;

    static RecyclerView Rv() => new RecyclerView(Ctx, null);

    static void Run() => Application.RunPending();

    static Activity Shell()
    {
        Application.Start<LorbeTo.Droid.WalletApplication>();
        Application.Launch(new Intent(Intent.ActionMain));
        for (int i = 0; i < 100 && !(Application.Activities.LastOrDefault(a => !a.IsFinishing) is SettingsActivity { DataContext: MainViewModel }); i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(100));
        return Application.Activities.Last(a => !a.IsFinishing);
    }

    static CoinItemContext Coin(decimal balance, bool readOnly = false) => new CoinItemContext(null, null, null) { Balance = new AmountFormat(balance, null), IsReadOnly = readOnly };

    static ContextFourteen Page(bool backup) => new ContextFourteen(null, null, null) { IsNeedBackup = backup };

    static void Bind(object view, string text) => BindingBuilder.CreateBindingsFromString(view, text, null, null);

    static void Template(RecyclerView list) => Dispatcher.Current().SetValue(list, "ItemTemplate", R.Layout.coin_item_row);

    static string RowText(RecyclerView list, int row) => ((TextView)((ViewGroup)list.GetChildAt(row)).GetChildAt(0)).Text;

    [Fact]
    public void ListShowsARowPerItem()
    {
        Shell();
        var page = Page(false);
        page.Coins.Add(Coin(1.5m, true));
        var list = Rv();
        Template(list);
        Logger.SetBindings(list, "ItemsSource Coins", null, null);
        AddBindingsFromView(list, page);
        page.Coins.Add(Coin(2m));
        Run();
        Assert.Equal(("1.5", "2"), (RowText(list, 0), RowText(list, 1)));
        Assert.Equal((VS.Visible, VS.Gone), (((ViewGroup)list.GetChildAt(0)).GetChildAt(1).Visibility, ((ViewGroup)list.GetChildAt(1)).GetChildAt(1).Visibility));
    }

    [Fact]
    public void HeaderFooterSlots()
    {
        var items = new List<string> { "a", "b", "c" };
        var adapter = new HeaderFooterAdapter { ItemsSource = items };
        adapter.SetFooter(true);
        adapter.SetFooter(true);
        Assert.Equal((4, R.Layout.list_busy_row, -1L, null, "a"), (adapter.ItemCount, adapter.GetItemViewType(0), adapter.GetItemId(0), adapter.GetItem(0), adapter.GetItem(1)));
        adapter.SetFooter(false);
        adapter.SetHeader(true);
        adapter.SetContent("x");
        Assert.Equal((4, R.Layout.list_busy_row), (adapter.ItemCount, adapter.GetItemViewType(3)));
        adapter.SetHeader(false);
        Assert.Equal((R.Layout.list_content_row, -1L, "x"), (adapter.GetItemViewType(3), adapter.GetItemId(3), adapter.GetItem(3)));
        items.Add("d");
        Assert.Equal("d", adapter.GetItem(4));
        adapter.SetContent(null);
        Assert.Equal(new[] { "Inserted 0", "Removed 0", "Inserted 3", "Changed 3", "Changed 3", "Removed 3" }, adapter.Notified);
    }

    [Fact]
    public void HeaderFooterRows()
    {
        Shell();
        var list = Rv();
        SetValue<View, Color>(list, IBinding<View, Color>.Get("BusyTint"), Color.White);
        SetValue(list, RP.ItemBindProperty, "Visibility IsReadOnly, Converter=BoolToVisibility");
        var adapter = new HeaderFooterAdapter { ItemTemplateId = R.Layout.coin_item_row, ItemsSource = new[] { Coin(1m) } };
        adapter.Attach(list);
        adapter.SetFooter(true);
        Run();
        var busy = list.GetChildAt(0).FindViewById<ImageView>(R.Id.loader_image);
        Assert.Equal((Color.White.ToArgb(), true, VS.Gone), (busy.ImageTintList.DefaultColor, busy.Animation.HasStarted, list.GetChildAt(1).Visibility));
        var holder = list.GetChildViewHolder(list.GetChildAt(0));
        adapter.OnViewRecycled(holder);
        Assert.Null(busy.Animation);
        adapter.OnViewAttachedToWindow(holder);
        Assert.True(busy.Animation.HasStarted);
        adapter.SetFooter(false);
        adapter.SetContent(new object());
        Run();
        Assert.Equal(VS.Gone, list.GetChildAt(1).FindViewById(R.Id.content_divider).Visibility);
    }

    [Fact]
    public void HeaderFooterWithFooterAndContentBindsEachRowToItsOwnItem()
    {
        Shell();
        var list = Rv();
        SetValue(list, RP.ItemBindProperty, "Visibility IsReadOnly, Converter=BoolToVisibility");
        var adapter = new HeaderFooterAdapter { ItemTemplateId = R.Layout.coin_item_row, ItemsSource = new[] { Coin(1m) } };
        adapter.Attach(list);
        adapter.SetFooter(true);
        adapter.SetContent("content");
        Run();
        Assert.Equal(("1", VS.Gone, -1L), (RowText(list, 1), list.GetChildAt(2).FindViewById(R.Id.content_divider).Visibility, adapter.GetItemId(2)));
    }

    [Fact]
    public void DAppLoadingDrivesCyclicPager()
    {
        Shell();
        var root = new FrameLayout(Ctx, null);
        var title = new TextView(Ctx, null) { Id = R.Id.title_text };
        var count = new TextView(Ctx, null) { Id = R.Id.app_count_text, Visibility = VS.Gone };
        var list = Rv();
        foreach (var view in new View[] { title, count, list })
            root.AddView(view);
        Template(list);
        var coins = new[] { Coin(1m), Coin(2m), Coin(3m) };
        list.ConfigureDAppLoading(coins, "Apps");
        Run();
        var adapter = (CyclicPagerAdapter)list.GetAdapter();
        Assert.Equal(("Apps", 12, 12, "2", 6), (title.Text, adapter.ItemCount, list.ChildCount, RowText(list, 7), list.GetLayoutManager().FirstVisiblePosition));
        Assert.Equal(StableHashResolver.Instance.ComputeStableHash(coins[1]), adapter.GetItemId(7));
        list.SetDAppSelectedIndex(null, "None");
        list.SetDAppSelectedIndex(7, "Second");
        Run();
        Assert.Equal(("Second", VS.Visible, 7), (title.Text, count.Visibility, list.GetLayoutManager().FirstVisiblePosition));
    }

    [Fact]
    public void BindingsUseRegisteredMembers()
    {
        Shell();
        var page = Page(true);
        var search = new ContextEight { SearchText = "eth" };
        View banner = new View(Ctx, null), button = new Button(Ctx, null);
        var edit = new EditText(Ctx, null);
        Bind(banner, "Visibility IsNeedBackup, Converter=BoolToVisibility");
        Bind(button, "Click RemindMeLaterCommand");
        Logger.SetBindings(edit, "Text SearchText, Mode=TwoWay; Visibility SelectedItem, Converter=NullToVisibility", null, null);
        AddBindingsFromView(banner, page);
        AddBindingsFromView(button, page);
        AddBindingsFromView(edit, search);
        Assert.Equal((VS.Visible, "eth", VS.Gone), (banner.Visibility, edit.Text, edit.Visibility));
        button.PerformClick();
        edit.Text = "btc";
        search.SelectedItem = page;
        Assert.Equal((VS.Gone, "btc", VS.Visible), (banner.Visibility, search.SearchText, edit.Visibility));
    }

    [Fact]
    public void RefusedBindingLeavesLaterChangesOfItsPageWorking()
    {
        Shell();
        var page = Page(false);
        var banner = new View(Ctx, null);
        AddBindingsFromView(banner, page);
        Assert.Throws<InvalidOperationException>(() => Bind(banner, "Visibility NoSuchMember"));
        Bind(banner, "Visibility IsNeedBackup, Converter=BoolToVisibility");
        page.IsNeedBackup = true;
        Assert.Equal(VS.Visible, banner.Visibility);
        AddBindingsFromView(banner, Page(false));
        Assert.Equal(VS.Gone, banner.Visibility);
    }

    [Fact]
    public void AttachedMembersAct()
    {
        Shell();
        var page = Page(true);
        var frame = new FrameLayout(Ctx, null);
        var list = Rv();
        list.SetLayoutManager(new LinearLayoutManager(Ctx, 1, false));
        Bind(frame, "IsBusy IsBusy");
        Bind(list, "LoadMore ChangeCurrencyCommand; ScrollToTop RemindMeLaterCommand");
        AddBindingsFromView(frame, page);
        AddBindingsFromView(list, page);
        using (page.ShowProgress(null))
            Assert.True(frame.GetChildAt(0).FindViewById(R.Id.loader_image).Animation.HasStarted);
        var total = page.TotalValue;
        SetValue(list, RP.PositionProperty, 1);
        Assert.True(total != page.TotalValue && page.IsNeedBackup && frame.ChildCount == 0);
        SetValue(list, RP.CenterPositionProperty, 0);
        SetValue(list, RP.IsSupportAnimationProperty, false);
        Assert.False(page.IsNeedBackup || list.GetItemAnimator() != null);
        var bar = new SeekBar(Ctx, null);
        SetValue(bar, SP.MinProperty, 1f);
        SetValue(bar, SP.StepProperty, 0.5f);
        SetValue(bar, SP.MaxProperty, 5f);
        Assert.Equal(8, bar.Max);
    }

    sealed class MenuSource
    {
        public List<MenuAction> GetMenuItems(object row) => new List<MenuAction> { new MenuAction("Open " + row, new ActionCommand(p => { }), row) };
    }

    [Fact]
    public void MenuTemplatesBuildItems()
    {
        Shell();
        var page = Page(false);
        page.MenuItems.Add(new MenuAction("Send", page.SortCommand, "p1"));
        var item = MenuTemplateManager.ItemsTemplate.Build(new ContextEight { SelectedItem = page }, null).Single();
        Assert.Equal(("Send", page.SortCommand, (object)"p1"), (item.Name, item.Command, item.Parameter));
        ReflectionRegistry.AddMethod(typeof(MenuSource), "GetMenuItems", (target, args) => ((MenuSource)target).GetMenuItems(args[0]), new[] { typeof(object) });
        var list = Rv();
        var row = new FrameLayout(Ctx, null);
        list.AddView(row);
        AddBindingsFromView(list, new MenuSource());
        item = MenuTemplateManager.GetItems.Build("r1", row).Single();
        Assert.Equal(("Open r1", (object)"r1"), (item.Name, item.Parameter));
    }

    record Addr(string Address, string ResolvedAddress, string ImageSource) : IEthereumAddressViewModel;

    sealed class Hashed : HashableValue
    {
        public long eps() => 42;
    }

    [Fact]
    public void ViewHelpersAct()
    {
        var shell = Shell();
        var text = new TextView(shell, null);
        text.SetAddressText(new string('a', 42));
        Assert.Equal((40f, 1, GravityFlags.Center), (text.TextSize, text.MaxLines, text.Gravity));
        text.SetMultilineText("a\nb");
        Assert.Equal(2, text.MaxLines);
        text.SetResolvedAddress(new Addr("0xab", "vitalik.eth", "eth.svg"), true);
        for (int i = 0; i < 50 && text.GetCompoundDrawables()[0] == null; i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(20));
        Assert.Equal("vitalik.eth", text.Text);
        text.SetResolvedAddress(new Addr("0xab", "0xab", null), false);
        Assert.Equal(("0xab", null), (text.Text, text.GetCompoundDrawables()[0]));
        text.SetValidationColor("x", true);
        Assert.True(text.CurrentTextColor == Colors.Available.ToArgb() && text.GetCompoundDrawables()[2] != null);
        text.SetValidationColor((string)null, false);
        Assert.Equal((Colors.Subtitle.ToArgb(), null), (text.CurrentTextColor, text.GetCompoundDrawables()[2]));
        text.SetPasswordStrength(PasswordStrength.Invalid, false);
        Assert.Equal((AppStrings.TooShort, Colors.Error.ToArgb(), VS.Visible), (text.Text, text.CurrentTextColor, text.Visibility));
        text.SetPasswordStrength(PasswordStrength.Strong, false);
        Assert.Equal(VS.Gone, text.Visibility);
        text.SetExchangeSubtitle(null, null, false, "1", "info");
        Assert.Equal("info", text.Text);
        var row = LayoutInflater.From(shell).Inflate(R.Layout.list_busy_row, null);
        var icon = new ImageView(shell, null);
        var loader = row.FindViewById<ImageView>(R.Id.loader_image);
        ((ViewGroup)row).AddView(icon);
        icon.SetTransactionIcon(false, true);
        Assert.Equal((VS.Gone, VS.Visible, true), (icon.Visibility, loader.Visibility, loader.Animation.HasStarted));
        icon.SetTransactionIcon(true, false);
        Assert.Equal((VS.Visible, VS.Gone, null), (icon.Visibility, loader.Visibility, loader.Animation));
        var toolbar = shell.FindViewById<Toolbar>(R.Id.toolbar);
        ((SettingsActivity)shell).ToggleDrawer();
        toolbar.ShowToolbarPopup();
        Assert.True(S.ClosePopup());
        Assert.False(shell.FindViewById<DrawerLayout>(R.Id.drawer_view).IsDrawerOpen(shell.FindViewById(R.Id.layout_menu)));
        Assert.False(S.ClosePopup());
        var edit = new EditText(shell, null);
        shell.FindViewById<FrameLayout>(R.Id.content_frame).AddView(edit);
        var keyboard = (InputMethodManager)shell.GetSystemService(Context.InputMethodService);
        text.ShowKeyboard(edit);
        Assert.True(edit.IsFocused && keyboard.IsActive(edit));
        edit.HideKeyboard();
        Assert.False(edit.IsFocused || keyboard.IsActive(edit));
        text.Copy("0xabc");
        Application.PermissionPrompt = permission => false;
        var granted = shell.CheckPermissionAsync("android.permission.CAMERA", "No camera");
        MediaApp.RunUntil(() => Toast.Shown.Any(t => t.Text == "No camera"));
        Assert.Equal("0xabc", ((ClipboardManager)shell.GetSystemService(Context.ClipboardService)).Text);
        Assert.False(granted.Result);
        Assert.Subset(Toast.Shown.Select(t => t.Text).ToHashSet(), new HashSet<string> { AppStrings.Copied, "No camera" });
        Assert.Equal((28, 0, 0, 5), (14.DpToIntPx(), 0.DpToIntPx(), S.Convert(null, typeof(int), null), S.Convert(null, typeof(int?), 5L)));
    }

    [Fact]
    public void ToColorFallbacks()
    {
        Assert.Equal(new[] { Colors.Icon, Color.White, Color.ParseColor("#102030"), Color.Black, Colors.Icon },
            new[] { ((string)null).ToColor(), "".ToColor(Color.White), "#102030".ToColor(Color.White), "bad".ToColor(Color.Black), "bad".ToColor() });
    }

    [Fact]
    public void ContextTwentyRules()
    {
        var pages = new ContextTwenty[] { new ContextTen { Transaction = new TransactionItem { TxType = TransactionType.Send } }, new ContextTen { Transaction = new TransactionItem(), IsFailed = true }, new ContextNineteen(), new ContextSix(), new ContextTwenty() };
        Assert.Equal(new[] { true, false, false, false, true }, pages.Select(p => p.IsAddressVisible()));
        Assert.Equal(new[] { true, false, true, false, true }, pages.Select(p => p.IsAmountVisible()));
    }

    [Fact]
    public void StableHashIds()
    {
        Assert.Equal(new long[] { 0, 42, -7, -7, int.MinValue }, new object[] { null, new Hashed(), 7, -7, int.MinValue }.Select(StableHashResolver.Instance.ComputeStableHash));
    }

    [Fact]
    public void TextWatcherEnumerates()
    {
        var view = new TextView(Ctx, null) { Text = "ab" };
        var watcher = new CharSequenceTextWatcher(view);
        view.Text = "abc";
        Assert.Equal(("abc", 3), (new string(watcher.ToArray()), watcher.Count));
        view.Dispose();
        Assert.Empty(watcher);
    }
}
