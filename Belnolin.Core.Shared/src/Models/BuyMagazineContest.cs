/*
 * Two lowercase-named shapes. The first names a round, two players and a first-to-last board
 * number range held as long values; the second carries only a message.
 */
namespace Belnolin.Core.Shared.Models
{
    public class BuyMagazineContest
    {
        public int eventroundid { get; set; }
        public int player1id { get; set; }
        public int player2id { get; set; }
        public long firstboardnumber { get; set; }
        public long lastboardnumber { get; set; }
        public string message { get; set; }
    }

    public class DealboardNumbersResponse
    {
        public string message { get; set; }
    }
}
