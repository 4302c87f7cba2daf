/*
 * Loads message strings from a named resource set in this assembly and looks each one up by its
 * message number.
 */
using System.Globalization;
using System.Resources;

namespace lorrevia.com.UCS.Resource
{
    public class UCSResource
    {
        ResourceManager m_ResourceManager;

        public string ResourceName
        {
            get;
            private set;
        }

        public UCSResource(string inResourceName)
        {
            ResourceName = inResourceName;
            m_ResourceManager = new ResourceManager(inResourceName, typeof(UCSResource).Assembly);
        }

        public string GetMessage(int inMessageNumber)
        {
            // The number is formatted with the invariant culture, so message 1000 is always looked
            // up under the key "1000", whatever the current culture.
            return m_ResourceManager.GetString(inMessageNumber.ToString(CultureInfo.InvariantCulture));
        }
    }
}
