/*
 * Drives a WebView found in a ScreenFragment's content view and passes its page events to a
 * WalletBridgeService and an optional IPageListener. The constructor gets the service from the
 * factory and starts loading through JavaSupportFacade.LoadWebPage, passing this presenter as both
 * callback targets. OnPageStarted and OnPageFinished record the current URL and title, replace the
 * cancellation source for script work, and clear history when needed. NavigateToUrl asks the
 * service for a script for a URL and evaluates any non-empty result on the web view.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Webkit;
using SelnerexMobile.JavaSupport.Interfaces;

public class WebViewPresenter : Java.Lang.Object, IWebViewListener, IPageInfo, IDC, IWC
{
    #region Fields

    private readonly WebView _webView;
    private readonly WalletBridgeService _browserService;
    /// <summary>
    /// Set by LoadPage, then consumed and reset by the next OnPageStarted, so only that one
    /// navigation clears history.
    /// </summary>
    private bool _clearHistory;
    /// <summary>
    /// Replaced on every page start; both OnPageStarted and ResetToBlank cancel the previous one.
    /// </summary>
    private CancellationTokenSource _injectJsCancellationToken;
    private string _title;
    private string _url;
    private IPageListener _browserTabsListener;

    #endregion

    #region Constructors

    public WebViewPresenter(ScreenFragment fragment, WalletBridgeFactory factory)
    {
        // Needs fragment.ContentView to be non-null, which holds only after a DataContext has been
        // set on the fragment.
        _webView = fragment.ContentView.FindViewById<WebView>(2131231026);
        _browserService = factory.ehq(this);
        JavaSupportFacade.LoadWebPage(_webView, _browserService.eha(), this, this);
    }

    #endregion

    #region Page info

    public IPageListener GetListener()
    {
        return _browserTabsListener;
    }

    public void SetListener(IPageListener listener)
    {
        _browserTabsListener = listener;
    }

    public bool CanHandleUrls => true;

    public string GetWebViewTitle()
    {
        return _webView.Title;
    }

    public string GetPageUrl()
    {
        // Prefers the URL and falls back to the title, while ou prefers the title. After a page
        // starts, the title is null until the page finishes.
        return _url ?? _title;
    }

    string IPageInfo.ou()
    {
        return _title ?? _url;
    }

    public IWebViewHandle GetWebViewWrapper()
    {
        return (IWebViewHandle) BindingHelpers.e<WebView>(_webView);
    }

    #endregion

    #region Navigation

    /// <summary>
    /// For example, pluginName "pay" with args "1,2" gives "wallet.pay(1,2)".
    /// </summary>
    public string BuildWalletCall(string pluginName, string args, bool hasCallback)
    {
        return "wallet." + pluginName + "(" + args + ")";
    }

    public void EvaluateScript(string javascript)
    {
        // The liveness check runs inside the dispatched action, so a view that dies before the
        // action runs is skipped.
        Dispatcher.e().m3(() =>
        {
            if (SvgViewExtensions.IsAlive(_webView))
                JavaSupportFacade.LoadWebUrl(_webView, javascript);
        }, default(DispatchPriority), default(CancellationToken));
    }

    public bool HasBackHistory()
    {
        return SvgViewExtensions.IsAlive(_webView) && _webView.CanGoBack();
    }

    public bool HasForwardHistory()
    {
        return SvgViewExtensions.IsAlive(_webView) && _webView.CanGoForward();
    }

    public void NavigateBack()
    {
        if (SvgViewExtensions.IsAlive(_webView))
            _webView.GoBack();
    }

    public void NavigateForward()
    {
        if (SvgViewExtensions.IsAlive(_webView))
            _webView.GoForward();
    }

    public bool HasUrl()
    {
        return SvgViewExtensions.IsAlive(_webView) && _webView.Url != null;
    }

    public void ReloadPage()
    {
        if (SvgViewExtensions.IsAlive(_webView))
            _webView.Reload();
    }

    public void LoadPage(string link, bool clearHistory)
    {
        // The history flag is set only when a load actually starts.
        if (SvgViewExtensions.IsAlive(_webView))
        {
            _clearHistory = clearHistory;
            _webView.LoadUrl(link);
        }
    }

    public void StopPageLoad()
    {
        if (SvgViewExtensions.IsAlive(_webView))
            _webView.StopLoading();
    }

    public void ReloadFresh()
    {
        if (SvgViewExtensions.IsAlive(_webView))
        {
            JavaSupportFacade.ReloadWebView(_webView);
            _webView.Reload();
        }
    }

    public void ResetToBlank()
    {
        // Pending script work is cancelled before the blank page loads with history clearing on.
        // OnPageFinished also clears history for about:blank, compared case-insensitively.
        _injectJsCancellationToken?.Cancel();
        LoadPage("about:blank", true);
    }

    #endregion

    #region Page events

    public string ResolveWalletValue(string url)
    {
        return _browserService.ehz(url);
    }

    public void NavigateToUrl(string url)
    {
        IWebViewHandle handle = GetWebViewWrapper();
        // Without a handle the work runs directly and its errors are dropped; with one, it goes to
        // TaskRunner.x and errors propagate.
        if (handle == null)
        {
            ProcessUrlAsync(url, false);
            return;
        }
        TaskRunner.x(handle, () => ProcessUrlAsync(url, true), null, null);
    }

    public void OnProgressChanged(int newProgress)
    {
        GetListener()?.e0q(newProgress);
    }

    public void OnPageFinished(WebView view, string url)
    {
        _title = view.Title;
        _url = url;
        if ("about:blank".Equals(url, StringComparison.OrdinalIgnoreCase))
            view.ClearHistory();

        GetListener()?.e01(url);

        _browserService.e6d(url);
    }

    public void OnPageStarted(WebView view, string url, Bitmap favicon)
    {
        _url = url;
        _title = null;
        // Cancelling the previous source stops script work that was started for the page being
        // left.
        _injectJsCancellationToken?.Cancel();
        _injectJsCancellationToken = new CancellationTokenSource();
        GetListener()?.e0c(url);
        
        if (_clearHistory)
        {
            view.ClearHistory();
            _clearHistory = false;
        }
    }

    private async Task ProcessUrlAsync(string url, bool rethrow)
    {
        try
        {
            // The token is read when processing starts, so cancellation follows the page current
            // at that moment; before the first page starts there is none to follow.
            string script = await _browserService.eho(url, _injectJsCancellationToken?.Token ?? CancellationToken.None);
            if (!string.IsNullOrEmpty(script))
                EvaluateScript(script);
        }
        catch
        {
            // Only the call made through TaskRunner.x passes rethrow as true.
            if (rethrow)
                throw;
        }
    }

    #endregion

    #region Java client callbacks

    /// <summary>
    /// These short-named callbacks forward to the named methods above.
    /// </summary>
    public string R(string p0) => ResolveWalletValue(p0);

    public void Ra(string p0) => NavigateToUrl(p0);

    public void OnPC(int p0) => OnProgressChanged(p0);

    public void OnPF(WebView p0, string p1) => OnPageFinished(p0, p1);

    public void OnPS(WebView p0, string p1, Bitmap p2) => OnPageStarted(p0, p1, p2);

    #endregion
}
