/*
 * Holds a club's id, name and city, the shape held in PlayerModel.Club.
 */
namespace Belnolin.Core.Shared.ApiResponses.Dto
{
    public class ClubDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
    }
}
