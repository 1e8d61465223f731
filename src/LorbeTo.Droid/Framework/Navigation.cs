using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.App;
using Android.Content;

public interface IWebViewHandle
{
}

public interface IViewModelHolder<T>
{
    object GetContent();

    IEnumerable<T> GetRestoreItems();
}

public class ViewModelItem<T>
{
}

public interface ICommandSource
{
    ICommand BackCommand { get; }
}

public sealed class StateKey<T>
{
    public StateKey(string key, bool isSerializable)
    {
        Key = key;
    }

    public string Key { get; }

    public static string ToKey(StateKey<T> key)
    {
        return key.Key;
    }
}

public sealed class PageState
{
    private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

    public bool Contains(string key)
    {
        lock (_values)
            return _values.ContainsKey(key);
    }

    public void Set<T>(StateKey<T> key, T value)
    {
        lock (_values)
            _values[key.Key] = value;
    }

    public void Clear()
    {
        lock (_values)
            _values.Clear();
    }
}

public sealed class PageContext
{
    private readonly PageState _state = new PageState();

    public PageState GetState()
    {
        return _state;
    }
}

public abstract class PageBase : NotifyBase, IWebViewHandle, IDisposable
{
    private readonly PageContext _context = new PageContext();
    private int _busyCount;
    private bool _disposed;

    public bool IsBusy => _busyCount > 0;

    public object BusyInfo { get; private set; }

    public PageContext GetContext()
    {
        return _context;
    }

    public bool IsDisposed()
    {
        return _disposed;
    }

    public Subscription ShowProgress(object info)
    {
        Interlocked.Increment(ref _busyCount);
        BusyInfo = info;
        OnPropertyChanged(nameof(IsBusy));
        return new Subscription(() =>
        {
            if (Interlocked.Decrement(ref _busyCount) == 0)
                BusyInfo = null;
            OnPropertyChanged(nameof(IsBusy));
        });
    }

    public virtual void Dispose()
    {
        _disposed = true;
    }
}

public class ResumablePage : PageBase, ICommandSource
{
    public bool UseFingerprint { get; set; }

    public ICommand BackCommand { get; set; }

    public bool Resumed { get; set; } = true;

    public bool IsResumed()
    {
        return Resumed;
    }
}

public interface ExemptScreenContext
{
}

public sealed class SelectionContext : PageBase
{
    public ICommand SelectItemCommand { get; set; }
}

public sealed class CallContext
{
    private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

    public CallContext(object source)
    {
    }

    public void AddParameter(string key, object value)
    {
        _parameters[key] = value;
    }

    public T GetCommandParameter<T>(string key)
    {
        return _parameters.TryGetValue(key, out object value) && value is T typed ? typed : default(T);
    }
}

public static class NavigationKeys
{
    public const string AddingHeader = "AddingHeader";
}

public sealed class ViewMappingItem
{
    public ViewMappingItem(Type viewModelType, Type viewType, string name, Uri uri)
    {
        ViewModelType = viewModelType;
        ViewType = viewType;
        Name = name ?? "";
    }

    public Type ViewModelType { get; }

    public Type ViewType { get; }

    public string Name { get; }
}

public interface IViewMappingProvider
{
    void AddMapping(ViewMappingItem item);

    ViewMappingItem FindMapping(Type viewModelType, string name);
}

public sealed class ViewMappingProvider : IViewMappingProvider
{
    private readonly Dictionary<(Type, string), ViewMappingItem> _items = new Dictionary<(Type, string), ViewMappingItem>();

    public void AddMapping(ViewMappingItem item)
    {
        lock (_items)
            _items[(item.ViewModelType, item.Name)] = item;
    }

    public ViewMappingItem FindMapping(Type viewModelType, string name)
    {
        lock (_items)
        {
            for (Type type = viewModelType; type != null; type = type.BaseType)
            {
                if (_items.TryGetValue((type, name ?? ""), out var item))
                    return item;
            }
            foreach (Type type in viewModelType.GetInterfaces())
            {
                if (_items.TryGetValue((type, name ?? ""), out var item))
                    return item;
            }
            return null;
        }
    }
}

public interface IViewModelProvider
{
    IWebViewHandle GetViewModel(Type viewModelType);
}

public sealed class ViewModelProvider : IViewModelProvider
{
    private readonly ServiceContainer _container;

    public ViewModelProvider(PageOptions options, ServiceContainer container)
    {
        _container = container;
    }

    public IWebViewHandle GetViewModel(Type viewModelType)
    {
        return (IWebViewHandle)_container.Create(viewModelType);
    }
}

public interface IViewPresenter
{
    void Show(object view, IWebViewHandle viewModel);
}

public sealed class ViewManager : IViewPresenter
{
    private object _current;

    public void Show(object view, IWebViewHandle viewModel)
    {
        if (view is IConnectable connectable)
        {
            Dispatcher.Create<CancelableNavigationHandler>().Show(connectable, viewModel, new CallContext(viewModel));
            return;
        }
        Activity activity = ContextHelpers.GetCurrentActivity();
        var frame = activity?.FindViewById<Android.Views.ViewGroup>(Resource.Id.content_frame);
        // A page navigated to while its activity is still being created is shown once the layout is set.
        if (frame == null && activity != null && !activity.IsFinishing && activity.FindViewById<Android.Views.ViewGroup>(Android.Resource.Id.Content)?.ChildCount == 0)
        {
            Dispatcher.e().m3(() => Show(view, viewModel), DispatchPriority.Normal, CancellationToken.None);
            return;
        }
        var content = (view as IViewBindable)?.ContentView;
        if (frame == null || content == null)
            throw new InvalidOperationException("No screen to show " + viewModel.GetType().Name + " in.");
        (_current as ScreenFragment)?.DetachTabLayout();
        (_current as ScreenFragment)?.SetIsActive(false);
        _current = view;
        frame.RemoveAllViews();
        frame.AddView(content);
        if (activity is IBindable { DataContext: MainViewModel main })
            main.SelectedItem = viewModel;
        ScreenMessages.Subscribe(view, viewModel);
        if (view is ScreenFragment screen)
        {
            screen.SetIsActive(true);
            screen.SetupScreenAsync();
            if (content.FindViewById(Resource.Id.web_view) != null)
                new WebViewPresenter(screen, new WalletBridgeFactory()).SetListener(viewModel as IPageListener);
        }
    }
}

public static class PageNavigator
{
    public static void Navigate(IWebViewHandle viewModel, object parameter, string name = "")
    {
        ViewMappingItem item = Dispatcher.Resolve<IViewMappingProvider>().FindMapping(viewModel.GetType(), name);
        if (item == null)
            throw new InvalidOperationException("No view is mapped to " + viewModel.GetType().Name + ".");
        if (typeof(Activity).IsAssignableFrom(item.ViewType))
        {
            Context context = (Context)ContextHelpers.GetCurrentActivity() ?? Application.Context;
            var intent = new Intent(context, item.ViewType);
            intent.PutExtra(ActivityHost.ViewModelIdExtra, PageStateStore.Put(viewModel));
            context.StartActivity(intent);
            return;
        }
        object view = ((ServiceContainer)Dispatcher.Container).Create(item.ViewType);
        ReflectionRegistry.GetSetter(item.ViewType, "DataContext")(view, viewModel);
        Dispatcher.Resolve<IViewPresenter>().Show(view, viewModel);
    }

    private static readonly Dictionary<IWebViewHandle, IPageHandler> Handlers = new Dictionary<IWebViewHandle, IPageHandler>();

    internal static void Track(IWebViewHandle viewModel, IPageHandler handler)
    {
        if (viewModel == null)
            return;
        lock (Handlers)
        {
            if (handler == null)
                Handlers.Remove(viewModel);
            else
                Handlers[viewModel] = handler;
        }
    }

    private static IPageHandler Find(IWebViewHandle viewModel)
    {
        lock (Handlers)
            return Handlers.TryGetValue(viewModel, out var handler) ? handler : null;
    }

    public static void Close(IWebViewHandle viewModel, object parameter)
    {
        Find(viewModel)?.Close();
    }

    public static Task<bool> GoBack(IWebViewHandle viewModel, CallContext context)
    {
        return Find(viewModel)?.OnBackPressed(context) ?? CompletedTask.False;
    }
}

public sealed class PageStateStore
{
    private static readonly Dictionary<string, object> Pending = new Dictionary<string, object>();

    public static string Put(object viewModel)
    {
        string id = Guid.NewGuid().ToString("N");
        lock (Pending)
            Pending[id] = viewModel;
        return id;
    }

    public static object Take(string id)
    {
        lock (Pending)
        {
            Pending.Remove(id, out object viewModel);
            return viewModel;
        }
    }
}

public sealed class PageOptions
{
}

public sealed class PageFactory
{
}

public interface IOperationManager
{
}

public interface IOperationCallbackManager
{
}

public sealed class NavigationService : IOperationManager, IOperationCallbackManager
{
}

public sealed class NavigationDispatcher
{
    public NavigationDispatcher(IOperationManager operations)
    {
    }
}

public sealed class NavigationPresenter
{
    public NavigationPresenter(IViewPresenter presenter, IOperationManager operations, PageStateStore store)
    {
    }
}

public sealed class NavigationProvider
{
    public NavigationProvider(ServiceContainer container, IViewPresenter presenter, PageStateStore store)
    {
    }
}

public sealed class NavigationCoordinator
{
    public NavigationCoordinator(IOperationCallbackManager callbacks, ServiceContainer container, IViewPresenter presenter, NavigationService navigation, IViewModelProvider viewModels, PageFactory pages, PageOptions options)
    {
    }
}

public sealed class PageLocator
{
    public PageLocator(PageFactory pages)
    {
    }
}

public class PageLoader : PageBase
{
}

public interface IPageHandler
{
    void Close();

    Task<bool> OnBackPressed(CallContext context);
}

public abstract class PageHandlerBase<TView> : IPageHandler where TView : class
{
    private PageBase _page;
    private TView _view;

    protected PageHandlerBase(ServiceContainer container, NavigationService navigationService, PageStateStore stateStore, PageFactory pageFactory, PageOptions options)
    {
    }

    protected PageBase GetPage()
    {
        return _page;
    }

    public void Show(TView view, IWebViewHandle viewModel, CallContext context)
    {
        _page = viewModel as PageBase;
        _view = view;
        if (!CanNavigate(view, context))
            return;
        Subscribe(view, context);
        PageNavigator.Track(viewModel, this);
        try
        {
            ApplyState(view, true, context);
        }
        catch
        {
            Unsubscribe(view);
            PageNavigator.Track(viewModel, null);
            throw;
        }
    }

    public void Close()
    {
        Release(_view);
    }

    public Task<bool> OnBackPressed(CallContext context)
    {
        return HandleBackPressed(context);
    }

    protected virtual Task<bool> HandleBackPressed(CallContext context)
    {
        return CompletedTask.False;
    }

    protected abstract void ApplyState(TView view, bool value, CallContext context);

    protected abstract bool CanNavigate(TView view, CallContext context);

    protected abstract void Subscribe(TView view, CallContext context);

    protected abstract void Unsubscribe(TView view);

    protected abstract void Release(TView view);

    // The view is gone: the page stops being live and its navigation state is dropped.
    protected void OnStateChanged(object sender, EventArgs e)
    {
        Unsubscribe(_view);
        PageNavigator.Track(_page, null);
        _page?.GetContext().GetState().Clear();
    }
}

public interface IIntentRouter
{
    IList<IWebViewHandle> GetUrlProcessorServices(Intent intent);
}

public sealed class IntentRouter : IIntentRouter
{
    public IList<IWebViewHandle> GetUrlProcessorServices(Intent intent)
    {
        if (intent?.Data == null)
            return Array.Empty<IWebViewHandle>();
        return new IWebViewHandle[] { new DeepLinkViewModel { UriNavigationInfo = intent.Data.ToString() } };
    }
}

public sealed class ActivityLifecycleMessage
{
}

public sealed class BackButtonMessage
{
}

public sealed class LoadEvent
{
}

public sealed class ReadyEvent
{
}

public sealed class ScrollEvent
{
    private readonly int _position;

    public ScrollEvent(int position)
    {
        _position = position;
    }

    public int e()
    {
        return _position;
    }
}
