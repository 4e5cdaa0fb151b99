/*
 * A partner entry with two computed members. FullName joins the first and last names with a space.
 * GuruLevelExist returns a fixed label when GuruLevel has a value, and null otherwise.
 */
namespace Belnolin.Core.Shared.Models
{
    public class PartnershipModel
    {
        public int PlayerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName => FirstName + " " + LastName;
        public string NickName { get; set; }
        public int? GuruLevel { get; set; }
        public int? NumBoards { get; set; }
        public string GuruLevelExist => GuruLevel != null ? "belnolin guru" : null;
    }
}
