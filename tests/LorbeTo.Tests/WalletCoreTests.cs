using System;
using System.Collections.Generic;
using System.Linq;
using LorbeTo.Core.Exceptions;
using Xunit;

/// <summary>
/// One test per job of the wallet core, through CryptoContext as the app makes it.
/// </summary>
public class WalletCoreTests
{
    internal static readonly ICryptoContext Context = new CryptoContext(new MainNetworkSettings(), new NativeEntropySource());

    internal const string Pbkdf2Vector = "{\"crypto\":{\"cipher\":\"aes-128-ctr\",\"cipherparams\":{\"iv\":\"6087dab2f9fdbbfaddc31a909735c1e6\"},\"ciphertext\":\"5318b4d5bcd28de64ee5559e671353e16f075ecae9f99c7a79a38af5f869aa46\",\"kdf\":\"pbkdf2\",\"kdfparams\":{\"c\":262144,\"dklen\":32,\"prf\":\"hmac-sha256\",\"salt\":\"ae3cd4e7013836a3df6bd7241b12db061dbe2c6785853cce422d148a624ce0bd\"},\"mac\":\"517ead924a9d0dc3124507e3393d175ce3ff7c1e96529c6c555ce9e51205e9b2\"},\"id\":\"3198bc9c-6672-5ab3-d995-4942343ae5b6\",\"version\":3}";

    private const string ScryptVector = "{\"crypto\":{\"cipher\":\"aes-128-ctr\",\"cipherparams\":{\"iv\":\"83dbcc02d8ccb40e466191a123791e0e\"},\"ciphertext\":\"d172bf743a674da9cdad04534d56926ef8358534d458fffccd4e6ad2fbde479c\",\"kdf\":\"scrypt\",\"kdfparams\":{\"dklen\":32,\"n\":262144,\"p\":8,\"r\":1,\"salt\":\"ab0c7876052600dd703518d6fc3fe8984592145b591fc8fb5c6d43190334ba19\"},\"mac\":\"2103ac29920d71da29f15d75b4a16dbe95cfd7ff8faea1056c33131d846e3097\"},\"id\":\"3198bc9c-6672-5ab3-d995-4942343ae5b6\",\"version\":3}";

    internal const string Xprv = "xprv9s21ZrQH143K3QTDL4LXw2F7HEK3wJUD2nW2nRk4stbPy6cq3jPPqjiChkVvvNKmPGJxWUtg6LnF5kejMRNNU3TGtRBeJgk33yuGBxrMPHi";

    /// <summary>
    /// "abandon abandon ... about": the mnemonic of 16 zero bytes of entropy.
    /// </summary>
    internal static IKeyCollection AbandonAbout()
    {
        return Context.ParseKeyList(BufferFactory.Create<byte>(new byte[16], false), null);
    }

    internal static ServiceResolver Password(string password)
    {
        return new ServiceResolver { [ServiceTokens.Password] = new NativeKeyItem(BufferFactory.Create<char>(password, false)) };
    }

    internal static byte[] Bytes(IBuffer<byte> buffer)
    {
        using (buffer)
        {
            return buffer.ToArray();
        }
    }

    private static string Words(IKeyCollection keys)
    {
        return string.Join(" ", keys.Keys.Select(k => new string(k.Value.ToArray())));
    }

    [Fact]
    public void NewWallet()
    {
        IKeyCollection keys = Context.CreateEmptyList();
        IReadOnlyList<string> names = Context.GetBackendNames();
        Assert.Equal(12, keys.Keys.Count);
        Assert.True(Context.ValidatePublicKeys(keys.Keys));

        // The last word's lowest bit is checksum: flipping it keeps the entropy and breaks the checksum.
        NativeKeyItem[] changed = keys.Keys.ToArray();
        string last = new string(changed[11].Value.ToArray());
        changed[11] = new NativeKeyItem(BufferFactory.Create<char>(names[names.ToList().IndexOf(last) ^ 1], false));
        Assert.False(Context.ValidatePublicKeys(changed));

        Assert.Equal(Words(keys), Words(Context.ParseKeyList(Context.SerializeKeyList(keys, null), null)));
        Assert.Equal(2048, names.Count);
        Assert.Equal(new[] { "abandon", "ability", "zoo" }, new[] { names[0], names[1], names[2047] });
    }

    [Fact]
    public void KeysAndAddresses()
    {
        IKeyCollection keys = AbandonAbout();
        Assert.Equal(string.Join(" ", Enumerable.Repeat("abandon", 11)) + " about", Words(keys));
        var account = new AccountAddress(42, 12, "UNIT");
        using (IKeyOperations eth = Context.DeriveChildren(keys, "m/44'/60'/0'/0/0", null, DerivationMode.Secp256k1))
        {
            Assert.Equal("0x9858EfFD232B4033E47d90003D41EC34EcaEda94", eth.ToAddressString(IPrivateKeyExport.AddressSpec));
            Assert.Equal("5CEacoW9Xd1QqT867LenziJqiTXLe9CgZ5gLuT5NdaHc6tqz", eth.ToAddressString(account));
        }

        byte[] seed = Hex.Decode("5eb00bbddcf069084889a8ab9155568165f5c453ccb85e70811aaed6f6da5fc19a5ac40b389cd370d086206dec8aa6c43daea6690f20ad3d8d48b2d2ce9e38e4");
        using (IKeyOperations btc = Context.DeriveChild(BufferFactory.Create<byte>(seed, false), "m/44'/0'/0'/0/0", null, DerivationMode.Secp256k1))
        {
            Assert.Equal("1LqBGSKuX5yYUonjxT5qGfpUsXKYYWeabA", btc.ToAddressString(Base58AddressSpec.Default));
            Assert.Equal("bnb1mxrw6qdh5g3ztfcwm0et5l8mvws4eva2pg6xzc", btc.ToAddressString(new BnbAddressSpec(NetworkKind.MainNet)));
            Assert.Equal("tbnb1mxrw6qdh5g3ztfcwm0et5l8mvws4eva20anzzf", btc.ToAddressString(new BnbAddressSpec(NetworkKind.TestNet)));
        }

        // SLIP-0010: every index hardened.
        using (IKeyOperations ed = Context.DeriveChildren(keys, "m/44'/354'/0'/0/0", null, DerivationMode.Ed25519))
        {
            Assert.Equal("5FHrJZLfgv3Ej8rrPbZpwjQJyV9kPwHSCUv7UhjBTv3BCHcc", ed.ToAddressString(account));
        }
    }

    [Fact]
    public void KeystoreFile()
    {
        byte[] key = Hex.Decode("7a28b5ba57c53603b0b07b56bba752f7784bf506fa95edc395f5cf6c7514fe9d");
        ServiceResolver resolver = Password("testpassword");
        resolver[ServiceNameTokens.Address] = "008aeeda4d805471df9b2a5b0f38a0c3bcba786b";
        string json = Context.Encode(FormatKeys.Keystore, BufferFactory.Create<byte>(key, false), resolver, true);
        Assert.Contains("\"address\": \"008aeeda4d805471df9b2a5b0f38a0c3bcba786b\"", json);
        Assert.Contains("\"kdf\": \"scrypt\"", json);

        Assert.Equal(key, Bytes(Context.Decode(FormatKeys.Keystore, json, resolver, true)));
        Assert.Equal(key, Bytes(Context.Decode(FormatKeys.Keystore, Pbkdf2Vector, resolver, true)));
        Assert.Equal(key, Bytes(Context.Decode(FormatKeys.Keystore, ScryptVector, resolver, true)));
        Assert.Throws<WalletSecurityException>(() => Context.Decode(FormatKeys.Keystore, Pbkdf2Vector, Password("wrong"), true));
    }

    [Fact]
    public void Bip38()
    {
        // BIP-38 test vector: no compression, no EC multiply.
        byte[] key = Hex.Decode("cbf4b9f70470856bb4f40f80b87edb90865997ffee6df315ab166d713af433a5");
        const string encrypted = "6PRVWUbkzzsbcVac2qwfssoUJAN1Xhrg6bNk8J7Nzm5H7kxEbn2Nh2ZoGg";
        Assert.Equal(key, Bytes(Context.Decode(FormatKeys.Bip38, encrypted, Password("TestingOneTwoThree"), true)));
        Assert.Equal(encrypted, Context.Encode(FormatKeys.Bip38, BufferFactory.Create<byte>(key, false), Password("TestingOneTwoThree"), true));

        string other = Context.Encode(FormatKeys.Bip38, BufferFactory.Create<byte>(key, false), Password("another one"), true);
        Assert.Equal(key, Bytes(Context.Decode(FormatKeys.Bip38, other, Password("another one"), true)));
    }

    [Fact]
    public void KeyImportAndExtendedKeys()
    {
        Func<string, string> import = text => Hex.Encode(Bytes(Context.Decode(FormatKeys.KeyText, BufferFactory.Create<char>(text, false), null, true)), false);
        Assert.Equal("0c28fca386c7a227600b2fe50b7cae11ec86d3bf1fbe471be89827e19d72aa1d", import("5HueCGU8rMjxEXxiPuD5BDku4MkFqeZyd4dZ1jvhTVqvbTLvyTJ"));
        Assert.Equal("e8f32e723decf4051aefac8e2c93c9c5b214313817cdb01a1494b917c8436b3501", import(Xprv));

        using (IPrivateKey node = Context.Decode(FormatKeys.ExtendedPrivateKey, BufferFactory.Create<byte>(Base58Codec.Decode(Xprv), false), null, true))
        {
            Assert.IsType<PrivateKey>(node);
            Assert.Equal("15mKKb2eos1hWa6tisdPwwDC1a5J1y9nma", node.ToAddressString(Base58AddressSpec.Default));
        }

        using (var key = (PrivateKey)Context.DeriveChildren(AbandonAbout(), "m/44'/0'/0'/0/0", null, DerivationMode.Secp256k1))
        using (IPublicKey node = key.ToPublicKey())
        {
            string xpub = Context.Encode(FormatKeys.ExtendedPublicKey, (IKeyOperations)node, null, true);
            Assert.StartsWith("xpub", xpub);
            using (IKeyOperations imported = Context.Decode(FormatKeys.ExtendedPublicKey, xpub, null, true))
            {
                Assert.Equal("1LqBGSKuX5yYUonjxT5qGfpUsXKYYWeabA", imported.ToAddressString(Base58AddressSpec.Default));
            }
        }

        byte[] compressed = Hex.Decode("0339a36013301597daef41fbe593a02cc513d0b55527ec2df1050e2e8ff49c85c2");
        byte[] uncompressed = Hex.Decode("04d0de0aaeaefad02b8bdc8a01a1b8b11c696bd3d66a2c5f10780d95b7df42645cd85228a6fb29940e858e7e55842ae2bd115d1ed7cc0e82d934e929c97648cb0a");
        Assert.Equal("15mKKb2eos1hWa6tisdPwwDC1a5J1y9nma", Context.Decode(FormatKeys.PublicKey, compressed, null, true).ToAddressString(Base58AddressSpec.Default));
        Assert.Equal("1GAehh7TsJAHuUAeKZcXf5CnwuGuGgyX2S", Context.Decode(FormatKeys.PublicKey, uncompressed, null, true).ToAddressString(Base58AddressSpec.Default));
        Assert.Throws<NotSupportedException>(() => Context.Decode(FormatKeys.PublicKey, compressed.Skip(1).ToArray(), null, true));
        Assert.Null(Context.Decode(FormatKeys.PublicKey, new byte[64], null, false));
    }

    [Theory]
    [InlineData("Ab1!xyz", MnemonicStrength.None)]
    [InlineData("password", MnemonicStrength.Weak)]
    [InlineData("Password1234", MnemonicStrength.Strong)]
    [InlineData("Correct-Horse-Battery-9", MnemonicStrength.VeryStrong)]
    public void PasswordStrength(string password, MnemonicStrength strength)
    {
        Assert.Equal(strength, new PasswordEvaluator().EvaluateStrength(new TypedText(password)));
    }

    [Fact]
    public void SecureBuffers()
    {
        var factory = new BufferFactory2();
        char[] text = { 'h', '\u00e9' };
        IBuffer<char> view = factory.WrapSequence(text, true);
        Assert.Equal(new[] { '\0', '\0' }, text);
        NativeBuffer storage = BufferFactory2.UnwrapBytes(view);
        Assert.Equal(new byte[] { 0x68, 0, 0xe9, 0 }, Enumerable.Range(0, storage.Length).Select(storage.GetAt));
        Assert.Equal("h\u00e9", new string(view.ToArray()));
        Assert.Throws<InvalidOperationException>(() => storage.Append(1));

        IBuffer<char> clone = view.Clone();
        view.Dispose();
        Assert.Throws<ObjectDisposedException>(() => view.Clone());
        Assert.Equal("h\u00e9", new string(clone.ToArray()));

        using (IBufferWriter<char> chars = factory.CreateBuffer<char>(4))
        {
            chars.Append('\u20ac');
            Assert.Equal(1, chars.GetCount());
        }

        IBufferWriter<byte> bytes = factory.CreateBuffer<byte>();
        for (int i = 0; i < 65536; i++)
        {
            bytes.Append((byte)i);
        }

        Assert.Throws<ArgumentOutOfRangeException>(() => bytes.Append(0));
        bytes.Dispose();
        Assert.Throws<ObjectDisposedException>(() => bytes.GetCount());
    }

    private sealed class TypedText : IMnemonicArray
    {
        private readonly string m_Text;

        public TypedText(string text)
        {
            this.m_Text = text;
        }

        public int GetLength()
        {
            return this.m_Text.Length;
        }

        public IEnumerator<char> GetEnumerator()
        {
            return this.m_Text.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
