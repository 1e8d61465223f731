/*
 * Serializes and signs a transaction for a Base58AddressSpec and returns the result as hex.
 * BuildSignedPayloadAsync turns outputs and inputs into mutable entries, then signs the inputs one
 * at a time. For each input, the per-input Sign puts the signer's own output script into that
 * input, hashes a serialization in which only that input carries a script, and asks native code
 * for the signature. The finished signature script then replaces the input's script. A final
 * serialization with every input's script and no trailing flag is hex-encoded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

public class TransactionBuilder : PublicKeyType, IKeyType
{
    public static readonly TransactionBuilder Instance = new TransactionBuilder();

    private TransactionBuilder()
    {
    }

    #region Nested Classes

    /// <summary>
    /// An output converted to integer base units. Script is filled during the first serialization
    /// and reused after that.
    /// </summary>
    private sealed class OutputEntry
    {
        private readonly string _id;
        private readonly long _value;
        private byte[] _script;

        public OutputEntry(ITransactionOutput output, IAddressSpec spec)
        {
            // Amount is scaled by 10^Decimals and truncated toward zero, so with 8 decimals 0.5
            // becomes 50000000. A spec that is not an ICoinSpec throws InvalidCastException, and a
            // result too large for long throws OverflowException.
            decimal conversionRate = (decimal)Math.Pow(10, ((ICoinSpec)spec).Decimals);
            _id = output.Name;
            _value = (long)(output.Amount * conversionRate);
        }

        public string Name
        {
            get
            {
                return _id;
            }
        }

        public long Amount
        {
            get
            {
                return _value;
            }
        }

        public byte[] Script
        {
            get
            {
                return _script;
            }
            set
            {
                _script = value;
            }
        }
    }

    private sealed class InputEntry
    {
        private readonly string _address;
        private readonly uint _outputIndex;
        private readonly bool _isCoinbase;
        private readonly int _confirmations;
        private readonly decimal _value;
        private byte[] _signature;

        public InputEntry(ITransactionInput input)
        {
            _address = input.Address;
            _outputIndex = input.OutputIndex;
            _isCoinbase = input.IsCoinbase;
            _confirmations = input.Confirmations;
            _value = input.Value;

            // Starts empty. Per-input signing overwrites it first with a temporary script and then
            // with the final signature script.
            Signature = new byte[] { };
        }

        public string Address
        {
            get
            {
                return _address;
            }
        }

        public uint OutputIndex
        {
            get
            {
                return _outputIndex;
            }
        }

        public bool IsCoinbase
        {
            get
            {
                return _isCoinbase;
            }
        }

        public int Confirmations
        {
            get
            {
                return _confirmations;
            }
        }

        public decimal Value
        {
            get
            {
                return _value;
            }
        }

        public byte[] Signature
        {
            get
            {
                return _signature;
            }
            set
            {
                _signature = value;
            }
        }
    }

    /// <summary>
    /// In this file only two values are passed: None, which writes no trailing field, and Witness,
    /// which is written as a 4-byte 1 after the zero field.
    /// </summary>
    public enum SerializationFlags : uint
    {
        None = 0,
        Witness = 1,
        Extended = 2,
        Legacy = 3,
        Compact = 128
    }

    #endregion

    public Task<string> BuildSignedPayloadAsync(IKeyOperations keys, Base58AddressSpec spec, uint nonce, IReadOnlyList<ITransactionOutput> outputs, IReadOnlyList<ITransactionInput> inputs)
    {
        List<OutputEntry> outputEntries = (from a in outputs select new OutputEntry(a, spec)).ToList();
        List<InputEntry> inputEntries = (from a in inputs select new InputEntry(a)).ToList();

        foreach (InputEntry input in inputEntries)
        {
            byte[] signed;
            byte[] publicKey;

            // When keys has a handle, each input signs with a key derived from its IsCoinbase and
            // OutputIndex, and that key is disposed right after use.
            if (keys.HasHandle)
            {
                using (IKeyOperations derivedKey = CharsetValidator.DeriveKey(keys, input.IsCoinbase, input.OutputIndex))
                {
                    signed = Sign(derivedKey, spec, nonce, inputEntries, outputEntries, input, out publicKey);
                }
            }
            else
            {
                signed = Sign(keys, spec, nonce, inputEntries, outputEntries, input, out publicKey);
            }

            // Earlier inputs now hold their final scripts, but this does not change later
            // preimages, because the per-input serialization writes empty scripts for every other
            // input.
            input.Signature = Script.Create(signed, publicKey).ToBytes();
        }

        return Task.FromResult(Hex.Encode(Sign(spec, nonce, inputEntries, outputEntries, null, SerializationFlags.None), false));
    }

    private static byte[] Sign(IKeyOperations keys, Base58AddressSpec spec, uint nonce, IReadOnlyList<InputEntry> inputs, IReadOnlyList<OutputEntry> outputs, InputEntry specificInput, out byte[] publicKey)
    {
        string address = keys.ToAddressString(spec);
        byte[] script = ScriptCleaner.RemoveOpCode(Script.Create(spec, address).ToBytes(), 171);
        // This temporarily changes the shared input entry; BuildSignedPayloadAsync replaces it
        // once the signature is made.
        specificInput.Signature = script;

        // Double SHA-256 over the serialization with the Witness flag appended.
        byte[] hash = BufferExtensions.Sha256(BufferExtensions.Sha256(Sign(spec, nonce, inputs, outputs, specificInput, SerializationFlags.Witness)));
        byte[] result = new byte[72];
        byte[] compressedKey = new byte[33];
        UIntPtr signed;

        if (!NativeWalletMethods.BtcSignTransaction(keys.GetHandle(), keys.HasHandle, hash, result, compressedKey, out signed))
        {
            NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode22);
        }

        int length = (int)signed.ToUInt32();

        // Compressed keys use the 33 bytes as returned. Otherwise the key is expanded by a native
        // call and copied into a managed array before that native buffer is disposed.
        if (keys.IsCompressed)
        {
            publicKey = compressedKey;
        }
        else
        {
            using (IBuffer<byte> compressed = BufferFactory.Create<byte>(compressedKey, false))
            {
                using (IBuffer<byte> decompressed = BufferFactory2.BytesFromHandle(NativeGuard.EnsureValid(NativeWalletMethods.EcPublicKeyDecompress(compressed.GetByteHandle()), WalletErrorCode.ErrorCode12)))
                {
                    publicKey = decompressed.OfType<byte>().ToArray();
                }
            }
        }

        // A byte of 1 is appended after the signature. When 71 bytes were signed, it fills the
        // last slot of the 72-byte array; otherwise the signature is cut to its length and 1 is
        // concatenated, so 70 bytes become 71.
        if (length == result.Length - 1)
        {
            result[result.Length - 1] = 1;
            return result;
        }

        return result.Take(length).Concat(new byte[] { 1 }).ToArray();
    }

    /// <summary>
    /// Field order: a 4-byte version and the input count. Then, per input, the decoded Address
    /// bytes reversed, 4-byte Confirmations, the script and a 4-byte nonce. Then the output count,
    /// and per output an 8-byte amount and its script. Last come a zero 4-byte field and the flags,
    /// unless they are None.
    /// </summary>
    private static byte[] Sign(Base58AddressSpec spec, uint nonce, IReadOnlyList<InputEntry> inputs, IReadOnlyList<OutputEntry> outputs, InputEntry specificInput = null, SerializationFlags flags = SerializationFlags.None)
    {
        using (MemoryStream data = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(data))
            {
                writer.Write(Convert.ToUInt32(spec.Version));
                writer.WriteVarInt(inputs.Count);

                foreach (InputEntry input in inputs)
                {
                    byte[] idBytes = Hex.Decode(input.Address);
                    Array.Reverse(idBytes);
                    writer.Write(idBytes);
                    // Convert.ToUInt32 throws OverflowException for a negative Confirmations
                    // value.
                    writer.Write(Convert.ToUInt32(input.Confirmations));

                    // With no specificInput, every input's script is written; otherwise only that
                    // input's script is, and the rest are written with length 0.
                    if (specificInput == null || input == specificInput)
                    {
                        writer.WriteVarInt(input.Signature.Length);
                        writer.Write(input.Signature);
                    }
                    else
                    {
                        writer.WriteVarInt(0);
                    }

                    writer.Write(Convert.ToUInt32(nonce));
                }

                writer.WriteVarInt(outputs.Count);

                foreach (OutputEntry output in outputs)
                {
                    writer.Write(output.Amount);

                    // Output scripts are built lazily and cached on the entry, so later
                    // serializations reuse the same bytes.
                    if (output.Script == null)
                    {
                        output.Script = Script.Create(spec, output.Name).ToBytes();
                    }

                    writer.WriteVarInt(output.Script.Length);
                    writer.Write(output.Script);
                }

                writer.Write(Convert.ToUInt32(0));

                if (flags != SerializationFlags.None)
                {
                    writer.Write((uint)flags);
                }

                return data.ToArray();
            }
        }
    }
}
