// Replacement for Microsoft.QueryStringDotNET (not served here): an ordered list of name=value
// pairs joined by '&', each part percent-encoded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.QueryStringDotNET
{
    public class QueryString : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

        public void Add(string name, string value)
        {
            pairs.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>The first value of that name; a missing name throws KeyNotFoundException.</summary>
        public string this[string name]
        {
            get
            {
                if (!TryGetValue(name, out string value))
                {
                    throw new KeyNotFoundException("QueryString has no \"" + name + "\"");
                }
                return value;
            }
        }

        public bool TryGetValue(string name, out string value)
        {
            foreach (var pair in pairs)
            {
                if (pair.Key == name)
                {
                    value = pair.Value;
                    return true;
                }
            }
            value = null;
            return false;
        }

        public static QueryString Parse(string str)
        {
            var qs = new QueryString();
            foreach (string part in str.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string name = eq < 0 ? part : part.Substring(0, eq);
                string value = eq < 0 ? "" : part.Substring(eq + 1);
                qs.Add(Uri.UnescapeDataString(name), Uri.UnescapeDataString(value));
            }
            return qs;
        }

        public override string ToString()
        {
            return string.Join("&", pairs.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => pairs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
