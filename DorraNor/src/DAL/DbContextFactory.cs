/*
 * Each call returns a new Bid72Context that the caller owns.
 */
namespace DorraNor.DAL
{
    public class DbContextFactory
    {
        public Bid72Context Create()
        {
            return new Bid72Context();
        }
    }
}
