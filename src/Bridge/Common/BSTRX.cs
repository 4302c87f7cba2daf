/*
 * Holds a fixed-length array of strings and converts it to and from two single-string forms: Plain
 * joins items with tabs, and JoinXML writes each item as an <I> element. Each constructor either
 * makes empty items or parses one of those forms back.
 */
using System.Linq;
using System.Xml.Linq;

namespace lorrevia.com.Bridge.Common
{
    public class BSTRX
    {
        public enum StringStyle
        {
            Plain,
            JoinXML,
        }

        string[] m_Items;
        public string[] Items
        {
            get
            {
                return m_Items;
            }
        }
        public string this[int inIndex]
        {
            get
            {
                return m_Items[inIndex];
            }
            set
            {
                m_Items[inIndex] = value;
            }
        }
        public string Plain
        {
            get
            {
                // An item that contains a tab cannot come back intact, because the parsing
                // constructor splits on every tab.
                return string.Join("\t", m_Items);
            }
        }
        public string JoinXML
        {
            get
            {
                // A null item becomes an empty element, and XElement escapes markup. So ["a",
                // "<b>"] gives "<I>a</I><I>&lt;b&gt;</I>".
                return string.Concat(m_Items.Select(xItem => new XElement("I", xItem ?? string.Empty).ToString()));
            }
        }

        public BSTRX(int inCount)
        {
            // The items start as empty strings, not null.
            m_Items = Enumerable.Repeat(string.Empty, inCount).ToArray();
        }
        public BSTRX(string inString, StringStyle inStringStyle)
        {
            if (inStringStyle == StringStyle.Plain)
            {
                // Split always returns at least one item, so an empty input gives one empty item.
                m_Items = inString.Split('\t');
            }
            else
            {
                // Wrapping the input in an <X> root lets several sibling <I> elements parse as one
                // document. Other elements are ignored, an empty input gives zero items, and
                // malformed text throws.
                m_Items = XElement.Parse("<X>" + inString + "</X>").Elements("I").Select(xElement => xElement.Value).ToArray();
            }
        }
    }
}
