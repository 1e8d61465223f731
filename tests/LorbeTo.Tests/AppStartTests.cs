using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using SelnerexMobile.JavaSupport;
using Xunit;

public class AppStartTests
{
    [Fact]
    public void LauncherShowsSplashWhileLoadingThenMainShell()
    {
        Application.Start<LorbeTo.Droid.WalletApplication>();
        Application.Launch(new Intent(Intent.ActionMain));
        Application.RunPending();
        var first = (SettingsActivity)Application.Activities.Last();
        if (first.DataContext is SplashViewModel)
        {
            Assert.NotNull(first.FindViewById(Resource.Id.toolbar_layout));
            Assert.Null(first.FindViewById(Resource.Id.drawer_view));
        }
        for (int i = 0; i < 100 && !(Application.Activities.LastOrDefault(a => !a.IsFinishing) is SettingsActivity { DataContext: MainViewModel }); i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(100));
        Application.RunMainLoop(TimeSpan.FromMilliseconds(200));

        Assert.Equal(8192, JavaSupportFacade.FileSync[2]);
        Assert.Equal(new[] { 0, 2131165336, 2131165351 }, JavaSupportFacade.Tint);
        Assert.IsType<ScreenFragment>(ReflectionRegistry.GetConstructor(Dispatcher.Resolve<IViewMappingProvider>().FindMapping(typeof(ContextFourteen), "").ViewType).Create(new object[0]));
        var shell = (SettingsActivity)Application.Activities.Last(a => !a.IsFinishing);
        Assert.IsType<MainViewModel>(shell.DataContext);
        Assert.True(SettingsActivity.IsRunning);
        var menu = shell.FindViewById(Resource.Id.layout_menu);
        Assert.Equal((int)(Math.Min(shell.WindowManager.DefaultDisplay.Width, shell.WindowManager.DefaultDisplay.Height) * 0.85f), menu.LayoutParameters.Width);
        shell.ToggleDrawer();
        Assert.True(shell.FindViewById<DrawerLayout>(Resource.Id.drawer_view).IsDrawerOpen(menu));
        Assert.Equal(menu.Width, shell.FindViewById(Resource.Id.app_root).TranslationX);

        var toolbar = shell.FindViewById<Toolbar>(Resource.Id.toolbar);
        MediaApp.RunUntil(() => toolbar.NavigationIcon != null);
        Assert.NotNull(toolbar.NavigationIcon);
        Notifications.Instance.NotificationCount = 3;
        Assert.Null(toolbar.NavigationIcon);
        Notifications.Instance.NotificationCount = 0;
        MediaApp.RunUntil(() => toolbar.NavigationIcon != null);
        Assert.NotNull(toolbar.NavigationIcon);
    }
}
