/*
 * Holds small helpers: a variable-length integer writer, bridges from keys and buffers to native
 * handles through BufferFactory2, and a ulong range generator.
 */
using System.Collections.Generic;
using System;
using System.IO;

internal static class ByteStreamExtensions
{
    public static void WriteVarInt(this BinaryWriter writer, long value)
    {
        // Values below 253 take one byte. Up to 65535 they take a 253 marker plus 2 bytes, up to
        // 4294967295 a 254 marker plus 4 bytes, and otherwise 255 plus 8 bytes, all little-endian
        // as BinaryWriter writes them; 300 becomes FD 2C 01. A negative value throws
        // OverflowException from Convert.ToByte.
        if (value < 253L)
        {
            writer.Write(Convert.ToByte(value));
            return;
        }

        if (value <= 65535L)
        {
            writer.Write(Convert.ToByte(253));
            writer.Write(Convert.ToUInt16(value));
            return;
        }

        if (value <= 4294967295L)
        {
            writer.Write(Convert.ToByte(254));
            writer.Write(Convert.ToUInt32(value));
            return;
        }

        writer.Write(Convert.ToByte(255));
        writer.Write(Convert.ToUInt64(value));
    }

    public static nint GetHandle(this IKeyOperations keys)
    {
        // Keys that do not implement INativeBuffer make this cast throw InvalidCastException.
        return ((INativeBuffer)keys).CreateHandle();
    }

    internal static IBuffer<byte> WrapBytes(this nint handle)
    {
        return BufferFactory2.BytesFromHandle(handle);
    }

    internal static IBuffer<char> WrapChars(this nint handle)
    {
        return BufferFactory2.CharsFromHandle(handle);
    }

    internal static nint GetByteHandle(this IBuffer<byte> buffer)
    {
        return BufferFactory2.UnwrapBytes(buffer).Handle;
    }

    internal static nint GetByteHandle(this IBuffer<char> buffer)
    {
        return BufferFactory2.UnwrapBytes(buffer).Handle;
    }

    public static IEnumerable<ulong> UInt64Range(ulong start, ulong end, ulong step)
    {
        // A zero step is treated as 1.
        if (step == 0)
        {
            step = 1;
        }

        if (start <= end)
        {
            for (ulong current = start; current <= end; current += step)
            {
                yield return current;
                // Stopping when the remaining gap is smaller than the step keeps current from
                // wrapping past ulong.MaxValue or below zero. For example, (0, 10, 3) yields 0, 3,
                // 6, 9, and (10, 0, 4) yields 10, 6, 2.
                if (end - current < step)
                    yield break;
            }
        }
        else
        {
            for (ulong current = start; current >= end; current -= step)
            {
                yield return current;
                if (current - end < step)
                    yield break;
            }
        }
    }
}
