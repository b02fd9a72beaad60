// Stand-in for the maker's JALNOREL.Common library, written from how src calls it.
using System;
using System.IO;
using System.Xml.Serialization;

namespace JALNOREL.Common.Runtime.Serialization
{
    public static class XmlSerializationHelper
    {
        /// <summary>
        /// Writes obj as XML to path, replacing the file.
        /// </summary>
        public static void Serialize(object obj, string path)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            var serializer = new XmlSerializer(obj.GetType());
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, obj);
            }
        }
    }
}
