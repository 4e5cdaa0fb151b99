/*
 * A flat record of one contest round and the player's place in it, using lowercase property names;
 * only IsSelected is in PascalCase.
 */
namespace Belnolin.Core.Shared.Models
{
    public class MagazineContest
    {
        public string eventdescription { get; set; }
        public string eventtype { get; set; }
        public string language { get; set; }
        public int eventroundid { get; set; }
        public string eventrounddescription { get; set; }
        public string dealsetcode { get; set; }
        /// <summary>
        /// Typed as object, so it holds whatever value is assigned, with no conversion to a number.
        /// </summary>
        public object bidpointschargeperboard { get; set; }
        public int seqno { get; set; }
        public int numboards { get; set; }
        public int boardsdealt { get; set; }
        public string status { get; set; }
        public string installment { get; set; }
        /// <summary>
        /// Kept as a string, not a date.
        /// </summary>
        public string started { get; set; }
        public int price { get; set; }
        public string playerstatus { get; set; }
        public int year { get; set; }
        public int nr { get; set; }
        public string partner { get; set; }
        public bool IsSelected { get; set; }
    }
}
