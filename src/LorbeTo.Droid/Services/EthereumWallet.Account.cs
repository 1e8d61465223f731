using System;

public sealed partial class EthereumWallet
{
    public EthereumWallet(IAccountStore accounts, IKeyStorage keyStorage, ICryptoContext cryptoContext, INetworkService networkService, string id, string name, int network, bool isLegacy, string address, int accountIndex)
        : base(keyStorage, cryptoContext, id, network, isLegacy)
    {
        _name = name;
        _address = address;
        _accountIndex = accountIndex;
    }

    public event EventHandler StateChanged;

    public object DataContext { get; set; }

    IKeyOperations PrivateKeyType.RecoverKey(ICryptoContext context, byte[] messageInput, byte[] signature)
    {
        return ((PrivateKeyType)AddressFactory.Instance).RecoverKey(context, messageInput, signature);
    }

    public async void Connect()
    {
        if (await ConnectAsync().ConfigureAwait(false))
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public void Disconnect()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }
}
