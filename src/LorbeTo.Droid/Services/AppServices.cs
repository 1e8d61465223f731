public class WalletManager : IWalletProvider, IWalletStore, IKeyObserver
{
    private readonly System.Collections.Generic.List<IAccount> m_Observed = new System.Collections.Generic.List<IAccount>();
    private readonly IAccountStore m_Accounts;
    private readonly IEntropySource m_Entropy;
    private readonly ISecureStorage m_Storage;
    private readonly ICryptoContext m_CryptoContext;

    public WalletManager(IAccountStore accounts, IEntropySource entropy, ISecureStorage storage, ICryptoContext cryptoContext)
    {
        this.m_Accounts = accounts;
        this.m_Entropy = entropy;
        this.m_Storage = storage;
        this.m_CryptoContext = cryptoContext;
    }

    public System.Collections.Generic.IReadOnlyList<IAccount> Observed => this.m_Observed;

    public void Attach(IAccount account)
    {
        this.m_Observed.Add(account);
    }
}

public class WalletService
{
    private readonly ISettingsStore m_Settings;
    private readonly IViewModelProvider m_ViewModelProvider;
    private readonly IWalletStore m_WalletStore;
    private readonly ISecureStorage m_Storage;
    private readonly PageOptions m_Options;
    private readonly IBalanceProvider m_BalanceProvider;
    private readonly IEntropySource m_Entropy;
    private readonly IAlertService m_AlertService;
    private readonly PageFactory m_PageFactory;
    private readonly INetworkSettings m_NetworkSettings;
    private readonly ErrorType m_ErrorType;

    public WalletService(ISettingsStore settings, IViewModelProvider viewModelProvider, IWalletStore walletStore, ISecureStorage storage, PageOptions options, IBalanceProvider balanceProvider, IEntropySource entropy, IAlertService alertService, PageFactory pageFactory, INetworkSettings networkSettings, ErrorType errorType)
    {
        this.m_Settings = settings;
        this.m_ViewModelProvider = viewModelProvider;
        this.m_WalletStore = walletStore;
        this.m_Storage = storage;
        this.m_Options = options;
        this.m_BalanceProvider = balanceProvider;
        this.m_Entropy = entropy;
        this.m_AlertService = alertService;
        this.m_PageFactory = pageFactory;
        this.m_NetworkSettings = networkSettings;
        this.m_ErrorType = errorType;
    }
}

public class WalletApiClient : ITransactionApi, IBalanceProvider, ITokenRegistry, IAppDirectory
{
    private readonly IWalletStore m_WalletStore;
    private readonly INetworkSettings m_NetworkSettings;

    public WalletApiClient(IWalletStore walletStore, INetworkSettings networkSettings)
    {
        this.m_WalletStore = walletStore;
        this.m_NetworkSettings = networkSettings;
    }
}

public class TransactionService : ITokenProvider
{
    private readonly ITransactionApi m_Api;
    private readonly ITokenRegistry m_Tokens;
    private readonly IWalletStore m_WalletStore;

    public TransactionService(ITransactionApi api, ITokenRegistry tokens, IWalletStore walletStore)
    {
        this.m_Api = api;
        this.m_Tokens = tokens;
        this.m_WalletStore = walletStore;
    }
}

public class KeyImporter : IImportService
{
    private readonly ICryptoContext m_CryptoContext;

    public KeyImporter(ICryptoContext cryptoContext)
    {
        this.m_CryptoContext = cryptoContext;
    }
}

public class AddressValidator
{
    private readonly ICryptoContext m_CryptoContext;

    public AddressValidator(ICryptoContext cryptoContext)
    {
        this.m_CryptoContext = cryptoContext;
    }
}

public class HttpRequestProvider
{
}

public class SecureRandomProvider
{
    private readonly IEntropySource m_Entropy;

    public SecureRandomProvider(IEntropySource entropy)
    {
        this.m_Entropy = entropy;
    }
}
