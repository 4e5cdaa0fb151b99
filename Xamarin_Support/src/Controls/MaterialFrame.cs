using Xamarin.Forms;

namespace Xamarin_Support.Controls
{
    /// <summary>
    /// A Frame drawn in the material look by the platform renderer. Its appearance (background,
    /// corner radius, shadow) comes from the properties and the style it is given.
    /// </summary>
    public class MaterialFrame : Frame
    {
    }
}
