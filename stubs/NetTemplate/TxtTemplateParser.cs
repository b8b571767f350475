// Stand-in for the NetTemplate text-template library (not served): the tag substitution that the
// payment-reminder letter (naplodataprovider.template.cs) uses. A tag is written {Name} in the template
// text; ParseTemplateString puts each added tag's value in its place (names match without regard
// to case, a null value gives empty text) and leaves unknown tags as they stand.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace NetTemplate
{
    public class TemplateTag
    {
        public TemplateTag(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    public class TxtTemplateParser
    {
        private static readonly Regex tagminta = new Regex(@"\{(\w+)\}");
        private readonly Dictionary<string, string> tagok = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void AddTag(TemplateTag tag)
        {
            tagok[tag.Name] = tag.Value ?? string.Empty;
        }

        public string ParseTemplateString(string template)
        {
            if (template == null) return string.Empty;
            return tagminta.Replace(template, m =>
            {
                string v;
                return tagok.TryGetValue(m.Groups[1].Value, out v) ? v : m.Value;
            });
        }
    }
}
