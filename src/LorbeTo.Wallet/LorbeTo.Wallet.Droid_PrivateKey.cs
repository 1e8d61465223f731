/*
 * Represents a private key backed either by raw bytes or by a native BIP32 handle, always
 * constructed with the owning flag set. Public key derivation uses the BIP32 handle when there is
 * one, and otherwise the elliptic-curve routines on the raw bytes.
 */
using System;
using System.Collections.Generic;

public class PrivateKey : NativeKeyBase<IPrivateKey>, IPrivateKey
{
	public PrivateKey(ICryptoContext context, IBuffer<byte> buffer) : base(context, buffer, IntPtr.Zero, true)
	{
	}

	public PrivateKey(ICryptoContext context, IntPtr handle) : base(context, null, handle, true)
	{
	}

	/// <summary>
	/// Handle-backed keys count as compressed. Raw keys count as compressed only when a byte exists
	/// after the first 32 and equals 1: 33 bytes ending in 0x01 is compressed, and a bare 32-byte
	/// key is not.
	/// </summary>
	public override bool IsCompressed => this.Buffer == null || (this.Buffer.Length > 32 && ((IReadOnlyList<byte>)this.Buffer)[32] == 1);

	public override IPublicKey ToPublicKey()
	{
		if (this.HasHandle)
		{
			var publicHandle = NativeWalletMethods.Bip32KeyToPublic(this.Handle);
			return new PublicKey(this.Context, publicHandle);
		}

		var handle = NativeGuard.EnsureValid(NativeWalletMethods.EcPrivateKeyToPublicKey(this.CreateHandle(), this.HasHandle), WalletErrorCode.ErrorCode10);
		// For an uncompressed raw key the public key is decompressed; S6 is called on the first
		// handle before the decompressed one is checked.
		if (!this.IsCompressed)
		{
			var decompressed = NativeWalletMethods.EcPublicKeyDecompress(handle);
			NativeWalletMethods.S6(handle);
			handle = NativeGuard.EnsureValid(decompressed, WalletErrorCode.ErrorCode12);
		}

		return new PublicKey(this.Context, ByteStreamExtensions.WrapBytes(handle));
	}

	protected override IPrivateKey CreateFromHandle(IntPtr handle)
	{
		return new PrivateKey(this.Context, handle);
	}
}
