using System;

namespace DorraNor.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 1 | 2 | 4 = 7. InstantiatedNoFixedConstructorSignature (8) is not part of it
        /// and must be added explicitly.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>`get` accessor will be used implicitly.</summary>
        Access = 1,

        /// <summary>`set` accessor will be used implicitly.</summary>
        Assign = 2,

        /// <summary>Instantiated with fixed constructor signature
        /// (i.e. `new T()`, `new T(int)`, and implicit constructors are used).</summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Instantiated without using constructor
        /// (i.e. by a serializer or via reflection).</summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

}
