/*
 * Declares one synchronous call that sets the badge to an integer.
 */
namespace DorraNor.Services
{
    public interface IBadgeService
    {
        void SetBadge(int badgeNumber);
    }
}
