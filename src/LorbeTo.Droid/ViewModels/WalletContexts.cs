using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

public class ContextFourteen : PageBase
{
    private AmountFormat m_TotalValue;
    private bool m_IsNeedBackup;

    public ContextFourteen(IBalanceProvider balanceProvider, IWalletProvider walletProvider, PageOptions options)
    {
        this.Coins = new ObservableList<CoinItemContext>();
        this.Coins.CollectionChanged += (sender, args) => OnPropertyChanged(nameof(this.IsCoinView));
        this.MenuItems = new List<MenuAction>();
        this.TotalValue = new AmountFormat(0m, null);
        this.RefreshCommand = new ActionCommand(parameter => Refresh());
        this.RemindMeLaterCommand = new ActionCommand(parameter => this.IsNeedBackup = false);
        this.ChangeCurrencyCommand = new ActionCommand(parameter =>
        {
            this.TotalValue = new AmountFormat(this.TotalValue.Item, (parameter as CurrencyOption)?.Symbol);
        });
        this.SortCommand = new ActionCommand(parameter =>
        {
            List<CoinItemContext> sorted = this.Coins.OrderByDescending(coin => coin.CurrencyBalance.Item ?? 0m).ToList();
            this.Coins.Clear();
            foreach (CoinItemContext coin in sorted)
            {
                this.Coins.Add(coin);
            }
        });
    }

    public string DrawerTitle => "Wallet";

    public IList<MenuAction> MenuItems { get; }

    public ObservableList<CoinItemContext> Coins { get; }

    public AmountFormat TotalValue
    {
        get { return this.m_TotalValue; }
        private set
        {
            this.m_TotalValue = value;
            OnPropertyChanged(nameof(this.TotalValue));
        }
    }

    public bool IsNeedBackup
    {
        get { return this.m_IsNeedBackup; }
        set
        {
            this.m_IsNeedBackup = value;
            OnPropertyChanged(nameof(this.IsNeedBackup));
        }
    }

    public bool HasRefreshIcon => true;

    public bool IsCoinView => this.Coins.Count != 0;

    public ICommand RefreshCommand { get; }

    public ICommand BackupCommand { get; }

    public ICommand RemindMeLaterCommand { get; }

    public ICommand ChangeCurrencyCommand { get; }

    public ICommand SortCommand { get; }

    public ICommand OpenWalletCommand { get; }

    private void Refresh()
    {
        this.TotalValue = new AmountFormat(this.Coins.Sum(coin => coin.CurrencyBalance.Item ?? 0m), this.TotalValue.CurrencySymbol);
    }
}

public class CoinItemContext
{
    public CoinItemContext(IWalletProvider walletProvider, IBalanceProvider balanceProvider, PageOptions options)
    {
        this.Balance = new AmountFormat(null, null);
        this.DefaultCoinBalance = new AmountFormat(null, null);
        this.CurrencyBalance = new AmountFormat(null, null);
    }

    public TokenEntry Coin { get; set; }

    public AmountFormat Balance { get; set; }

    public AmountFormat DefaultCoinBalance { get; set; }

    public AmountFormat CurrencyBalance { get; set; }

    public bool IsReadOnly { get; set; }
}

public class WalletDetailsContext : PageBase
{
    public WalletDetailsContext(ITokenProvider tokenProvider, PageOptions options)
    {
        this.Items = new ObservableList<TransactionItem>();
        this.TotalValue = new AmountFormat(null, null);
        this.RefreshCommand = new ActionCommand(parameter => this.ErrorMessage = null);
    }

    public ObservableList<TransactionItem> Items { get; }

    public IEnumerable<TransactionItem> FilterableItems => this.Items;

    public AmountFormat TotalValue { get; set; }

    public string NoDataMessage => "No transactions";

    public string ErrorMessage { get; set; }

    public ICommand RefreshCommand { get; }

    public ICommand ReceiveCommand { get; }
}

public class WelcomeContext : PageBase
{
    public WelcomeContext(IWalletProvider walletProvider, IImportService importService)
    {
    }

    public ICommand NewWalletCommand { get; }

    public ICommand ImportWalletCommand { get; }

    public ICommand WatchWalletCommand { get; }
}

public class ReceiveContext : PageBase
{
    public ReceiveContext(PageOptions options, IWalletProvider walletProvider)
    {
    }
}

public class DrawerPageContext : ListContext
{
    public DrawerPageContext(IAppDirectory directory)
    {
    }

    public string DrawerTitle => "DApps";
}

public class ContextFifteen : PageBase
{
    public string DrawerTitle => "Settings";
}

public class ContextEight : PageBase, IPageListener
{
    private object m_SelectedItem;
    private string m_SearchText;
    private IDisposable m_Loading;

    public ContextEight()
    {
        this.MenuItems = new List<MenuAction>();
        this.OpenItemCommand = new ActionCommand(parameter => this.SelectedItem = parameter);
    }

    public string DrawerTitle => "Browser";

    public object SelectedItem
    {
        get { return this.m_SelectedItem; }
        set
        {
            this.m_SelectedItem = value;
            OnPropertyChanged(nameof(this.SelectedItem));
        }
    }

    public IList<MenuAction> MenuItems { get; }

    public string SearchText
    {
        get { return this.m_SearchText; }
        set
        {
            if (this.m_SearchText == value)
            {
                return;
            }

            this.m_SearchText = value;
            OnPropertyChanged(nameof(this.SearchText));
        }
    }

    public ICommand OpenItemCommand { get; }

    // The browser's page events: the address follows the page, and loading shows as busy.
    void IPageListener.e0c(string url)
    {
        this.SearchText = url;
    }

    void IPageListener.e0q(int progress)
    {
        if (progress < 100)
        {
            this.m_Loading = this.m_Loading ?? ShowProgress(null);
            return;
        }

        this.m_Loading?.Dispose();
        this.m_Loading = null;
    }

    void IPageListener.e01(string url)
    {
        this.SearchText = url;
    }
}

public class ContextTwenty : PageBase
{
    public TransactionItem Transaction { get; set; }
}

public class ContextTen : ContextTwenty
{
    public bool IsFailed { get; set; }
}

public class ContextNineteen : ContextTwenty { }

public class ContextSix : ContextTwenty { }
