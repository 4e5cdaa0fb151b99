using System;

namespace DorraNor.Annotations
{
    /// <summary>
    /// UpdatedContent includes ModifyExistingContent, so its value is 6 (4 | 2). Test bits with
    /// HasFlag rather than equality.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>No items accessed.</summary>
        None = 0,

        /// <summary>Only items' properties are accessed.</summary>
        Read = 1,

        /// <summary>Modifies existing items but does not add or remove them.</summary>
        ModifyExistingContent = 2,

        /// <summary>Adds or removes items.</summary>
        UpdatedContent = 4 | ModifyExistingContent
    }
}
