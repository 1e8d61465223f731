using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Xunit;

public class MediaBrowserTests
{
    sealed class Clip : PageBase, IVideoViewModel
    {
        public string LoadedUrl => "https://cdn.example/clip.mp4";
    }

    sealed class Tabs : IPageListener
    {
        public readonly List<string> Events = new List<string>();
        public void e0c(string url) => Events.Add("start " + url);
        public void e0q(int progress) => Events.Add(progress.ToString());
        public void e01(string url) => Events.Add("finish " + url);
    }

    static (VideoActivity, Clip) OpenVideo()
    {
        MediaApp.Shell();
        var clip = new Clip();
        PageNavigator.Navigate(clip, null);
        Application.RunPending();
        return ((VideoActivity)Application.Activities.Last(), clip);
    }

    [Fact]
    public void VideoPlaysLoopedFullScreenAndBackFinishes()
    {
        var (activity, clip) = OpenVideo();
        var video = activity.FindViewById<VideoView>(Resource.Id.video_view);

        Assert.True(activity.Window.Attributes.Flags.HasFlag(WindowManagerFlags.Fullscreen));
        Assert.Equal(clip.LoadedUrl, video.VideoUri.ToString());
        Assert.Same(video.Parent, video.MediaController.AnchorView);
        Assert.Equal(AppStrings.Loading, ((VideoSession)clip.BusyInfo).Message);
        Application.RunPending();
        Assert.False(clip.IsBusy);
        Assert.True(video.Player.IsPlaying && video.Player.Looping);

        video.MediaController.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back));
        Assert.False(activity.IsFinishing);
        video.MediaController.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back));
        Assert.True(activity.IsFinishing);
        Application.RunPending();
    }

    [Fact]
    public void CancellingVideoProgressClosesActivity()
    {
        var (activity, clip) = OpenVideo();
        ((VideoSession)clip.BusyInfo).Cancellation.Cancel();
        Assert.True(activity.IsFinishing);
        Application.RunPending();
    }

    static (WebView, WebViewPresenter, Tabs) OpenBrowser()
    {
        var shell = MediaApp.Shell();
        PageNavigator.Navigate(new ContextEight(), null);
        var web = shell.FindViewById<WebView>(Resource.Id.web_view);
        var presenter = (WebViewPresenter)web.Listener;
        var tabs = new Tabs();
        presenter.SetListener(tabs);
        Application.RunPending();
        return (web, presenter, tabs);
    }

    [Fact]
    public void BrowserPageAddressFollowsTheLoadedPage()
    {
        var shell = MediaApp.Shell();
        var main = (MainViewModel)((IBindable)shell).DataContext;
        var browser = main.Pages.OfType<ContextEight>().Single();
        main.OpenPageCommand.Execute(browser);
        var web = shell.FindViewById<WebView>(Resource.Id.web_view);
        ((WebViewPresenter)web.Listener).LoadPage("https://a.example/", false);
        MediaApp.RunUntil(() => browser.SearchText == "https://a.example/");
        var address = (EditText)((ViewGroup)shell.FindViewById<ViewGroup>(Resource.Id.content_frame).GetChildAt(0)).GetChildAt(0);
        Assert.Equal(("https://a.example/", false), (address.Text, browser.IsBusy));
    }

    [Fact]
    public void WalletCallBeforeTheFirstPageIsAnswered()
    {
        var shell = MediaApp.Shell();
        PageNavigator.Navigate(new ContextEight(), null);
        var web = shell.FindViewById<WebView>(Resource.Id.web_view);
        ((WebViewPresenter)web.Listener).NavigateToUrl("wallet:echo?early");
        MediaApp.RunUntil(() => web.EvaluatedScripts.Count > 0);
        Assert.Equal(new[] { "wallet.echo(\"early\")" }, web.EvaluatedScripts);
    }

    [Fact]
    public void BrowserLoadsPagesInjectsBridgeAndAnswersWalletCalls()
    {
        var (web, presenter, tabs) = OpenBrowser();
        Assert.Equal(new[] { "start about:blank", "100", "finish about:blank" }, tabs.Events);

        presenter.LoadPage("https://a.example/", false);
        presenter.OnPageStarted(web, "https://a.example/", null);
        Assert.Equal("https://a.example/", ((IPageInfo)presenter).ou());
        MediaApp.RunUntil(() => web.EvaluatedScripts.Count > 0);
        Assert.Equal(("https://a.example/", "https://a.example/"), (presenter.GetPageUrl(), presenter.GetWebViewTitle()));
        Assert.Contains("wallet.call=", web.EvaluatedScripts[0]);

        web.LoadUrl("wallet:echo?hi%20there");
        MediaApp.RunUntil(() => web.EvaluatedScripts.Count > 1);
        Assert.Equal("wallet.echo(\"hi there\")", web.EvaluatedScripts[1]);
        Assert.Equal("hi there", presenter.R("wallet:echo?hi%20there"));
        Assert.Null(presenter.R("https://a.example/?x"));
    }

    [Fact]
    public void BrowserNavigationActsOnWebViewAndStaleScriptsAreDropped()
    {
        var (web, presenter, tabs) = OpenBrowser();
        presenter.LoadPage("https://a.example/", false);
        presenter.LoadPage("https://b.example/", false);
        Application.RunPending();
        presenter.NavigateBack();
        Assert.Equal("https://a.example/", web.Url);
        Assert.True(presenter.HasForwardHistory());
        presenter.NavigateForward();
        Assert.Equal("https://b.example/", web.Url);

        tabs.Events.Clear();
        presenter.ReloadFresh();
        presenter.StopPageLoad();
        presenter.ReloadPage();
        Application.RunPending();
        Assert.Equal(new[] { "start https://b.example/", "100", "finish https://b.example/" }, tabs.Events);

        web.LoadUrl("wallet:echo?late");
        Application.RunPending();
        presenter.ResetToBlank();
        MediaApp.RunUntil(() => !presenter.HasBackHistory());
        Application.RunMainLoop(TimeSpan.FromMilliseconds(50));
        Assert.DoesNotContain(web.EvaluatedScripts, script => script.Contains("late"));
        Assert.Equal("about:blank", web.Url);
    }
}
