// Stands in for Mono.Android's Android.Webkit: a WebView without a network that keeps its history, reports page events to its listener and records scripts.
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Webkit;

public interface IValueCallback
{
    void OnReceiveValue(Java.Lang.Object value);
}

// A browser without a network: it keeps its history and reports page events to its listener.
public class WebView : Android.Widget.FrameLayout
{
    readonly List<string> m_history = new List<string>();
    readonly List<string> m_scripts = new List<string>();
    int m_index = -1, m_load;

    public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public SelnerexMobile.JavaSupport.Interfaces.IWebViewListener Listener { get; internal set; }

    public string Url => m_index >= 0 ? m_history[m_index] : null;
    public string Title { get; private set; }

    public IReadOnlyList<string> EvaluatedScripts => m_scripts;

    // Loads a web page; another scheme (a wallet link) goes to the listener instead.
    public void LoadUrl(string url)
    {
        string scheme = Android.Net.Uri.Parse(url).Scheme;
        if (Listener != null && scheme != null && scheme != "http" && scheme != "https" && scheme != "about" && scheme != "file" && scheme != "data")
        {
            Post(() => Listener.Ra(url));
            return;
        }
        m_history.RemoveRange(m_index + 1, m_history.Count - m_index - 1);
        m_history.Add(url);
        m_index++;
        Load();
    }

    void Load()
    {
        int load = ++m_load;
        string url = Url;
        Title = null;
        Post(() =>
        {
            if (load != m_load)
                return;
            Listener?.OnPS(this, url, null);
            Listener?.OnPC(100);
            Title = url;
            Listener?.OnPF(this, url);
        });
    }

    public bool CanGoBack() => m_index > 0;
    public bool CanGoForward() => m_index < m_history.Count - 1;

    public void GoBack()
    {
        if (CanGoBack())
        {
            m_index--;
            Load();
        }
    }

    public void GoForward()
    {
        if (CanGoForward())
        {
            m_index++;
            Load();
        }
    }

    public void Reload()
    {
        if (Url != null)
            Load();
    }

    public void StopLoading() => m_load++;

    public void ClearHistory()
    {
        if (m_index < 0)
            return;
        m_history.RemoveRange(0, m_index);
        m_history.RemoveRange(1, m_history.Count - 1);
        m_index = 0;
    }

    public void ClearCache(bool includeDiskFiles)
    {
    }

    public void EvaluateJavascript(string script, IValueCallback resultCallback)
    {
        m_scripts.Add(script);
        resultCallback?.OnReceiveValue(null);
    }
}
