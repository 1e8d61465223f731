using System;
using System.Threading.Tasks;

public static class Telemetry
{
    public static CrashReporter Reporter { get; private set; }

    public static void Start()
    {
        // Without a configured secret App Center is not started.
        string secret = Dispatcher.GetService<ISettingsStore>(null, Array.Empty<ErrorArgument>())?.AppCenterSecret;
        if (Reporter == null && secret != null)
        {
            Reporter = new CrashReporter(secret);
        }
    }
}

public static class CrashHandler
{
    public static void Register()
    {
        AppDomain.CurrentDomain.UnhandledException += (sender, args) => Report(args.ExceptionObject as Exception);
        TaskScheduler.UnobservedTaskException += (sender, args) => Report(args.Exception);
        Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) => Report(args.Exception);
    }

    public static void Report(Exception exception)
    {
        if (exception != null)
        {
            Telemetry.Reporter?.TrackException(exception);
        }
    }
}

public static class ExceptionPolicyFactory
{
    public static Func<Exception, bool> ExceptionPolicy { get; } = exception =>
    {
        CrashHandler.Report(exception);
        return true;
    };
}

public sealed class SettingsLauncher : Java.Lang.Object
{
}

public sealed class NativeStringMatcher : Java.Lang.Object
{
}
