using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using LorbeTo.Core.Exceptions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xunit;

internal static class RunningApp
{
    public static void Start()
    {
        if (Application.Context == null)
            Application.Start<LorbeTo.Droid.WalletApplication>();
        Assert.True(AndroidBindingModule.WaitLoaded(TimeSpan.FromSeconds(30)));
        if (!(ContextHelpers.GetCurrentActivity() is SettingsActivity { DataContext: MainViewModel }))
            Application.Launch(new Intent(Intent.ActionMain));
        Pump(() => ContextHelpers.GetCurrentActivity() is SettingsActivity { DataContext: MainViewModel });
    }

    public static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(25));
    }

    public static T Await<T>(Task<T> task)
    {
        Pump(() => task.IsCompleted);
        return task.Result;
    }
}

public class AppChecksTests
{
    private static CrashReporter Reporter()
    {
        RunningApp.Start();
        return Telemetry.Reporter;
    }

    private static int Sent(Exception e) => Crashes.TrackedErrors.Count(t => t.Exception == e);

    [Fact]
    public void UnhandledErrorAfterANormalStartReachesCrashes()
    {
        RunningApp.Start();
        var error = new InvalidOperationException("unhandled");
        Application.SynchronizationContext.Post(state => throw error, null);
        Assert.Throws<InvalidOperationException>(() => Application.RunMainLoop(TimeSpan.FromMilliseconds(50)));
        Assert.Equal(1, Sent(error));
    }

    [Fact]
    public void CrashHandlerSendsUnhandledErrorsOnceWithTheirJsonAndTheSettingsSecret()
    {
        CrashReporter reporter = Reporter();
        Assert.Equal(Dispatcher.Resolve<ISettingsStore>().AppCenterSecret, AppCenter.AppSecret);
        Assert.True(AppCenter.IsStarted(typeof(Analytics)) && AppCenter.IsStarted(typeof(Crashes)));

        var error = new InvalidOperationException("boom");
        error.Data[ErrorReporter.RequestDataKey] = JsonObject.Parse("{\"method\":\"eth_call\"}");
        error.Data[ErrorReporter.ResponseDataKey] = JsonObject.Parse("{\"code\":3}");
        Application.SynchronizationContext.Post(state => throw error, null);
        Assert.Same(error, Assert.Throws<InvalidOperationException>(() => Application.RunMainLoop(TimeSpan.FromMilliseconds(50))));
        reporter.TrackException(error);
        Assert.Equal(1, Sent(error));
        Assert.Equal("{\"method\":\"eth_call\"}{\"code\":3}" + Environment.NewLine, Crashes.TrackedErrors.Single(t => t.Exception == error).Attachments.Single().Text);
    }

    [Fact]
    public void FilteredErrorsAreNotSentButLogged()
    {
        CrashReporter reporter = Reporter();
        ExceptionFilter.SetIsIgnored(e => e.Message == "ignored");
        DebugLog.Enabled = true;
        try
        {
            var errors = new[]
            {
                new Exception("wrapped", new OperationCanceledException()),
                new AggregateException(new OfflineException("offline")),
                new Exception("ignored"),
                new Exception("wrapped", new HandledException("handled", null)),
            };
            int lines = DebugLog.Lines.Count;
            Assert.All(errors, e => { reporter.TrackException(e); Assert.Equal(0, Sent(e)); });
            Assert.Equal(lines + errors.Length, DebugLog.Lines.Count);
        }
        finally
        {
            ExceptionFilter.SetIsIgnored(e => false);
            DebugLog.Enabled = false;
        }
    }

    // The background check that AppBootstrap's static constructor starts, run again.
    private static void RunSecurityCheck()
    {
        Type closure = typeof(AppBootstrap).GetNestedType("<>c", BindingFlags.NonPublic);
        closure.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(m => m.Name.StartsWith("<.cctor>") && m.ReturnType == typeof(void) && m.GetParameters().Length == 0)
            .Invoke(closure.GetField("<>9").GetValue(null), null);
    }

    [Fact]
    public void SecurityCheckFailureSurfacesOnMainThreadWithItsCode()
    {
        RunningApp.Start();
        Build.Tags = "test-keys";
        try
        {
            RunSecurityCheck();
            Assert.Equal(1, Assert.Throws<WalletSecurityException>(() => Application.RunMainLoop(TimeSpan.FromMilliseconds(50))).ErrorCode);
        }
        finally
        {
            Build.Tags = "release-keys";
        }
    }

    [Fact]
    public void StoragePermissionPromptsSuspendsPickerAndReloadsOnFreshGrant()
    {
        RunningApp.Start();
        const string Write = "android.permission.WRITE_EXTERNAL_STORAGE";
        var storage = (FileStorage)Dispatcher.Resolve<ISecureStorage>();
        Directory.CreateDirectory(FileStorage.RootPath);
        string first = Path.Combine(FileStorage.RootPath, Guid.NewGuid().ToString()), second = first + "2";
        bool? pickerShown = null;
        try
        {
            Build.VERSION.SdkInt = (BuildVersionCodes)29;
            Task<bool> unprompted = StorageAccess.CheckReadAsync();
            Assert.True(unprompted.IsCompleted && unprompted.Result);

            Build.VERSION.SdkInt = BuildVersionCodes.P;
            Application.GrantedPermissions.Remove(Write);
            Assert.True(RunningApp.Await(ImagePicker.ShowAsync()));
            storage.GetNames();
            File.WriteAllText(first, "");
            Application.PermissionPrompt = p => { pickerShown = ImagePicker.IsShown; return p == Write; };
            Assert.True(RunningApp.Await(StorageAccess.CheckWriteAsync()));
            Assert.False(pickerShown);
            Assert.Contains(Path.GetFileName(first), storage.GetNames());

            File.WriteAllText(second, "");
            Assert.True(RunningApp.Await(StorageAccess.CheckReadAsync()));
            Assert.DoesNotContain(Path.GetFileName(second), storage.GetNames());

            Application.GrantedPermissions.Remove(Write);
            Application.PermissionPrompt = p => false;
            Assert.False(RunningApp.Await(StorageAccess.CheckWriteAsync()));
            RunningApp.Pump(() => Toast.Shown.Any(t => t.Text == AppStrings.StoragePermissionRationale));
            Assert.Equal(AppStrings.StoragePermissionRationale, Toast.Shown.Last().Text);
        }
        finally
        {
            Application.PermissionPrompt = null;
            File.Delete(first);
            File.Delete(second);
            FileStorage.Reload();
        }
    }

    [Fact]
    public void DisplaySettingsReachTheFacadeAndCopyViewCopiesIntoTarget()
    {
        RunningApp.Start();
        WalletApplication app = WalletApplication.Current;
        Assert.NotNull(JavaSupportFacade.DisplayFlags);
        foreach (var (theme, flags) in new[] { (ThemeOption.Dark, new[] { true, false, true }), (ThemeOption.Light, new[] { false, true, true }), (ThemeOption.Default, new[] { false, false, true }) })
        {
            app.Theme = theme;
            app.HighContrast = true;
            Dispatcher.GetMessenger().Publish(this, new DisplaySettingsChangedMessage());
            Assert.Equal(flags, JavaSupportFacade.DisplayFlags);
        }
        app.HighContrast = false;

        Dispatcher.GetMessenger().Publish(this, new CopyViewMessage("0x9858"));
        Assert.Equal("0x9858", ((ClipboardManager)Application.Context.GetSystemService(Context.ClipboardService)).Text);
    }

    [Fact]
    public void ApplicationErrorsAreThoseWithAJavaIOExceptionInside()
    {
        RunningApp.Start();
        WalletApplication app = WalletApplication.Current;
        Assert.True(app.IsApplicationException(new Exception("", new AggregateException(new Exception(), new Java.IO.FileNotFoundException("")))));
        Assert.False(app.IsApplicationException(new Exception("", new IOException())));
        Assert.False(app.IsApplicationException(new Java.Lang.Exception()));
    }
}
