/*
 * Maps message keys to localized text read from an XML resource in the assembly, loading it lazily
 * on the first lookup. GetResource returns the key itself when there is no entry, so a key written
 * as an English sentence still shows readable text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    // Single responsibility, that class is the only class which is interested in
    // language resources
    public static class ValidationMessageGetter
    {
        private static Dictionary<string, string> VailidationMessageDictionary = new Dictionary<string, string>();

        public static string GetResource(string id)
        {
            // An empty dictionary triggers a load, so if the resource yields no entries it is read
            // again on every call.
            if(VailidationMessageDictionary.Count==0)
            {
                SetDictionary();
            }
            var str = id;
            try
            {
                // A missing key makes the indexer throw, and the catch below turns that into the
                // key-as-text fallback.
                str = VailidationMessageDictionary[id];
            }
            catch
            {
                str = id;
            }
            return str;
        }

        private static void SetDictionary()
        {
            VailidationMessageDictionary.Clear();
            var xdoc = XDocument.Load(Application.GetResourceStream(new Uri("pack://application:,,,/IXVEVO.SCCM.DeviceGroup;component/ValidationRules/ValidationMessage.xml", UriKind.Absolute)).Stream);
            try
            {
                string key;
                string value;
                // Each data element's trimmed name attribute becomes a key and its value child
                // becomes the text. An element missing either part, or repeating a key, throws and
                // is skipped, so the first entry for a key wins.
                foreach (var xe in xdoc.Descendants("data"))
                {
                    try
                    {
                        key = xe.Attribute("name").Value;
                        value = xe.Element("value").Value;
                        VailidationMessageDictionary.Add(key.Trim(), value);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
        }
    }
}
