using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// Date picker of the finished boards filter.
    /// </summary>
    public class UIDatePicker : DatePicker
    {
    }
}
