using Xamarin.Forms;

namespace Xamarin_Support.Controls
{
    /// <summary>
    /// A Label for card rows; the spacing between letters is set with the Label's
    /// CharacterSpacing, usually through its style.
    /// </summary>
    public class LetterSpacingLabel : Label
    {
    }
}
