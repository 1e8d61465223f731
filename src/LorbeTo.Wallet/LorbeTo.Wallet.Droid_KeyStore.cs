/*
 * Implements ICryptoContext over native wallet routines: BIP39 mnemonic word lists, BIP32 key
 * derivation, and conversion of keys to and from text and byte formats. A static table maps each
 * FormatKey to a private IKeyFormat implementation. The static constructor fills it once, and the
 * generic Encode and Decode look a format up there and delegate to it. Native results come back as
 * IntPtr handles, are checked with NativeGuard, and are wrapped in PrivateKey, PublicKey,
 * NativeKeyList or byte buffers. The password for keystore and BIP38 conversions is not a
 * parameter but is pulled from the ServiceResolver.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorbeTo;

public class CryptoContext : ICryptoContext
{
	/// <summary>
	/// The network settings and entropy source are only handed on to the objects built by
	/// CreateWrapper.
	/// </summary>
	private readonly INetworkSettings m_NetworkSettings;
	private readonly IEntropySource m_EntropySource;
	/// <summary>
	/// The table is shared by all instances and keyed by the FormatKey object itself. Its values
	/// are IKeyFormat instances of differing generic types, so lookups cast back with as.
	/// </summary>
	private static readonly Dictionary<object, object> s_Formats = new Dictionary<object, object>();

	static CryptoContext()
	{
		// One ExtendedKeyFormat instance serves two keys because it implements two IKeyFormat
		// interfaces; the as-cast in Encode or Decode picks the interface whose type pair matches
		// the key. The public key format works the same way.
		var extendedKeyFormat = new ExtendedKeyFormat();
		var extendedPublicKeyFormat = new ExtendedPublicKeyFormat();
		Register(FormatKeys.Keystore, new KeystoreFormat());
		Register(FormatKeys.Bip38, new Base58Format());
		Register(FormatKeys.ExtendedPrivateKey, extendedKeyFormat);
		Register(FormatKeys.KeyText, extendedKeyFormat);
		Register(FormatKeys.ExtendedPublicKey, extendedPublicKeyFormat);
		Register(FormatKeys.PublicKey, extendedPublicKeyFormat);
	}

	[PreserveAttribute(Conditional = true)]
	public CryptoContext(INetworkSettings networkSettings, IEntropySource entropySource)
	{
		this.m_NetworkSettings = networkSettings;
		this.m_EntropySource = entropySource;
	}

	/// <summary>
	/// Passes a byte handle for each item, plus the item count, to the native BIP39 mnemonic check
	/// and returns its verdict; an empty list sends a count of zero.
	/// </summary>
	public bool ValidatePublicKeys(IReadOnlyList<NativeKeyItem> keys)
	{
		var handles = new IntPtr[keys.Count];
		for (var i = 0; i < handles.Length; i++)
		{
			handles[i] = ByteStreamExtensions.GetByteHandle(keys[i].Value);
		}

		return NativeWalletMethods.Bip39MnemonicValidate(handles, (UIntPtr)(ulong)handles.Length);
	}

	/// <summary>
	/// Returns a newly generated mnemonic. The native call returns an array of word pointers and
	/// writes the word count, which NativeKeyList copies out.
	/// </summary>
	public IKeyCollection CreateEmptyList()
	{
		UIntPtr count;
		return new NativeKeyList(NativeWalletMethods.Bip39MnemonicGenerate(out count), count);
	}

	public IReadOnlyList<string> GetBackendNames()
	{
		// Reads the native BIP39 word list: the word count first, then each word by index.
		var ret = new string[(int)((UIntPtr)NativeWalletMethods.Bip39GetWordsCount()).ToUInt32()];

		for (var i = 0; i < ret.Length; i++)
		{
			UIntPtr size;
			var ptr = NativeWalletMethods.Bip39GetWordAt((UIntPtr)(ulong)i, out size);
			// The explicit length from the native call bounds the copy, so the string does not
			// depend on a terminator.
			ret[i] = Marshal.PtrToStringAnsi(ptr, (int)size.ToUInt32());
		}

		return ret;
	}

	/// <summary>
	/// Converts raw bytes into a mnemonic word list in native code and wraps it the same way as
	/// CreateEmptyList.
	/// </summary>
	public IKeyCollection ParseKeyList(IBuffer<byte> bytes, ServiceResolver resolver)
	{
		UIntPtr count;
		return new NativeKeyList(NativeWalletMethods.Bip39MnemonicFromBytes(ByteStreamExtensions.GetByteHandle(bytes), out count), count);
	}

	/// <summary>
	/// Does the inverse of ParseKeyList: the words' handles go to native code, which returns the
	/// bytes as a handle; a zero handle becomes WalletSecurityException with ErrorCode1.
	/// </summary>
	public IBuffer<byte> SerializeKeyList(IKeyCollection keys, ServiceResolver resolver)
	{
		var handles = new IntPtr[keys.Keys.Count];
		for (var i = 0; i < handles.Length; i++)
		{
			handles[i] = ByteStreamExtensions.GetByteHandle(keys.Keys[i].Value);
		}

		return ByteStreamExtensions.WrapBytes(NativeGuard.EnsureValid(NativeWalletMethods.Bip39MnemonicToBytes(handles, (UIntPtr)(ulong)handles.Length), WalletErrorCode.ErrorCode1));
	}

	/// <summary>
	/// Looks up the format by key and delegates to it. A missing entry, or one registered for a
	/// different value and data type pair, gives InvalidOperationException or null depending on
	/// throwOnError. The same flag decides whether any exception from the format is rethrown or
	/// turned into null.
	/// </summary>
	public TData Encode<TValue, TData>(FormatKey<TValue, TData> format, TValue value, ServiceResolver resolver, bool throwOnError) where TValue : class where TData : class
	{
		object registered;
		var keyFormat = s_Formats.TryGetValue(format, out registered) ? registered as IKeyFormat<TValue, TData> : null;
		if (keyFormat == null)
		{
			if (throwOnError)
			{
				throw new InvalidOperationException(string.Format("wrong format {0}", value));
			}

			return default(TData);
		}

		try
		{
			return keyFormat.Encode(format, this, value, resolver);
		}
		catch
		{
			if (throwOnError)
			{
				// A bare throw keeps the original stack trace.
				throw;
			}

			return default(TData);
		}
	}

	/// <summary>
	/// Mirrors Encode for the opposite direction, with the same lookup and error handling.
	/// </summary>
	public TValue Decode<TValue, TData>(FormatKey<TValue, TData> format, TData data, ServiceResolver resolver, bool throwOnError) where TValue : class where TData : class
	{
		object registered;
		var keyFormat = s_Formats.TryGetValue(format, out registered) ? registered as IKeyFormat<TValue, TData> : null;
		if (keyFormat == null)
		{
			if (throwOnError)
			{
				throw new InvalidOperationException(string.Format("wrong data {0}", data));
			}

			return default(TValue);
		}

		try
		{
			return keyFormat.Decode(format, this, data, resolver);
		}
		catch
		{
			if (throwOnError)
			{
				throw;
			}

			return default(TValue);
		}
	}

	public IKeyOperations DeriveChild(IBuffer<byte> seed, string path, ServiceResolver resolver, DerivationMode mode)
	{
		// The path is parsed with a flag that is set only for Ed25519, while the native call gets
		// a separate flag that is set only for Secp256k1; any other mode passes false to both.
		var indices = ErrorReporter.ParsePath(path, mode == DerivationMode.Ed25519);
		// The new PrivateKey holds the returned handle and releases it on disposal; a zero handle
		// throws with ErrorCode13.
		return new PrivateKey(this, NativeGuard.EnsureValid(NativeWalletMethods.Bip32ExtKeyFromEntropy(ByteStreamExtensions.GetByteHandle(seed), indices, (UIntPtr)(ulong)indices.Length, mode == DerivationMode.Secp256k1), WalletErrorCode.ErrorCode13));
	}

	public IKeyOperations DeriveChildren(IKeyCollection keys, string path, ServiceResolver resolver, DerivationMode mode)
	{
		// A NativeKeyBatch derives through its own Derive, which does not receive the mode
		// argument. Any other collection has its words sent to native code together with the
		// parsed path.
		var batch = keys as NativeKeyBatch;
		if (batch != null)
		{
			return batch.Derive(this, path, resolver);
		}

		var indices = ErrorReporter.ParsePath(path, mode == DerivationMode.Ed25519);
		var handles = new IntPtr[keys.Keys.Count];
		for (var i = 0; i < keys.Keys.Count; i++)
		{
			handles[i] = ByteStreamExtensions.GetByteHandle(keys.Keys[i].Value);
		}

		return new PrivateKey(this, NativeGuard.EnsureValid(NativeWalletMethods.Bip32ExtKeyFromMnemonic(handles, (UIntPtr)(ulong)handles.Length, indices, (UIntPtr)(ulong)indices.Length, mode == DerivationMode.Secp256k1), WalletErrorCode.ErrorCode14));
	}

	/// <summary>
	/// Returns the reference itself when it already is T. Otherwise each supported T maps to a
	/// fixed singleton instance, and any other T throws NotSupportedException.
	/// </summary>
	public T CastTo<T>(IKeyReference reference, ServiceResolver resolver) where T : IKeyType
	{
		if (reference is T)
		{
			return (T)(object)reference;
		}

		if (typeof(T) == typeof(PrivateKeyType))
		{
			return (T)(object)AddressFactory.Instance;
		}

		if (typeof(T) == typeof(PublicKeyType))
		{
			return (T)(object)TransactionBuilder.Instance;
		}

		if (typeof(T) == typeof(KeystoreType))
		{
			return (T)(object)ChainTransactionBuilder.Instance;
		}

		if (typeof(T) == typeof(ScriptType))
		{
			return (T)(object)Encryptor.Instance;
		}

		throw new NotSupportedException();
	}

	/// <summary>
	/// Builds a new object on every call for each supported product type. For IDerivedKeyProduct
	/// the spec is cast to AccountAddress, so a spec of any other type throws InvalidCastException
	/// there.
	/// </summary>
	public T CreateWrapper<T>(IAddressSpec spec, ServiceResolver resolver) where T : IKeyFactoryProduct
	{
		if (typeof(T) == typeof(RandomKeyProduct))
		{
			return (T)(object)new RandomKeyGenerator(this.m_NetworkSettings, this.m_EntropySource);
		}

		if (typeof(T) == typeof(NodeKeyProduct))
		{
			return (T)(object)new NodeKeyWrapper(this.m_NetworkSettings.GetNetwork(spec, (IDictionary<string, string>)null));
		}

		if (typeof(T) == typeof(ListKeyProduct))
		{
			return (T)(object)new DirectKeyFactory(this.m_NetworkSettings);
		}

		if (typeof(T) == typeof(IDerivedKeyProduct))
		{
			return (T)(object)new DerivedKeyFactory(this.m_NetworkSettings.GetNetwork(spec, (IDictionary<string, string>)null), (AccountAddress)spec);
		}

		throw new NotSupportedException();
	}

	/// <summary>
	/// Uses indexer assignment, so registering the same key again replaces the earlier format.
	/// </summary>
	private static void Register<TValue, TData>(FormatKey<TValue, TData> format, IKeyFormat<TValue, TData> keyFormat) where TValue : class where TData : class
	{
		s_Formats[format] = keyFormat;
	}

	/// <summary>
	/// Encodes a key into a version 3 JSON keystore using scrypt and aes-128-ctr. Decodes keystores
	/// that use either scrypt or PBKDF2, with AES-128 or AES-256 in CTR mode.
	/// </summary>
	private sealed class KeystoreFormat : IKeyFormat<IBuffer<byte>, string>
	{
		private const string Pbkdf2Kdf = "pbkdf2";
		private const string ScryptKdf = "scrypt";
		private const string Aes128Ctr = "aes-128-ctr";
		private const string Aes256Ctr = "aes-256-ctr";

		public string Encode(FormatKey<IBuffer<byte>, string> format, CryptoContext context, IBuffer<byte> value, ServiceResolver resolver)
		{
			// The password comes from the resolver, not from a parameter; without one, neither
			// direction works.
			var password = resolver.Resolve<NativeKeyItem>(ServiceTokens.Password, null, true);
			if (password == null)
			{
				throw new NotSupportedException();
			}

			// These are fixed scrypt settings for new keystores: N = 131072 (2^17), r = 1, p = 8,
			// and a 32-byte derived key.
			var kdfParams = new ScryptParams();
			kdfParams.DerivedKeyLength = 32;
			kdfParams.CpuCost = 131072;
			kdfParams.BlockSize = 1;
			kdfParams.Parallelization = 8;

			// CTR output is as long as its input, so the ciphertext buffer matches the value
			// length. The native call fills the IV, salt and MAC buffers, which are then written
			// to the JSON.
			var ciphertext = new byte[value.Length];
			var iv = new byte[16];
			var salt = new byte[32];
			var mac = new byte[32];
			// The trailing 32 and 128 match the dklen stored above and the key size that Decode
			// assigns to aes-128-ctr.
			if (!NativeWalletMethods.KeystoreEncryptScrypt(ByteStreamExtensions.GetByteHandle(value), ByteStreamExtensions.GetByteHandle(password.Value), ciphertext, iv, salt, mac, (long)kdfParams.CpuCost, kdfParams.BlockSize, kdfParams.Parallelization, (UIntPtr)32ul, (UIntPtr)128ul))
			{
				NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode28);
			}

			// Address is left out of the JSON when the resolver gives null. Id is a new random
			// GUID on every call, so encoding the same key twice gives documents with different
			// ids.
			return JsonSerializer.Serialize(new Keystore<ScryptParams>
			{
				Crypto = new KeystoreCrypto<ScryptParams>(Aes128Ctr, ciphertext, iv, mac, salt, kdfParams, ScryptKdf),
				Address = resolver.Resolve<string>(ServiceNameTokens.Address, null, false),
				Id = Guid.NewGuid().ToString(),
				Version = 3,
			}, JsonFormatting.Indented);
		}

		public IBuffer<byte> Decode(FormatKey<IBuffer<byte>, string> format, CryptoContext context, string data, ServiceResolver resolver)
		{
			var password = resolver.Resolve<NativeKeyItem>(ServiceTokens.Password, null, true);
			if (password == null)
			{
				throw new NotSupportedException();
			}

			var json = JsonObject.Parse(data);
			// The KDF name is read from the crypto object, whose key is matched ignoring case,
			// before full deserialization, because it decides which parameter type to bind.
			var kdf = JsonQuery.FirstValue<string>((IEnumerable<IJsonValue>)DictionaryMerger.Select(json.GetValue("crypto", StringComparison.OrdinalIgnoreCase), "kdf"));

			// The comparison is exact and case-sensitive, so "PBKDF2" falls through to
			// NotSupportedException.
			if (kdf == Pbkdf2Kdf)
			{
				UIntPtr keyBits;
				var crypto = ReadKeystore<Pbkdf2Params>(json, out keyBits).Crypto;
				var ciphertext = Hex.Decode(crypto.Ciphertext);
				var iv = Hex.Decode(crypto.CipherSettings.Iv);
				var salt = Hex.Decode(crypto.KdfParams.Salt);
				var mac = Hex.Decode(crypto.Mac);
				// Every array goes with its length as a separate argument. keyBits is 128 or 256
				// from ReadKeystore, and a zero result throws with ErrorCode27.
				return BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.KeystoreDecryptPbkdf2Sha256(
					ByteStreamExtensions.GetByteHandle(password.Value),
					mac,
					iv, (UIntPtr)(ulong)iv.Length,
					ciphertext, (UIntPtr)(ulong)ciphertext.Length,
					crypto.KdfParams.Iterations,
					salt, (UIntPtr)(ulong)salt.Length,
					(UIntPtr)(ulong)crypto.KdfParams.DerivedKeyLength,
					keyBits,
					(UIntPtr)(ulong)mac.Length), WalletErrorCode.ErrorCode27));
			}

			if (kdf == ScryptKdf)
			{
				UIntPtr keyBits;
				var crypto = ReadKeystore<ScryptParams>(json, out keyBits).Crypto;
				var ciphertext = Hex.Decode(crypto.Ciphertext);
				var iv = Hex.Decode(crypto.CipherSettings.Iv);
				var salt = Hex.Decode(crypto.KdfParams.Salt);
				var mac = Hex.Decode(crypto.Mac);
				// Uses the same call shape as the PBKDF2 branch, with the three scrypt costs in
				// place of the iteration count; failure throws with ErrorCode26.
				return BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.KeystoreDecryptScrypt(
					ByteStreamExtensions.GetByteHandle(password.Value),
					mac,
					iv, (UIntPtr)(ulong)iv.Length,
					ciphertext, (UIntPtr)(ulong)ciphertext.Length,
					(long)crypto.KdfParams.CpuCost, crypto.KdfParams.BlockSize, crypto.KdfParams.Parallelization,
					salt, (UIntPtr)(ulong)salt.Length,
					(UIntPtr)(ulong)crypto.KdfParams.DerivedKeyLength,
					keyBits,
					(UIntPtr)(ulong)mac.Length), WalletErrorCode.ErrorCode26));
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Binds the JSON to Keystore&lt;T&gt; and throws NotSupportedException when any of these
		/// holds: crypto or its KDF parameters are missing, dklen is zero, the cipher is neither
		/// aes-128-ctr nor aes-256-ctr (ignoring case), or the ciphertext, MAC or IV is empty.
		/// </summary>
		private static Keystore<T> ReadKeystore<T>(JsonObject json, out UIntPtr keyBits) where T : KdfParams
		{
			var keystore = ((IJsonValue)json).ToObject<Keystore<T>>();
			var kdfParams = keystore.Crypto == null ? default(T) : keystore.Crypto.KdfParams;
			if (kdfParams == null
				|| keystore.Crypto.KdfParams.DerivedKeyLength == 0
				|| (!Aes128Ctr.Equals(keystore.Crypto.Cipher, StringComparison.OrdinalIgnoreCase) && !Aes256Ctr.Equals(keystore.Crypto.Cipher, StringComparison.OrdinalIgnoreCase))
				|| CollectionHelper.IsNullOrEmpty(keystore.Crypto.Ciphertext)
				|| CollectionHelper.IsNullOrEmpty(keystore.Crypto.Mac)
				|| CollectionHelper.IsNullOrEmpty(keystore.Crypto.CipherSettings.Iv))
			{
				throw new NotSupportedException();
			}

			// The cipher is already known to be one of the two, so anything that is not
			// aes-128-ctr is aes-256-ctr, giving 128 or 256.
			keyBits = (UIntPtr)(ulong)(Aes128Ctr.Equals(keystore.Crypto.Cipher, StringComparison.OrdinalIgnoreCase) ? 128 : 256);
			return keystore;
		}
	}

	/// <summary>
	/// Encodes a private key as BIP38 text; the encrypted form is always 39 bytes, and decoding
	/// checks that length again.
	/// </summary>
	private sealed class Base58Format : IKeyFormat<IBuffer<byte>, string>
	{
		public string Encode(FormatKey<IBuffer<byte>, string> format, CryptoContext context, IBuffer<byte> value, ServiceResolver resolver)
		{
			var password = resolver.Resolve<NativeKeyItem>(ServiceTokens.Password, null, true);
			// A missing password or a value longer than 33 bytes is refused before the native
			// call.
			if (password == null || value.Length > 33)
			{
				throw new NotSupportedException();
			}

			var encrypted = new byte[39];
			if (!NativeWalletMethods.Bip38FromPrivateKey(encrypted, ByteStreamExtensions.GetByteHandle(value), false, ByteStreamExtensions.GetByteHandle(password.Value)))
			{
				NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode24);
			}

			return Base58Codec.Encode(encrypted);
		}

		public IBuffer<byte> Decode(FormatKey<IBuffer<byte>, string> format, CryptoContext context, string data, ServiceResolver resolver)
		{
			var password = resolver.Resolve<NativeKeyItem>(ServiceTokens.Password, null, true);
			if (password == null)
			{
				throw new NotSupportedException();
			}

			var encrypted = Base58Codec.Decode(data);
			// A null result or any length other than 39 is refused before decryption.
			if (encrypted == null || encrypted.Length != 39)
			{
				throw new NotSupportedException();
			}

			return BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.Bip38ToPrivateKey(encrypted, ByteStreamExtensions.GetByteHandle(password.Value)), WalletErrorCode.ErrorCode23));
		}
	}

	/// <summary>
	/// Decodes only; both Encode methods throw NotSupportedException.
	/// </summary>
	private sealed class ExtendedKeyFormat : IKeyFormat<IPrivateKey, IBuffer<byte>>, IKeyFormat<IBuffer<byte>, IBuffer<char>>
	{
		public IBuffer<byte> Encode(FormatKey<IPrivateKey, IBuffer<byte>> format, CryptoContext context, IPrivateKey value, ServiceResolver resolver)
		{
			throw new NotSupportedException();
		}

		public IPrivateKey Decode(FormatKey<IPrivateKey, IBuffer<byte>> format, CryptoContext context, IBuffer<byte> data, ServiceResolver resolver)
		{
			// Only 78-byte serialized extended keys are accepted, and the result is always wrapped
			// as a PrivateKey holding the handle.
			if (data.Length != 78)
			{
				throw new NotSupportedException();
			}

			bool isPrivate;
			var handle = NativeGuard.EnsureValid(NativeWalletMethods.Bip32Deserialize(ByteStreamExtensions.GetByteHandle(data), out isPrivate), WalletErrorCode.ErrorCode17);
			return new PrivateKey(context, handle);
		}

		public IBuffer<char> Encode(FormatKey<IBuffer<byte>, IBuffer<char>> format, CryptoContext context, IBuffer<byte> value, ServiceResolver resolver)
		{
			throw new NotSupportedException();
		}

		public IBuffer<byte> Decode(FormatKey<IBuffer<byte>, IBuffer<char>> format, CryptoContext context, IBuffer<char> data, ServiceResolver resolver)
		{
			// Text with a WIF prefix is decoded as WIF. Anything else must pass the character set
			// check and is then decoded as an extended key; each path has its own error code.
			if (PrefixValidator.HasWifPrefix((IReadOnlyList<char>)data))
			{
				return BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.Base58DecodeWif(ByteStreamExtensions.GetByteHandle(data)), WalletErrorCode.ErrorCode29));
			}

			if (!CharsetValidator.IsValid((IReadOnlyList<char>)data))
			{
				throw new NotSupportedException();
			}

			return BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.Base58DecodeExtKey(ByteStreamExtensions.GetByteHandle(data)), WalletErrorCode.ErrorCode25));
		}
	}

	/// <summary>
	/// Handles the public-side formats: a serialized extended key as Base58 text, and raw public
	/// key bytes.
	/// </summary>
	private sealed class ExtendedPublicKeyFormat : IKeyFormat<IKeyOperations, string>, IKeyFormat<IPublicKey, byte[]>
	{
		public string Encode(FormatKey<IKeyOperations, string> format, CryptoContext context, IKeyOperations value, ServiceResolver resolver)
		{
			// Only handle-backed keys can be serialized; a buffer-backed key, or one that is not
			// an INativeBuffer, throws NotSupportedException.
			var nativeBuffer = value as INativeBuffer;
			if (nativeBuffer == null || !value.HasHandle)
			{
				throw new NotSupportedException();
			}

			// The native serialization buffer and its reader are disposed once the Base58 text is
			// built.
			using (var serialized = BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.Bip32Serialize(nativeBuffer.Handle, false), WalletErrorCode.ErrorCode16)))
			{
				using (var reader = serialized.OpenReader())
				{
					return Base58Codec.Encode(reader.GetBytes());
				}
			}
		}

		public IKeyOperations Decode(FormatKey<IKeyOperations, string> format, CryptoContext context, string data, ServiceResolver resolver)
		{
			var bytes = Base58Codec.Decode(data);
			// Requires 78 decoded bytes and text that starts with "xpub" in any letter case.
			if (bytes == null || bytes.Length != 78 || !data.StartsWith("xpub", StringComparison.OrdinalIgnoreCase))
			{
				throw new NotSupportedException();
			}

			IntPtr handle;
			// The temporary buffer is disposed after deserialization; only the returned handle is
			// kept.
			using (var buffer = BufferFactory.Create<byte>(bytes, false))
			{
				bool isPrivate;
				handle = NativeGuard.EnsureValid(NativeWalletMethods.Bip32Deserialize(ByteStreamExtensions.GetByteHandle(buffer), out isPrivate), WalletErrorCode.ErrorCode17);
			}

			return new PublicKey(context, handle);
		}

		public byte[] Encode(FormatKey<IPublicKey, byte[]> format, CryptoContext context, IPublicKey value, ServiceResolver resolver)
		{
			throw new NotSupportedException();
		}

		public IPublicKey Decode(FormatKey<IPublicKey, byte[]> format, CryptoContext context, byte[] data, ServiceResolver resolver)
		{
			// Accepts 33-byte or 65-byte keys, which PublicKey.IsCompressed tells apart by length.
			if (data.Length != 33 && data.Length != 65)
			{
				throw new NotSupportedException();
			}

			return new PublicKey(context, BufferFactory.Create<byte>((IEnumerable<byte>)data, false));
		}
	}

	/// <summary>
	/// Holds a managed copy of a native array of word pointers, each wrapped as a NativeKeyItem;
	/// disposing the list disposes every item.
	/// </summary>
	private sealed class NativeKeyList : IKeyCollection, IDisposable
	{
		private readonly IReadOnlyList<NativeKeyItem> m_Keys;

		public NativeKeyList(IntPtr handle, UIntPtr count)
		{
			var handles = new IntPtr[(int)count.ToUInt32()];
			// The pointer array is copied into managed memory before A0 is called with the same
			// handle and count.
			Marshal.Copy(handle, handles, 0, handles.Length);
			NativeWalletMethods.A0(handle, count);

			var keys = new NativeKeyItem[(int)count.ToUInt32()];
			for (var i = 0; i < handles.Length; i++)
			{
				keys[i] = new NativeKeyItem(ByteStreamExtensions.WrapChars(handles[i]));
			}

			this.m_Keys = keys;
		}

		public IReadOnlyList<NativeKeyItem> Keys => this.m_Keys;

		/// <summary>
		/// Every list is accepted, whatever the spec.
		/// </summary>
		public bool Validate(IAddressSpec spec, ServiceResolver resolver)
		{
			return true;
		}

		public void Dispose()
		{
			ErrorReporter.DisposeAll<NativeKeyItem>(this.Keys);
		}
	}

	/// <summary>
	/// Defines the contract each registered format implements for one value and data type pair;
	/// CryptoContext passes itself in as the context.
	/// </summary>
	private interface IKeyFormat<TValue, TData> where TValue : class where TData : class
	{
		TData Encode(FormatKey<TValue, TData> format, CryptoContext context, TValue value, ServiceResolver resolver);

		TValue Decode(FormatKey<TValue, TData> format, CryptoContext context, TData data, ServiceResolver resolver);
	}
}
