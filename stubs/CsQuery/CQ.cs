// Replaces CsQuery's CQ (the CsQuery library is not served): only the members that
// 005_MountingXmlFromHTML calls. Parsing and CSS selectors are handed to AngleSharp.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;

namespace CsQuery
{
    /// <summary>
    /// A parsed page or the elements a selector matched in it.
    /// </summary>
    public class CQ
    {
        private readonly IParentNode root;
        private readonly List<IElement> elements;

        private CQ(IParentNode root, List<IElement> elements)
        {
            this.root = root;
            this.elements = elements;
        }

        /// <summary>
        /// Parses an HTML page.
        /// </summary>
        public static CQ Create(string html)
        {
            return new CQ(new HtmlParser().ParseDocument(html), new List<IElement>());
        }

        /// <summary>
        /// Elements matching the CSS selector, under the page or under each selected element.
        /// </summary>
        public CQ this[string selector]
        {
            get
            {
                var found = root != null
                    ? root.QuerySelectorAll(selector).ToList()
                    : elements.SelectMany(e => e.QuerySelectorAll(selector)).Distinct().ToList();
                return new CQ(null, found);
            }
        }

        /// <summary>
        /// The selected element at index, or null when there is none.
        /// </summary>
        public DomElement this[int index]
        {
            get { return index >= 0 && index < elements.Count ? new DomElement(elements[index]) : null; }
        }
    }

    /// <summary>
    /// One selected element.
    /// </summary>
    public class DomElement
    {
        private readonly IElement element;

        internal DomElement(IElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// The element's text, HTML-encoded: characters outside ASCII as numeric references
        /// (the readers compare against texts such as "Opera&#231;&#227;o").
        /// </summary>
        public string InnerText
        {
            get
            {
                var text = new StringBuilder();
                foreach (char c in element.TextContent)
                {
                    if (c == '&') text.Append("&amp;");
                    else if (c == '<') text.Append("&lt;");
                    else if (c == '>') text.Append("&gt;");
                    else if (c > 127) text.Append("&#").Append((int)c).Append(';');
                    else text.Append(c);
                }
                return text.ToString();
            }
        }
    }
}
