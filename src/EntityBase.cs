using System.IO;
using System.Xml.Serialization;

namespace Installer
{
    /// <summary>
    /// Base of the entities of InstallerComponents.xml: reads one T from an XML file.
    /// </summary>
    public class EntityBase<T>
    {
        public static T LoadFromFile(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
