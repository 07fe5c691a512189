// Stand-in for the CodeProject.WPFLocalization library (localized WPF markup extensions), which no package registry serves.
namespace CodeProject.WPFLocalization
{
    /// <summary>
    /// Refreshes localized values after the thread culture changes.
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>
        /// Does nothing: no view in this project holds the library's localized markup, so there are
        /// no values to re-read.
        /// </summary>
        public static void UpdateValues()
        {
        }
    }
}
