using System;
using System.Threading;
using System.Threading.Tasks;

public interface IPageInfo
{
    string GetWebViewTitle();

    string GetPageUrl();

    string ou();
}

public interface IPageListener
{
    void e0c(string url);

    void e0q(int progress);

    void e01(string url);
}

public sealed class WalletBridgeService
{
    private readonly WebViewPresenter _presenter;

    public WalletBridgeService(WebViewPresenter presenter)
    {
        _presenter = presenter;
    }

    public string eha()
    {
        throw new NotImplementedException();
    }

    public string ehz(string url)
    {
        throw new NotImplementedException();
    }

    public void e6d(string url)
    {
        throw new NotImplementedException();
    }

    public Task<string> eho(string url, CancellationToken token)
    {
        throw new NotImplementedException();
    }
}

public sealed class WalletBridgeFactory
{
    public WalletBridgeService ehq(WebViewPresenter presenter)
    {
        return new WalletBridgeService(presenter);
    }
}
