/// <summary>
/// What CryptoContext.CreateWrapper makes; T names the product.
/// </summary>
public interface IKeyFactoryProduct
{
}

public interface RandomKeyProduct : IKeyFactoryProduct
{
}

public interface NodeKeyProduct : IKeyFactoryProduct
{
}

public interface ListKeyProduct : IKeyFactoryProduct
{
}

public interface IDerivedKeyProduct : IKeyFactoryProduct
{
}

public sealed class RandomKeyGenerator : RandomKeyProduct
{
    public RandomKeyGenerator(INetworkSettings networkSettings, IEntropySource entropySource)
    {
    }
}

public sealed class NodeKeyWrapper : NodeKeyProduct
{
    public NodeKeyWrapper(NetworkKind network)
    {
    }
}

public sealed class DirectKeyFactory : ListKeyProduct
{
    public DirectKeyFactory(INetworkSettings networkSettings)
    {
    }
}

public sealed class DerivedKeyFactory : IDerivedKeyProduct
{
    public DerivedKeyFactory(NetworkKind network, AccountAddress account)
    {
        this.Network = network;
        this.Account = account;
    }

    public NetworkKind Network { get; }

    public AccountAddress Account { get; }
}
