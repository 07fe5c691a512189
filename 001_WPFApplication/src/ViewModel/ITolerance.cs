/*
 * Ties a tolerance to its feature and reports whether it is toleranced or out of tolerance.
 */
namespace WPFApplication.ViewModel
{
    public interface ITolerance
    {
        IFeature Feature { get; }
        bool IsToleranced { get; }
        bool IsOutOfTolerance { get; }
    }
}
