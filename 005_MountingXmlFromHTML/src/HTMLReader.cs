/*
 * Parses one HTML page into two document models, an HtmlAgilityPack tree and a CsQuery object, and
 * gives per-product readers the CsQuery one by index.
 */
using HtmlAgilityPack;
using CsQuery;

namespace MountingXmlFromHTML
{
    public partial class HTMLReader
    {
        private HtmlDocument html;
        private HtmlNode htmlProd;
        private CQ dom;

        internal HtmlDocument HTML
        {
            get { return html; }
            set { html = value; }
        }

        internal HtmlNode HTMLProd
        {
            get { return htmlProd; }
            set { htmlProd = value; }
        }

        internal CQ Dom
        {
            get { return dom; }
            set { dom = value; }
        }

        public HTMLReader(string page)
        {
            // Both models load the same string, so HTML and Dom describe identical markup.
            HTML = new HtmlDocument();
            HTML.LoadHtml(page);
            Dom = CQ.Create(page);
        }

        /// <summary>
        /// Product prodIndx of the page, reading from Dom.
        /// </summary>
        public HTMLReaderProd GetProd(int prodIndx)
        {
            // Each call builds a new reader that shares this page's Dom, and no range check on
            // prodIndx happens here.
            return new HTMLReaderProd(prodIndx) { HTMLProd = Dom };
        }

    }

}
