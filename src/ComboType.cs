/// <summary>
/// Define os tipos de combo que serão feitos no jogo.
/// </summary>
public enum ComboType
{
    /// <summary>
    /// None is -1 so 0 stays a real combo.
    /// </summary>
    None            = -1,
    Count           =  0,
    Chain           =  1,
    SuperChain      =  2,
    BestPath        =  3,
    LightningFast   =  4,
    Multiplier      =  5,
    GameOver        =  6,
    Warning         =  7,
    WarningSmall    =  8,
    Adder           =  9,
    MegaChain       = 10,
}
