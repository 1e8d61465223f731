using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;

/// <summary>
/// A key the native library holds: a BIP-32 node (HasHandle) or a key buffer.
/// </summary>
public interface IKeyOperations : IDisposable
{
    bool HasHandle { get; }

    bool IsCompressed { get; }

    string ToAddressString(IAddressSpec spec);

    IKeyOperations ApplyTweak(uint[] path);
}

public interface IKey<T> : IKeyOperations where T : class, IKey<T>
{
}

public interface IPrivateKey : IKey<IPrivateKey>
{
}

public interface IPublicKey : IKey<IPublicKey>
{
}

/// <summary>
/// Mnemonic words, each a char buffer.
/// </summary>
public interface IKeyCollection
{
    IReadOnlyList<NativeKeyItem> Keys { get; }
}

/// <summary>
/// An account that holds keys of its own; CryptoContext.CastTo hands it out as a key type it implements.
/// </summary>
public interface IKeyReference
{
}

public interface IKeyType
{
}

public interface PrivateKeyType : IKeyType
{
    Task<string> GenerateProofAsync(IKeyOperations keys, string address, BigInteger value1, BigInteger value2, BigInteger value3, BigInteger value4, string text, BigInteger value5);

    Task<byte[]> SignDataAsync(IKeyOperations keys, BigInteger networkID, byte[] message, bool asHex);

    IKeyOperations RecoverKey(ICryptoContext context, byte[] messageInput, byte[] signature);
}

public interface PublicKeyType : IKeyType
{
}

public interface KeystoreType : IKeyType
{
    byte[] BuildSignedTransaction(IKeyOperations keys, ITransferRequest request);
}

public interface ScriptType : IKeyType
{
    byte[] Encrypt(IKeyOperations key, ITransferRequest request);
}

public enum DerivationMode
{
    Secp256k1,
    Ed25519
}

/// <summary>
/// One secret item (a mnemonic word or a password) as a native char buffer; disposing frees it.
/// </summary>
public sealed class NativeKeyItem : IDisposable
{
    public NativeKeyItem(IBuffer<char> value)
    {
        this.Value = value;
    }

    public IBuffer<char> Value { get; }

    public void Dispose()
    {
        this.Value.Dispose();
    }
}

/// <summary>
/// Words-free key collection whose keys its IKeySource makes on demand; a subclass implements IKeySource.
/// </summary>
public abstract class NativeKeyBatch : IKeyCollection
{
    public IReadOnlyList<NativeKeyItem> Keys => ((IKeySource)this).Items;

    public bool Validate(IAddressSpec spec, ServiceResolver resolver)
    {
        return ((IKeySource)this).MatchesKey(spec, resolver);
    }

    /// <summary>
    /// The key at the path, or at the source's next free path when none is given.
    /// </summary>
    public IKeyOperations Derive(ICryptoContext context, string path, ServiceResolver resolver)
    {
        var source = (IKeySource)this;
        return source.CreateAccount(context, path ?? source.NextDerivationPath(), resolver);
    }
}

public interface IKeySource
{
    IReadOnlyList<NativeKeyItem> Items { get; }

    string NextDerivationPath();

    bool MatchesKey(IAddressSpec key, ServiceResolver resolver);

    IKeyOperations CreateAccount(ICryptoContext context, string path, ServiceResolver resolver);
}

public interface ICryptoContext
{
    bool ValidatePublicKeys(IReadOnlyList<NativeKeyItem> keys);

    IKeyCollection CreateEmptyList();

    IReadOnlyList<string> GetBackendNames();

    IKeyCollection ParseKeyList(IBuffer<byte> bytes, ServiceResolver resolver);

    IBuffer<byte> SerializeKeyList(IKeyCollection keys, ServiceResolver resolver);

    TData Encode<TValue, TData>(FormatKey<TValue, TData> format, TValue value, ServiceResolver resolver, bool throwOnError) where TValue : class where TData : class;

    TValue Decode<TValue, TData>(FormatKey<TValue, TData> format, TData data, ServiceResolver resolver, bool throwOnError) where TValue : class where TData : class;

    IKeyOperations DeriveChild(IBuffer<byte> seed, string path, ServiceResolver resolver, DerivationMode mode);

    IKeyOperations DeriveChildren(IKeyCollection keys, string path, ServiceResolver resolver, DerivationMode mode);

    T CastTo<T>(IKeyReference reference, ServiceResolver resolver) where T : IKeyType;

    T CreateWrapper<T>(IAddressSpec spec, ServiceResolver resolver) where T : IKeyFactoryProduct;
}
