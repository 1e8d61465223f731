using System;
using System.Collections.Generic;
using System.Linq;
using LorbeTo.Core.Exceptions;
using Newtonsoft.Json;
using Xunit;
using static WalletCoreTests;

/// <summary>
/// The rules and error paths the wallet core's jobs rest on.
/// </summary>
public class WalletRuleTests
{
    [Fact]
    public void PathsHardenMarkedIndicesOrAll()
    {
        Assert.Equal(new uint[] { 0x8000002C, 0x8000003C, 0x80000000, 0, 5 }, ErrorReporter.ParsePath("m/44'/60'/0'/0/5", false));
        Assert.Equal(new uint[] { 0x8000002C, 0x80000001 }, ErrorReporter.ParsePath("m/44'/1", true));
        Assert.Empty(ErrorReporter.ParsePath("m", false));
        Assert.Throws<FormatException>(() => ErrorReporter.ParsePath("m/2147483648", false));
        Assert.Throws<FormatException>(() => ErrorReporter.ParsePath("m/x'", false));
    }

    [Fact]
    public void FormatsRefuseWhatTheyCannotRead()
    {
        var unknown = new FormatKey<IBuffer<byte>, string>("unknown");
        Assert.Null(Context.Decode(unknown, "x", null, false));
        Assert.Throws<InvalidOperationException>(() => Context.Encode(unknown, BufferFactory.Create<byte>(new byte[32], false), null, true));

        // Key text: neither WIF nor base58, xpub text, a bad WIF checksum.
        Func<string, IBuffer<byte>> import = text => Context.Decode(FormatKeys.KeyText, BufferFactory.Create<char>(text, false), null, true);
        Assert.Throws<NotSupportedException>(() => import("x0l"));
        Assert.Throws<WalletSecurityException>(() => import("xpub661MyMwAqRbcFtXgS5sYJABqqG9YLmC4Q1Rdap9gSE8NqtwybGhePY2gZ29ESFjqJoCu1Rupje8YtGqsefD265TMg7usUDFdp6W1EGMcet8"));
        Assert.Throws<WalletSecurityException>(() => import("5HueCGU8rMjxEXxiPuD5BDku4MkFqeZyd4dZ1jvhTVqvbTLvyTK"));

        Assert.Throws<NotSupportedException>(() => Context.Decode(FormatKeys.ExtendedPrivateKey, BufferFactory.Create<byte>(new byte[77], false), null, true));
        Assert.Throws<NotSupportedException>(() => Context.Decode(FormatKeys.ExtendedPublicKey, Xprv, null, true));
        using (var key = new PrivateKey(Context, BufferFactory.Create<byte>(new byte[31].Concat(new byte[] { 1 }), false)))
        {
            Assert.Throws<NotSupportedException>(() => Context.Encode(FormatKeys.ExtendedPublicKey, (IKeyOperations)key, null, true));
        }

        // BIP-38: a wrong password, a base58check text of another length, no password at all.
        const string encrypted = "6PRVWUbkzzsbcVac2qwfssoUJAN1Xhrg6bNk8J7Nzm5H7kxEbn2Nh2ZoGg";
        Assert.Throws<WalletSecurityException>(() => Context.Decode(FormatKeys.Bip38, encrypted, Password("TestingOneTwoFour"), true));
        Assert.Throws<NotSupportedException>(() => Context.Decode(FormatKeys.Bip38, "5HueCGU8rMjxEXxiPuD5BDku4MkFqeZyd4dZ1jvhTVqvbTLvyTJ", Password("x"), true));
        Assert.Throws<KeyNotFoundException>(() => Context.Decode(FormatKeys.Bip38, encrypted, new ServiceResolver(), true));
    }

    [Fact]
    public void KeystoreFilesNeedTheirFieldsAndAKnownCipher()
    {
        Func<string, IBuffer<byte>> decode = json => Context.Decode(FormatKeys.Keystore, json, Password("testpassword"), true);
        Assert.Throws<NotSupportedException>(() => decode(Pbkdf2Vector.Replace("aes-128-ctr", "aes-128-cbc")));
        Assert.Throws<NotSupportedException>(() => decode(Pbkdf2Vector.Replace("\"pbkdf2\"", "\"argon2\"")));
        Assert.Throws<JsonSerializationException>(() => decode(Pbkdf2Vector.Replace("\"id\"", "\"uuid\"")));

        string text = JsonSerializer.Serialize(new Keystore<Pbkdf2Params> { Crypto = new KeystoreCrypto<Pbkdf2Params>("aes-128-ctr", new byte[] { 1 }, new byte[] { 2 }, new byte[] { 3 }, new byte[] { 4 }, new Pbkdf2Params { Iterations = 5, DerivedKeyLength = 32 }, "pbkdf2"), Id = "i", Version = 3 }, JsonFormatting.None);
        Assert.Equal("{\"crypto\":{\"cipher\":\"aes-128-ctr\",\"cipherparams\":{\"iv\":\"02\"},\"ciphertext\":\"01\",\"kdf\":\"pbkdf2\",\"kdfparams\":{\"c\":5,\"prf\":null,\"dklen\":32,\"salt\":\"04\"},\"mac\":\"03\"},\"id\":\"i\",\"version\":3}", text);
        Assert.Equal(5, ((IJsonValue)JsonObject.Parse(text)).ToObject<Keystore<Pbkdf2Params>>().Crypto.KdfParams.Iterations);
    }

    [Fact]
    public void KeyBufferAddressFollowsItsCompressionFlag()
    {
        byte[] secret = Hex.Decode("0c28fca386c7a227600b2fe50b7cae11ec86d3bf1fbe471be89827e19d72aa1d");
        using (var plain = new PrivateKey(Context, BufferFactory.Create<byte>(secret, false)))
        using (var compressed = new PrivateKey(Context, BufferFactory.Create<byte>(secret.Concat(new byte[] { 1 }), false)))
        {
            Assert.Equal("1GAehh7TsJAHuUAeKZcXf5CnwuGuGgyX2S", plain.ToAddressString(Base58AddressSpec.Default));
            Assert.Equal("1LoVGDgRs9hTfTNJNuXKSpywcbdvwRXpmK", compressed.ToAddressString(Base58AddressSpec.Default));
            Assert.Equal(secret.Concat(new byte[] { 1 }), compressed.ToBytes());
        }
    }

    [Fact]
    public void CodecsRejectBadChecksums()
    {
        Assert.Null(Base58Codec.Decode("1LqBGSKuX5yYUonjxT5qGfpUsXKYYWeabB"));
        Assert.Null(Base58Codec.Decode("0OIl"));
        Assert.Equal(new byte[] { 0, 0, 1 }, Base58Codec.Decode(Base58Codec.Encode(new byte[] { 0, 0, 1 })));

        string hrp = null;
        byte[] data = null;
        Assert.True(Bech32.Decode("TBNB1MXRW6QDH5G3ZTFCWM0ET5L8MVWS4EVA20ANZZF", ref hrp, ref data));
        Assert.Equal("tbnb", hrp);
        Assert.Equal("d986ed01b7a22225a70edbf2ba7cfb63a15cb3aa", Hex.Encode(data, false));
        Assert.False(Bech32.Decode("tbnb1mxrw6qdh5g3ztfcwm0et5l8mvws4eva20anzzq", ref hrp, ref data));
        Assert.False(Bech32.Decode("tbnb1MXRW6qdh5g3ztfcwm0et5l8mvws4eva20anzzf", ref hrp, ref data));

        // SS58 two-byte network prefixes (64 and above).
        Assert.Equal("efTwqopZgd4Yqefg2NzVPW4THfFmsSsSbxTLN2uq7kmadDaC5", Base58Encoder.Encode(Hex.Decode("d43593c715fdd31c61141abd04a99fd6822c8558854ccde39a5684e7a56da27d"), 1110));
    }

    [Fact]
    public void ContextHandsOutKeyTypesAndFactories()
    {
        Assert.Same(AddressFactory.Instance, Context.CastTo<PrivateKeyType>(null, null));
        Assert.Same(ChainTransactionBuilder.Instance, Context.CastTo<KeystoreType>(null, null));
        Assert.Throws<NotSupportedException>(() => Context.CastTo<IKeyType>(null, null));

        var account = new AccountAddress(1110, 18, "ENJ");
        DerivedKeyFactory factory = (DerivedKeyFactory)Context.CreateWrapper<IDerivedKeyProduct>(account, null);
        Assert.Equal(NetworkKind.MainNet, factory.Network);
        Assert.Same(account, factory.Account);
        Assert.Throws<NotSupportedException>(() => Context.CreateWrapper<IKeyFactoryProduct>(null, null));
    }

    [Fact]
    public void KeyBatchMakesKeysThroughItsSource()
    {
        var batch = new Batch();
        using (IKeyOperations key = Context.DeriveChildren(batch, null, null, DerivationMode.Secp256k1))
        {
            Assert.Equal("m/44'/0'/0'/0/0", batch.Path);
            Assert.Equal("1LqBGSKuX5yYUonjxT5qGfpUsXKYYWeabA", key.ToAddressString(Base58AddressSpec.Default));
        }

        Assert.Empty(batch.Keys);
        Assert.True(batch.Validate(Base58AddressSpec.Default, null));
    }

    [Fact]
    public void FindInnerSearchesWrappedExceptions()
    {
        var inner = new KeyNotFoundException();
        var wrapped = new AggregateException(new InvalidOperationException(), new Exception("outer", inner));
        Assert.Same(inner, ErrorReporter.FindInner<KeyNotFoundException>(wrapped));
        Assert.Null(ErrorReporter.FindInner<FormatException>(wrapped));
    }

    private sealed class Batch : NativeKeyBatch, IKeySource
    {
        public string Path;

        public IReadOnlyList<NativeKeyItem> Items => new NativeKeyItem[0];

        public string NextDerivationPath()
        {
            return "m/44'/0'/0'/0/0";
        }

        public bool MatchesKey(IAddressSpec key, ServiceResolver resolver)
        {
            return key is Base58AddressSpec;
        }

        public IKeyOperations CreateAccount(ICryptoContext context, string path, ServiceResolver resolver)
        {
            this.Path = path;
            return context.DeriveChildren(AbandonAbout(), path, resolver, DerivationMode.Secp256k1);
        }
    }
}
