namespace Xamarin_Support.Models
{
    /// <summary>
    /// The plain answer of a backend call that has no data of its own: whether it worked, and a
    /// message (an error code, or extra information such as a changed nickname).
    /// </summary>
    public class WebcallResultModel
    {
        public bool Result { get; set; }

        public string ResultMessage { get; set; }
    }
}
