// Stands in for SelnerexMobile.JavaSupport, the maker's Java library: JavaSupportFacade (each member does what its caller needs), ImageScaler, its views and interfaces.
using System;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using SelnerexMobile.JavaSupport.Interfaces;

public static class JavaSupportFacade
{
    // context, launcher, buffer size, matcher, exception policy
    public static object[] FileSync { get; private set; }
    public static int[] Tint { get; private set; }
    public static bool[] DisplayFlags { get; private set; }

    static InputMethodManager Keyboard => InputMethodManager.Shared;
    static ClipboardManager Clipboard => ClipboardManager.Shared;

    public static void StartFileSync(Context context, object launcher, int bufferSize, object matcher, object exceptionPolicy) => FileSync = new[] { context, launcher, bufferSize, matcher, exceptionPolicy };
    public static void ApplyTint(int mode, int drawableId, int selectedDrawableId) => Tint = new[] { mode, drawableId, selectedDrawableId };
    public static void ConfigureFlags(bool isDark, bool isLight, bool isHighContrast) => DisplayFlags = new[] { isDark, isLight, isHighContrast };

    // The security check: 0 passes, 1 marks a rooted (test-keys) build.
    public static int GetDisplayDensity() => Build.Tags.Contains("test-keys") ? 1 : 0;

    public static bool IsOnline() => Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

    // "versionName-versionCode" from the manifest beside the app, else from its assembly version.
    public static string GetCacheDirectory()
    {
        var assembly = Android.App.Application.Context.GetType().Assembly;
        var version = assembly.GetName().Version;
        string manifest = Path.Combine(Path.GetDirectoryName(assembly.Location), "AndroidManifest.xml");
        var root = File.Exists(manifest) ? XDocument.Load(manifest).Root : new XElement("manifest");
        XNamespace android = "http://schemas.android.com/apk/res/android";
        string name = (string)root.Attribute(android + "versionName") ?? version.ToString(3);
        return name + "-" + ((string)root.Attribute(android + "versionCode") ?? version.Revision.ToString());
    }

    public static void SetViewTag(View view, string text) => Clipboard.Text = text;

    public static void MarkTextAsLink(EditText editText)
    {
        if (!string.IsNullOrEmpty(Clipboard.Text))
            editText.Text = Clipboard.Text;
    }

    public static void SetViewHeight(View view, int flags) => Keyboard.ShowSoftInput(view, (ShowFlags)flags);

    public static void SetViewPadding(View view, int flags)
    {
        view.AttachedWindow?.SetSoftInputMode(SoftInput.StateAlwaysVisible);
        Keyboard.ShowSoftInput(view, (ShowFlags)flags);
    }

    public static void RemoveFromParent(View view) => Keyboard.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
    public static void ResetImageView(ImageView imageView) => imageView.SetImageDrawable(null);
    public static void LoadScaledImage(ImageView imageView, string source, int width, int height, int placeholderColor, int radius) => LoadImage(imageView, source, placeholderColor);
    public static void LoadImageWithPlaceholder(ImageView imageView, string source, int size, int radius, int placeholderColor, bool fade) => LoadImage(imageView, source, placeholderColor);

    static void LoadImage(ImageView imageView, string source, int placeholderColor)
    {
        if (source == null)
            imageView.SetImageDrawable(new ColorDrawable(new Color(placeholderColor)));
        else
            imageView.SetImageURI(Android.Net.Uri.Parse(source));
    }

    public static void SetImageSized(ImageView imageView, string name, int width, int height) => imageView.SetImageDrawable(new BitmapDrawable(CreateThumbnail(name, width, height)));

    // No vector renderer here: the image is blank at the asked size.
    public static Bitmap CreateThumbnail(string name, int width, int height) => Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);

    public static Drawable CreateRoundedBitmapDrawable(Bitmap bitmap, int color)
    {
        var drawable = new BitmapDrawable(bitmap);
        drawable.SetColorFilter(new Color(color), PorterDuff.Mode.SrcIn);
        return drawable;
    }

    public static void SetImageAlpha(ImageView imageView, int color, bool hasColor) => imageView.ImageTintList = hasColor ? new ColorStateList(color) : null;
    public static void ScrollToTop(RecyclerView recyclerView) => recyclerView.SetLayoutManager(new LinearLayoutManager(recyclerView.Context, LinearLayoutManager.Horizontal, false));
    public static void SetRecyclerPosition(RecyclerView recyclerView, int columnCount) => recyclerView.SetLayoutManager(new GridLayoutManager(recyclerView.Context, columnCount));

    // The dApp carousel: horizontal, started in the middle of its repeated items.
    public static void ScrollRecyclerBy(RecyclerView recyclerView, int layoutId, int count)
    {
        ScrollToTop(recyclerView);
        recyclerView.ScrollToPosition(count * 2);
    }

    public static void RefreshRecyclerView(RecyclerView recyclerView) => recyclerView.GetAdapter()?.NotifyDataSetChanged();

    public static void PostRecyclerAction(RecyclerView recyclerView, int position, Java.Lang.IRunnable action)
    {
        recyclerView.ScrollToPosition(position);
        recyclerView.Post(action);
    }

    public static void StyleTextSpan(TextView textView, int color, string text, int start, int end) => textView.Text = text;
    public static void ResetTextView(TextView textView) => textView.PaintFlags |= PaintFlags.UnderlineText;
    public static void ShrinkTextToFit(TextView textView) { }
    public static void SetupFloatingButton(FloatingActionButton fab) => fab.Hide();

    public static void LoadWebPage(WebView webView, string url, IWebViewListener listener, IDC client)
    {
        webView.Listener = listener;
        webView.LoadUrl(url);
    }

    public static void LoadWebUrl(WebView webView, string javascript) => webView.EvaluateJavascript(javascript, null);
    public static void ReloadWebView(WebView webView) => webView.ClearCache(true);

    // Shows the view over the activity's content; the shown callback runs once it is up.
    public static void ShowDialogOverlay(View view, Activity activity, ISC shown, bool cancelable, IDialogInterfaceOnDismissListener dismissListener, View.IOnKeyListener keyListener)
    {
        view.SetOnKeyListener(keyListener);
        ((ViewGroup)activity.Window.DecorView).AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        view.Post(shown.OS);
    }

    public static void FadeInView(View view) => (view.Parent as ViewGroup)?.RemoveView(view);
}

public static class ImageScaler
{
    // Scales the bitmap to fit width x height, centred on a canvas of that size filled with the colour.
    public static Bitmap ResizeBitmap(Bitmap source, int width, int height, int color)
    {
        float scale = Math.Min((float)width / source.Width, (float)height / source.Height);
        int w = Math.Max(1, (int)(source.Width * scale)), h = Math.Max(1, (int)(source.Height * scale));
        var pixels = new int[w * h];
        Bitmap.CreateScaledBitmap(source, w, h, true).GetPixels(pixels, 0, w, 0, 0, w, h);
        var result = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
        result.EraseColor(color);
        result.SetPixels(pixels, 0, w, (width - w) / 2, (height - h) / 2, w, h);
        return result;
    }
}

namespace SelnerexMobile.JavaSupport.Interfaces
{
    public interface ICC
    {
        void OnPreviewFrame(byte[] data, int width, int height, int rotation);
        void OnCameraOpened();
        void OnCameraClosed();
        void OnActivityResult(int requestCode, Result resultCode, Intent data);
    }

    public interface ICIS
    {
        Bitmap CreateQrCode(string data, int height, int width);
    }

    public interface ISC
    {
        void OS();
    }

    public interface IWebViewListener
    {
        void Ra(string p0);
        void OnPC(int p0);
        void OnPF(WebView p0, string p1);
        void OnPS(WebView p0, string p1, Bitmap p2);
    }

    public interface IDC
    {
    }

    public interface IWC
    {
    }
}
