/*
 * Three-way comparison outcome: Less 0, Equal 1, Higher 2.
 */
namespace Belnolin.Core.Shared.Enums
{
    public enum CompareResult
    {
        Less,
        Equal,
        Higher
    }
}
