public class WalletManager : IWalletProvider, IWalletStore, IKeyObserver
{
    private readonly System.Collections.Generic.List<IAccount> m_Observed = new System.Collections.Generic.List<IAccount>();

    public WalletManager(IAccountStore accounts, IEntropySource entropy, ISecureStorage storage, ICryptoContext cryptoContext)
    {
    }

    public System.Collections.Generic.IReadOnlyList<IAccount> Observed => this.m_Observed;

    public void Attach(IAccount account)
    {
        this.m_Observed.Add(account);
    }
}

public class WalletService
{
    public WalletService(ISettingsStore settings, IViewModelProvider viewModelProvider, IWalletStore walletStore, ISecureStorage storage, PageOptions options, IBalanceProvider balanceProvider, IEntropySource entropy, IAlertService alertService, PageFactory pageFactory, INetworkSettings networkSettings, ErrorType errorType)
    {
    }
}

public class WalletApiClient : ITransactionApi, IBalanceProvider, ITokenRegistry, IAppDirectory
{
    public WalletApiClient(IWalletStore walletStore, INetworkSettings networkSettings)
    {
    }
}

public class TransactionService : ITokenProvider
{
    public TransactionService(ITransactionApi api, ITokenRegistry tokens, IWalletStore walletStore)
    {
    }
}

public class KeyImporter : IImportService
{
    public KeyImporter(ICryptoContext cryptoContext)
    {
    }
}

public class AddressValidator
{
    public AddressValidator(ICryptoContext cryptoContext)
    {
    }
}

public class HttpRequestProvider
{
}

public class SecureRandomProvider
{
    public SecureRandomProvider(IEntropySource entropy)
    {
    }
}
