using System;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xunit;

// The key store's seed is that of the "abandon ... about" mnemonic.
public class SmartWalletTests
{
    private static readonly byte[] Seed = Convert.FromHexString("5eb00bbddcf069084889a8ab9155568165f5c453ccb85e70811aaed6f6da5fc19a5ac40b389cd370d086206dec8aa6c43daea6690f20ad3d8d48b2d2ce9e38e4");
    private const string Eth = "0x9858EfFD232B4033E47d90003D41EC34EcaEda94";
    private const string To = "0x3535353535353535353535353535353535353535", Btc = "1LqBGSKuX5yYUonjxT5qGfpUsXKYYWeabA";
    private static readonly IAddressSpec EthSpec = IPrivateKeyExport.AddressSpec;

    private static ICryptoContext Context => Dispatcher.Resolve<ICryptoContext>();

    private static void Store()
    {
        RunningApp.Start();
        EthereumNative.Seed = Seed;
        EthereumNative.SetupAsync().Wait();
        if (EthereumNative.GetAddressAsync().Result == null)
            EthereumNative.CreateKeyAsync(Context, "m/44'/60'/0'/0/0").Wait();
    }

    private static IKeyOperations Derive(string path) => Context.DeriveChild(BufferFactory.Create<byte>(Seed, false), path, null, DerivationMode.Secp256k1);

    private static EthereumWallet Wallet(string address, int index = 0, int network = 0)
    {
        return new EthereumWallet(Dispatcher.Resolve<IAccountStore>(), Dispatcher.Resolve<IKeyStorage>(), Context, null, "p1", "Phone", network, false, address, index);
    }

    [Fact]
    public void ConnectAddsTheAccountOnlyWhenConfirmed()
    {
        RunningApp.Start();
        var accounts = (ApplicationSettings)Dispatcher.Resolve<IAccountStore>();
        var observer = (WalletManager)Dispatcher.Resolve<IKeyObserver>();
        EthereumWallet wallet = Wallet(Eth, -1);
        foreach (bool confirm in new[] { false, true })
        {
            Task<bool> connected = wallet.ConnectAsync();
            Func<AlertDialog> dialog = () => Dialog.Showing.OfType<AlertDialog>().SingleOrDefault(d => d.Title == AppStrings.ConnectWalletTitle());
            RunningApp.Pump(() => dialog() != null);
            dialog().GetButton((int)(confirm ? DialogButtonType.Positive : DialogButtonType.Negative)).PerformClick();
            Assert.Equal(confirm, RunningApp.Await(connected));
            Assert.Equal(confirm, accounts.Accounts.Contains(wallet));
            Assert.Equal(confirm, observer.Observed.Contains(wallet));
        }
        accounts.Accounts.Remove(wallet);
    }

    [Fact]
    public async Task SetupOrOpenAndInitializeTheStore()
    {
        Store();
        EthereumWallet wallet = Wallet(Eth);
        try
        {
            EthereumNative.Seed = null;
            await wallet.InitializeAsync();
            Assert.False(await wallet.VerifyAddressAsync());
            var skip = new ServiceResolver { [ServiceTokens.SkipSetup] = true };
            await Assert.ThrowsAsync<InvalidOperationException>(() => wallet.GetFeatures(skip).Result.GetValue().RunAsync());
            await wallet.GetFeatures().Result.GetValue().RunAsync();
            Assert.True(await EthereumNative.IsAvailableAsync());
        }
        finally
        {
            EthereumNative.Seed = Seed;
            await wallet.InitializeAsync();
        }
        Assert.True(await EthereumNative.IsAvailableAsync());
    }

    [Fact]
    public void AccountsTakeTheLowestFreeIndexAndLoadFromTheStore()
    {
        Store();
        var accounts = ((ApplicationSettings)Dispatcher.Resolve<IAccountStore>()).Accounts;
        accounts.Clear();
        foreach (int index in new[] { 0, 1, 3, -1 })
            accounts.Add(Wallet(Eth, index));
        var discovery = (NativeKeyBatch)EthereumWallet.DefaultProvider;
        Assert.True(discovery.Validate(EthSpec, null) && !discovery.Validate(Base58AddressSpec.Default, null));
        Assert.Equal(Derive("m/44'/60'/0'/0/2").ToAddressString(EthSpec), discovery.Derive(Context, null, null).ToAddressString(EthSpec));
        accounts.Clear();
        Assert.Equal(Eth, Wallet(Eth).LoadAccount("m/44'/60'/0'/0/0", null, null, DerivationMode.Secp256k1).ToAddressString(EthSpec));
    }

    [Fact]
    public async Task VerifyComparesOrdinallyAndTakesTheSmartWalletPath()
    {
        Store();
        Assert.True(await Wallet(Eth).VerifyAddressAsync());
        Assert.False(await Wallet(Eth.ToLowerInvariant()).VerifyAddressAsync());
        Assert.True(await Wallet("`sa1l:" + Eth).VerifyAddressAsync());
    }

    [Fact]
    public async Task StoreKeySignsTransactionsAndMessagesOfItsOwnAccountOnly()
    {
        Store();
        var key = (EthereumNative.KeyHandle)await EthereumNative.CreateKeyAsync(Context, "m/44'/60'/0'/0/0");
        EthereumWallet wallet = Wallet(Eth);
        wallet.KeyEntries.Add(new EthereumKeyEntry(key.GetHandle(), Eth));
        PrivateKeyType signer = Context.CastTo<PrivateKeyType>(wallet, null);

        BigInteger wei = BigInteger.Pow(10, 18);
        byte[] signature = Hex.Decode(await signer.GenerateProofAsync(key, To, wei, 9, 20000000000, 21000, "", 1));
        byte[] hash = BufferExtensions.ComputeKeccak256(AddressEncoder.EncodeTransaction(To, wei, 9, 20000000000, 21000, "", new AddressEncoder.SignatureParts(new byte[0], new byte[0], 1)));
        IntPtr recovered = NativeWalletMethods.EcRecover(hash, signature, (byte)(signature[64] - 27));
        Assert.Equal(Eth, new PublicKey(Context, BufferFactory2.BytesFromHandle(recovered)).ToAddressString(EthSpec));

        byte[] message = Encoding.UTF8.GetBytes("hello wallet");
        byte[] signed = await signer.SignDataAsync(key, 1, message, false);
        Assert.Equal(Eth, wallet.ImportAccount(Context, message, signed).ToAddressString(EthSpec));
        await Assert.ThrowsAsync<NotSupportedException>(() => signer.SignDataAsync(key, 1, hash, true));

        EthereumWallet other = Wallet(To);
        other.KeyEntries.Add(new EthereumKeyEntry(key.GetHandle(), To));
        Assert.Contains(To, (await Assert.ThrowsAsync<WalletException>(() => ((PrivateKeyType)other).SignDataAsync(key, 1, message, false))).Message);
    }

    [Fact]
    public async Task BitcoinTransactionIsSignedByTheStoreAlongEachCoinPath()
    {
        Store();
        IKeyOperations account = await EthereumNative.CreateKeyAsync(Context, "m/44'/0'/0'");
        var spec = Base58AddressSpec.Default;
        var payments = new[] { new TransactionInput { Name = Btc, Amount = 0.015m } };
        var coins = new[]
        {
            new TransactionOutput { Address = new string('a', 64), OutputIndex = 0, IsCoinbase = true, Confirmations = 1, Value = 0.01m },
            new TransactionOutput { Address = new string('b', 64), OutputIndex = 3, IsCoinbase = false, Confirmations = 0, Value = 0.01m },
        };
        EthereumWallet wallet = Wallet(Eth);
        wallet.KeyEntries.Add(new HdKeyEntry(spec, "m/44'/0'/0'", Derive("m/44'/0'/0'")));
        Assert.Equal(Btc, wallet.KeyEntries.OfType<HdKeyEntry>().Single().DeriveAddress(new uint[2]));

        using (IKeyOperations root = Derive("m/44'/0'/0'"))
            Assert.Equal(await TransactionBuilder.Instance.BuildSignedPayloadAsync(root, spec, uint.MaxValue, payments, coins), await wallet.CreateTransaction(account, spec, 0, payments, coins));

        EthereumWallet mismatched = Wallet(Eth);
        mismatched.KeyEntries.Add(new HdKeyEntry(spec, "m/44'/0'/1'", Derive("m/44'/0'/1'")));
        await Assert.ThrowsAsync<WalletException>(() => mismatched.CreateTransaction(account, spec, 0, payments, coins));
    }

    [Fact]
    public void SavedStateKeepsIndexAndAddressAndRestoresOnMainnet()
    {
        RunningApp.Start();
        var json = JsonObject.Parse(JsonSerializer.Serialize(Wallet(Eth, 4, (int)NetworkKind.TestNet).SaveState(), JsonFormatting.None));
        Assert.Equal(4, (int)json.Token["SI"]);
        Assert.Equal(Eth, (string)json.Token["X"]);
        foreach (int version in new[] { 6, 7 })
        {
            json.Token["V"] = version;
            var restored = (EthereumWallet)((IJsonValue)json).ToObject<EthereumWallet.SavedState>().RestoreAccount(Dispatcher.Container);
            Assert.Equal((Eth, 4, (int)NetworkKind.MainNet, version <= 6, "p1", "Phone"), (restored.Address, restored.AccountIndex, restored.Network, restored.IsLegacy, restored.Id, restored.Name));
        }
    }
}
