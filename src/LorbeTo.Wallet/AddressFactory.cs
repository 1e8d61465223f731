/*
 * Signs messages and recovers public keys through native calls. GenerateProofAsync and
 * SignDataAsync pass their inputs to AddressEncoder along with the private Sign method as the
 * signing callback, so AddressEncoder decides which bytes get signed. Sign wraps the native r, s
 * and v output in an already completed Task. ParseAddress works the other way: it hashes the
 * prefixed message with Keccak-256 and recovers a PublicKey from a 65-byte signature whose last
 * byte is the header.
 */
using System;
using System.Numerics;
using System.Text;
using System.Threading.Tasks;

public class AddressFactory : PrivateKeyType, IKeyType
{
    public static readonly AddressFactory Instance = new AddressFactory();

    private AddressFactory()
    {
    }

    public Task<string> GenerateProofAsync(IKeyOperations keys, string address, BigInteger value1, BigInteger value2, BigInteger value3, BigInteger value4, string text, BigInteger value5)
    {
        return AddressEncoder.CreateProofAsync<IKeyOperations>(address, value1, value2, value3, value4, text, value5, keys, Sign);
    }

    public Task<byte[]> SignDataAsync(IKeyOperations keys, BigInteger networkID, byte[] message, bool asHex)
    {
        return AddressEncoder.SignMessageAsync<IKeyOperations>(networkID, message, asHex, keys, Sign);
    }

    /// <summary>
    /// Explicit interface member, so callers going through PrivateKeyType get the same recovery as
    /// ParseAddress.
    /// </summary>
    IKeyOperations PrivateKeyType.RecoverKey(ICryptoContext context, byte[] messageInput, byte[] signature)
    {
        return ParseAddress(context, messageInput, signature);
    }

    private static Task<AddressEncoder.SignatureParts> Sign(byte[] data, IKeyOperations keys)
    {
        // The native signer fills these 32-byte r and s arrays and the v byte; on failure
        // NativeGuard is handed ErrorCode21.
        byte[] s = new byte[32];
        byte[] r = new byte[32];
        byte v;

        if (!NativeWalletMethods.EthSignTransaction(keys.GetHandle(), keys.HasHandle, data, (nuint)data.Length, r, s, out v))
        {
            NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode21);
        }

        return Task.FromResult(new AddressEncoder.SignatureParts(r, s, v));
    }

    public static IKeyOperations ParseAddress(ICryptoContext context, byte[] messageInput, byte[] signature)
    {
        // Only 65-byte signatures are accepted, because byte 64 is read as the header.
        if (signature.Length != 65)
        {
            throw new NotSupportedException();
        }

        messageInput = AddressEncoder.PrefixMessage(messageInput);
        messageInput = BufferExtensions.ComputeKeccak256(messageInput);

        nint personalPublicKey = NativeGuard.EnsureValid(NativeWalletMethods.EcRecover(messageInput, signature, GetRecoveryId(signature[64])), WalletErrorCode.ErrorCode34);
        return new PublicKey(context, BufferFactory2.BytesFromHandle(personalPublicKey));
    }

    private static byte GetRecoveryId(byte header)
    {
        // Maps header 27..34 to a recovery id of 0..3. Values 31..34 are first lowered by 4, so 32
        // becomes 28, and subtracting 27 then gives 1; a header of 26 or 35 throws.
        byte adjusted = header;
        if (adjusted < 27 || adjusted > 34)
        {
            throw new Exception("Header byte out of range: " + adjusted);
        }
        if (adjusted >= 31)
            adjusted -= 4;
        return (byte)((uint)adjusted - 27u);
    }
}
