/// <summary>
/// A transfer to sign: the Ed25519 chain reads the hex data, memo, nonce, timestamp, version and
/// fee; Binance Chain reads the amount in base units (eaf), chain id (eav), account number (eak),
/// sequence (eay), source (ea9) and memo text (ean).
/// </summary>
public interface ITransferRequest
{
    string GetDataHex();

    string GetMemoHex();

    ulong GetNonce();

    ulong GetTimestamp();

    byte GetVersion();

    decimal GetFee();

    long eaf();

    string eav();

    long eak();

    long eay();

    long ea9();

    string ean();
}

public interface ITransferRequestData
{
    /// <summary>
    /// The sender's address spec (its coin and network).
    /// </summary>
    IAddressSpec GetSender();

    string GetRecipient();

    decimal? GetAmount();
}

/// <summary>
/// A coin with its number of decimals and its denomination (ew7).
/// </summary>
public interface IDenominated
{
    int GetDecimals();

    string ew7();
}

public interface ICoinSpec
{
    int Decimals { get; }
}
