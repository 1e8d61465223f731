/*
 * Builds a signed, binary-encoded transfer transaction from a transfer request and a key handle.
 * BuildSignedTransaction puts a single send body into an ErrorMessages envelope and renders that
 * envelope as a compact JSON sign document. It hashes the document, signs the hash through a
 * native secp256k1 call, and wraps the message and the signature in the StdTx protobuf shape. Each
 * message, and the outer transaction, is framed by a four-byte prefix, and only the outer frame
 * also gets a varint length. The envelope holds one body at a time through a oneof union, and the
 * field number of that body picks both the prefix and the JSON shape.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Text;
using LorbeTo;
using IExtensibleMessage = ProtoBuf.IExtensible;
using ExtensionObject = ProtoBuf.IExtension;
using ExtensionHelper = ProtoBuf.Extensible;
using OneOfUnion = ProtoBuf.DiscriminatedUnionObject;
using ProtoSerializer = ProtoBuf.Serializer;

/// <summary>
/// Stateless builder. Its private constructor leaves Instance as the only object, and every helper
/// is static.
/// </summary>
public class ChainTransactionBuilder : KeystoreType, IKeyType
{
    /// <summary>
    /// Four-byte prefixes written in front of encoded bytes. Each message kind has its own prefix,
    /// SecpPubkey goes in front of the signer's public key, and StdTxPrefix goes in front of the
    /// whole transaction.
    /// </summary>
    static readonly byte[]
        TypeUrlSend = { 0x2a, 0x2c, 0x87, 0xfa },
        TypeUrlTradeOrder = { 0xce, 0x6d, 0xc0, 0x43 },
        TypeUrlCancelTradeOrder = { 0x16, 0x6e, 0x68, 0x1b },
        TypeUrlTokenFreeze = { 0xe7, 0x74, 0xb3, 0x2d },
        TypeUrlTokenUnfreeze = { 0x65, 0x15, 0xff, 0x0d },
        SecpPubkey = { 0xeb, 0x5a, 0xe9, 0x87 },
        StdTxPrefix = { 0xf0, 0x62, 0x5d, 0xee };
    public static readonly ChainTransactionBuilder Instance = new ChainTransactionBuilder();

    private ChainTransactionBuilder() { }

    /// <summary>
    /// A_0 supplies the key handle and formats the sender address, and A_1 supplies the amount,
    /// chain id, account number, sequence, source and memo. The result is the varint-length-framed
    /// StdTx bytes. A failed native signing call is handed to NativeGuard before any transaction is
    /// built.
    /// </summary>
    public byte[] BuildSignedTransaction(IKeyOperations A_0, ITransferRequest A_1)
    {
        // The direct cast throws InvalidCastException when the sender is not a BnbAddressSpec.
        var RB_0 = (BnbAddressSpec)((ITransferRequestData)A_1).GetSender();
        var RS_0 = A_0.ToAddressString((IAddressSpec)RB_0);
        var RV_0 = A_1.eaf();
        // The same Coin object is placed in both the input and the output, so the amount and
        // denomination sent always equal what is received. Changing RL_0 changes both.
        var RL_0 = new SendMsg.Coin { Amount = RV_0, Denom = ((IDenominated)RB_0).ew7() };

        var RO_0 = new ErrorMessages {
            ChainId = A_1.eav(),
            AccountNumber = A_1.eak(),
            Sequence = A_1.eay(),
            TestNet = EnumComparer<NetworkKind, int>.AreEqual((EnumComparer<NetworkKind, int>)RB_0.GetNetwork(), (EnumComparer<NetworkKind, int>)NetworkKind.TestNet),
            Source = A_1.ea9(),
            Memo = A_1.ean(),
            SendOrder = new SendMsg {
                Inputs = {
                    new SendMsg.Input2 {
                        // The sender's Bech32 string is decoded back to raw bytes, because the
                        // protobuf carries raw address bytes. The JSON document re-encodes them
                        // with the prefix chosen by TestNet.
                        Address = Decode(RS_0),
                        Coins = { RL_0 }
                    }
                },
                Outputs = {
                    new SendMsg.Output {
                        // The recipient goes through the same decoding, and whatever
                        // human-readable prefix it had is dropped.
                        Address = Decode(((ITransferRequestData)A_1).GetRecipient()),
                        Coins = { RL_0 }
                    }
                }
            }
        };

        // The JSON is written without whitespace, with keys in alphabetical order. Any change in
        // key order, spacing or value form changes the hash and therefore the signature.
        var RS_1 = BuildSignDocument(RO_0);
        // The UTF-8 bytes of the JSON are hashed by BufferExtensions.Sha256, and that digest is what
        // gets signed.
        var RB_1 = BufferExtensions.Sha256(Encoding.UTF8.GetBytes(RS_1));
        // Receives the 64-byte signature. The next buffer receives the 33-byte compressed public
        // key.
        var RB_2 = new byte[64];
        var RB_3 = new byte[33];

        // Signs the digest RB_1 with the key behind A_0's handle and fills RB_2 and RB_3. A false
        // result goes to NativeGuard with ErrorCode33.
        if (!NativeWalletMethods.CurveSecp256k1(ByteStreamExtensions.GetHandle(A_0), A_0.HasHandle, RB_1, RB_2, RB_3))
            NativeGuard.ThrowForErrorCode(WalletErrorCode.ErrorCode33);

        // The public key field is laid out as the 4 prefix bytes, one length byte (33, written as
        // 0x21) and the 33 key bytes, which makes 38 bytes. The 34 accounts for the length byte
        // plus the key.
        var RB_4 = new byte[SecpPubkey.Length + 34];
        Array.Copy(SecpPubkey, 0, RB_4, 0, SecpPubkey.Length);
        RB_4[SecpPubkey.Length] = (byte)RB_3.Length;
        Array.Copy(RB_3, 0, RB_4, SecpPubkey.Length + 1, RB_3.Length);

        // Msgs holds the prefixed message bytes and Signatures holds the unprefixed protobuf of
        // StdSignature. Memo and Source are copied from the envelope, so they match what the JSON
        // signed.
        var RS_2 = new StdTx
        {
            Msgs = { Encode(RO_0) },
            Signatures =
            {
                Encode(new StdSignature
                {
                    pub_key = RB_4,
                    signature = RB_2,
                    AccountNumber = RO_0.AccountNumber,
                    Sequence = RO_0.Sequence
                })
            },
            Memo = RO_0.Memo,
            Source = RO_0.Source
        };

        // The protobuf StdTx is prefixed with StdTxPrefix and then preceded by the varint of their
        // combined length. For example, a 200-byte body gives a length of 204, which is written as
        // the bytes 0xCC 0x01, followed by the prefix and then the body.
        return Encode(Encode(RS_2), StdTxPrefix, true).ToArray();
    }

    /// <summary>
    /// Checks the union slots in a fixed order, and since the union holds only one body, at most
    /// one slot is non-null. It throws NotSupportedException when no body is set. The result is the
    /// type prefix followed by the protobuf bytes, with no length.
    /// </summary>
    static byte[] Encode(ErrorMessages A_0)
    {
        byte[] RB_0, RB_1;

        if (A_0.TradeOrder != null)
        {
            RB_0 = Encode(A_0.TradeOrder);
            RB_1 = TypeUrlTradeOrder;
        }
        else if (A_0.CancelTradeOrder != null)
        {
            RB_0 = Encode(A_0.CancelTradeOrder);
            RB_1 = TypeUrlCancelTradeOrder;
        }
        else if (A_0.SendOrder != null)
        {
            RB_0 = Encode(A_0.SendOrder);
            RB_1 = TypeUrlSend;
        }
        else if (A_0.FreezeOrder != null)
        {
            RB_0 = Encode(A_0.FreezeOrder);
            RB_1 = TypeUrlTokenFreeze;
        }
        else if (A_0.UnfreezeOrder != null)
        {
            RB_0 = Encode(A_0.UnfreezeOrder);
            RB_1 = TypeUrlTokenUnfreeze;
        }
        else
            throw new NotSupportedException();

        return Encode(RB_0, RB_1, false);
    }

    /// <summary>
    /// Serializes any ProtoContract object with protobuf-net into a memory stream and returns the
    /// bytes.
    /// </summary>
    static byte[] Encode<T>(T A_0)
    {
        using(var RS_0 = new System.IO.MemoryStream())
        {
            ProtoSerializer.Serialize(RS_0, A_0);
            return RS_0.ToArray();
        }
    }

    /// <summary>
    /// A_0 is the body, A_1 is the prefix, and A_2 asks for a varint length of prefix plus body.
    /// The output order is length, then prefix, then body.
    /// </summary>
    static byte[] Encode(byte[] A_0, byte[] A_1, bool A_2)
    {
        var RI_0 = A_0.Length + A_1.Length;
        var RL_0 = new List<byte>();

        if (A_2)
            LengthPrefix(RL_0, (ulong)RI_0);

        RL_0.AddRange(A_1);
        RL_0.AddRange(A_0);
        return RL_0.ToArray();
    }

    /// <summary>
    /// Appends A_1 as a base-128 varint, lowest seven bits first, with the high bit set on every
    /// byte. For example, 300 first yields 0xAC (44 | 0x80), and 300 &gt;&gt; 7 = 2 yields 0x82.
    /// The final step then clears that last byte to 0x02.
    /// </summary>
    static void LengthPrefix(List<byte> A_0, ulong A_1)
    {
        ulong RI_0;

        do
        {
            A_0.Add((byte)((A_1 & 0x7F) | 0x80));
            RI_0 = A_1 >> 7;
            A_1 = RI_0;
        } while (RI_0 != 0);

        // Clears the continuation bit on the final byte. The do-while always writes at least one
        // byte, so the index is valid and zero encodes as 0x00.
        A_0[A_0.Count - 1] &= 0x7F;
    }

    /// <summary>
    /// Builds the sign document from the envelope only: TestNet chooses address prefixes and is not
    /// itself written. The msgs array always holds exactly one element, taken from BuildMsgJson.
    /// </summary>
    static string BuildSignDocument(ErrorMessages A_0) => JsonSerializer.Serialize((IJsonValue)new JsonObject
    {
        // The numeric fields go through DictionaryMerger.ToInvariantString before they are wrapped, so they are
        // written in a different JSON form from the values wrapped directly.
        ["account_number"] = IJsonValue.Create(DictionaryMerger.ToInvariantString((IConvertible)A_0.AccountNumber)),
        ["chain_id"] = IJsonValue.Create(A_0.ChainId),
        ["data"] = null,
        ["memo"] = IJsonValue.Create(A_0.Memo),
        ["msgs"] = new JsonArray { BuildMsgJson(A_0) }, ["sequence"] = IJsonValue.Create(DictionaryMerger.ToInvariantString((IConvertible)A_0.Sequence)),
        ["source"] = IJsonValue.Create(DictionaryMerger.ToInvariantString((IConvertible)A_0.Source))
    }, JsonFormatting.None);

    /// <summary>
    /// Uses the same slot order as Encode(ErrorMessages), so the JSON and the protobuf describe the
    /// same body. Address bytes are turned back into Bech32 strings using the TestNet flag.
    /// </summary>
    static IJsonValue BuildMsgJson(ErrorMessages A_0)
    {
        // In the trade-order shape, ordertype is written from the constant 2, not from
        // TradeOrder.Ordertype.
        if (A_0.TradeOrder != null)
            return new JsonObject
            {
                ["id"] = IJsonValue.Create(A_0.TradeOrder.Id),
                ["ordertype"] = IJsonValue.Create(2),
                ["price"] = IJsonValue.Create(A_0.TradeOrder.Price),
                ["quantity"] = IJsonValue.Create(A_0.TradeOrder.Quantity),
                ["sender"] = IJsonValue.Create(Encode(A_0.TradeOrder.Sender, A_0.TestNet)),
                ["side"] = IJsonValue.Create(A_0.TradeOrder.Side),
                ["symbol"] = IJsonValue.Create(A_0.TradeOrder.Symbol),
                ["timeinforce"] = IJsonValue.Create(A_0.TradeOrder.Timeinforce)
            };
        if (A_0.CancelTradeOrder != null)
            return new JsonObject
            {
                ["refid"] = IJsonValue.Create(A_0.CancelTradeOrder.Refid),
                ["sender"] = IJsonValue.Create(Encode(A_0.CancelTradeOrder.Sender, A_0.TestNet)),
                ["symbol"] = IJsonValue.Create(A_0.CancelTradeOrder.Symbol)
            };
        // A send body becomes two arrays, built by EncodeInputs and EncodeOutputs.
        if (A_0.SendOrder != null)
            return new JsonObject
            {
                ["inputs"] = EncodeInputs(A_0.SendOrder, A_0.TestNet),
                ["outputs"] = EncodeOutputs(A_0.SendOrder, A_0.TestNet)
            };
        // Freeze and unfreeze produce identical JSON shapes and differ only in the protobuf prefix
        // chosen by Encode(ErrorMessages).
        if (A_0.FreezeOrder != null)
            return new JsonObject
            {
                ["from"] = IJsonValue.Create(Encode(A_0.FreezeOrder.From, A_0.TestNet)),
                ["symbol"] = IJsonValue.Create(A_0.FreezeOrder.Symbol),
                ["amount"] = IJsonValue.Create(A_0.FreezeOrder.Amount)
            };
        if (A_0.UnfreezeOrder != null)
            return new JsonObject
            {
                ["from"] = IJsonValue.Create(Encode(A_0.UnfreezeOrder.From, A_0.TestNet)),
                ["symbol"] = IJsonValue.Create(A_0.UnfreezeOrder.Symbol),
                ["amount"] = IJsonValue.Create(A_0.UnfreezeOrder.Amount)
            };

        // Reached only when none of the five union slots is set.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Turns each input into an object with address and coins keys, using the prefix chosen by A_1.
    /// An empty Inputs list yields an empty array.
    /// </summary>
    static IJsonValue EncodeInputs(SendMsg A_0, bool A_1)
    {
        var RH_0 = new JsonArray();

        foreach (var RS_0 in A_0.Inputs)
            RH_0.Add(new JsonObject
            {
                ["address"] = IJsonValue.Create(Encode(RS_0.Address, A_1)),
                ["coins"] = Encode(RS_0.Coins)
            });

        return RH_0;
    }

    /// <summary>
    /// Mirrors EncodeInputs for the output list, because Input2 and Output are separate types.
    /// </summary>
    static IJsonValue EncodeOutputs(SendMsg A_0, bool A_1)
    {
        var RH_0 = new JsonArray();

        foreach (var RS_0 in A_0.Outputs)
            RH_0.Add(new JsonObject
            {
                ["address"] = IJsonValue.Create(Encode(RS_0.Address, A_1)),
                ["coins"] = Encode(RS_0.Coins)
            });

        return RH_0;
    }

    /// <summary>
    /// Writes each coin with amount before denom, so the JSON keys stay alphabetical even though
    /// denom has the lower protobuf field number.
    /// </summary>
    static IJsonValue Encode(List<SendMsg.Coin> A_0)
    {
        var RH_0 = new JsonArray();

        foreach (var RS_0 in A_0)
            RH_0.Add(new JsonObject
            {
                ["amount"] = IJsonValue.Create(RS_0.Amount),
                ["denom"] = IJsonValue.Create(RS_0.Denom)
            });

        return RH_0;
    }

    /// <summary>
    /// Bech32.Decode writes the human-readable part into RS_0 and the data bytes into RB_0. Only
    /// the data bytes are returned, so any prefix is accepted.
    /// </summary>
    static byte[] Decode(string A_0)
    {
        byte[] RB_0 = default;
        string RS_0 = default;
        Bech32.Decode(A_0, ref RS_0, ref RB_0);
        return RB_0;
    }

    /// <summary>
    /// A true A_1 selects the "tbnb" prefix and a false one selects "bnb".
    /// </summary>
    static string Encode(byte[] A_0, bool A_1) => Bech32.Encode(A_1 ? "tbnb" : "bnb", A_0);

    /// <summary>
    /// Protobuf shape of a trade order. The ProtoMember numbers fix its wire layout inside
    /// StdTx.Msgs.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class TradeOrder2 : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"sender")]
        public byte[] Sender { get; set; }

        [ProtoMember(2, Name = @"id"), DefaultValue("")]
        public string Id { get; set; } = "";

        [ProtoMember(3, Name = @"symbol"), DefaultValue("")]
        public string Symbol { get; set; } = "";

        [ProtoMember(4, Name = @"ordertype")]
        public long Ordertype { get; set; }

        [ProtoMember(5, Name = @"side")]
        public long Side { get; set; }

        [ProtoMember(6, Name = @"price")]
        public long Price { get; set; }

        [ProtoMember(7, Name = @"quantity")]
        public long Quantity { get; set; }

        [ProtoMember(8, Name = @"timeinforce")]
        public long Timeinforce { get; set; }

        /// <summary>
        /// Storage that protobuf-net uses through IExtensible for unknown fields. Every contract
        /// class in this file repeats this pattern.
        /// </summary>
        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Protobuf shape of an order cancellation, which refers to the order through Refid.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class CancelTradeOrder2 : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"sender")]
        public byte[] Sender { get; set; }

        [ProtoMember(2, Name = @"symbol"), DefaultValue("")]
        public string Symbol { get; set; } = "";

        [ProtoMember(3, Name = @"refid"), DefaultValue("")]
        public string Refid { get; set; } = "";

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Protobuf shape of a transfer. Inputs and Outputs are getter-only lists that collection
    /// initializers fill in place.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class SendMsg : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"inputs")]
        public List<Input2> Inputs { get; } = new List<Input2>();

        [ProtoMember(2, Name = @"outputs")]
        public List<Output> Outputs { get; } = new List<Output>();

        [ProtoContract, Serializable, Preserve(AllMembers = true)]
        public class Input2 : IExtensibleMessage
        {
            [ProtoMember(1, Name = @"address")]
            public byte[] Address { get; set; }

            [ProtoMember(2, Name = @"coins")]
            public List<Coin> Coins { get; } = new List<Coin>();

            private ExtensionObject extensionObject;
            ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
                => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        [ProtoContract, Serializable, Preserve(AllMembers = true)]
        public class Output : IExtensibleMessage
        {
            [ProtoMember(1, Name = @"address")]
            public byte[] Address { get; set; }

            [ProtoMember(2, Name = @"coins")]
            public List<Coin> Coins { get; } = new List<Coin>();

            private ExtensionObject extensionObject;
            ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
                => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// A single amount in one denomination. Amount is a 64-bit integer with no fractional part.
        /// </summary>
        [ProtoContract, Serializable, Preserve(AllMembers = true)]
        public class Coin : IExtensibleMessage
        {
            [ProtoMember(1, Name = @"denom"), DefaultValue("")]
            public string Denom { get; set; } = "";

            [ProtoMember(2, Name = @"amount")]
            public long Amount { get; set; }

            private ExtensionObject extensionObject;
            ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
                => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Freeze and unfreeze share one layout and are told apart only by their union slot and prefix.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class FreezeOrder2 : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"from")]
        public byte[] From { get; set; }

        [ProtoMember(2, Name = @"symbol"), DefaultValue("")]
        public string Symbol { get; set; } = "";

        [ProtoMember(3, Name = @"amount")]
        public long Amount { get; set; }

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class UnfreezeOrder2 : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"from")]
        public byte[] From { get; set; }

        [ProtoMember(2, Name = @"symbol"), DefaultValue("")]
        public string Symbol { get; set; } = "";

        [ProtoMember(3, Name = @"amount")]
        public long Amount { get; set; }

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Envelope used to build both the JSON sign document and the protobuf message. Fields 1 to 7
    /// are plain values, and fields 8 to 12 share one body union.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class ErrorMessages : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"chain_id"), DefaultValue("")]
        public string ChainId { get; set; } = "";

        [ProtoMember(2, Name = @"account_number")]
        public long AccountNumber { get; set; }

        [ProtoMember(3, Name = @"sequence")]
        public long Sequence { get; set; }

        [ProtoMember(4, Name = @"source")]
        public long Source { get; set; }

        [ProtoMember(5, Name = @"memo"), DefaultValue("")]
        public string Memo { get; set; } = "";

        [ProtoMember(6, Name = @"private_key")]
        public byte[] PrivateKey { get; set; }

        [ProtoMember(7, Name = @"test_net")]
        public bool TestNet { get; set; }

        /// <summary>
        /// Holds one body at a time. Assigning any of the five properties replaces the stored slot,
        /// so setting SendOrder after TradeOrder makes the TradeOrder getter return null.
        /// </summary>
        private OneOfUnion body;
        [ProtoMember(8, Name = @"TradeOrder")]
        public TradeOrder2 TradeOrder
        {
            get => body.Is(8) ? (TradeOrder2)body.Object : null;
            set => body = new OneOfUnion(8, value);
        }

        [ProtoMember(9, Name = @"cancel_TradeOrder")]
        public CancelTradeOrder2 CancelTradeOrder
        {
            get => body.Is(9) ? (CancelTradeOrder2)body.Object : null;
            set => body = new OneOfUnion(9, value);
        }

        [ProtoMember(10, Name = @"send_order")]
        public SendMsg SendOrder
        {
            get => body.Is(10) ? (SendMsg)body.Object : null;
            set => body = new OneOfUnion(10, value);
        }

        [ProtoMember(11, Name = @"freeze_order")]
        public FreezeOrder2 FreezeOrder
        {
            get => body.Is(11) ? (FreezeOrder2)body.Object : null;
            set => body = new OneOfUnion(11, value);
        }

        [ProtoMember(12, Name = @"unfreeze_order")]
        public UnfreezeOrder2 UnfreezeOrder
        {
            get => body.Is(12) ? (UnfreezeOrder2)body.Object : null;
            set => body = new OneOfUnion(12, value);
        }

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// protobuf-net looks for these ShouldSerialize and Reset pairs by name. Only the active
        /// slot is written, and each Reset clears the union only while it holds that field number.
        /// </summary>
        public bool ShouldSerializeTradeOrder() => body.Is(8);
        public void ResetTradeOrder() => OneOfUnion.Reset(ref body, 8);

        public bool ShouldSerializeCancelTradeOrder() => body.Is(9);
        public void ResetCancelTradeOrder() => OneOfUnion.Reset(ref body, 9);

        public bool ShouldSerializeSendOrder() => body.Is(10);
        public void ResetSendOrder() => OneOfUnion.Reset(ref body, 10);

        public bool ShouldSerializeFreezeOrder() => body.Is(11);
        public void ResetFreezeOrder() => OneOfUnion.Reset(ref body, 11);

        public bool ShouldSerializeUnfreezeOrder() => body.Is(12);
        public void ResetUnfreezeOrder() => OneOfUnion.Reset(ref body, 12);
    }

    /// <summary>
    /// Outer transaction. Msgs and Signatures carry already-encoded bytes, so the nested messages
    /// are stored opaquely. BuildSignedTransaction never sets Data.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class StdTx : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"msgs")]
        public List<byte[]> Msgs { get; } = new List<byte[]>();

        [ProtoMember(2, Name = @"signatures")]
        public List<byte[]> Signatures { get; } = new List<byte[]>();

        [ProtoMember(3, Name = @"memo"), DefaultValue("")]
        public string Memo { get; set; } = "";

        [ProtoMember(4, Name = @"source")]
        public long Source { get; set; }

        [ProtoMember(5, Name = @"data")]
        public byte[] Data { get; set; }

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Signature entry. pub_key holds the 38-byte prefixed key, and AccountNumber and Sequence
    /// repeat the values that were signed.
    /// </summary>
    [ProtoContract, Serializable, Preserve(AllMembers = true)]
    public class StdSignature : IExtensibleMessage
    {
        [ProtoMember(1, Name = @"pub_key")]
        public byte[] pub_key { get; set; }

        [ProtoMember(2, Name = @"signature")]
        public byte[] signature { get; set; }

        [ProtoMember(3, Name = @"account_number")]
        public long AccountNumber { get; set; }

        [ProtoMember(4, Name = @"sequence")]
        public long Sequence { get; set; }

        /// <summary>
        /// Has no fields of its own and only keeps extension storage.
        /// </summary>
        [Serializable, Preserve(AllMembers = true), ProtoContract]
        public class SignatureExtension : IExtensibleMessage
        {
            private ExtensionObject extensionObject;
            ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
                => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        private ExtensionObject extensionObject;
        ExtensionObject IExtensibleMessage.GetExtensionObject(bool createIfMissing)
            => ExtensionHelper.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
