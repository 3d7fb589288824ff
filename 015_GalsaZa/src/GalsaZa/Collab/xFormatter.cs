using CalendarValues;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace GalsaZa.Collab
{
    /// <summary>
    /// Provides methods to serialize/deserialize vCard objects into/from vCard files.
    /// </summary>
    /// <example> The example below demonstrates how to deserialize a vCard and then modify it.
    /// <para>To run this code example you must provide absolute path to address book file on your computer. 
    /// Please refer to the documentation for information about how to obtain address book file.</para>
    /// <code title="Example" description="" lang="CS">
    /// <include file='XVCardExample.cs' path='example/vCard/DeserializeSaveAndSerialize/*'/>
    /// </code>
    /// </example>
    /// <example> The example below demonstrates how to serialize a vCard object into a vCard stream retrieved from WebDAV server.
    /// <para>To run this code example you must provide absolute URLs to DAV servers and user credebtials below. 
    /// Please refer to the documentation for information about how to obtain address book URL.</para>
    /// <code title="Example" description="" lang="CS">
    /// <include file='vCardExample.cs' path='example/vCard/Overview/*'/>
    /// </code>
    /// </example>
    public class xFormatter : Formatter
    {
        internal static readonly System.Text.Encoding XmlEncoding = new System.Text.UTF8Encoding(false);

        /// <summary>
        /// Initializes a new instance of the <see cref="GalsaZa.Collab.Formatter"/> class.
        /// </summary>
        public xFormatter()
            : base()
        {
        }

        internal xFormatter(ComponentResolver resolver) : base(resolver)
        {
        }

        /// <summary>
        /// Serializes a DAV object into its equivalent string representation. From a vCard.
        /// </summary> 
        /// <param name="davComponent">DAV component to serialize.</param>
        /// <returns>
        /// Returns a string representation of DAV object specified.
        /// </returns>
        public override string Serialize(IComponent davComponent)
        {
            string result = string.Empty;
            using (MemoryStream mem = new MemoryStream())
            {
                Serialize(mem, davComponent);
                mem.Seek(0, System.IO.SeekOrigin.Begin);
                using (StreamReader reader = new StreamReader(mem))
                {
                    result = reader.ReadToEnd();
                }
                return result;
            }
        }

        /// <summary>
        /// Serializes a collection of DAV objects into its equivalent string representation.
        /// </summary>
        /// <param name="davComponentList">Collections of DAV objects to serialize</param>
        /// <returns>
        /// Returns a string representation of a collection of DAV objects.
        /// </returns>
        public override string Serialize(IEnumerable<IComponent> davComponentList)
        {
            string result = string.Empty;
            using (MemoryStream mem = new MemoryStream())
            {
                Serialize(mem, davComponentList);
                mem.Seek(0, System.IO.SeekOrigin.Begin);
                using (StreamReader reader = new StreamReader(mem))
                {
                    result = reader.ReadToEnd();
                }
                return result;
            }
        }

        /// <summary>
        /// Serializes a DAV object into a <see cref="Stream"/>. 
        /// </summary>
        /// <param name="serializationStream">The <see cref="Stream"/> to which the object is serialized.</param>
        /// <param name="davComponent">DAV component to serialize.</param>
        /// <remarks>
        /// <para>Use <see cref="Serialize(IEnumerable&lt;IComponent&gt;)"/> to serialize several components into one stream.</para>
        /// </remarks>
        public override void Serialize(System.IO.Stream serializationStream, IComponent davComponent)
        {
            XmlWriter writer = this.CreateWriter(serializationStream);

            IRawProperty prop = davComponent.Properties["VERSION"].FirstOrDefault();
            // The namespace is built from the VERSION value, and a component without VERSION
            // throws here.
            string defaultNamespace = string.Format("urn:ietf:params:xml:ns:vcard-{0}", prop.TextValue);

            writer.WriteStartDocument();
            writer.WriteStartElement("vcards", defaultNamespace);
            {
                this.WriteComponent(writer, davComponent);
            }
            writer.WriteEndElement();

            writer.WriteEndDocument();
            // Closing the writer flushes the XML into the stream.
            writer.Close();
        }

        /// <summary>
        /// Serializes list of DAV objects into a <see cref="Stream"/>.
        /// </summary>
        /// <param name="serializationStream">The <see cref="Stream"/> to which the object is serialized.</param>
        /// <param name="davComponentsList">DAV component to serialize.</param>
        public override void Serialize(System.IO.Stream serializationStream, IEnumerable<IComponent> davComponentsList)
        {
            XmlWriter writer = this.CreateWriter(serializationStream);

            // Only the first component's version sets the namespace for all components; an empty
            // list gives an empty 4.0 document.
            IRawProperty prop = davComponentsList.FirstOrDefault()?.Properties["VERSION"].FirstOrDefault();
            string defaultNamespace = string.Format("urn:ietf:params:xml:ns:vcard-{0}", davComponentsList.Any() ? prop.TextValue : "4.0");

            writer.WriteStartDocument();
            writer.WriteStartElement("vcards", defaultNamespace);
            {
                foreach (IComponent davComponent in davComponentsList)
                {
                    this.WriteComponent(writer, davComponent);
                }
            }
            writer.WriteEndElement();

            writer.WriteEndDocument();
            writer.Close();
        }

        /// <summary>
        /// Deserializes an i-calendar or v-card formated string into one or more <see cref="IComponent"/> objects.
        /// </summary>
        /// <param name="xContent">Content to deserialize.</param>
        /// <returns>
        /// List of <see cref="IComponent"/> objects deserialized from a string.
        /// </returns>
        /// <example> 
        /// <include file='xVCardExample.cs' path='example/vCard/DeserializeRaw/*'/>
        /// <include file='vCardExample.cs' path='example/vCard/Deserialize/*'/>
        /// </example>
        /// <exception cref="System.ArgumentNullException">Thrown when source string is null.</exception>
        public override IEnumerable<IComponent> Deserialize(string xContent)
        {
            if (xContent == null)
                throw new ArgumentNullException("xContent");

            using (System.IO.MemoryStream mem = new System.IO.MemoryStream(XmlEncoding.GetBytes(xContent)))
            {
                return Deserialize(mem);
            }
        }

        /// <summary>
        /// Deserializes an i-calendar or v-card formated string into one or more <see cref="IComponent"/> objects.
        /// </summary>
        /// <param name="serializationStream">Content to deserialize.</param>
        /// <returns>
        /// List of <see cref="IComponent"/> objects deserialized from a string.
        /// </returns>
        /// <example> 
        /// <code title="Example" description="" lang="CS">
        /// <include file='xVCardExample.cs' path='example/vCard/Deserialize/*'/>
        /// </code>
        /// </example>
        /// <exception cref="System.ArgumentNullException">Thrown when source stream is null.</exception>
        public override IEnumerable<IComponent> Deserialize(Stream serializationStream)
        {
            if (serializationStream == null)
                throw new ArgumentNullException("serializationStream");

            List<IComponent> result = new List<IComponent>();
            result.AddRange(this.ReadComponent(serializationStream));

            return result;
        }

        private void WriteComponent(XmlWriter writer, IComponent davComponent)
        {
            writer.WriteStartElement("vcard");
            {
                foreach (var davProperty in davComponent.Properties)
                {
                    // VERSION is not written as an element because it is carried in the root
                    // namespace.
                    if (davProperty.Key.Equals("VERSION", StringComparison.OrdinalIgnoreCase))
                        continue;

                    foreach (var rawProperty in davProperty.Value)
                    {
                        this.WriteProperty(writer, davProperty.Key, rawProperty);
                    }
                }
            }
            writer.WriteEndElement();
        }

        internal void WriteProperty(XmlWriter writer, string v, IRawProperty prop)
        {
            // Element names are lowercased on output and uppercased again on read, so property
            // names round-trip in upper case.
            writer.WriteStartElement(v.ToLower());            
            {
                // Serialize parameters
                if (prop.Parameters.Count > 0)
                {
                    writer.WriteStartElement("parameters");
                    {
                        foreach (Parameter parameter in prop.Parameters)
                        {
                            writer.WriteStartElement(parameter.Name.ToLower());
                            {
                                foreach (string paramValue in parameter.Values)
                                {
                                    string serValue = ((EscapedProperty)prop).EscapeParameter(parameter.Name, paramValue);
                                    // Each value becomes its own child element, so a parameter
                                    // with several values yields several elements.
                                    writer.WriteElementString(GetTypeNameForValue(parameter.Name), serValue);
                                }
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }

                // N and ADR are structured values
                if (v != "ADR" && v != "N")
                {
                    string value = ((EscapedProperty)prop).EscapeValue(prop.TextValue);
                    writer.WriteElementString(GetTypeNameForValue(v), value);
                }
                else
                {
                    this.WriteStructuredValue(writer, v, prop);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes a property into a string using this formatter.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="property">Property</param>
        /// <returns>
        /// Returns result string.
        /// </returns>
        /// <example> 
        /// <code title="Example" description="" lang="CS">
        /// <include file='XVCardExample.cs' path='example/vCard/SerializeProperty/*'/>
        /// </code>
        /// </example>
        /// <exception cref="System.ArgumentNullException">Thrown when source string is null.</exception>
        public override string SerializeProperty(string name, IProperty property)
        {
            using (MemoryStream mem = new MemoryStream())
            {
                XmlWriter writer = this.CreateWriter(mem);
                this.WriteProperty(writer, name, property.RawProperty);
                writer.Close();

                mem.Seek(0, SeekOrigin.Begin);
                // The reader is not disposed, but the enclosing using disposes the memory stream.
                return new StreamReader(mem).ReadToEnd();
            }
        }

        private IEnumerable<IComponent> ReadComponent(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                IComponent iC = new DefaultComponent(string.Empty);
                IComponent davComponent = new DefaultComponent(string.Empty);

                bool doWork = true;
                string version = string.Empty;
                // The loop dispatches on the current node name, and nodes other than vcards and
                // vcard are skipped.
                string delimiter = string.Empty;
                while (doWork)
                {
                    switch (reader.Name)                    // XsD version
                    {
                        case "vcards":
                            // <vcards  ...  >
                            if (reader.IsStartElement())
                            {
                                string[] nsArr = reader.NamespaceURI.Split(':');
                                // Given the namespace "urn:ietf:params:xml:ns:vcard-4.0", the last
                                // segment "vcard-4.0" yields the delimiter "vcard" and the version
                                // "4.0".
                                string[] infoArr = nsArr[nsArr.Length - 1].Split('-');

                                version = infoArr[infoArr.Length - 1];
                                delimiter = infoArr[0];

                                iC = componentFactory.ResolveComponent(delimiter, version, new DefaultComponent(string.Empty));
                                reader.Read();
                            }
                            else
                                doWork = false;
                            continue;

                        case "vcard":
                            // </vcard> - end of the card
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Each card is returned at its end tag, and reading goes on to
                                // the next vcard element.
                                yield return davComponent;
                                break;
                            }
                            else
                            {
                                davComponent = componentFactory.ResolveComponent(delimiter, version, iC);
                                IRawProperty versionProperty = davComponent.CreateRawProperty();
                                versionProperty.TextValue = version;
                                davComponent.AddProperty("VERSION", versionProperty);

                                {
                                    string propName = string.Empty;
                                    string propTypeName = string.Empty;
                                    reader.Read();

                                    // <vcard>
                                    while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "vcard")
                                    {
                                        propName = reader.Name.ToUpper();           // <CUSTOM1> or <contact_custom1>
                                        while (reader.Name.ToUpper() != propName || reader.NodeType != XmlNodeType.EndElement)
                                        {
                                            // <email>
                                            ParameterList paramList = new ParameterList();

                                            reader.Read();

                                            // <email><parameters>
                                            if (reader.Name == "parameters" && reader.IsStartElement())
                                            {
                                                reader.Read();  // <email><parameters><types ... >

                                                while (reader.Name != "parameters" || reader.NodeType != XmlNodeType.EndElement)
                                                {                                                    
                                                    Parameter param = new Parameter();

                                                    IList<string> list = new List<string>();

                                                    propTypeName = reader.Name;             // <type> or <home> etc.
                                                    param.Name = propTypeName;
                                                    bool emptyParameter = reader.IsEmptyElement;    // <type/> has no values and no end tag
                                                    reader.Read();      // step inside <type> to its value elements

                                                    // Every child element under a parameter adds one
                                                    // value, in document order.
                                                    while (!emptyParameter && (reader.Name != propTypeName || reader.NodeType != XmlNodeType.EndElement))        // <home> or <type>, there still may be several values here.
                                                        // assume we need entire list
                                                        if (reader.NodeType == XmlNodeType.Element)
                                                        {
                                                            list.Add(UnescapeParameterValue(version, param.Name, reader.ReadElementString()));        // <type>work</type>
                                                            // reader.Name - value now, not <type>
                                                            // list will be expanded with parameter name
                                                        }
                                                        else
                                                            reader.Read();

                                                    // add all values to parameter
                                                    param.Values = list;

                                                    // add this parameter to the list of parametes
                                                    paramList.Add(param);

                                                    // read to the next element
                                                    if (!emptyParameter) reader.Read();      // <home/> or <home>work</home>, or may be </parameters>
                                                }
                                                // we are at </parameters> now.

                                                reader.Read();  // exit from parameters list
                                            }

                                            IRawProperty prop = davComponent.CreateRawProperty();

                                            // N and ADR are structured
                                            if (propName == "N" || propName == "ADR")
                                            {
                                                string[] parts = new string[] { "" };

                                                if (propName == "N")
                                                    parts = NameParts;
                                                else if (propName == "ADR")
                                                    parts = AddressParts;

                                                // The array has one slot per known part, and slots
                                                // for parts that are absent stay null.
                                                string[] structVal = new string[parts.Count()];

                                                while (reader.Name.ToUpper() != propName || reader.NodeType != XmlNodeType.EndElement)
                                                {
                                                    string name = reader.Name;
                                                    string value = reader.ReadElementString();

                                                    // Repeated elements for the same part are joined
                                                    // with commas, which mirrors the comma split used
                                                    // when writing.
                                                    GetStructuredValueForComponent(parts, name, value, version, ",", ref structVal);
                                                }

                                                prop.StructuredValue = structVal;
                                            }
                                            else
                                            {
                                                prop.RawValue = UnescapePropertyValue(version, reader.ReadElementString());      // <title>blah</title> - read from <title> to it's closing pair and 
                                                // set the cursor to the element next to the closing element
                                            }

                                            prop.Parameters = paramList;
                                            davComponent.AddProperty(propName, prop);
                                        }

                                        reader.Read();
                                    }
                                }
                            }
                            continue;

                        default:
                            break;
                    }

                    // and read the next node
                    if (!reader.Read())
                        doWork = false;
                }
            }
        }

        private void WriteStructuredValue(XmlWriter writer, string v, IRawProperty prop)
        {
            for (int i = 0; i < prop.StructuredValue.Count(); i++)
            {
                // Commas within a part produce separate elements with the same name, which reading
                // joins back together.
                string[] rawValues = prop.StructuredValue[i].Split(',');
                foreach (string str in rawValues)
                {
                    // The index selects the part name, so a structured value longer than the part
                    // list throws.
                    string propName = v == "N" ? NameParts[i] : AddressParts[i];
                    writer.WriteElementString(propName, str);
                }
            }
        }

        private XmlWriter CreateWriter(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "  ";
            // CRLF line breaks and a UTF-8 encoding without a byte order mark keep the XML output
            // consistent with the text format.
            settings.NewLineChars = "\r\n";
            settings.NewLineHandling = NewLineHandling.Replace;

            settings.Encoding = XmlEncoding;
            
            return XmlWriter.Create(stream, settings);
        }
    }
}
