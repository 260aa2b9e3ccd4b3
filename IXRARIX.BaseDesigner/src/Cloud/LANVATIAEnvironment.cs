namespace IXRARIX.BaseDesigner.Cloud
{
    public enum LANVATIAEnvironment
    {
        /// <summary>
        /// Unset is -1 so it can never be mistaken for a real environment.
        /// </summary>
        Unset = -1,
        Development = 0,
        QA = 1,
        /// <summary>
        /// Production is 3, not 2, so stored or compared values must use these explicit numbers
        /// rather than declaration order.
        /// </summary>
        Production = 3,
        /// <summary>
        /// A design cloud on this machine.
        /// </summary>
        Local = 4,
        // Other names callers use for the members above.
        Release = Production
    }
}
