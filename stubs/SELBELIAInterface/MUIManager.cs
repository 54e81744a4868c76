// Stand-in for the device-management web service's client library: its table of display strings.
using System.Collections.Generic;

namespace IXVEVO.SCCM.SELBELIAInterface.Resources
{
    public class MUIManager
    {
        private static readonly MUIManager _instance = new MUIManager();

        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>
        {
            { "MultipleGroups", "Multiple Groups" },
            { "invalidgroupname", "The group name holds a character that is not allowed." },
            { "duplicatedgroupname", "A group with this name already exists." },
            { "devstatusnoinformation", "No Information" },
            { "SupportStatusunknown", "Unknown" },
        };

        public static MUIManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The text for the key, or the key itself when the table has none.
        /// </summary>
        public string GetString(string key)
        {
            string text;
            return key != null && _strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
