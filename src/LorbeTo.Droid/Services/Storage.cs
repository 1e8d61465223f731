using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

public class FileStorage : ISecureStorage
{
    private static readonly object s_Lock = new object();
    private static HashSet<string> s_Names;

    public static string RootPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "storage");

    public static bool NeedsExternalPermission()
    {
        int sdk = (int)Android.OS.Build.VERSION.SdkInt;
        return sdk >= 23 && sdk < 29;
    }

    public static void Reload()
    {
        lock (s_Lock)
        {
            s_Names = null;
        }
    }

    public IReadOnlyCollection<string> GetNames()
    {
        lock (s_Lock)
        {
            if (s_Names == null)
            {
                s_Names = Directory.Exists(RootPath) ? new HashSet<string>(Directory.GetFiles(RootPath).Select(Path.GetFileName)) : new HashSet<string>();
            }
            return s_Names.ToList();
        }
    }
}

public static class StorageAccess
{
    private static Func<Task<bool>> s_ReadCheck;
    private static Func<Task<bool>> s_WriteCheck;

    public static void SetReadPermissionCheck(Func<Task<bool>> check)
    {
        s_ReadCheck = check;
    }

    public static void SetWritePermissionCheck(Func<Task<bool>> check)
    {
        s_WriteCheck = check;
    }

    public static Task<bool> CheckReadAsync()
    {
        return s_ReadCheck?.Invoke() ?? Task.FromResult(true);
    }

    public static Task<bool> CheckWriteAsync()
    {
        return s_WriteCheck?.Invoke() ?? Task.FromResult(true);
    }
}

public static class ImagePicker
{
    private static Func<bool> s_ShowCondition = () => true;
    private static Func<bool> s_RefreshCondition = () => true;
    private static Func<Task<Activity>> s_ActivityProvider;
    private static Activity s_Activity;

    public static bool IsShown => s_Activity != null;

    public static bool CanRefresh => s_RefreshCondition();

    public static void SetShowCondition(Func<bool> condition)
    {
        s_ShowCondition = condition;
    }

    public static void SetRefreshCondition(Func<bool> condition)
    {
        s_RefreshCondition = condition;
    }

    public static void SetActivityProvider(Func<Task<Activity>> provider)
    {
        s_ActivityProvider = provider;
    }

    public static async Task<bool> ShowAsync()
    {
        if (!s_ShowCondition())
        {
            return false;
        }
        s_Activity = await s_ActivityProvider().ConfigureAwait(false);
        return s_Activity != null;
    }

    public static IDisposable Suspend()
    {
        bool wasShown = Interlocked.Exchange(ref s_Activity, null) != null;
        return new SuspendScope(wasShown);
    }

    private sealed class SuspendScope : IDisposable
    {
        private bool m_Reopen;

        public SuspendScope(bool reopen)
        {
            this.m_Reopen = reopen;
        }

        public void Dispose()
        {
            if (this.m_Reopen)
            {
                this.m_Reopen = false;
                ShowAsync();
            }
        }
    }
}

public class ApplicationSettings : ISettingsStore, IAccountStore, IKeyStorage
{
    private readonly List<IAccount> m_Accounts = new List<IAccount>();

    public string AppCenterSecret { get; } = Application.Context.Resources.GetString(Resource.String.app_center_secret);

    public IList<IAccount> Accounts => this.m_Accounts;

    public IReadOnlyList<IAccount> GetAccounts()
    {
        return this.m_Accounts;
    }

    public void Add(IKeyReference account)
    {
        this.m_Accounts.Add((IAccount)account);
    }
}
