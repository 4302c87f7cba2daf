/*
 * Declares an internal class in the WebGate namespace; the class has no members.
 */
namespace lorrevia.com.UCS.WebGate
{
    internal class WebProxyInfoLevelServer
    {
    }
}
