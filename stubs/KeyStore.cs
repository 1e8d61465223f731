// Stands in for the phone's secure key store (EthereumNative and the Bitcoin signer x6): it holds its own seed and signs with the wallet core's keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Threading.Tasks;

public static class EthereumNative
{
    static readonly Dictionary<long, KeyHandle> s_keys = new Dictionary<long, KeyHandle>();
    static ICryptoContext s_context;
    static bool s_open;

    // The store's seed; SetupAsync makes one when there is none (a test may set a known one).
    public static byte[] Seed { get; set; }

    public static Task SetupAsync()
    {
        Seed ??= RandomNumberGenerator.GetBytes(64);
        s_open = true;
        return Task.CompletedTask;
    }

    public static Task OpenAsync()
    {
        s_open = Seed != null ? true : throw new InvalidOperationException("The key store is not set up.");
        return Task.CompletedTask;
    }

    public static Task InitializeAsync()
    {
        s_open = Seed != null;
        return Task.CompletedTask;
    }

    public static Task<bool> IsAvailableAsync() => Task.FromResult(s_open);

    // The address of the store's Ethereum account key (m/44'/60'/0'/0/0), once a key is made.
    public static Task<string> GetAddressAsync()
    {
        lock (s_keys)
            return Task.FromResult(s_keys.Count == 0 ? null : Derive("m/44'/60'/0'/0/0").ToAddressString(IPrivateKeyExport.AddressSpec));
    }

    public static Task<IKeyOperations> CreateKeyAsync(ICryptoContext context, string path)
    {
        if (!s_open)
            throw new InvalidOperationException("The key store is not open.");
        s_context = context;
        lock (s_keys)
        {
            var key = new KeyHandle(s_keys.Count + 1, Derive(path));
            s_keys[key.GetHandle()] = key;
            return Task.FromResult<IKeyOperations>(key);
        }
    }

    internal static IKeyOperations Derive(string path) => s_context.DeriveChild(BufferFactory.Create<byte>(Seed, false), path, null, DerivationMode.Secp256k1);

    static IKeyOperations Key(long handle)
    {
        lock (s_keys)
            return s_keys.TryGetValue(handle, out var key) ? key.Inner : throw new KeyNotFoundException("No key " + handle);
    }

    // Signs the Keccak-256 of the encoded transaction: r, s and v (27 + recovery id).
    public static Task<byte[]> SignTransactionAsync(byte[] encodedTransaction, long handle)
    {
        var key = Key(handle);
        byte[] r = new byte[32], s = new byte[32];
        if (!NativeWalletMethods.EthSignTransaction(key.GetHandle(), key.HasHandle, encodedTransaction, (nuint)encodedTransaction.Length, r, s, out byte v))
            throw new CryptographicException("Signing failed");
        return Task.FromResult(r.Concat(s).Append((byte)(27 + v)).ToArray());
    }

    public static Task<byte[]> SignMessageAsync(byte[] data, long handle) => AddressFactory.Instance.SignDataAsync(Key(handle), BigInteger.One, data, false);

    public sealed class KeyHandle : IKeyOperations
    {
        readonly long m_handle;

        internal KeyHandle(long handle, IKeyOperations inner)
        {
            m_handle = handle;
            Inner = inner;
        }

        internal IKeyOperations Inner { get; }

        public long GetHandle() => m_handle;
        public bool HasHandle => Inner.HasHandle;
        public bool IsCompressed => Inner.IsCompressed;
        public string ToAddressString(IAddressSpec spec) => Inner.ToAddressString(spec);
        public IKeyOperations ApplyTweak(uint[] path) => Inner.ApplyTweak(path);
        public void Dispose() => Inner.Dispose();
    }
}

// Signs a legacy Bitcoin transaction: each input with the store's key along its path (SIGHASH_ALL, P2PKH script).
public static class x6
{
    public static Task<byte[]> e(int account, byte[] transaction, IReadOnlyList<string> paths, object options)
    {
        var reader = new BinaryReader(new MemoryStream(transaction));
        uint version = reader.ReadUInt32();
        var inputs = new List<(byte[] Outpoint, byte[] Script, uint Sequence)>();
        for (long n = ReadVarInt(reader); n > 0; n--)
            inputs.Add((reader.ReadBytes(36), reader.ReadBytes((int)ReadVarInt(reader)), reader.ReadUInt32()));
        byte[] rest = reader.ReadBytes(transaction.Length - (int)reader.BaseStream.Position);

        var scripts = new byte[inputs.Count][];
        for (int i = 0; i < inputs.Count; i++)
        {
            byte[] preimage = Serialize(version, inputs.Select((input, j) => j == i ? input.Script : Array.Empty<byte>()).ToList(), inputs, rest.Concat(BitConverter.GetBytes(1u)).ToArray());
            byte[] hash = SHA256.HashData(SHA256.HashData(preimage));
            using (var key = EthereumNative.Derive(paths[i]))
            {
                byte[] signature = new byte[72], publicKey = new byte[33];
                if (!NativeWalletMethods.BtcSignTransaction(key.GetHandle(), key.HasHandle, hash, signature, publicKey, out nuint length))
                    throw new CryptographicException("Signing failed");
                signature = signature.Take((int)length).Append((byte)1).ToArray();
                scripts[i] = new[] { (byte)signature.Length }.Concat(signature).Append((byte)publicKey.Length).Concat(publicKey).ToArray();
            }
        }
        return Task.FromResult(Serialize(version, scripts, inputs, rest));
    }

    static byte[] Serialize(uint version, IReadOnlyList<byte[]> scripts, List<(byte[] Outpoint, byte[] Script, uint Sequence)> inputs, byte[] rest)
    {
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        writer.Write(version);
        ByteStreamExtensions.WriteVarInt(writer, inputs.Count);
        for (int i = 0; i < inputs.Count; i++)
        {
            writer.Write(inputs[i].Outpoint);
            ByteStreamExtensions.WriteVarInt(writer, scripts[i].Length);
            writer.Write(scripts[i]);
            writer.Write(inputs[i].Sequence);
        }
        writer.Write(rest);
        return stream.ToArray();
    }

    static long ReadVarInt(BinaryReader reader)
    {
        byte first = reader.ReadByte();
        return first < 0xFD ? first : first == 0xFD ? reader.ReadUInt16() : first == 0xFE ? reader.ReadUInt32() : (long)reader.ReadUInt64();
    }
}
