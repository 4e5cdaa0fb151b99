/*
 * Guru levels: None is 0, then Starter 1, Intermediate 2, Expert 3.
 */
namespace Belnolin.Core.Shared.Enum;

public enum DifficultyLevel
{
    None = 0,
    Starter,
    Intermediate,
    Expert
}
