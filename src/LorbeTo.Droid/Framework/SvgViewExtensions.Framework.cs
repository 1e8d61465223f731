using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

public static partial class SvgViewExtensions
{
    public static Task SetSvgAsync<TView>(TView view, Action<TView, Drawable> apply, string name, Color color, int width, int height) where TView : View
    {
        return Task.Run(() => JavaSupportFacade.CreateRoundedBitmapDrawable(JavaSupportFacade.CreateThumbnail(name, width, height == 0 ? width : height), (int)color))
            .ContinueWith(task => Dispatcher.e().m3(() =>
            {
                if (IsAlive(view))
                    apply(view, task.Result);
            }, DispatchPriority.Normal, CancellationToken.None), TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
    }

    // Drops a popup below the view holding its layout (a plain list when none is given), bound to dataContext or the view's own.
    static void ShowPopupCore(View view, bool ignore, bool wrapContentWidth, bool toolbar, int? margin, int yOffset, Action<View> afterInflate, bool ignoreDropDownApi, object dataContext, int? layoutId)
    {
        ClosePopup(false);
        View content = layoutId > 0 ? LayoutInflater.From(view.Context).Inflate(layoutId.Value, null) : new Android.Widget.LinearLayout(view.Context, null);
        BindingHelpers.AddBindingsFromView(content, dataContext ?? BindingHelpers.GetDataContext(view));
        afterInflate?.Invoke(content);
        var popup = new Android.Widget.PopupWindow(content, wrapContentWidth ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, true);
        popup.ShowAsDropDown(view, margin ?? 0, yOffset);
        popupReference = new WeakReference(popup);
    }
}

public static class Colors
{
    public static readonly Color Default = Color.ParseColor("#212121");
    public static readonly Color Accent = Color.ParseColor("#21C0B7");
    public static readonly Color Available = Color.ParseColor("#21C0B7");
    public static readonly Color Error = Color.ParseColor("#E53935");
    public static readonly Color Highlight = Color.ParseColor("#E0E0E0");
    public static readonly Color Icon = Color.ParseColor("#757575");
    public static readonly Color Primary = Color.ParseColor("#1A237E");
    public static readonly Color Subtitle = Color.ParseColor("#9E9E9E");
    public static readonly Color Surface = Color.ParseColor("#FFFFFF");
}

public static class AppInfo
{
    public static string VersionNumber => typeof(AppInfo).Assembly.GetName().Version.ToString(3);
}

public sealed class BusyImageCallback
{
    public static readonly BusyImageCallback Instance = new BusyImageCallback();

    private BusyImageCallback()
    {
    }
}

public static class ViewHelpers
{
    public static class SwipeRefresh
    {
        public static void SetEnabled(Android.Support.V4.Widget.SwipeRefreshLayout swipeRefresh, bool value)
        {
            swipeRefresh.Enabled = value;
        }
    }
}

public sealed class VideoSession
{
    public VideoSession(string message, CancellationTokenSource cancellation)
    {
        Message = message;
        Cancellation = cancellation;
    }

    public string Message { get; }

    public CancellationTokenSource Cancellation { get; }
}

public static class TimeExtensions
{
    public static TimeSpan Seconds(this double value)
    {
        return TimeSpan.FromSeconds(value);
    }
}
