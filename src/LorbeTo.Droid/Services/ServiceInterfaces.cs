using System.Collections.Generic;
using System.Threading.Tasks;

// The service roles that the app's registrations name. The classes beside them implement them:
// MessagePresenter is the IDialogHost, DialogService the IDialogService, MessageBoxService the
// IAlertService, ApplicationSettings the ISettingsStore and IAccountStore, FileStorage the
// ISecureStorage, WalletManager the IWalletProvider and IWalletStore, KeyImporter the IImportService,
// WalletApiClient the ITransactionApi, IBalanceProvider, ITokenRegistry and IAppDirectory, and
// TransactionService the ITokenProvider.

public interface IHasDisplayName
{
    string DisplayName { get; }
}

public interface IIdentifiable { }

public interface IDialogHost
{
    Task<bool> ShowAsync(string title, string message, string okText, string cancelText);
}

public interface IDialogService
{
    Task<bool> ConfirmAsync(string title, string message, string okText, string cancelText);
}

public interface IAlertService { }

public interface ISettingsStore
{
    string AppCenterSecret { get; }
}

public interface ISecureStorage { }

public interface IAccountStore
{
    IReadOnlyList<IAccount> GetAccounts();
}

public interface IWalletStore { }

public interface IWalletProvider { }

public interface IImportService { }

public interface IBalanceProvider { }

public interface ITransactionApi { }

public interface ITokenRegistry { }

public interface ITokenProvider { }

public interface IAppDirectory { }
