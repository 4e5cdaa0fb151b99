/*
 * Extends the shared PlayerModel with one flag, IsFromGuruSelection, and no behaviour.
 */
using Belnolin.Core.Shared.Models;

namespace DorraNor.Models
{
    public class AppPlayerModel : PlayerModel
    {
        public bool IsFromGuruSelection { get; set; }
    }
}
