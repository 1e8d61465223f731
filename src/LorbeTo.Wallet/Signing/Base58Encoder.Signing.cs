using System;
using System.Buffers.Binary;
using System.Text;

static partial class Base58Encoder
{
    /// <summary>
    /// The unsigned Ed25519-chain transfer: each field in order, the sender's network prefix as
    /// 2-byte and numbers as 8-byte little-endian, text and bytes with a 4-byte little-endian
    /// length, the version as one byte, the optional pair behind a presence byte.
    /// </summary>
    public static void Serialize(AccountAddress sender, string recipient, ulong amount, Span<byte> data, Span<byte> memo, ulong nonce, ulong timestamp, byte version, ulong fee, (ulong, ulong)? range, ref PooledBuffer<byte> buffer)
    {
        WritePrefix(ref buffer, sender.GetPrefix());
        WriteBytes(ref buffer, Encoding.UTF8.GetBytes(recipient));
        WriteNumber(ref buffer, amount);
        WriteBytes(ref buffer, data);
        WriteBytes(ref buffer, memo);
        WriteNumber(ref buffer, nonce);
        WriteNumber(ref buffer, timestamp);
        buffer.Write(new[] { version });
        WriteNumber(ref buffer, fee);
        WriteRange(ref buffer, range);
    }

    /// <summary>
    /// The signed transfer, in the same encoding.
    /// </summary>
    public static void Serialize(AccountAddress sender, byte[] publicKey, byte[] signature, string recipient, ulong amount, ulong nonce, ulong fee, ulong timestamp, (ulong, ulong)? range, ref PooledBuffer<byte> buffer)
    {
        WritePrefix(ref buffer, sender.GetPrefix());
        WriteBytes(ref buffer, publicKey);
        WriteBytes(ref buffer, signature);
        WriteBytes(ref buffer, Encoding.UTF8.GetBytes(recipient));
        WriteNumber(ref buffer, amount);
        WriteNumber(ref buffer, nonce);
        WriteNumber(ref buffer, fee);
        WriteNumber(ref buffer, timestamp);
        WriteRange(ref buffer, range);
    }

    private static void WriteNumber(ref PooledBuffer<byte> buffer, ulong value)
    {
        Span<byte> bytes = stackalloc byte[8];
        BinaryPrimitives.WriteUInt64LittleEndian(bytes, value);
        buffer.Write(bytes);
    }

    private static void WritePrefix(ref PooledBuffer<byte> buffer, ushort prefix)
    {
        buffer.Write(new[] { (byte)prefix, (byte)(prefix >> 8) });
    }

    private static void WriteBytes(ref PooledBuffer<byte> buffer, ReadOnlySpan<byte> value)
    {
        Span<byte> length = stackalloc byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(length, value.Length);
        buffer.Write(length);
        buffer.Write(value);
    }

    private static void WriteRange(ref PooledBuffer<byte> buffer, (ulong, ulong)? range)
    {
        buffer.Write(new[] { (byte)(range.HasValue ? 1 : 0) });
        if (range.HasValue)
        {
            WriteNumber(ref buffer, range.Value.Item1);
            WriteNumber(ref buffer, range.Value.Item2);
        }
    }
}
