/// <summary>
/// Codes are negative and run from -1 to -37, so a non-negative native result cannot be mistaken
/// for one of them.
/// </summary>
enum WalletErrorCode : int
{
    ErrorCode1 = -1
    , ErrorCode2 = -2
    , ErrorCode3 = -3
    , ErrorCode4 = -4
    , ErrorCode5 = -5
    , ErrorCode6 = -6
    , ErrorCode7 = -7
    , ErrorCode8 = -8
    , ErrorCode9 = -9
    , ErrorCode10 = -10
    , ErrorCode11 = -11
    , ErrorCode12 = -12
    , ErrorCode13 = -13
    , ErrorCode14 = -14
    , ErrorCode15 = -15
    , ErrorCode16 = -16
    , ErrorCode17 = -17
    , ErrorCode18 = -18
    , ErrorCode19 = -19
    , ErrorCode20 = -20
    , ErrorCode21 = -21
    , ErrorCode22 = -22
    , ErrorCode23 = -23
    , ErrorCode24 = -24
    , ErrorCode25 = -25
    , ErrorCode26 = -26
    , ErrorCode27 = -27
    , ErrorCode28 = -28
    , ErrorCode29 = -29
    , ErrorCode30 = -30
    , ErrorCode31 = -31
    , ErrorCode32 = -32
    , ErrorCode33 = -33
    , ErrorCode34 = -34
    , ErrorCode35 = -35
    , ErrorCode36 = -36
    , ErrorCode37 = -37
}
