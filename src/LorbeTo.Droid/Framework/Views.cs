using System;
using Android.App;

public class ContentFragment : IBindable, IViewBindable
{
    public object DataContext { get; set; }

    private Android.Views.View _view;

    public virtual Android.Views.View ContentView
    {
        get
        {
            if (_view == null)
            {
                _view = new Android.Widget.FrameLayout(ActivityHost.e() ?? ContextHelpers.GetCurrentActivity());
                BindingHelpers.AddBindingsFromView(_view, DataContext);
            }
            return _view;
        }
    }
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

public class RootLayoutActivity : Activity
{
}

public static class GeneratedBindings
{
    public static void Register(IModuleContext context)
    {
        ScreenMessages.Register();
        ReflectionRegistry.AddConstructor(typeof(MainViewModel), args => new MainViewModel((IViewModelProvider)args[0]), new[] { typeof(IViewModelProvider) });
        ReflectionRegistry.AddGetter<object>(typeof(MainViewModel), "Pages", true, target => ((MainViewModel)target).Pages);
        ReflectionRegistry.AddGetter<object>(typeof(MainViewModel), "OpenPageCommand", true, target => ((MainViewModel)target).OpenPageCommand);
        ReflectionRegistry.AddGetter<object>(typeof(MainViewModel), "SelectedItem", true, target => ((MainViewModel)target).SelectedItem);
        ReflectionRegistry.AddConstructor(typeof(ContextEight), args => new ContextEight(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(ContextFifteen), args => new ContextFifteen(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(ErrorType), args => new ErrorType(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(ContentFragment), args => new ContentFragment(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(DialogFragmentView), args => new DialogFragmentView(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(OverlayView), args => new OverlayView(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(Android.Widget.VideoView), args => new Android.Widget.VideoView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Webkit.WebView), args => new Android.Webkit.WebView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddSetter<object>(typeof(ContentFragment), "DataContext", true, (target, value) => ((ContentFragment)target).DataContext = value);
        ReflectionRegistry.AddGetter<object>(typeof(Notifications), "NotificationCount", true, target => ((Notifications)target).NotificationCount);
        ReflectionRegistry.AddSetter<object>(typeof(SettingsActivity), "NotificationCount", true, (target, value) => ((SettingsActivity)target).NotificationCount = (int)value);
        ReflectionRegistry.AddGetter<object>(typeof(Android.Widget.TextView), "Text", true, target => ((Android.Widget.TextView)target).Text);
        ReflectionRegistry.AddSetter<object>(typeof(Android.Widget.TextView), "Text", true, (target, value) => ((Android.Widget.TextView)target).Text = value?.ToString());
        ReflectionRegistry.AddSetter<object>(typeof(Android.Views.View), "Visibility", true, (target, value) => ((Android.Views.View)target).Visibility = (Android.Views.ViewStates)value);
        ReflectionRegistry.AddConstructor(typeof(Android.Widget.TextView), args => new Android.Widget.TextView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Widget.ImageView), args => new Android.Widget.ImageView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
    }
}
