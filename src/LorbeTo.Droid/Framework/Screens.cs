global using StartupActivity = DialogPresenter;
using System;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Util;
using Android.Widget;
using SelnerexMobile.JavaSupport;

// A view that handles a page's messages gets those its view model sends.
public static class ScreenMessages
{
    public static void Subscribe(object view, IWebViewHandle viewModel)
    {
        if (view is IMessageHandler<LoadEvent> load)
            Dispatcher.GetMessenger().Subscribe<LoadEvent>((sender, message) => { if (sender == viewModel) load.Handle(sender, message); });
        if (view is IMessageHandler<ReadyEvent> ready)
            Dispatcher.GetMessenger().Subscribe<ReadyEvent>((sender, message) => { if (sender == viewModel) ready.Handle(sender, message); });
        if (view is IMessageHandler<ScrollEvent> scroll)
            Dispatcher.GetMessenger().Subscribe<ScrollEvent>((sender, message) => { if (sender == viewModel) scroll.Handle(sender, message); });
    }

    internal static void Register()
    {
        ReflectionRegistry.AddConstructor(typeof(DialogPresenter), args => new DialogPresenter(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddSetter<object>(typeof(DialogPresenter), "DataContext", true, (target, value) => ((DialogPresenter)target).DataContext = value);
        ReflectionRegistry.AddConstructor(typeof(CancelableNavigationHandler), args => new CancelableNavigationHandler((ServiceContainer)args[0], (NavigationService)args[1], (PageStateStore)args[2], (PageFactory)args[3], (PageOptions)args[4]),
            new[] { typeof(ServiceContainer), typeof(NavigationService), typeof(PageStateStore), typeof(PageFactory), typeof(PageOptions) });
        // The views the screen and dialog layouts hold beside the first commit's registered ones.
        Type[] view = { typeof(Context), typeof(IAttributeSet) };
        ReflectionRegistry.AddConstructor(typeof(EditText), args => new EditText((Context)args[0], (IAttributeSet)args[1]), view);
        ReflectionRegistry.AddConstructor(typeof(Button), args => new Button((Context)args[0], (IAttributeSet)args[1]), view);
        ReflectionRegistry.AddConstructor(typeof(SecureEditText), args => new SecureEditText((Context)args[0], (IAttributeSet)args[1]), view);
        ReflectionRegistry.AddConstructor(typeof(TabLayout), args => new TabLayout((Context)args[0], (IAttributeSet)args[1]), view);
        ReflectionRegistry.AddConstructor(typeof(ViewPager), args => new ViewPager((Context)args[0], (IAttributeSet)args[1]), view);
    }
}
