/*
 * Writes a sorted string dictionary as XML text: a DICTIONARY element with one ENTRY child per
 * pair, in the dictionary's key order, each holding KEY and VALUE attributes.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO.Compression;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AG.Xml
{
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    public static class SerializeMethods
    {
        const string DictionaryElement = "DICTIONARY";
        const string EntryElement = "ENTRY";
        const string KeyElement = "KEY";
        const string ValueElement = "VALUE";

        static SerializeMethods()
        {
            LicenseManager.Validate(typeof(SerializeMethods));
        }

        public static string Serialize(this SortedDictionary<string, string> dict)
        {
            // Null yields an empty string, while an empty dictionary yields a bare DICTIONARY
            // element.
            if (dict == null) return String.Empty;
            var result = new XElement(DictionaryElement);
            foreach (var item in dict)
            {
                var node = new XElement(EntryElement);
                var key = new XAttribute(KeyElement, item.Key.Trim());
                // Each CR LF pair becomes one space, so "a\r\nb" is written as "a b"; a lone CR or
                // LF is left as is.
                var value = new XAttribute(ValueElement,
                                           Regex.Replace(item.Value, @"(\r)(\n)", " "));
                node.Add(key);
                node.Add(value);
                result.Add(node);
            }
            return result.ToString();
        }
    }
}
