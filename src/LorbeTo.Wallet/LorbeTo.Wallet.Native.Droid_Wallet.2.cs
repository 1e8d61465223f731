/*
 * Serves as the common base for native-backed keys, holding either a native BIP32 handle or a byte
 * buffer. It turns either one into raw key bytes, hashes, derived children and address strings.
 * Handle-based operations call Bip32 routines, while buffer-based ones pass the buffer's byte
 * handle to EC routines. Lifetime is reference-counted: the count starts at 1, AddReference raises
 * it, and each Dispose lowers it. The handle is released and the buffer disposed only when the
 * count reaches zero, and the finalizer releases the handle but leaves the buffer alone.
 */
using System;
using System.Linq;

public abstract class NativeKeyBase<T> : IKey<T>, IKeyOperations, IDisposable, INativeBuffer where T : class, IKey<T>
{
	/// <summary>
	/// ownsHandle is fixed per subclass, true for PrivateKey and false for PublicKey, and is passed
	/// to the native key getter and to derivation.
	/// </summary>
	protected NativeKeyBase(ICryptoContext context, IBuffer<byte> buffer, IntPtr handle, bool ownsHandle)
	{
		this.Context = context;
		this.Buffer = buffer;
		this.Handle = handle;
		this.OwnsHandle = ownsHandle;
	}

	public abstract bool IsCompressed { get; }

	public abstract IPublicKey ToPublicKey();

	protected abstract T CreateFromHandle(IntPtr handle);

	public bool HasHandle => this.Handle != IntPtr.Zero;

	public bool OwnsHandle { get; }

	public ICryptoContext Context { get; }

	public IntPtr Handle { get; private set; }

	public IBuffer<byte> Buffer { get; }

	public void Dispose()
	{
		this.ReleaseResources(true);
		System.GC.SuppressFinalize(this);
	}

	public virtual string ToAddressString(IAddressSpec spec)
	{
		// A buffer-backed owning key first converts to its public key, formats that instead, and
		// disposes it afterwards.
		if (this.OwnsHandle && !this.HasHandle)
		{
			using (var publicKey = this.ToPublicKey())
			{
				return ((IKeyOperations)publicKey).ToAddressString(spec);
			}
		}

		// Spec types are tried in order and the first match wins; an unmatched spec throws
		// NotSupportedException.
		var accountAddress = spec as AccountAddress;
		if (accountAddress != null)
		{
			var publicKeyBytes = new byte[32];
			if (!NativeWalletMethods.WalletGetPublicKeyEd25519(this.GetHandleCompressed(), this.HasHandle, publicKeyBytes))
			{
				NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode36);
			}

			return Base58Encoder.Encode(publicKeyBytes, accountAddress.GetPrefix());
		}

		var bnbSpec = spec as BnbAddressSpec;
		if (bnbSpec != null)
		{
			var hash = this.GetHash160();
			// Mainnet uses the "bnb" prefix and every other network uses "tbnb", over the 20-byte
			// HASH160.
			return Bech32.Encode(EnumComparer<NetworkKind, int>.AreEqual((EnumComparer<NetworkKind, int>)bnbSpec.GetNetwork(), (EnumComparer<NetworkKind, int>)NetworkKind.MainNet) ? "bnb" : "tbnb", hash);
		}

		var base58Spec = spec as Base58AddressSpec;
		if (base58Spec != null)
		{
			var hash = this.GetHash160();
			return CharsetValidator.Encode(base58Spec, hash, null);
		}

		if (spec is IPrivateKeyExport)
		{
			byte[] keyHash;
			IBuffer<byte> publicKeyBuffer;
			var ownsBuffer = false;
			// This branch needs the uncompressed form. A compressed key is decompressed into a
			// temporary buffer that this method disposes; otherwise this key's own buffer is used
			// and left undisposed.
			if (this.IsCompressed)
			{
				publicKeyBuffer = ByteStreamExtensions.WrapBytes(NativeGuard.EnsureValid(NativeWalletMethods.EcPublicKeyDecompress(this.GetHandleUncompressed()), WalletErrorCode.ErrorCode12));
				ownsBuffer = true;
			}
			else
			{
				publicKeyBuffer = this.Buffer;
			}

			try
			{
				using (var reader = publicKeyBuffer.OpenReader())
				{
					// Skip(1) drops the leading format byte, so a 65-byte uncompressed key is
					// hashed as 64 bytes.
					using (var rawKey = BufferFactory.Create<byte>(reader.GetBytes().Skip(1).ToArray()))
					{
						keyHash = BufferExtensions.ComputeKeccak256(rawKey.GetBytes());
					}
				}
			}
			finally
			{
				if (ownsBuffer)
				{
					((IDisposable)publicKeyBuffer).Dispose();
				}
			}

			// Keeps the last 20 bytes of the 32-byte Keccak-256 hash (32 - 12 = 20), hex-encodes
			// them and passes them to AddressEncoder.
			var address = new byte[keyHash.Length - 12];
			Array.Copy(keyHash, 12, address, 0, keyHash.Length - 12);
			return AddressEncoder.Encode(Hex.Encode(address, false));
		}

		throw new NotSupportedException();
	}

	IKeyOperations IKeyOperations.ApplyTweak(uint[] path)
	{
		return (IKeyOperations)this.ApplyTweak(path);
	}

	public byte[] ToBytes()
	{
		var nativeBuffer = new NativeBuffer(this.CreateHandle());
		System.GC.SuppressFinalize(nativeBuffer);
		var bytes = new byte[nativeBuffer.Length];
		for (var i = 0; i < bytes.Length; i++)
		{
			bytes[i] = nativeBuffer.GetAt(i);
		}

		return bytes;
	}

	/// <summary>
	/// Derives a child along the index path in native code and wraps the new handle in the same key
	/// type; buffer-backed keys cannot derive.
	/// </summary>
	public T ApplyTweak(uint[] path)
	{
		if (!this.HasHandle)
		{
			throw new NotSupportedException();
		}

		var handle = NativeGuard.EnsureValid(NativeWalletMethods.Bip32DeriveByPath(this.Handle, path, (UIntPtr)(ulong)path.Length, this.OwnsHandle), WalletErrorCode.ErrorCode15);
		return this.CreateFromHandle(handle);
	}

	/// <summary>
	/// Returns the key bytes as a native handle: read from the BIP32 handle with the ownership flag
	/// when there is one, otherwise the buffer's byte handle.
	/// </summary>
	public IntPtr CreateHandle()
	{
		if (this.HasHandle)
		{
			return NativeWalletMethods.Bip32GetKey(this.Handle, this.OwnsHandle);
		}

		return ByteStreamExtensions.GetByteHandle(this.Buffer);
	}

	protected virtual void ReleaseResources(bool disposing)
	{
		// Dispose acts only when its decrement reaches zero. For example, after one AddReference
		// the first Dispose leaves the count at 1 and frees nothing. The finalizer path skips the
		// count.
		if (disposing && System.Threading.Interlocked.Decrement(ref this.m_ReferenceCount) != 0)
		{
			return;
		}

		this.Free();

		if (disposing)
		{
			(this.Buffer as System.IDisposable)?.Dispose();
		}
	}

	protected IntPtr GetHandleUncompressed()
	{
		if (this.HasHandle)
		{
			return NativeWalletMethods.Bip32GetKey(this.Handle, false);
		}

		return ByteStreamExtensions.GetByteHandle(this.Buffer);
	}

	protected IntPtr GetHandleCompressed()
	{
		if (this.HasHandle)
		{
			return NativeWalletMethods.Bip32GetKey(this.Handle, true);
		}

		return ByteStreamExtensions.GetByteHandle(this.Buffer);
	}

	protected void AddReference()
	{
		System.Threading.Interlocked.Increment(ref this.m_ReferenceCount);
	}

	/// <summary>
	/// Produces a 20-byte HASH160 from the BIP32 handle, or else from the raw key, in which case
	/// failure throws with ErrorCode11.
	/// </summary>
	private byte[] GetHash160()
	{
		var hash = new byte[20];
		if (this.HasHandle)
		{
			NativeWalletMethods.Bip32GetHash160(this.Handle, hash);
		}
		else if (!NativeWalletMethods.EcGetHash160(this.GetHandleUncompressed(), hash))
		{
			NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode11);
		}

		return hash;
	}

	private void Free()
	{
		// Zeroing the handle makes later calls see no handle, so a second release does nothing.
		if (this.Handle != IntPtr.Zero)
		{
			NativeWalletMethods.Bip32Release(this.Handle);
			this.Handle = IntPtr.Zero;
		}
	}

	private int m_ReferenceCount = 1;

	~NativeKeyBase()
	{
		this.ReleaseResources(false);
	}
}
