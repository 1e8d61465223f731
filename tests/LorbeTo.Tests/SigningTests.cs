using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using LorbeTo.Core.Exceptions;
using ProtoBuf;
using Xunit;

/// <summary>
/// One test per signing job, through the key types CryptoContext.CastTo hands out, with keys derived
/// from the "abandon ... about" mnemonic.
/// </summary>
public class SigningTests
{
    private static readonly ICryptoContext Context = new CryptoContext(new MainNetworkSettings(), new NativeEntropySource());

    private const string EthAddress = "0x9858EfFD232B4033E47d90003D41EC34EcaEda94";

    private static IKeyOperations Key(string path, DerivationMode mode = DerivationMode.Secp256k1)
    {
        return Context.DeriveChildren(Context.ParseKeyList(BufferFactory.Create<byte>(new byte[16], false), null), path, null, mode);
    }

    [Fact]
    public async Task EthereumTransactionDecodesAndRecoversSigner()
    {
        using (IKeyOperations key = Key("m/44'/60'/0'/0/0"))
        {
            // The EIP-155 example: nonce 9, 20 gwei, 21000 gas, 1 ether, chain id 1.
            string signed = await Context.CastTo<PrivateKeyType>(null, null).GenerateProofAsync(key, "0x3535353535353535353535353535353535353535", BigInteger.Pow(10, 18), 9, 20000000000, 21000, "", 1);

            List<byte[]> fields = DecodeRlp(Hex.Decode(signed));
            Assert.Equal(new[] { "09", "04a817c800", "5208", "3535353535353535353535353535353535353535", "0de0b6b3a7640000", "" }, fields.Take(6).Select(f => Convert.ToHexString(f).ToLowerInvariant()));
            int recoveryId = fields[6][0] - 37;
            Assert.InRange(recoveryId, 0, 1);

            byte[] hash = Convert.FromHexString("daf5a779ae972f972197303d7b574746c7ef83eadac0f2791ad23db92e4c8e53");
            Assert.Equal(EthAddress, RecoverAddress(hash, Pad(fields[7]).Concat(Pad(fields[8])).ToArray(), recoveryId));
        }
    }

    [Fact]
    public async Task EthereumMessageRecoversSignerAndRefusesBadSignatures()
    {
        PrivateKeyType signer = Context.CastTo<PrivateKeyType>(null, null);
        byte[] message = Encoding.UTF8.GetBytes("hello wallet");
        byte[] signature;
        using (IKeyOperations key = Key("m/44'/60'/0'/0/0"))
        {
            signature = await signer.SignDataAsync(key, 1, message, false);
        }

        using (IKeyOperations recovered = signer.RecoverKey(Context, message, signature))
        {
            Assert.Equal(EthAddress, recovered.ToAddressString(IPrivateKeyExport.AddressSpec));
        }

        // Headers 31..34 fold onto 27..30.
        signature[64] += 4;
        using (IKeyOperations recovered = signer.RecoverKey(Context, message, signature))
        {
            Assert.Equal(EthAddress, recovered.ToAddressString(IPrivateKeyExport.AddressSpec));
        }

        // Bytes that are not UTF-8, such as a raw hash, are signed and recovered as they are.
        byte[] raw = { 0xFF, 0xFE, 0x80, 0x00 };
        using (IKeyOperations key = Key("m/44'/60'/0'/0/0"))
        using (IKeyOperations recovered = signer.RecoverKey(Context, raw, await signer.SignDataAsync(key, 1, raw, false)))
        {
            Assert.Equal(EthAddress, recovered.ToAddressString(IPrivateKeyExport.AddressSpec));
        }

        signature[64] = 35;
        Assert.Throws<Exception>(() => signer.RecoverKey(Context, message, signature));
        signature[64] = 26;
        Assert.Throws<Exception>(() => signer.RecoverKey(Context, message, signature));
        Assert.Throws<NotSupportedException>(() => signer.RecoverKey(Context, message, signature.Take(64).ToArray()));
    }

    [Fact]
    public async Task BitcoinInputsSignTheirOwnSignatureHash()
    {
        var spec = Base58AddressSpec.Default;
        var payments = new[]
        {
            new TransactionInput { Name = "1BvBMSEYstWetqTFn5Au4m4GFg7xJaNVN2", Amount = 0.015m },
            new TransactionInput { Name = "3J98t1WpEZ73CNmQviecrnyiWrnqRhWNLy", Amount = 0.0002m }
        };
        var coins = new[]
        {
            new TransactionOutput { Address = new string('a', 62) + "01", OutputIndex = 0, IsCoinbase = true, Confirmations = 1, Value = 0.01m },
            new TransactionOutput { Address = new string('b', 62) + "02", OutputIndex = 1, IsCoinbase = false, Confirmations = 0, Value = 0.02m }
        };

        string hex;
        using (IKeyOperations account = Key("m/44'/0'/0'"))
        {
            hex = await ((TransactionBuilder)Context.CastTo<PublicKeyType>(null, null)).BuildSignedPayloadAsync(account, spec, 0xFFFFFFFE, payments, coins);
        }

        byte[] tx = Hex.Decode(hex);
        var reader = new BinaryReader(new MemoryStream(tx));
        Assert.Equal(1u, reader.ReadUInt32());
        Assert.Equal(2, reader.ReadByte());
        var inputs = new List<(int Start, byte[] Script)>();
        for (int i = 0; i < 2; i++)
        {
            int start = (int)reader.BaseStream.Position;
            Assert.Equal(Hex.Decode(coins[i].Address).Reverse(), reader.ReadBytes(32));
            Assert.Equal((uint)coins[i].Confirmations, reader.ReadUInt32());
            inputs.Add((start, reader.ReadBytes(reader.ReadByte())));
            Assert.Equal(0xFFFFFFFEu, reader.ReadUInt32());
        }

        int outputsStart = (int)reader.BaseStream.Position;
        Assert.Equal(2, reader.ReadByte());
        Assert.Equal(1500000L, reader.ReadInt64());
        Assert.Equal(new byte[] { 0x76, 0xA9, 20 }, reader.ReadBytes(reader.ReadByte()).Take(3));
        Assert.Equal(20000L, reader.ReadInt64());
        Assert.Equal(new byte[] { 0xA9, 20 }, reader.ReadBytes(reader.ReadByte()).Take(2));

        for (int i = 0; i < 2; i++)
        {
            string address = i == 0 ? "1LqBGSKuX5yYUonjxT5qGfpUsXKYYWeabA" : ToAddress(Key("m/44'/0'/0'/1/1"), spec);
            byte[] script = inputs[i].Script;
            byte[] der = script.Skip(1).Take(script[0] - 1).ToArray();
            Assert.Equal(1, script[script[0]]);
            byte[] publicKey = script.Skip(script[0] + 2).ToArray();
            byte[] hash160 = new byte[20];
            NativeWalletMethods.CalculateSha160(publicKey, 33, hash160);
            Assert.Equal(Base58Codec.Decode(address).Skip(1), hash160);

            // The signature hash: every input with an empty script but this one, which carries its
            // address's script, then the outputs, the lock time and SIGHASH_ALL.
            var preimage = new List<byte>(tx.Take(5));
            for (int j = 0; j < 2; j++)
            {
                preimage.AddRange(tx.Skip(inputs[j].Start).Take(36));
                byte[] placeholder = j == i ? Script.Create(spec, address).ToBytes() : new byte[0];
                preimage.Add((byte)placeholder.Length);
                preimage.AddRange(placeholder);
                preimage.AddRange(BitConverter.GetBytes(0xFFFFFFFEu));
            }

            preimage.AddRange(tx.Skip(outputsStart));
            preimage.AddRange(BitConverter.GetBytes(1u));
            byte[] hash = SHA256.HashData(SHA256.HashData(preimage.ToArray()));
            Assert.True(Verifies(hash, FromDer(der), publicKey));
        }
    }

    [Fact]
    public void BinanceSendDecodesAndSignatureCoversSignDocument()
    {
        var spec = new BnbAddressSpec(NetworkKind.TestNet);
        string recipient = ToAddress(Key("m/44'/714'/0'/0/1"), spec);
        var request = new Transfer { Sender = spec, Recipient = recipient, BaseAmount = 123456789, ChainId = "Binance-Chain-Nile", AccountNumber = 34, Sequence = 7, Source = 1, Memo = "rent" };
        string sender;
        byte[] tx;
        using (IKeyOperations key = Key("m/44'/714'/0'/0/0"))
        {
            sender = key.ToAddressString(spec);
            tx = Context.CastTo<KeystoreType>(null, null).BuildSignedTransaction(key, request);
        }

        Assert.Equal(tx.Length - 2, tx[0] & 0x7F | tx[1] << 7);
        Assert.Equal(new byte[] { 0xF0, 0x62, 0x5D, 0xEE }, tx.Skip(2).Take(4));
        var stdTx = Serializer.Deserialize<ChainTransactionBuilder.StdTx>(new MemoryStream(tx, 6, tx.Length - 6));
        Assert.Equal(new byte[] { 0x2A, 0x2C, 0x87, 0xFA }, stdTx.Msgs[0].Take(4));
        var send = Serializer.Deserialize<ChainTransactionBuilder.SendMsg>(new MemoryStream(stdTx.Msgs[0], 4, stdTx.Msgs[0].Length - 4));
        Assert.Equal(sender, Bech32.Encode("tbnb", send.Inputs[0].Address));
        Assert.Equal(recipient, Bech32.Encode("tbnb", send.Outputs[0].Address));
        Assert.Equal((123456789L, "BNB"), (send.Outputs[0].Coins[0].Amount, send.Outputs[0].Coins[0].Denom));
        Assert.Equal(("rent", 1L), (stdTx.Memo, stdTx.Source));

        var signature = Serializer.Deserialize<ChainTransactionBuilder.StdSignature>(new MemoryStream(stdTx.Signatures[0]));
        Assert.Equal((34L, 7L), (signature.AccountNumber, signature.Sequence));
        Assert.Equal(new byte[] { 0xEB, 0x5A, 0xE9, 0x87, 33 }, signature.pub_key.Take(5));
        string coins = "\"coins\":[{\"amount\":123456789,\"denom\":\"BNB\"}]";
        string document = "{\"account_number\":\"34\",\"chain_id\":\"Binance-Chain-Nile\",\"data\":null,\"memo\":\"rent\",\"msgs\":[{\"inputs\":[{\"address\":\"" + sender + "\"," + coins + "}],\"outputs\":[{\"address\":\"" + recipient + "\"," + coins + "}]}],\"sequence\":\"7\",\"source\":\"1\"}";
        Assert.True(Verifies(SHA256.HashData(Encoding.UTF8.GetBytes(document)), signature.signature, signature.pub_key.Skip(5).ToArray()));
    }

    [Theory]
    [InlineData(4)]
    [InlineData(300)]
    public void Ed25519TransferSignatureVerifies(int dataLength)
    {
        var spec = new AccountAddress(42, 12, "UNIT");
        Transfer request = EdTransfer(spec, dataLength);
        using (IKeyOperations key = Key("m/44'/354'/0'/0'/0'", DerivationMode.Ed25519))
        {
            byte[] signed = Context.CastTo<ScriptType>(null, null).Encrypt(key, request);
            byte[] publicKey = signed.Skip(6).Take(32).ToArray();
            byte[] signature = signed.Skip(42).Take(64).ToArray();
            byte[] own = new byte[32];
            Assert.True(NativeWalletMethods.WalletGetPublicKeyEd25519(ByteStreamExtensions.GetHandle(key), key.HasHandle, own));
            Assert.Equal(own, publicKey);

            var buffer = new PooledBuffer<byte>(16);
            Base58Encoder.Serialize(spec, request.Recipient, 1500000000000, Hex.Decode(request.DataHex), Hex.Decode(request.MemoHex), 3, 1700000000, 1, 10000000000, null, ref buffer);
            byte[] message = buffer.Flush().ToArray();
            buffer.Dispose();
            if (dataLength > 256)
            {
                Assert.True(message.Length > 256);
                byte[] hash = new byte[32];
                crypto_generichash(hash, 32, message, (ulong)message.Length, null, 0);
                message = hash;
            }

            Assert.Equal(0, crypto_sign_verify_detached(signature, message, (ulong)message.Length, publicKey));
        }
    }

    [Fact]
    public void Ed25519FailedSignatureThrows()
    {
        using (IKeyOperations bad = new PrivateKey(Context, BufferFactory.Create<byte>(new byte[1], false)))
        {
            Assert.Throws<WalletSecurityException>(() => Context.CastTo<ScriptType>(null, null).Encrypt(bad, EdTransfer(new AccountAddress(42, 12, "UNIT"), 4)));
        }
    }

    [Fact]
    public async Task WatchOnlyKeyIsRefusedAndItsPrivateKeySigns()
    {
        PrivateKeyType signer = Context.CastTo<PrivateKeyType>(null, null);
        byte[] message = Encoding.UTF8.GetBytes("hello wallet");
        using (var key = (PrivateKey)Key("m/44'/60'/0'/0/0"))
        using (IPublicKey node = key.ToPublicKey())
        using (IKeyOperations watchOnly = Context.Decode(FormatKeys.ExtendedPublicKey, Context.Encode(FormatKeys.ExtendedPublicKey, (IKeyOperations)node, null, true), null, true))
        {
            await Assert.ThrowsAsync<WalletSecurityException>(() => signer.SignDataAsync(watchOnly, 1, message, false));
            using (IKeyOperations recovered = signer.RecoverKey(Context, message, await signer.SignDataAsync(key, 1, message, false)))
            {
                Assert.Equal(EthAddress, recovered.ToAddressString(IPrivateKeyExport.AddressSpec));
            }
        }
    }

    private static Transfer EdTransfer(AccountAddress spec, int dataLength)
    {
        return new Transfer { Sender = spec, Recipient = "5GrwvaEF5zXb26Fz9rcQpDWS57CtERHpNehXCPcNoHGKutQY", Amount = 1.5m, Fee = 0.01m, DataHex = "0x" + new string('7', dataLength * 2), MemoHex = "6d656d6f", Nonce = 3, Timestamp = 1700000000, Version = 1 };
    }

    private sealed class Transfer : ITransferRequest, ITransferRequestData
    {
        public IAddressSpec Sender;
        public string Recipient, DataHex, MemoHex, ChainId, Memo;
        public decimal Amount, Fee;
        public ulong Nonce, Timestamp;
        public byte Version;
        public long BaseAmount, AccountNumber, Sequence, Source;

        public IAddressSpec GetSender() => this.Sender;
        public string GetRecipient() => this.Recipient;
        public decimal? GetAmount() => this.Amount;
        public string GetDataHex() => this.DataHex;
        public string GetMemoHex() => this.MemoHex;
        public ulong GetNonce() => this.Nonce;
        public ulong GetTimestamp() => this.Timestamp;
        public byte GetVersion() => this.Version;
        public decimal GetFee() => this.Fee;
        public long eaf() => this.BaseAmount;
        public string eav() => this.ChainId;
        public long eak() => this.AccountNumber;
        public long eay() => this.Sequence;
        public long ea9() => this.Source;
        public string ean() => this.Memo;
    }

    private static string ToAddress(IKeyOperations key, IAddressSpec spec)
    {
        using (key)
        {
            return key.ToAddressString(spec);
        }
    }

    private static string RecoverAddress(byte[] hash, byte[] signature, int recoveryId)
    {
        IntPtr handle = NativeWalletMethods.EcRecover(hash, signature.Concat(new byte[1]).ToArray(), (byte)recoveryId);
        if (handle == IntPtr.Zero)
        {
            return null;
        }

        using (var key = new PublicKey(Context, BufferFactory2.BytesFromHandle(handle)))
        {
            return key.ToAddressString(IPrivateKeyExport.AddressSpec);
        }
    }

    /// <summary>
    /// An ECDSA signature verifies when one of the recovery ids recovers the public key.
    /// </summary>
    private static bool Verifies(byte[] hash, byte[] signature, byte[] compressedKey)
    {
        string expected = new PublicKey(Context, BufferFactory.Create<byte>(compressedKey, false)).ToAddressString(IPrivateKeyExport.AddressSpec);
        return Enumerable.Range(0, 4).Any(id => RecoverAddress(hash, signature, id) == expected);
    }

    private static byte[] FromDer(byte[] der)
    {
        int rLength = der[3];
        return Pad(der.Skip(4).Take(rLength).ToArray()).Concat(Pad(der.Skip(6 + rLength).Take(der[5 + rLength]).ToArray())).ToArray();
    }

    private static byte[] Pad(byte[] value)
    {
        value = value.SkipWhile(b => b == 0).ToArray();
        return new byte[32 - value.Length].Concat(value).ToArray();
    }

    /// <summary>
    /// The items of a flat RLP list.
    /// </summary>
    private static List<byte[]> DecodeRlp(byte[] rlp)
    {
        int position = 0;
        ReadLength(rlp, ref position);
        var items = new List<byte[]>();
        while (position < rlp.Length)
        {
            int length = ReadLength(rlp, ref position);
            items.Add(rlp.Skip(position).Take(length).ToArray());
            position += length;
        }

        return items;
    }

    private static int ReadLength(byte[] rlp, ref int position)
    {
        int header = rlp[position];
        if (header < 0x80)
        {
            return 1;
        }

        int offset = header >= 0xC0 ? 0xC0 : 0x80;
        position++;
        if (header - offset < 56)
        {
            return header - offset;
        }

        int size = header - offset - 55, length = 0;
        for (int i = 0; i < size; i++)
        {
            length = length << 8 | rlp[position++];
        }

        return length;
    }

    [DllImport("libsodium")]
    private static extern int crypto_sign_verify_detached(byte[] signature, byte[] message, ulong length, byte[] publicKey);

    [DllImport("libsodium")]
    private static extern int crypto_generichash(byte[] output, nuint outputLength, byte[] input, ulong inputLength, byte[] key, nuint keyLength);
}
