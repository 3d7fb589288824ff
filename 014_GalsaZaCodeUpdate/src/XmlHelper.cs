using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GalsaZa.CodeUpdate
{
    /// <summary>
    /// Serialization/deserialization helper.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Serialize to XML string.
        /// </summary>
        /// <typeparam name="T">Custom object.</typeparam>
        /// <param name="xmlObject">Object to serialize.</param>
        /// <param name="useNamespaces">Indicates whether to add empty namespaces to serialized object.</param>
        /// <returns>XML string.</returns>
        /// <exception cref="Exception">Generate exception if cannot serialize object.</exception>
        public static string SerializeToXmlString<T>(T xmlObject, bool useNamespaces = true)
        {
            // The XML is written into a memory buffer first so the byte-order mark can be removed
            // before the text is returned.
            XmlSerializer x = new XmlSerializer(typeof(T));
            MemoryStream memoryWriter = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryWriter, Encoding.UTF8);
            // Indented output keeps the saved settings readable and easy to diff.
            xmlTextWriter.Formatting = Formatting.Indented;

            if (useNamespaces)
            {
                // A single empty prefix-to-namespace mapping stops the serializer from adding the
                // xsi and xsd namespace declarations to the root element.
                XmlSerializerNamespaces nmspaces = new XmlSerializerNamespaces();
                nmspaces.Add("", ""); //Clear default namespaces
                x.Serialize(xmlTextWriter, xmlObject, nmspaces);
            }
            else
            {
                x.Serialize(xmlTextWriter, xmlObject);
            }

            // The writer was created with UTF-8, so the buffer is decoded as UTF-8. Decoding keeps
            // the preamble as a leading U+FEFF character.
            string xml = Encoding.UTF8.GetString(memoryWriter.ToArray());

            //Remove BOM.
            string bom = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
            // The preamble is removed so the string starts at the XML declaration; otherwise it
            // would be written into files and compared as text.
            if (xml.StartsWith(bom))
            {
                xml = xml.Remove(0, bom.Length);
            }

            return xml;
        }

        /// <summary>
        /// Serialize to XML file.
        /// </summary>
        /// <typeparam name="T">Object type.</typeparam>
        /// <param name="xmlObject">Object to serialize.</param>
        /// <param name="filename">Output file path.</param>
        /// <param name="useNamespaces">Indicates whether to add empty namespaces to serialized object.</param>
        /// <exception cref="Exception">Generate exception if cannot serialize object.</exception>
        public static void SerializeToXmlFile<T>(T xmlObject, string filename, bool useNamespaces = true)
        {
            try
            {
                // WriteAllText creates the file or overwrites an existing one.
                System.IO.File.WriteAllText(filename, SerializeToXmlString(xmlObject, useNamespaces));
            }
            catch
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Deserialize XML sting into custom object.
        /// </summary>
        /// <typeparam name="T">Custom object.</typeparam>
        /// <param name="xml">XML string.</param>
        /// <returns>Deserialized object.</returns>
        public static T DeserializeFromXmlString<T>(string xml) where T : new()
        {
            // The new() constraint lets the method create a T before deserializing. The result of
            // Deserialize replaces that instance.
            T xmlObject = new T();
            XmlSerializer x = new XmlSerializer(typeof(T));
            StringReader reader = new StringReader(xml);
            xmlObject = (T)x.Deserialize(reader);

            return xmlObject;
        }

        /// <summary>
        /// Deserialize XML file into custom object.
        /// </summary>
        /// <typeparam name="T">Custom object.</typeparam>
        /// <param name="filename">XML filename.</param>
        /// <returns>Deserialized object.</returns>
        /// <exception cref="FileNotFoundException">Generate exception if file not found.</exception>
        public static T DeserializeFromXmlFile<T>(string filename) where T : new()
        {
            // A missing file is reported as FileNotFoundException before any read is attempted.
            if (!System.IO.File.Exists(filename))
            {
                throw new FileNotFoundException();
            }

            // The whole file is read into memory and parsed from the string, using the same path
            // as DeserializeFromXmlString.
            return DeserializeFromXmlString<T>(System.IO.File.ReadAllText(filename));

        }
    }
}
