// Stands in for Mono.Android's Android.Content (contexts, intents, content resolver, clipboard), Android.Content.PM, Android.Content.Res and Android.Net.Uri.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ClipboardService = "clipboard";

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Resources Resources => Resources.Shared;
        public virtual ContentResolver ContentResolver => ContentResolver.Shared;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return name == InputMethodService ? InputMethodManager.Shared : name == ClipboardService ? ClipboardManager.Shared : null;
        }

        public virtual void StartActivity(Intent intent) => Android.App.Application.StartActivity(intent);

        public virtual Permission CheckSelfPermission(string permission)
        {
            return Android.App.Application.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";

        readonly Dictionary<string, string> m_extras = new Dictionary<string, string>();

        public Intent() { }
        public Intent(string action) => Action = action;

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type) => ComponentType = type;

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }

        public Type ComponentType { get; set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            m_extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => m_extras.TryGetValue(name, out var value) ? value : null;
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Positive = -1
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public interface IDialogInterface
    {
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Shared = new ContentResolver();

        // Opens file: URIs and plain paths from the machine's file system.
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            string path = uri.Scheme == null || uri.Scheme == "file" ? uri.Path : null;
            if (path == null || !File.Exists(path))
                throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            return File.OpenRead(path);
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        internal static readonly ClipboardManager Shared = new ClipboardManager();

        public string Text { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();

        // The app's resource values: resource id -> value text as in Resources/values (e.g. "#FF21C0B7").
        public static Func<int, string> ValueResolver;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id) => ValueResolver?.Invoke(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.ParseColor(GetString(id));

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int color) => DefaultColor = color;

        public int DefaultColor { get; }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.0f;
        public float ScaledDensity { get; set; } = 2.0f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string m_text;
        readonly System.Uri m_uri;

        Uri(string text)
        {
            m_text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out m_uri);
        }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public string Scheme => m_uri?.Scheme;
        public string Host => m_uri?.Host;
        public string Path => m_uri == null ? m_text : m_uri.IsFile ? m_uri.LocalPath : m_uri.AbsolutePath;

        public override string ToString() => m_text;
        public override bool Equals(object obj) => obj is Uri other && other.m_text == m_text;
        public override int GetHashCode() => m_text.GetHashCode();
    }
}
