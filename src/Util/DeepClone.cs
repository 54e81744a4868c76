using System.IO;
using System.Xml.Serialization;

namespace IXVEVO.SCCM.DeviceGroup.Util
{
    /// <summary>
    /// Deep copies through a serializer round trip, so the copy shares no object with the source.
    /// </summary>
    public static class DeepClone
    {
        public static T Copy<T>(T source)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
