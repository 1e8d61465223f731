/*
 * Represents a public key backed by a native handle or by raw bytes, never constructed with the
 * owning flag set. A buffer-backed key counts as compressed unless it is 65 bytes long.
 * ToPublicKey returns the same object with one more reference, so each result needs its own
 * Dispose.
 */
using System;

public class PublicKey : NativeKeyBase<IPublicKey>, IPublicKey
{
	public PublicKey(ICryptoContext context, IBuffer<byte> buffer) : this(context, buffer, IntPtr.Zero)
	{
	}

	public PublicKey(ICryptoContext context, IntPtr handle) : this(context, null, handle)
	{
	}

	private PublicKey(ICryptoContext context, IBuffer<byte> buffer, IntPtr handle) : base(context, buffer, handle, false)
	{
	}

	public override bool IsCompressed => this.Buffer == null || this.Buffer.Length != 65;

	public override IPublicKey ToPublicKey()
	{
		this.AddReference();
		return this;
	}

	protected override IPublicKey CreateFromHandle(IntPtr handle)
	{
		return new PublicKey(this.Context, handle);
	}
}
