using System;

namespace DorraNor.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        /// <summary>Members of the type marked with the attribute are considered used.</summary>
        Members = 2,

        /// <summary>
        /// Value 3. Default is only Itself (1), so members are not covered unless this is used.
        /// </summary>
        WithMembers = Itself | Members
    }
}
