using System.Collections.Generic;

public interface INetworkSettings
{
    /// <summary>
    /// The network the coin of the spec runs on; overrides may name it per coin.
    /// </summary>
    NetworkKind GetNetwork(IAddressSpec spec, IDictionary<string, string> overrides);
}

public interface IEntropySource
{
}

/// <summary>
/// Every coin on its main network.
/// </summary>
public sealed class MainNetworkSettings : INetworkSettings
{
    public NetworkKind GetNetwork(IAddressSpec spec, IDictionary<string, string> overrides)
    {
        return NetworkKind.MainNet;
    }
}

public sealed class NativeEntropySource : IEntropySource
{
}
