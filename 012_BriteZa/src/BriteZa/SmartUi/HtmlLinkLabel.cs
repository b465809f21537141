using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Link label filled from a text with &lt;a href="…"&gt;…&lt;/a&gt; tags: the tags are taken
    /// out of Text and each one becomes a link whose LinkData is its href.
    /// </summary>
    public class HtmlLinkLabel : LinkLabel
    {
        private static readonly Regex Anchor = new Regex("<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private string html;

        public string Html
        {
            get => html;
            set
            {
                html = value ?? string.Empty;
                var text = new StringBuilder();
                var links = new List<Link>();
                int last = 0;
                foreach (Match match in Anchor.Matches(html))
                {
                    text.Append(html, last, match.Index - last);
                    links.Add(new Link(text.Length, match.Groups[2].Length, match.Groups[1].Value));
                    text.Append(match.Groups[2].Value);
                    last = match.Index + match.Length;
                }
                text.Append(html, last, html.Length - last);

                Text = text.ToString();
                Links.Clear();
                foreach (var link in links)
                {
                    Links.Add(link);
                }
            }
        }
    }
}
