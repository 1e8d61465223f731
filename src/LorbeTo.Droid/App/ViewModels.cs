using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;

public sealed class ViewModelFactory
{
    private readonly IViewModelProvider _provider;

    public ViewModelFactory(IViewModelProvider provider)
    {
        _provider = provider;
    }

    public static IWebViewHandle Create()
    {
        if (!AndroidBindingModule.IsLoaded)
            return new SplashViewModel();
        return Dispatcher.Resolve<ViewModelFactory>()._provider.GetViewModel(typeof(MainViewModel));
    }
}

public class DeepLinkViewModel : PageBase
{
    public string UriNavigationInfo { get; set; }
}

public sealed class SplashViewModel : DeepLinkViewModel
{
    private int _continued;

    public SplashViewModel()
    {
        AndroidBindingModule.Loaded += OnLoaded;
        if (AndroidBindingModule.IsLoaded)
            OnLoaded(null, EventArgs.Empty);
    }

    private void OnLoaded(object sender, EventArgs e)
    {
        AndroidBindingModule.Loaded -= OnLoaded;
        Dispatcher.e().m3(Continue, DispatchPriority.Normal, CancellationToken.None);
    }

    private void Continue()
    {
        var activity = ContextHelpers.GetCurrentActivity() as ActivityHost;
        if (activity == null || activity.DataContext != this || Interlocked.Exchange(ref _continued, 1) == 1)
            return;
        var intent = new Android.Content.Intent(activity, activity.GetType());
        if (UriNavigationInfo != null)
            intent.SetData(Android.Net.Uri.Parse(UriNavigationInfo));
        activity.Finish();
        activity.StartActivity(intent);
    }
}

public sealed class MainViewModel : PageBase, IViewModelHolder<ViewModelItem<object>>
{
    private readonly List<ViewModelItem<object>> _restoreItems = new List<ViewModelItem<object>>();
    private object _selectedItem;

    // The drawer's pages, in its order; choosing one navigates to it.
    public MainViewModel(IViewModelProvider provider)
    {
        Pages = new[] { typeof(ContextFourteen), typeof(ContextEight), typeof(DrawerPageContext), typeof(ContextFifteen) }.Select(provider.GetViewModel).ToList();
        OpenPageCommand = new ActionCommand(page => PageNavigator.Navigate((IWebViewHandle)page, null));
    }

    public IList<IWebViewHandle> Pages { get; }

    public ICommand OpenPageCommand { get; }

    // The page on screen, whose menu the toolbar shows.
    public object SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            OnPropertyChanged(nameof(SelectedItem));
        }
    }

    public object GetContent()
    {
        return SelectedItem;
    }

    public IEnumerable<ViewModelItem<object>> GetRestoreItems()
    {
        return _restoreItems;
    }
}

public sealed class Notifications : NotifyBase
{
    public static readonly Notifications Instance = new Notifications();

    private int _notificationCount;

    public int NotificationCount
    {
        get => _notificationCount;
        set
        {
            if (_notificationCount == value)
                return;
            _notificationCount = value;
            OnPropertyChanged(nameof(NotificationCount));
        }
    }
}
