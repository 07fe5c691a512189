// Stand-in for the ThirdParty library, which no package registry serves.
namespace ThirdParty
{
    /// <summary>
    /// Identifies the ThirdParty library by its class name.
    /// </summary>
    public static class ThirdParty
    {
        /// <summary>
        /// The full name of this class.
        /// </summary>
        public static readonly string ClassName = typeof(ThirdParty).FullName;
    }
}
