/// <summary>
/// A coin being spent: the hex id of its transaction, the derivation index and branch flag of
/// the key that owns it, the index of the output in its transaction, and its value.
/// </summary>
public interface ITransactionInput
{
    string Address { get; }

    uint OutputIndex { get; }

    bool IsCoinbase { get; }

    int Confirmations { get; }

    decimal Value { get; }
}

/// <summary>
/// A payment: the address paid and the amount in whole coins.
/// </summary>
public interface ITransactionOutput
{
    string Name { get; }

    decimal Amount { get; }
}

/// <summary>
/// What the app passes as a transaction's "inputs": the payments it makes.
/// </summary>
public class TransactionInput : ITransactionOutput
{
    public string Name { get; set; }

    public decimal Amount { get; set; }
}

/// <summary>
/// What the app passes as a transaction's "outputs": the coins it spends.
/// </summary>
public class TransactionOutput : ITransactionInput
{
    public string Address { get; set; }

    public uint OutputIndex { get; set; }

    public bool IsCoinbase { get; set; }

    public int Confirmations { get; set; }

    public decimal Value { get; set; }
}
