namespace Belnolin.Core.Shared.Enums
{
    /// <summary>
    /// Three values, Single 0, Double 1 and None 2, so the default is Single.
    /// </summary>
    public enum DoubletType
    {
        Single,
        Double,
        None
    }
}
