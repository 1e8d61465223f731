using System;
using System.Threading;
using System.Threading.Tasks;

public interface IPageInfo
{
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
    private const string CallPrefix = "wallet:";
    private const string Script = "window.wallet=window.wallet||{};wallet.call=function(n,a){location.href='wallet:'+n+'?'+encodeURIComponent(a);};";
    private readonly WebViewPresenter _presenter;

    public WalletBridgeService(WebViewPresenter presenter)
    {
        _presenter = presenter;
    }

    public string eha()
    {
        return "about:blank";
    }

    public string ehz(string url)
    {
        int query = url.IndexOf('?');
        return url.StartsWith(CallPrefix, StringComparison.Ordinal) && query > 0 ? Uri.UnescapeDataString(url.Substring(query + 1)) : null;
    }

    public void e6d(string url)
    {
        if (url.StartsWith("http", StringComparison.Ordinal))
            _presenter.EvaluateScript(Script);
    }

    public async Task<string> eho(string url, CancellationToken token)
    {
        await Task.Yield();
        token.ThrowIfCancellationRequested();
        string value = ehz(url);
        return value == null ? null : _presenter.BuildWalletCall(url.Substring(CallPrefix.Length, url.IndexOf('?') - CallPrefix.Length), Newtonsoft.Json.JsonConvert.ToString(value), true);
    }
}

public sealed class WalletBridgeFactory
{
    public WalletBridgeService ehq(WebViewPresenter presenter)
    {
        return new WalletBridgeService(presenter);
    }
}
