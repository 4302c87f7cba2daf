/*
 * Endpoint scheme codes start at 1, so the default value zero matches neither member.
 */
namespace lorrevia.com.UCS.Common
{
    public enum EndpointTypeCode
    {
        Http = 1,
        Https = 2,
    }
}
