using System;
using System.Collections.Generic;

/// <summary>
/// What ToAddressString needs to know of a coin to write a key's address.
/// </summary>
public interface IAddressSpec
{
}

/// <summary>
/// Ethereum: the checksummed hex of the last 20 bytes of the Keccak-256 of the public key.
/// </summary>
public interface IPrivateKeyExport : IAddressSpec
{
    static readonly IPrivateKeyExport AddressSpec = new EthereumAddressSpec();

    private sealed class EthereumAddressSpec : IPrivateKeyExport
    {
    }
}

/// <summary>
/// Base58check P2PKH addresses (Bitcoin and its forks).
/// </summary>
public sealed class Base58AddressSpec : IAddressSpec, ICoinSpec
{
    public static readonly Base58AddressSpec Default = new Base58AddressSpec(1, new byte[] { 0 }, 8);

    public Base58AddressSpec(uint version, byte[] publicKeyHashPrefix, int decimals)
    {
        this.Version = version;
        this.PublicKeyHashPrefix = publicKeyHashPrefix;
        this.Decimals = decimals;
    }

    /// <summary>
    /// The transaction format version.
    /// </summary>
    public uint Version { get; }

    public byte[] PublicKeyHashPrefix { get; }

    public int Decimals { get; }
}

/// <summary>
/// Binance Chain: bech32 of the key's hash160, "bnb" on mainnet and "tbnb" on testnet.
/// </summary>
public sealed class BnbAddressSpec : IAddressSpec, IDenominated
{
    private readonly NetworkKind m_Network;

    public BnbAddressSpec(NetworkKind network)
    {
        this.m_Network = network;
    }

    public NetworkKind GetNetwork()
    {
        return this.m_Network;
    }

    public int GetDecimals()
    {
        return 8;
    }

    public string ew7()
    {
        return "BNB";
    }
}

/// <summary>
/// An Ed25519 chain account: the SS58 address of the public key under the chain's network prefix.
/// </summary>
public sealed class AccountAddress : IAddressSpec, IDenominated
{
    private readonly ushort m_Prefix;
    private readonly int m_Decimals;
    private readonly string m_Denomination;

    public AccountAddress(ushort prefix, int decimals, string denomination)
    {
        this.m_Prefix = prefix;
        this.m_Decimals = decimals;
        this.m_Denomination = denomination;
    }

    public ushort GetPrefix()
    {
        return this.m_Prefix;
    }

    public int GetDecimals()
    {
        return this.m_Decimals;
    }

    public string ew7()
    {
        return this.m_Denomination;
    }
}

public enum NetworkKind
{
    MainNet,
    TestNet
}

/// <summary>
/// An enum value compared through its underlying value.
/// </summary>
public readonly struct EnumComparer<TEnum, TValue> where TEnum : struct, Enum where TValue : struct
{
    private readonly TEnum m_Value;

    public EnumComparer(TEnum value)
    {
        this.m_Value = value;
    }

    public TValue Value => (TValue)(object)this.m_Value;

    public static explicit operator EnumComparer<TEnum, TValue>(TEnum value)
    {
        return new EnumComparer<TEnum, TValue>(value);
    }

    public string ToDisplayString()
    {
        return this.m_Value.ToString();
    }

    public static bool AreEqual(EnumComparer<TEnum, TValue> left, EnumComparer<TEnum, TValue> right)
    {
        return EqualityComparer<TValue>.Default.Equals(left.Value, right.Value);
    }
}
