using System.IO;
using System.Xml.Serialization;

namespace SwissArmyKnife.Xml
{
    public static class XmlUtils
    {
        /// <summary>
        /// Reads an object of type T from an XML file with XmlSerializer.
        /// </summary>
        public static T DeserializeFromFile<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
