/*
 * Represents an Ethereum account whose keys live in a native key layer. It signs transactions and
 * messages through that layer, builds Bitcoin-style transactions against the HD root entry, and
 * registers itself with the key registry and observer once the user confirms. It can also check
 * that the stored address still matches what the native layer reports. The nested discovery class
 * picks the lowest free account index for new derivation paths. SavedState stores the address and
 * index and rebuilds the wallet from services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;

public sealed partial class EthereumWallet : AccountBase, PrivateKeyType, IKeyType, IAccount, IKeyReference, IConnectable, IIdentifiable, IDisposable, IDisplayInfo, IInitializable, PublicKeyType, IVerifiable
{
    /// <summary>
    /// Fixed path at account index 0, used by ResolveAddressAsync when the native address query is
    /// skipped or returns null.
    /// </summary>
    private const string EthDerivationPath = "m/44\'/60\'/0\'/0/0";
    /// <summary>
    /// ResolveAddressAsync uses this prefix both to detect stored derived-key addresses and to mark
    /// the addresses it derives itself.
    /// </summary>
    private const string SmartWalletAddressPrefix = "`sa1l:";

    private readonly string _name;
    private readonly string _address;
    private readonly int _accountIndex;

    public static readonly IKeyCollection DefaultProvider = new AccountDiscovery();

    public override bool IsWatchOnly => false;

    public string Name => _name;

    string IDisplayInfo.Title => AppStrings.EthereumWalletTitle();

    string IDisplayInfo.Description => AppStrings.EthereumWalletDescription();

    internal string Address => _address;

    internal int AccountIndex => _accountIndex;

    /// <summary>
    /// GetRootEntry runs before the builder and throws a WalletException if the key's derived
    /// address differs from the stored HD entry, so a mismatched key never reaches
    /// SendTransactionAsync.
    /// </summary>
    public Task<string> CreateTransaction(IKeyOperations key, Base58AddressSpec spec, uint account, IReadOnlyList<TransactionInput> inputs, IReadOnlyList<TransactionOutput> outputs)
    {
        return BitcoinTransactionBuilder.SendTransactionAsync(key, spec, inputs, outputs, GetRootEntry(key));
    }

    /// <summary>
    /// The transaction is encoded with empty signature byte arrays that carry only the chain id.
    /// The native layer signs it with the matching entry's handle, and the signature is returned
    /// hex-encoded with the flag set.
    /// </summary>
    async Task<string> PrivateKeyType.GenerateProofAsync(IKeyOperations account, string to, BigInteger amount, BigInteger nonce, BigInteger gasPrice, BigInteger gasLimit, string data, BigInteger chainId)
    {
        var entry = GetMatchingEntry(account);
        var signature = await EthereumNative.SignTransactionAsync(
            AddressEncoder.EncodeTransaction(to, amount, nonce, gasPrice, gasLimit, data, new AddressEncoder.SignatureParts(new byte[0], new byte[0], chainId)),
            entry.Handle).ConfigureAwait(false);
        return Hex.Encode(signature, true);
    }

    async Task<byte[]> PrivateKeyType.SignDataAsync(IKeyOperations account, BigInteger chainId, byte[] data, bool isHashed)
    {
        // Pre-hashed input is rejected, so only raw data is signed.
        if (isHashed)
        {
            throw new NotSupportedException();
        }

        // The cast throws InvalidCastException for keys that are not native key handles.
        var handle = (EthereumNative.KeyHandle)account;
        // Called only for its check: when the entry's handle equals this key's handle but the
        // addresses differ, a WalletException stops signing.
        GetMatchingEntry(account);
        return await EthereumNative.SignMessageAsync(data, handle.GetHandle()).ConfigureAwait(false);
    }

    public IKeyOperations ImportAccount(ICryptoContext context, byte[] publicKey, byte[] chainCode)
    {
        return AddressFactory.ParseAddress(context, publicKey, chainCode);
    }

    public override Action GetNoOpCallback(NativeKeyItem first, NativeKeyItem second)
    {
        return () => { };
    }

    public override Task<Optional<WalletAction>> GetFeatures(ServiceResolver resolver = null)
    {
        // A resolver that resolves SkipSetup as true selects OpenAsync. A null resolver, or a
        // false value, selects SetupAsync.
        return Task.FromResult(new Optional<WalletAction>(resolver != null && resolver.Resolve<bool>(ServiceTokens.SkipSetup, false, false)
            ? WalletAction.FromTask(EthereumNative.OpenAsync)
            : WalletAction.FromTask(EthereumNative.SetupAsync)));
    }

    public override IKeyOperations LoadAccount(string path, NativeKeyItem item, ServiceResolver resolver, DerivationMode mode)
    {
        // This blocks on native key creation for the given path. The item, resolver and mode
        // arguments are not used.
        return EthereumNative.CreateKeyAsync(GetCryptoContext(), path).Result;
    }

    public Task InitializeAsync()
    {
        return EthereumNative.InitializeAsync();
    }

    public async Task<bool> ConnectAsync()
    {
        // If the user declines, the method returns false and nothing is registered. On
        // confirmation, RegisterKey runs on the UI thread before true is returned.
        var confirmed = await TaskRunner.ConfirmAsync(
            Dispatcher.Resolve<IDialogService>(null, Array.Empty<ErrorArgument>()),
            AppStrings.ConnectWalletTitle(),
            AppStrings.ConnectWalletMessage(),
            AppStrings.Connect(),
            null);
        if (!confirmed)
        {
            return false;
        }

        await UiThread.InvokeAsync(RegisterKey, default(CancellationToken)).ConfigureAwait(false);
        return true;
    }

    internal static bool IsKeyReference(IAddressSpec key)
    {
        // MatchesKey in AccountDiscovery relies on this type test to accept keys.
        return key is IPrivateKeyExport;
    }

    internal async Task<bool> VerifyAddressAsync()
    {
        // When the native layer is unavailable, verification fails without resolving an address.
        if (!await EthereumNative.IsAvailableAsync())
        {
            return false;
        }

        var address = await ResolveAddressAsync(Address).ConfigureAwait(false);
        // The comparison is ordinal and case-sensitive, unlike the case-insensitive check in
        // GetMatchingEntry.
        return string.Equals(address, Address);
    }

    private static async Task<string> ResolveAddressAsync(string key)
    {
        // A prefixed key skips the native query, which leaves address null and forces the
        // derived-key branch.
        string address = key != null && key.StartsWith(SmartWalletAddressPrefix, StringComparison.Ordinal)
            ? null
            : await EthereumNative.GetAddressAsync().ConfigureAwait(false);
        if (address != null)
        {
            return address;
        }

        // The key is derived at the fixed path with the dispatcher's crypto context. A null key
        // throws, and the resulting address gets the prefix, so a prefixed stored address verifies
        // only if this derivation reproduces it.
        var account = await EthereumNative.CreateKeyAsync(
            Dispatcher.Resolve<ICryptoContext>(null, Array.Empty<ErrorArgument>()),
            EthDerivationPath).ConfigureAwait(false);
        if (account == null)
        {
            throw new InvalidOperationException();
        }
        return SmartWalletAddressPrefix + account.ToAddressString(IPrivateKeyExport.AddressSpec);
    }

    protected override bool SupportsBatching()
    {
        return true;
    }

    protected override AccountBase.StateBase CreateState()
    {
        return new SavedState(this);
    }

    private EthereumKeyEntry GetMatchingEntry(IKeyOperations key)
    {
        var handle = (EthereumNative.KeyHandle)key;
        // First throws InvalidOperationException when no Ethereum entry exists.
        var entry = GetKeyEntries().OfType<EthereumKeyEntry>().First();
        if (entry.Handle != handle.GetHandle())
        {
            return entry;
        }
        // Addresses are compared case-insensitively. On a mismatch, the error message names the
        // stored address.
        if (!entry.GetAddress().Equals(key.ToAddressString(IPrivateKeyExport.AddressSpec), StringComparison.OrdinalIgnoreCase))
        {
            throw WalletException.Create(ErrorReporter.Format(AppStrings.AccountMismatch(), new object[] { entry.GetAddress() }));
        }
        return entry;
    }

    private HdKeyEntry GetRootEntry(IKeyOperations key)
    {
        // This picks the first HD entry supporting the default Base58 spec and throws if there is
        // none.
        var entry = GetKeyEntries().OfType<HdKeyEntry>().First(e => e.Supports(Base58AddressSpec.Default));
        // Both sides derive at the same two-zero path, so the comparison checks that the key and
        // the entry share a root.
        var path = new uint[2];
        if (entry.DeriveAddress(path) != key.ApplyTweak(path).ToAddressString(Base58AddressSpec.Default))
        {
            // The message shows the entry's default-format address, or null when none is found.
            throw WalletException.Create(ErrorReporter.Format(AppStrings.AccountMismatch(), new object[] { entry.FindAddress(Base58AddressSpec.Default, AddressFormat.Default)?.GetValue() }));
        }
        return entry;
    }

    private void RegisterKey()
    {
        // The wallet is added to the registry before the observer attaches to it.
        base.GetKeyRegistry().Add(this);
        Dispatcher.Resolve<IKeyObserver>(null, Array.Empty<ErrorArgument>()).Attach(this);
    }

    private sealed class AccountDiscovery : NativeKeyBatch, IKeyCollection, IDisposable, IKeySource
    {
        public IReadOnlyList<NativeKeyItem> Items => CompletedTask.Empty<NativeKeyItem>();

        public string NextDerivationPath()
        {
            // Only indices of existing Ethereum wallets that are zero or higher count as used.
            var usedIndices = new HashSet<int>(Dispatcher.Resolve<IAccountStore>(null, Array.Empty<ErrorArgument>())
                .GetAccounts()
                .OfType<EthereumWallet>()
                .Where(wallet => wallet.AccountIndex >= 0)
                .Select(wallet => wallet.AccountIndex));
            // This takes the lowest free index. For example, used indices {0, 1, 3} give 2, so the
            // result is "m/44'/60'/0'/0/2".
            int index = 0;
            while (usedIndices.Contains(index))
            {
                index++;
            }
            return "m/44'/60'/0'/0/" + DictionaryMerger.ToInvariantString(index);
        }

        public bool MatchesKey(IAddressSpec key, ServiceResolver resolver)
        {
            return IsKeyReference(key);
        }

        public IKeyOperations CreateAccount(ICryptoContext context, string path, ServiceResolver resolver)
        {
            // This blocks on native key creation, as LoadAccount does.
            return EthereumNative.CreateKeyAsync(context, path).Result;
        }

        public void Dispose()
        {
        }
    }

    [Serializable]
    [SerializableObject]
    internal sealed class SavedState : AccountBase.StateBase
    {
        [SerializedName("SI")]
        public int Index;

        [SerializedName("X")]
        public string Address;

        [LorbeTo.Preserve]
        public SavedState()
        {
        }

        /// <summary>
        /// The copying constructor captures the address and account index so that Restore can pass
        /// them back unchanged.
        /// </summary>
        public SavedState(EthereumWallet wallet) : base(wallet)
        {
            Address = wallet.Address;
            Index = wallet.AccountIndex;
        }

        protected override AccountBase Restore(IServiceProvider provider)
        {
            // The wallet is rebuilt with services from the provider and the main network kind. The
            // flag argument is true when the stored Version is 6 or lower.
            return new EthereumWallet(
                ErrorReporter.GetService<IAccountStore>(provider),
                ErrorReporter.GetService<IKeyStorage>(provider),
                ErrorReporter.GetService<ICryptoContext>(provider),
                ErrorReporter.GetService<INetworkService>(provider),
                Id,
                Name,
                (int)NetworkKind.MainNet,
                Version <= 6,
                Address,
                Index);
        }
    }
}
