/*
 * Defines the two watch locations, inside and outside, with fixed numeric values.
 */
namespace lorrevia.com.UCS.Common
{
    public enum WatchLocationTypeCode
    {
        Inside = 1,
        Outside = 2,
    }
}
