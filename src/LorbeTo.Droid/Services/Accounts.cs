using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

public interface IAccount
{
    string Name { get; }
}

public interface IDisplayInfo
{
    string Title { get; }

    string Description { get; }
}

public interface IInitializable
{
}

public interface IVerifiable
{
}

public interface IKeyStorage
{
    void Add(IKeyReference account);
}

public interface IKeyObserver
{
    void Attach(IAccount account);
}

public interface INetworkService
{
}

public sealed class Optional<T>
{
    private readonly T m_Value;

    public Optional(T value)
    {
        this.m_Value = value;
    }

    public T GetValue()
    {
        return this.m_Value;
    }
}

public sealed class WalletAction
{
    private readonly Func<Task> m_Run;

    private WalletAction(Func<Task> run)
    {
        this.m_Run = run;
    }

    public static WalletAction FromTask(Func<Task> run)
    {
        return new WalletAction(run);
    }

    public Task RunAsync()
    {
        return this.m_Run();
    }
}

public class WalletException : Exception
{
    public WalletException(string message) : base(message)
    {
    }

    public static WalletException Create(string message)
    {
        return new WalletException(message);
    }
}

public static class UiThread
{
    public static Task InvokeAsync(Action action, CancellationToken cancellationToken)
    {
        var result = new TaskCompletionSource<bool>();
        Android.App.Application.SynchronizationContext.Post(state =>
        {
            if (cancellationToken.IsCancellationRequested)
            {
                result.TrySetCanceled(cancellationToken);
                return;
            }
            try
            {
                action();
                result.TrySetResult(true);
            }
            catch (Exception e)
            {
                result.TrySetException(e);
            }
        }, null);
        return result.Task;
    }
}

public enum AddressFormat
{
    Default
}

public sealed class EthereumKeyEntry
{
    private readonly string m_Address;

    public EthereumKeyEntry(long handle, string address)
    {
        this.Handle = handle;
        this.m_Address = address;
    }

    public long Handle { get; }

    public string GetAddress()
    {
        return this.m_Address;
    }
}

public sealed class HdKeyEntry
{
    private readonly IKeyOperations m_Key;

    public HdKeyEntry(IAddressSpec spec, string path, IKeyOperations key)
    {
        this.Spec = spec;
        this.Path = path;
        this.m_Key = key;
    }

    public IAddressSpec Spec { get; }

    public string Path { get; }

    public bool Supports(IAddressSpec spec)
    {
        return Equals(this.Spec, spec);
    }

    public string DeriveAddress(uint[] path)
    {
        using (IKeyOperations child = this.m_Key.ApplyTweak(path))
        {
            return child.ToAddressString(this.Spec);
        }
    }

    public Optional<string> FindAddress(IAddressSpec spec, AddressFormat format)
    {
        return Supports(spec) ? new Optional<string>(DeriveAddress(new uint[2])) : null;
    }
}

public abstract class AccountBase : IIdentifiable, IDisposable
{
    public const int CurrentVersion = 7;

    private readonly IKeyStorage m_KeyStorage;
    private readonly ICryptoContext m_CryptoContext;
    private readonly List<object> m_KeyEntries = new List<object>();

    protected AccountBase(IKeyStorage keyStorage, ICryptoContext cryptoContext, string id, int network, bool isLegacy)
    {
        this.m_KeyStorage = keyStorage;
        this.m_CryptoContext = cryptoContext;
        this.Id = id;
        this.Network = network;
        this.IsLegacy = isLegacy;
    }

    public string Id { get; }

    public int Network { get; }

    public bool IsLegacy { get; }

    public abstract bool IsWatchOnly { get; }

    public IList<object> KeyEntries => this.m_KeyEntries;

    public abstract Action GetNoOpCallback(NativeKeyItem first, NativeKeyItem second);

    public abstract Task<Optional<WalletAction>> GetFeatures(ServiceResolver resolver = null);

    public abstract IKeyOperations LoadAccount(string path, NativeKeyItem item, ServiceResolver resolver, DerivationMode mode);

    protected abstract bool SupportsBatching();

    protected abstract StateBase CreateState();

    public StateBase SaveState()
    {
        return CreateState();
    }

    protected IEnumerable<object> GetKeyEntries()
    {
        return this.m_KeyEntries;
    }

    protected IKeyStorage GetKeyRegistry()
    {
        return this.m_KeyStorage;
    }

    protected ICryptoContext GetCryptoContext()
    {
        return this.m_CryptoContext;
    }

    public virtual void Dispose()
    {
    }

    [Serializable]
    public abstract class StateBase
    {
        [SerializedName("I")]
        public string Id;

        [SerializedName("N")]
        public string Name;

        [SerializedName("V")]
        public int Version;

        protected StateBase()
        {
        }

        protected StateBase(AccountBase account)
        {
            this.Id = account.Id;
            this.Name = (account as IAccount)?.Name;
            this.Version = CurrentVersion;
        }

        protected abstract AccountBase Restore(IServiceProvider provider);

        public AccountBase RestoreAccount(IServiceProvider provider)
        {
            return Restore(provider);
        }
    }
}
