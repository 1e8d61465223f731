using System;
using Android.App;

public class ContentFragment : IBindable, IViewBindable
{
    public object DataContext { get; set; }

    public virtual Android.Views.View ContentView => throw new NotImplementedException();
}

public class DialogFragmentView : ContentFragment
{
}

public class OverlayView : ContentFragment
{
}

public class MainActivity : ActivityHost
{
    public MainActivity() : base(null)
    {
    }
}

public class StartupActivity : ActivityHost
{
    public StartupActivity() : base(null)
    {
    }
}

public class RootLayoutActivity : Activity
{
}

public static class GeneratedBindings
{
    public static void Register(IModuleContext context)
    {
        ReflectionRegistry.AddConstructor(typeof(MainViewModel), args => new MainViewModel(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(ErrorType), args => new ErrorType(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(ContentFragment), args => new ContentFragment(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(DialogFragmentView), args => new DialogFragmentView(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(OverlayView), args => new OverlayView(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddSetter<object>(typeof(ContentFragment), "DataContext", true, (target, value) => ((ContentFragment)target).DataContext = value);
        ReflectionRegistry.AddGetter<object>(typeof(Notifications), "NotificationCount", true, target => ((Notifications)target).NotificationCount);
        ReflectionRegistry.AddSetter<object>(typeof(SettingsActivity), "NotificationCount", true, (target, value) => ((SettingsActivity)target).NotificationCount = (int)value);
    }
}
