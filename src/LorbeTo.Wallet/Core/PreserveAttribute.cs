using System;

namespace LorbeTo
{
    /// <summary>
    /// Keeps a member (or with AllMembers, every member) from the linker; Conditional keeps it only
    /// when its type is kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }
}
