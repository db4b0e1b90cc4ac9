/*
 * Stands in for Prism's region namespace (Prism is not served by this workplace's NuGet). The
 * program names the namespace in a using only and calls none of its members.
 */
namespace Prism.Regions
{
    public interface IRegionManager
    {
    }
}
