using System;

public sealed class WalletApplication : ServiceProvider
{
    private readonly Func<FileStorage> _storageFactory;
    private readonly Func<Exception, bool> _isApplicationException;
    private readonly Action<IModuleContext> _moduleInitializer;

    public WalletApplication(Func<bool> isConnected, Func<FileStorage> storageFactory, Func<Exception, bool> isApplicationException, Version version, Action<IModuleContext> moduleInitializer)
    {
        _storageFactory = storageFactory;
        _isApplicationException = isApplicationException;
        _moduleInitializer = moduleInitializer;
    }

    public static new WalletApplication Current => (WalletApplication)ServiceProvider.Current;

    public ThemeOption Theme { get; set; }

    public bool HighContrast { get; set; }

    public ThemeOption GetTheme()
    {
        return Theme;
    }

    public bool IsHighContrast()
    {
        return HighContrast;
    }

    public FileStorage CreateStorage()
    {
        return _storageFactory();
    }

    public bool IsApplicationException(Exception exception)
    {
        return _isApplicationException(exception);
    }

    public override Type GetActivityType()
    {
        return typeof(MainViewModel);
    }

    public override void Start(IDependencyContainer container)
    {
        base.Start(container);
        var mappings = new ViewMappingProvider();
        container.BindToConstant(typeof(IViewMappingProvider), mappings);
        container.BindToConstant(typeof(WalletApplication), this);
        container.BindToConstant(typeof(PageOptions), new PageOptions());
        container.BindToConstant(typeof(PageStateStore), new PageStateStore());
        container.BindToConstant(typeof(PageFactory), new PageFactory());
        var navigation = new NavigationService();
        container.BindToConstant(typeof(NavigationService), navigation);
        container.BindToConstant(typeof(IOperationManager), navigation);
        container.BindToConstant(typeof(IOperationCallbackManager), navigation);
        container.Bind(typeof(IViewPresenter), typeof(ViewManager), true);
        container.Bind(typeof(IViewModelProvider), typeof(ViewModelProvider), true);
        container.BindToConstant(typeof(IIntentRouter), new IntentRouter());
        container.BindToConstant(typeof(ISecureStorage), CreateStorage());
        container.Bind(typeof(ISettingsStore), typeof(ApplicationSettings), true);
        container.Bind(typeof(IAccountStore), typeof(ApplicationSettings), true);
        container.Bind(typeof(IKeyStorage), typeof(ApplicationSettings), true);
        container.Bind(typeof(IKeyObserver), typeof(WalletManager), true);
        container.Bind(typeof(IDialogHost), typeof(MessagePresenter), true);
        container.Bind(typeof(IDialogService), typeof(DialogService), true);
        container.Bind(typeof(IAlertService), typeof(MessageBoxService), true);
        container.Bind(typeof(IWalletProvider), typeof(WalletManager), true);
        container.Bind(typeof(IWalletStore), typeof(WalletManager), true);
        container.Bind(typeof(IImportService), typeof(KeyImporter), true);
        container.Bind(typeof(ITransactionApi), typeof(WalletApiClient), true);
        container.Bind(typeof(IBalanceProvider), typeof(WalletApiClient), true);
        container.Bind(typeof(ITokenRegistry), typeof(WalletApiClient), true);
        container.Bind(typeof(IAppDirectory), typeof(WalletApiClient), true);
        container.Bind(typeof(ITokenProvider), typeof(TransactionService), true);
        container.Bind(typeof(ErrorType), typeof(ErrorType), true);
        container.BindToConstant(typeof(INetworkSettings), new MainNetworkSettings());
        container.BindToConstant(typeof(IEntropySource), new NativeEntropySource());
        container.Bind(typeof(ICryptoContext), typeof(CryptoContext), true);
        _moduleInitializer(new ModuleContext());
        AppBootstrap.RegisterTypeMappings(mappings);
        mappings.AddMapping(new ViewMappingItem(typeof(DeepLinkViewModel), typeof(ContentFragment), "", null));
        mappings.AddMapping(new ViewMappingItem(typeof(IVideoViewModel), typeof(VideoActivity), "", null));
        BindingSettings.GetResourceResolver().AddObject("notifications", Notifications.Instance);
    }
}
