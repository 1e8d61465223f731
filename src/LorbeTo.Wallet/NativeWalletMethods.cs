using System;
using System.Runtime.InteropServices;

/// <summary>
/// P/Invoke entry points into the native wallet library; every method binds by an explicit
/// EntryPoint string, so renaming a C# method never changes which native symbol it calls.
/// </summary>
public static class NativeWalletMethods
{

    /// <summary>
    /// Every import resolves against this one file name, so changing it rebinds all entry points
    /// together.
    /// </summary>
    private const string DllPath = "native-lib.so";

    [DllImport(DllPath, EntryPoint = "exists")]
    public static extern int Exists(IntPtr type);

    [DllImport(DllPath, EntryPoint = "d0")]
    public static extern IntPtr D0(byte[] password, nuint passwordLength, byte[] salt, out nuint len);

    [DllImport(DllPath, EntryPoint = "d1")]
    public static extern IntPtr D1(byte[] password, nuint passwordLength, byte[] salt,
        byte[] ciphertext, out nuint len);

    [DllImport(DllPath, EntryPoint = "c0")]
    public static extern IntPtr C0(IntPtr array, IntPtr dest, ref nuint offset, nuint length);

    [DllImport(DllPath, EntryPoint = "c1")]
    public static extern IntPtr C1(byte[] array, nuint position, IntPtr dest, nuint length);

    [DllImport(DllPath, EntryPoint = "a0")]
    public static extern void A0(IntPtr array, nuint length);

    [DllImport(DllPath, EntryPoint = "cE")]
    public static extern double CE(IntPtr instanceWrapper);

    [DllImport(DllPath, EntryPoint = "s0")]
    public static extern IntPtr S0(int id);

    [DllImport(DllPath, EntryPoint = "s1")]
    public static extern nuint S1(IntPtr instanceWrapper);

    [DllImport(DllPath, EntryPoint = "s2")]
    public static extern bool S2(IntPtr instanceWrapper, byte function);

    [DllImport(DllPath, EntryPoint = "s5")]
    public static extern byte S5(IntPtr instanceWrapper, nuint index);

    [DllImport(DllPath, EntryPoint = "s3")]
    public static extern IntPtr S3(IntPtr instanceWrapper);

    [DllImport(DllPath, EntryPoint = "s4")]
    public static extern bool S4(IntPtr instanceWrapper, nuint index, byte function);

    [DllImport(DllPath, EntryPoint = "s6")]
    public static extern void S6(IntPtr instanceWrapper);

    [DllImport(DllPath, EntryPoint = "c")]
    public static extern IntPtr C(byte coin, byte[] name, ref nuint length, byte[] symbol, nuint symbolLength);

    [DllImport(DllPath, EntryPoint = "generateSeed")]
    public static extern bool GenerateSeed(byte[] buffer, nuint length);

    [DllImport(DllPath, EntryPoint = "generateSeedSecure")]
    public static extern IntPtr GenerateSeedSecure(nuint length);

    /// <summary>
    /// The word count comes back through the out parameter; the pointer alone does not say how many
    /// words it holds.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "bip39MnemonicFromBytes")]
    public static extern IntPtr Bip39MnemonicFromBytes(IntPtr wordlist, out nuint wordCount);

    [DllImport(DllPath, EntryPoint = "bip39MnemonicGenerate")]
    public static extern IntPtr Bip39MnemonicGenerate(out nuint wordCount);

    /// <summary>
    /// Each array element is a separate native string pointer, and wordCount must match the array
    /// length.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "bip39MnemonicToBytes")]
    public static extern IntPtr Bip39MnemonicToBytes(IntPtr[] wordlist, nuint wordCount);

    [DllImport(DllPath, EntryPoint = "bip39MnemonicValidate")]
    public static extern bool Bip39MnemonicValidate(IntPtr[] wordlist, nuint wordCount);

    [DllImport(DllPath, EntryPoint = "bip39BytesToSeed")]
    public static extern IntPtr Bip39BytesToSeed(IntPtr buffer);

    [DllImport(DllPath, EntryPoint = "bip39MnemonicToSeed")]
    public static extern IntPtr Bip39MnemonicToSeed(IntPtr[] wordlist, nuint wordCount);

    [DllImport(DllPath, EntryPoint = "bip39GetWordsCount")]
    public static extern nuint Bip39GetWordsCount();

    /// <summary>
    /// Index must be below the value from Bip39GetWordsCount; the word's length is returned
    /// separately from the pointer.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "bip39GetWordAt")]
    public static extern IntPtr Bip39GetWordAt(nuint index, out nuint length);

    [DllImport(DllPath, EntryPoint = "ecPrivateKeyToPublicKey")]
    public static extern IntPtr EcPrivateKeyToPublicKey(IntPtr secret, bool compressed);

    [DllImport(DllPath, EntryPoint = "ecGetHash160")]
    public static extern bool EcGetHash160(IntPtr publicKey, byte[] hash);

    [DllImport(DllPath, EntryPoint = "wallet_get_public_key_ed25519")]
    public static extern bool WalletGetPublicKeyEd25519(IntPtr secret, bool extended, byte[] publicKey);

    [DllImport(DllPath, EntryPoint = "ecPublicKeyDecompress")]
    public static extern IntPtr EcPublicKeyDecompress(IntPtr publicKey);

    /// <summary>
    /// Instances returned by the bip32 calls are native objects handed back here for release rather
    /// than collected by the garbage collector.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "bip32Release")]
    public static extern void Bip32Release(IntPtr instance);

    [DllImport(DllPath, EntryPoint = "bip32ExtKeyFromEntropy")]
    public static extern IntPtr Bip32ExtKeyFromEntropy(IntPtr buffer, uint[] prvKeyVersions, nuint prvKeyCount, bool isPrivate);

    [DllImport(DllPath, EntryPoint = "bip32ExtKeyFromMnemonic")]
    public static extern IntPtr Bip32ExtKeyFromMnemonic(IntPtr[] wordlist, nuint wordCount, uint[] prvKeyVersions, nuint prvKeyCount, bool isPrivate);

    [DllImport(DllPath, EntryPoint = "bip32GetKey")]
    public static extern IntPtr Bip32GetKey(IntPtr instance, bool isPrivate);

    /// <summary>
    /// Path is an array of uint components and pathLength gives how many of them the native side
    /// reads.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "bip32DeriveByPath")]
    public static extern IntPtr Bip32DeriveByPath(IntPtr instance, uint[] path, nuint pathLength, bool isPrivate);

    [DllImport(DllPath, EntryPoint = "bip32GetHash160")]
    public static extern void Bip32GetHash160(IntPtr instance, byte[] hash);

    [DllImport(DllPath, EntryPoint = "bip32KeyToPublic")]
    public static extern IntPtr Bip32KeyToPublic(IntPtr instance);

    [DllImport(DllPath, EntryPoint = "bip32Serialize")]
    public static extern IntPtr Bip32Serialize(IntPtr instance, bool isPrivate);

    /// <summary>
    /// Whether the key is private is reported through the out flag, not encoded in the returned
    /// pointer.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "bip32Deserialize")]
    public static extern IntPtr Bip32Deserialize(IntPtr serialized, out bool isPrivate);

    [DllImport(DllPath, EntryPoint = "bip38ToPrivateKey")]
    public static extern IntPtr Bip38ToPrivateKey(byte[] pass, IntPtr decoded);

    [DllImport(DllPath, EntryPoint = "bip38FromPrivateKey")]
    public static extern bool Bip38FromPrivateKey(byte[] pass, IntPtr privkey, bool compressed, IntPtr encrypted);

    /// <summary>
    /// The output length is passed in explicitly, so the output array must be at least outputLength
    /// bytes.
    /// </summary>
    [DllImport(DllPath, EntryPoint = "wallet_blake2b")]
    public static extern bool WalletBlake2b(byte[] input, nuint inputLength, byte[] output, nuint outputLength);

    [DllImport(DllPath, EntryPoint = "calculateSha256")]
    public static extern bool CalculateSha256(byte[] data, nuint dataLength, byte[] sha256);

    [DllImport(DllPath, EntryPoint = "calculateSha160")]
    public static extern bool CalculateSha160(byte[] data, nuint dataLength, byte[] sha160);

    [DllImport(DllPath, EntryPoint = "calculateKeccack256")]
    public static extern bool CalculateKeccack256(byte[] data, nuint dataLength, byte[] keccak256);

    [DllImport(DllPath, EntryPoint = "ethSignTransaction")]
    public static extern bool EthSignTransaction(IntPtr instanceWrapper, bool ecRecover, byte[] o, nuint length, byte[] result, byte[] secret, out byte recoveryId);

    [DllImport(DllPath, EntryPoint = "btcSignTransaction")]
    public static extern bool BtcSignTransaction(IntPtr instanceWrapper, bool ecRecover, byte[] o, byte[] result, byte[] secret, out nuint length);

    [DllImport(DllPath, EntryPoint = "wallet_sign_ed25519")]
    public static extern bool WalletSignEd25519(IntPtr secret, bool extended, byte[] messageBody,
        nuint messageBodyLength, byte[] signature, byte[] publicKey);

    [DllImport(DllPath, EntryPoint = "base58DecodeExtKey")]
    public static extern IntPtr Base58DecodeExtKey(IntPtr serialized);

    [DllImport(DllPath, EntryPoint = "base58DecodeWif")]
    public static extern IntPtr Base58DecodeWif(IntPtr serialized);

    [DllImport(DllPath, EntryPoint = "keystoreDecryptScrypt")]
    public static extern IntPtr KeystoreDecryptScrypt(IntPtr instanceWrapper, byte[] ciphertext, byte[] password, nuint passwordLength, byte[] salt,
        nuint saltLength, long n, int r, int p, byte[] iv, nuint vectorLength, nuint dkLength, nuint macLength, nuint len);

    [DllImport(DllPath, EntryPoint = "keystoreDecryptPbkdf2Sha256")]
    public static extern IntPtr KeystoreDecryptPbkdf2Sha256(IntPtr instanceWrapper, byte[] ciphertext, byte[] password,
        nuint passwordLength, byte[] salt, nuint saltLength, int c, byte[] iv, nuint vectorLength, nuint dkLength, nuint macLength, nuint len);

    [DllImport(DllPath, EntryPoint = "keystoreEncryptScrypt")]
    public static extern bool KeystoreEncryptScrypt(IntPtr input, IntPtr instanceWrapper, byte[] derivedKey, byte[] iv, byte[] innerKey, byte[] salt, long n, int r, int p,
        nuint macLength, nuint dkLength);

    [DllImport(DllPath, EntryPoint = "curveSECP256k1")]
    public static extern bool CurveSecp256k1(IntPtr instance, bool ecRecover, byte[] data, byte[] output, byte[] key);

    [DllImport(DllPath, EntryPoint = "ecRecover")]
    public static extern IntPtr EcRecover(byte[] m, byte[] sig, byte recoveryId);

}
