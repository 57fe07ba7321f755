using System;

namespace GarvoNix.Core.Annotations
{
    public enum AssertionConditionType : int
    {
        /// <summary>
        /// Specified condition is assertion of truth
        /// </summary>
        IS_TRUE = 0,
        /// <summary>
        /// Specified condition is assertion of falsehood
        /// </summary>
        IS_FALSE = 1,
        /// <summary>
        /// Specified condition is assertion of nullity
        /// </summary>
        IS_NULL = 2,
        /// <summary>
        /// Specified condition is assertion of not null-ness of something
        /// </summary>
        IS_NOT_NULL = 3,
    }

    /// <summary>
    /// Indicates what method does to access the collection in parameter, field or property.
    /// </summary>
    [Flags]
    public enum CollectionAccessType : int
    {
        /// <summary>
        /// Method does not use or modify content of the collection
        /// </summary>
        None = 0,
        /// <summary>
        /// Method only reads content of the collection but does not modify it
        /// </summary>
        Read = 1,
        /// <summary>
        /// Method can change content of the collection but does not add new elements
        /// </summary>
        ModifyExistingContent = 2,
        /// <summary>
        /// Method can add new elements to the collection
        /// </summary>
        UpdatedContent = 6
    }

    [Flags]
    public enum ImplicitUseKindFlags : int
    {
        Default = 7,
        /// <summary>
        /// Is ever accessed?
        /// </summary>
        Access = 1,
        /// <summary>
        /// Is ever assigned?
        /// </summary>
        Assign = 2,
        /// <summary>
        /// Is ever instantiated?
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// Is ever instantiated?
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags : int
    {
        Default = 1,
        /// <summary>
        /// Itself.
        /// </summary>
        Itself = 1,
        /// <summary>
        /// Members of a type.
        /// </summary>
        Members = 2,
        /// <summary>
        /// The type and its members.
        /// </summary>
        WithMembers = 3,
    }
}
