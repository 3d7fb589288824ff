using CalendarValues;
using GalsaZa.Collab.Calendar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Actions;

namespace GalsaZa.Collab
{
    /// <summary>
    /// Provides methods to serialize/deserialize objects into/from vCard files.
    /// </summary>
    /// <remarks>
    /// <include file='XmlComments.xml' path='comments/vFormatter/Example/*'/>
    /// </remarks>
    public class vFormatter : Formatter
    {
        private static readonly string BeginKeyword = "BEGIN";
        private static readonly string EndKeyword = "END";
        private string currentVersion = string.Empty;

        private static readonly string InvalidFormatMessage = "Can not deserialize object, invalid format. This class can deserialize only vCard and iCalendar objects from a given string.";

        /// <summary>
        /// Initializes a new instance of the <see cref="GalsaZa.Collab.vFormatter"/> class.
        /// </summary>
        public vFormatter()
          : base()
        {
        }

        internal vFormatter(ComponentResolver resolver) : base(resolver)
        {
        }

        /// <summary>
        /// Serializes a list of components into a stream.
        /// </summary>
        /// <param name="serializationStream">The stream to be written to.</param>
        /// <param name="davComponentsList">DAV component objects to serialize.</param>
        public override void Serialize(System.IO.Stream serializationStream, IEnumerable<IComponent>  davComponentsList)
        {
            // The sequence is materialized once so it is enumerated only one time and its count is
            // known for the separator check.
            var idsList = davComponentsList.ToList();
            for (int i = 0; i < idsList.Count; i++)
            {
                Serialize(serializationStream, idsList[i]);
                // A blank line goes only between components, never after the last one, so N
                // components get N-1 separators.
                if (i < idsList.Count - 1)
                {
                    // Each writer is flushed but never disposed, because disposing a StreamWriter
                    // would also close the caller's stream.
                    System.IO.StreamWriter o = new System.IO.StreamWriter(serializationStream, LineCodec.Utf8NoBom); o.Write(SpecialChars.LineEnding); o.Flush();
                }
            }
        }

        /// <summary>
        /// Serializes a DAV object into a string.
        /// </summary>
        /// <param name="davComponent">DAV component to serialize.</param>
        /// <returns>Returns a string representation of a DAV object.</returns>
        /// <example> 
        /// <include file='XmlComments.xml' path='comments/vFormatter/Example/*' />  
        /// <code title="Example" description="" lang="CS">
        /// <include file='ICalendarExample.cs' path='example/ICalendar/Serialize/*' /> 
        /// </code>
        /// <code title="Example" description="" lang="CS">
        /// <include file='VCardExample.cs' path='example/VCard/Serialize/*' /> 
        /// </code>
        /// </example>
        public override string Serialize(IComponent davComponent)
        {
            string result = string.Empty;
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                // Serialization runs before validation, so an invalid component still writes its
                // text and only then throws, and no string is returned.
                Serialize(mem, davComponent);
                // Validation reads the version field, which the Serialize call above sets
                // from the component's VERSION property.
                ValidateSerialization(davComponent);
                // The stream is rewound to the start so the reader sees everything that was just
                // written.
                mem.Seek(0, System.IO.SeekOrigin.Begin);
                using (System.IO.StreamReader reader = new System.IO.StreamReader(mem))
                {
                    result = reader.ReadToEnd();
                }
                return result;
            }
        }

        /// <summary>
        /// Serializes a collection of DAV objects into its string representation.
        /// </summary>
        /// <param name="davComponentList">Collection of DAV objects to serialize</param>
        /// <returns>
        /// String representation of a collection of DAV objects
        /// </returns>
        /// <example>
        /// <code title="Example" description="" lang="CS">
        /// <include file='ICalendarExample.cs' path='example/ICalendar/SerializeList/*' /> 
        /// </code>
        /// </example>
        public override string Serialize(IEnumerable<IComponent> davComponentList)
        {
            string result = string.Empty;
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                Serialize(mem, davComponentList);
                mem.Seek(0, System.IO.SeekOrigin.Begin);
                using (System.IO.StreamReader reader = new System.IO.StreamReader(mem))
                {
                    result = reader.ReadToEnd();
                }
                return result;
            }
        }

        /// <summary>
        /// Serializes a DAV object into a <see cref="System.IO.Stream"/>.
        /// </summary>
        /// <param name="serializationStream">The <see cref="System.IO.Stream"/> to which the object is serialized.</param>
        /// <param name="davComponent">DAV component to serialize.</param>
        public override void Serialize(System.IO.Stream serializationStream, IComponent davComponent)
        {
            if (serializationStream == null)
                throw new ArgumentNullException("serializationStream");

            if (davComponent == null)
                throw new ArgumentNullException("davComponent");

            // Time zones are generated here, before any output, so the time zone components exist
            // when child components are written below.
            PreSerializeCalendar(davComponent);


            // The version is taken only from a top-level VCALENDAR or VCARD component. Nested
            // components inherit whatever version the last top-level component stored in the
            // instance field.
            if (davComponent.Properties.Count > 0 && (davComponent.Delimiter == "VCALENDAR" || davComponent.Delimiter == "VCARD"))
            {
                // When there are several VERSION values, only the first one is used.
                IList<IRawProperty> rp = davComponent.Properties["VERSION"];
                if (rp != null)
                    currentVersion = rp[0].TextValue;
            }

            // One raw property is created for both the BEGIN and the END line, so both lines
            // always carry the same delimiter.
            IRawProperty beginProperty = davComponent.CreateRawProperty();
            beginProperty.RawValue = davComponent.Delimiter;
            LineCodec.WriteProperty(serializationStream, BeginKeyword, beginProperty, currentVersion);
            //Serialize VERSION and other "system" properties first
            IList<IRawProperty> propList;
            if (davComponent.Properties.TryGetValue(ComponentBase.VersionPropertyName, out propList))
            {
                // VERSION is written right after BEGIN, ahead of the sorted properties, and only
                // its first value is written.
                LineCodec.WriteProperty(serializationStream, ComponentBase.VersionPropertyName, propList.First(), currentVersion);
            }

            System.Collections.Generic.List<KeyValuePair<string, IRawProperty>> flatPropertyList = new System.Collections.Generic.List<KeyValuePair<string, IRawProperty>>();
            foreach (var property in davComponent.Properties)
            {
                // VERSION is skipped here because it was already written above, and this prevents
                // it from appearing twice.
                if (property.Key.Equals(ComponentBase.VersionPropertyName, StringComparison.OrdinalIgnoreCase))
                    continue;

                foreach (var p in property.Value)
                    flatPropertyList.Add(new KeyValuePair<string, IRawProperty>(property.Key, p));
            }
            // Sorting by SortIndex keeps the original line order for deserialized properties.
            // OrderBy is stable, so properties with equal or null indexes keep their dictionary
            // order.
            var sortedProperties = flatPropertyList.OrderBy(it => it.Value?.SortIndex);
            foreach (KeyValuePair<string, IRawProperty> kvp in sortedProperties)
            {
                LineCodec.WriteProperty(serializationStream, kvp.Key, kvp.Value, currentVersion);
            }

            // Order time zones before events on serialization.
            var sortedComponents = davComponent.Components.OrderByDescending(it => it.Key == TimeZoneComponent.ComponentName).SelectMany(it => it.Value);
            // Child components are written recursively, so each nested BEGIN/END pair sits inside
            // its parent's pair.
            foreach (var component in sortedComponents)
            {
                Serialize(serializationStream, component);
            }

            LineCodec.WriteProperty(serializationStream, EndKeyword, beginProperty, currentVersion);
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
        /// Serialize a single parameter.
        /// <code title="Example" description="" lang="CS">
        /// <include file='VCardExample.cs' path='example/VCard/SerializeProperty/*' /> 
        /// </code>
        /// </example>
        public override string SerializeProperty(string name, IProperty property)
        {
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                LineCodec.WriteProperty(mem, name, property.RawProperty, string.Empty);
                mem.Seek(0, System.IO.SeekOrigin.Begin);
                using (System.IO.StreamReader reader = new System.IO.StreamReader(mem))
                {
                    // The trailing line break is removed so the caller gets a single property
                    // line. Only one '\n' and then one '\r' are stripped from the end.
                    return reader.ReadToEnd().TrimEnd('\n').TrimEnd('\r');
                }
            }
        }

        /// <summary>
        /// Deserializes binary data into a collection <see cref="IComponent"/> objects.
        /// </summary>
        /// <param name="vContent">Content to deserialize.</param>
        /// <returns>Collection of deserialized DAV components.</returns>
        /// <exception cref="SerializationException">Thrown if given string is not a VCard or ICalendar.</exception>
        /// <example>
        /// Deserialize list of objects.
        /// <code title="Example" description="" lang="CS">
        /// <include file='ICalendarExample.cs' path='example/ICalendar/Deserialize/*' /> 
        /// </code>
        /// Deserialize vCard object.
        /// <code title="Example" description="" lang="CS">
        /// <include file='VCardExample.cs' path='example/VCard/Deserialize/*' /> 
        /// </code>
        /// Deserialize iCalendar object.
        /// <code title="Example" description="" lang="CS">
        /// <include file='ICalendarExample.cs' path='example/ICalendar/Deserialize2/*' /> 
        /// </code>
        /// </example>
        public override IEnumerable<IComponent> Deserialize(string vContent)
        {
            // The string is encoded as UTF-8 without a byte order mark, matching the encoding the
            // stream overload reads with.
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream(LineCodec.Utf8NoBom.GetBytes(vContent)))
            {
                return Deserialize(mem);
            }
        }

        /// <summary>
        /// Deserializes data from a stream into a collection <see cref="IComponent"/> objects.
        /// </summary>
        /// <param name="serializationStream">Stream containing serialized objects.</param>
        /// <returns>Collection of deserialized DAV components.</returns>
        /// <exception cref="SerializationException">Thrown if given stream do not contain a VCard or ICalendar.</exception>
        public override IEnumerable<IComponent> Deserialize(System.IO.Stream serializationStream)
        {
            List<IComponent> davComponentList = new List<IComponent>();
            string content;
            List<List<string>> linesList = new List<List<string>>();
            if (serializationStream == null)
                throw new ArgumentNullException("serializationStream");

            // The reader is not disposed, which leaves the caller's stream open after reading.
            System.IO.StreamReader reader = new System.IO.StreamReader(serializationStream, LineCodec.Utf8NoBom);
            content = reader.ReadToEnd();

            // The content parser splits the text into one line list per top-level object, and each
            // list is deserialized on its own.
            linesList = ContentParser.ParseContent(content).ToList();
            foreach (List<string> singleObject in linesList)
            {
                int n;
                // The returned line count is not needed at the top level and is discarded.
                davComponentList.Add(DeserializeObject(singleObject.ToArray(), out n, null));
            }

            return davComponentList;
        }

        /// <summary>
        /// Validates serialized info
        /// </summary>
        /// <param name="davComponent">Deserialized component</param>
        protected void ValidateSerialization(IComponent davComponent)
        {
            // Only the properties actually present are validated here. Required properties that
            // are absent are not checked on serialization, unlike deserialization.
            HandlerProvider serializationRule = new HandlerProvider();
            var names = davComponent.Properties.Keys;
            foreach (string name in names)
            {
                var rules = serializationRule.GetHandlers(davComponent.Delimiter, currentVersion, name);
                foreach (var rule in rules)
                {
                    rule.Validate(davComponent, name);
                }
            }
        }

        /// <summary>
        /// Deserializes a single object
        /// </summary>
        /// <param name="contentLines">Content lines</param>
        /// <param name="n">Index of Nth element in the component</param>
        /// <param name="parentComponent">Parent component</param>
        private IComponent DeserializeObject(string[] contentLines, out int n, IComponent parentComponent)
        {
            if (contentLines == null)
                throw new ArgumentNullException("contentLines");

            // At least a BEGIN line, one other line and an END line are required, so anything
            // shorter is rejected as an invalid format.
            if (contentLines.Length < 3)
                throw new System.Runtime.Serialization.SerializationException(InvalidFormatMessage);

            string propertyName;
            System.Collections.Generic.List<Parameter> parameters;
            string propertyValue;

            // The first line is expected to be BEGIN, and its value names the component type.
            LineCodec.ParseLine(contentLines[0], currentVersion, parentComponent, out propertyName, out parameters, out propertyValue);
            string componentType = propertyValue;

            n = 1;
            
            // Detect the format version for top-level components.
            if (componentType.Equals(VCardComponentBase.ComponentName, StringComparison.InvariantCultureIgnoreCase) ||
                componentType.Equals(VCalendarComponent.ComponentName, StringComparison.InvariantCultureIgnoreCase))
            {
                // The version is detected anew for each top-level card or calendar, and nested
                // components reuse it. It is stored in an instance field, so concurrent calls on
                // the same formatter share this state.
                currentVersion = LineCodec.GetVersion(contentLines);
            }

            // Create the component
            var component = componentFactory.ResolveComponent(componentType, currentVersion, parentComponent);

            // Set it's properties
            while (n < contentLines.Length - 1)
            {
                LineCodec.ParseLine(contentLines[n], currentVersion, component, out propertyName, out parameters, out propertyValue);

                if (propertyName.Equals(BeginKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    // Analyze all child components recursively
                    var componentLines = contentLines.Skip(n).ToArray();
                    int iterator;
                    var deserializedObject = this.DeserializeObject(componentLines, out iterator, component);
                    
                    // Add to subcomponents collection
                    IList<IComponent> subcomponentList;
                    if (!component.Components.TryGetValue(deserializedObject.Delimiter, out subcomponentList))
                    {
                        subcomponentList = new List<IComponent>();
                        component.Components.Add(deserializedObject.Delimiter, subcomponentList);
                    }

                    subcomponentList.Add(deserializedObject);
                    // After adding the child's line count, the increment below moves past the
                    // child's END line.
                    n = n + iterator;
                }
                else if (propertyName.Equals(EndKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    // Return
                    return component;
                }
                else
                {
                    var rawProperty = component.CreateRawProperty();
                    // The line index is stored as SortIndex so serialization can restore this line
                    // order.
                    rawProperty.SortIndex = n;
                    rawProperty.Parameters = new ParameterList(parameters);

                    //  If quoted-printable
                    if (!(rawProperty.Parameters["ENCODING"].Count() == 0 || !rawProperty.Parameters["ENCODING"].Contains("QUOTED-PRINTABLE")) ||
                        (rawProperty.Parameters[string.Empty].Count() != 0 && rawProperty.Parameters[string.Empty].Contains("QUOTED-PRINTABLE")))
                    {
                        string charset = string.Empty;
                        // When several charsets are given, only the first one is used. An empty
                        // charset is left for the decoder to interpret.
                        if (rawProperty.Parameters["CHARSET"].Count() != 0)
                            charset = rawProperty.Parameters["CHARSET"].First();

                        propertyValue = QuotedPrintable.Decode(propertyValue, charset);
                    }

                    rawProperty.RawValue = propertyValue;
                    component.AddProperty(propertyName, rawProperty);
                }

                n++;
            }

            HandlerProvider serializationRule = new HandlerProvider();
            // The property list is copied first, so rules that change the component's properties
            // do not invalidate this enumeration.
            foreach (var property in component.Properties.ToList())
            {
                //  Validators are defined for each type of component.
                //  Validation rules should be selected by vcard/icalendar version.
                var validationRules = serializationRule.GetHandlers(component.Delimiter, currentVersion, property.Key);
                foreach (var rule in validationRules)
                {
                    
                    rule.Validate(component, property.Key);
                }
            }

            // Every allowed property is checked, including ones that are absent, so rules for
            // required properties fire on deserialization.
            var list = serializationRule.GetAllowedProperties(component.Delimiter, currentVersion);
            foreach (var name in list)
            {
                var rules = serializationRule.GetHandlers(component.Delimiter, currentVersion, name);
                foreach (var rule in rules)
                {
                    rule.Validate(component, name);
                }
            }

            return component;
        }

        /// <summary>
        /// This function validates and sets some properties after the Calendar Component gets created
        /// </summary>
        private void PreSerializeCalendar(IComponent davComponent)
        {
            if (davComponent is ICalendar2)
            {
                var cal2 = davComponent as ICalendar2;
                // Time zones are generated only when the calendar asks for it. The reassignment
                // has no effect outside this method.
                if (cal2.AutoGenerateTimeZones)
                {
                    cal2.GenerateTimeZones();
                    davComponent = cal2;
                }
            }
        }
    }
}
