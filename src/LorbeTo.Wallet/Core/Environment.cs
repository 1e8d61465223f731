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
    void GetBytes(byte[] buffer);

    IBuffer<byte> GetSecureBytes(int count);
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

/// <summary>
/// Random bytes from the native library, into a managed array or a native buffer.
/// </summary>
public sealed class NativeEntropySource : IEntropySource
{
    public void GetBytes(byte[] buffer)
    {
        if (!NativeWalletMethods.GenerateSeed(buffer, (nuint)buffer.Length))
        {
            NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode2);
        }
    }

    public IBuffer<byte> GetSecureBytes(int count)
    {
        return BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.GenerateSeedSecure((nuint)count), WalletErrorCode.ErrorCode3));
    }
}
