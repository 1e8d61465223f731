/*
 * Builds a transaction byte stream from wallet inputs and outputs, sends it with derivation paths
 * to an asynchronous call and returns that call's bytes as hex. SendTransactionAsync wraps each
 * source in TxInput or DerivedOutput, derives an address per output from the HD key entry to fill
 * its script and path, then serializes everything with SerializeTransaction. SetScript must run
 * for every output before serialization, because SerializeTransaction writes each DerivedOutput's
 * Script exactly as stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using e6u = IKeyOperations;
using e9z = Base58AddressSpec;
using e6v = TransactionInput;
using e66 = TransactionOutput;
using e9o = HdKeyEntry;
using eyh = Hex;
using ey5 = ScriptCleaner;
using eyu = Script;
using ehd = ICoinSpec;
using vk = DebugLog;

public static class BitcoinTransactionBuilder
{
    public async static Task<string> SendTransactionAsync(e6u keyOperations, e9z wallet, IReadOnlyList<e6v> inputs, IReadOnlyList<e66> outputs, e9o client)
    {
        List<TxInput> txInputs = inputs.Select(input => new TxInput(input, wallet)).ToList();
        List<DerivedOutput> derivedOutputs = (from source in outputs
                      select new DerivedOutput(source)).ToList();
        List<string> paths = new List<string>();
        // Each output gets its script from the address derived at its own {branch, index} pair,
        // and its path is the client path plus the same pair in string form, so the two always
        // agree.
        foreach (DerivedOutput output in derivedOutputs)
        {
            uint[] indices = output.ToPathIndices();
            SetScript(client.DeriveAddress(indices), wallet, output);
            paths.Add(client.Path + output.ToPathString());
        }
        // Throws if outputs is empty, since paths then has no first element.
        string text = paths[0];
        // With no signing output and SigHashType.Default, every output's script is written and no
        // sighash word is appended.
        byte[] array = SerializeTransaction(wallet, derivedOutputs, txInputs, null, SigHashType.Default);
        string text2 = eyh.Encode(array, false);
        vk.Write("TXN BTC: " + text2);
        string result = eyh.Encode(await x6.e(0, array, paths, null).ConfigureAwait(false), false);
        return result;
    }

    private static void SetScript(string address, e9z wallet, DerivedOutput output)
    {
        // The script built for the derived address has opcode 171 removed by ey5.RemoveOpCode
        // before it is stored on the output.
        byte[] array = ey5.RemoveOpCode(eyu.Create(wallet, address).ToBytes(), 171);
        output.Script = array;
    }

    private static byte[] SerializeTransaction(e9z wallet, IReadOnlyList<DerivedOutput> outputs, IReadOnlyList<TxInput> inputs, DerivedOutput signingOutput = null, SigHashType sigHashType = SigHashType.Default)
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // BinaryWriter writes integers little-endian, so the version and every later uint
                // or long field lands in that byte order.
                binaryWriter.Write(Convert.ToUInt32(wallet.Version));
                ByteStreamExtensions.WriteVarInt(binaryWriter, (long)outputs.Count);
                foreach (DerivedOutput output in outputs)
                {
                    // The hex address is decoded and reversed before writing, so a hex string
                    // ending in "ab" is written starting with byte 0xAB.
                    byte[] array = eyh.Decode(output.Address);
                    Array.Reverse(array);
                    binaryWriter.Write(array);
                    binaryWriter.Write(Convert.ToUInt32(output.ScriptType));
                    // When a signing output is given, only that entry keeps its script and every
                    // other entry is written with a zero-length script.
                    if (signingOutput == null || output == signingOutput)
                    {
                        ByteStreamExtensions.WriteVarInt(binaryWriter, (long)output.Script.Length);
                        binaryWriter.Write(output.Script);
                    }
                    else
                    {
                        ByteStreamExtensions.WriteVarInt(binaryWriter, 0L);
                    }
                    binaryWriter.Write(Convert.ToUInt32(4294967295u));
                }
                ByteStreamExtensions.WriteVarInt(binaryWriter, (long)inputs.Count);
                foreach (TxInput input in inputs)
                {
                    binaryWriter.Write(input.Amount);
                    // A missing script is built once from the wallet and Txid and cached on the
                    // TxInput, so later serializations reuse it.
                    if (input.Script == null)
                    {
                        input.Script = eyu.Create(wallet, input.Txid).ToBytes();
                    }
                    ByteStreamExtensions.WriteVarInt(binaryWriter, (long)input.Script.Length);
                    binaryWriter.Write(input.Script);
                }
                binaryWriter.Write(Convert.ToUInt32(0));
                // Default is 0, so the sighash word is appended only for the other values.
                if (sigHashType != SigHashType.Default)
                {
                    binaryWriter.Write((uint)sigHashType);
                }
                result = memoryStream.ToArray();
            }
        }
        return result;
    }

    #region Nested Classes
    private sealed class TxInput
    {
        public TxInput(e6v source, IAddressSpec addressSpec)
        {
            // Scales by 10^Decimals and truncates to long, e.g. 0.0015 with 8 decimals gives
            // 150000; a value outside the long range throws OverflowException.
            decimal num = (decimal)Math.Pow(10.0, (double)((ehd)addressSpec).Decimals);
            this.Txid = source.Name;
            this.Amount = (long)(source.Amount * num);
        }

        public readonly string Txid;

        public readonly long Amount;

        public byte[] Script;
    }
    public enum SigHashType : uint
    {
        Default,
        All,
        None,
        Single,
        AnyoneCanPay = 128u
    }

    private sealed class DerivedOutput
    {
        public DerivedOutput(e66 source)
        {
            this.Address = source.Address;
            this.Index = source.OutputIndex;
            this.IsChange = source.IsCoinbase;
            this.ScriptType = source.Confirmations;
            this.Value = source.Value;
            this.Script = new byte[0];
        }

        public string ToPathString()
        {
            // IsChange selects branch 0 and otherwise branch 1, matching ToPathIndices, so Index 5
            // with IsChange false gives "/1/5".
            if (this.IsChange)
            {
                return "/0/" + this.Index.ToString();
            }
            return "/1/" + this.Index.ToString();
        }
        public uint[] ToPathIndices()
        {
            return new uint[]
            {
                (uint)((!this.IsChange) ? 1 : 0),
                this.Index
            };
        }

        public readonly string Address;

        public readonly uint Index;

        public readonly bool IsChange;

        public readonly int ScriptType;

        public readonly decimal Value;

        public byte[] Script;
    }
    #endregion
}
