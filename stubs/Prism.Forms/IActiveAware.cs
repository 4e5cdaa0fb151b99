// Stand-in for the Prism library, written for this project: IActiveAware.
using System;

namespace Prism
{
    /// <summary>A tab page or its view model that is told when its tab becomes the current one or stops being it.</summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
