using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Main window: the wizard pane's access to its browser where no browser engine is installed.
    /// </summary>
    public partial class frmTallySystem
    {
        #region Wizard browser

        /// <summary>
        /// False for Mono's null browser, the WebBrowser Mono falls back to when no engine (Gecko)
        /// is installed: it loads no page, has no document and never raises Navigated.
        /// </summary>
        private static bool WizardBrowserHasEngine(WebBrowser wb)
        {
            FieldInfo host = typeof(WebBrowserBase).GetField("webHost", BindingFlags.NonPublic | BindingFlags.Instance);
            object engine = host == null ? null : host.GetValue(wb);
            return engine == null || engine.GetType().Namespace != "Mono.NullBrowser";
        }

        /// <summary>
        /// The inner HTML of the wizard page's element with this id: from the browser's document
        /// when it has one, else read from the HTML file itself. Null when no element has the id.
        /// </summary>
        private static string GetWizardElementInnerHtml(WebBrowser wb, string htmlFile, string id)
        {
            if (wb.Document != null)
            {
                HtmlElement el = wb.Document.GetElementById(id);
                return el == null ? null : (el.InnerHtml ?? "");
            }

            string html = File.ReadAllText(htmlFile);
            Match open = Regex.Match(html, "<(\\w+)\\b[^>]*?\\sid\\s*=\\s*([\"']?)" + Regex.Escape(id) + "\\2[\\s/>]", RegexOptions.IgnoreCase);
            if (!open.Success)
            {
                return null;
            }
            int start = html.IndexOf('>', open.Index) + 1;

            // The element ends at the close tag that balances its own open tag.
            int depth = 1;
            Regex tags = new Regex("<(/?)" + open.Groups[1].Value + "\\b[^>]*>", RegexOptions.IgnoreCase);
            for (Match m = tags.Match(html, start); m.Success; m = m.NextMatch())
            {
                if (m.Groups[1].Value == "/")
                {
                    depth--;
                    if (depth == 0)
                    {
                        return html.Substring(start, m.Index - start);
                    }
                }
                else if (!m.Value.EndsWith("/>"))
                {
                    depth++;
                }
            }
            return html.Substring(start);
        }

        #endregion
    }
}
