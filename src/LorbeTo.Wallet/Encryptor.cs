/*
 * Builds a signed transfer as bytes. It serializes the request's unsigned fields into a pooled
 * buffer and signs those bytes natively with Ed25519. The bytes are hashed first if they are
 * longer than 256. The same buffer then serializes the sender, public key, signature and transfer
 * fields again. Amount and fee are converted to base units using the sender's decimals. The
 * private constructor leaves Instance as the only way to get an Encryptor.
 */
using System;

public class Encryptor : ScriptType, IKeyType
{
    /// <summary>
    /// Used both as the pooled buffer's initial size and as the largest message that is signed
    /// without hashing.
    /// </summary>
    private const int MaxMessageLength = 256;

    private Encryptor()
    {
    }

    public byte[] Encrypt(IKeyOperations key, ITransferRequest request)
    {
        // Each of these casts throws InvalidCastException if the request or sender doesn't
        // implement the target type.
        var sender = (AccountAddress)((ITransferRequestData)request).GetSender();
        Span<byte> data = Hex.Decode(request.GetDataHex());
        Span<byte> memo = Hex.Decode(request.GetMemoHex());
        var buffer = new PooledBuffer<byte>(MaxMessageLength);
        try
        {
            Base58Encoder.Serialize(
                sender,
                ((ITransferRequestData)request).GetRecipient(),
                DictionaryMerger.ToBaseUnits(((ITransferRequestData)request).GetAmount().Value, ((IDenominated)sender).GetDecimals()),
                data,
                memo,
                request.GetNonce(),
                request.GetTimestamp(),
                request.GetVersion(),
                DictionaryMerger.ToBaseUnits(request.GetFee(), ((IDenominated)sender).GetDecimals()),
                default((ulong, ulong)?),
                ref buffer);

            // The check uses >, so a 256-byte message is signed as it is and a 257-byte message is
            // hashed first.
            byte[] message = buffer.Flush().Span.ToArray();
            if (message.Length > MaxMessageLength)
            {
                message = BufferExtensions.Hash(message);
            }

            // 64 and 32 bytes are the Ed25519 signature and public key sizes.
            byte[] signature = new byte[64];
            byte[] publicKey = new byte[32];
            // A false return from the native signer becomes an exception raised for error code 37.
            if (!NativeWalletMethods.WalletSignEd25519(ByteStreamExtensions.GetHandle(key), key.HasHandle, message, (UIntPtr)(ulong)message.Length, signature, publicKey))
            {
                NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode37);
            }

            // The flushed content is thrown away before the buffer is reused for the signed
            // output.
            buffer.Flush();

            // This second layout has no data or memo, and it puts nonce before fee before
            // timestamp; the first layout had timestamp and version before the fee.
            Base58Encoder.Serialize(
                sender,
                publicKey,
                signature,
                ((ITransferRequestData)request).GetRecipient(),
                DictionaryMerger.ToBaseUnits(((ITransferRequestData)request).GetAmount().Value, ((IDenominated)sender).GetDecimals()),
                request.GetNonce(),
                DictionaryMerger.ToBaseUnits(request.GetFee(), ((IDenominated)sender).GetDecimals()),
                request.GetTimestamp(),
                default((ulong, ulong)?),
                ref buffer);

            return buffer.Flush().ToArray();
        }
        finally
        {
            // The rented buffer goes back to the pool on success and on failure.
            buffer.Dispose();
        }
    }

    /// <summary>
    /// Created once when the type is initialized.
    /// </summary>
    public static readonly Encryptor Instance = new Encryptor();
}
