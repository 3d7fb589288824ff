/*
 * Writes vCard components as jCard-style JSON and reads them back. Each component becomes an array
 * whose first element is "vcard" and whose later elements are one four-item array per property:
 * the lower-cased name, a parameter object, a type name and the value. N and ADR values are
 * written as arrays of structured members. Several components are wrapped in one outer array.
 * Deserialize accepts either form, requires the first property array to be the version, and
 * rebuilds raw properties and parameters by reversing the name casing and the comma joining used
 * when writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Runtime.Serialization;
using CalendarValues;

namespace GalsaZa.Collab
{
    /// <summary> Class that provides serialization and deserialization. </summary>
    public class jFormatter : Formatter
    {
        #region Constructor

        public jFormatter() {}

        internal jFormatter(ComponentResolver other) : base(other) {}

        #endregion

        #region Serialize

        /// <summary>
        /// Writes a single component as its own JSON array, and any other number of components as
        /// one JSON array that holds each component's own JSON array.
        /// </summary>
        public override void Serialize(Stream serializationStream, IEnumerable<IComponent> davComponentsList)
        {
            // A single component is written without an outer array, so one component and a list of
            // one give the same JSON; an empty list gives "[]".
            if (davComponentsList.Count() == 1)
            {
                SerializeComponent(serializationStream, davComponentsList.First());
                return;
            }
            var sw = new StreamWriter(serializationStream);
            sw.Write("[");
            string separator = string.Empty;
            foreach (var comp in davComponentsList)
            {
                sw.Write(separator);
                // SerializeComponent writes through its own StreamWriter on the same stream, so
                // the '[' or ',' buffered here must be flushed first or it would land after the
                // component text.
                sw.Flush();
                SerializeComponent(serializationStream, comp);
                separator = ",";
            }
            sw.Write("]");
            sw.Flush();
        }

        public override String Serialize(IComponent davComponent)
        {
            String result = String.Empty;
            using (var stream = new MemoryStream())
            {
                Serialize(stream, davComponent);
                // The writer in SerializeComponent is flushed but not disposed, so the memory
                // stream is still open here and only needs rewinding before it is read back.
                stream.Seek(0, SeekOrigin.Begin);

                using (var sreader = new StreamReader(stream))
                {
                    result = sreader.ReadToEnd();
                }

                return result;
            }
        }

        public override String Serialize(IEnumerable<IComponent> davComponentList)
        {
            String result = String.Empty;
            using (var stream = new MemoryStream())
            {
                Serialize(stream, davComponentList);
                // Same rewind-and-read as the single-component overload; the text includes the
                // outer array when there is more than one component.
                stream.Seek(0, SeekOrigin.Begin);

                using (var sreader = new StreamReader(stream))
                {
                    result = sreader.ReadToEnd();
                }

                return result;
            }
        }

        public override void Serialize(Stream serializationStream, IComponent davComponent)
        {
            this.SerializeComponent(serializationStream, davComponent);
        }

        private void SerializeComponent(Stream serializationStream, IComponent davComponent)
        {
            IRawProperty versionProperty = davComponent.Properties["VERSION"].FirstOrDefault();
            var componentJArray = new List<Object>();
            JsonSerializerSettings settings = new JsonSerializerSettings();

            settings.Formatting = Newtonsoft.Json.Formatting.Indented;
            settings.StringEscapeHandling = StringEscapeHandling.Default;
            // The type element is always the literal "vcard", whatever the component's own type.
            componentJArray.Add("vcard");

            // Properties are written in the order the component enumerates them, one array per raw
            // value; Deserialize demands that the first property array be the version, so VERSION
            // must come first here for the output to read back.
            foreach (var propergencies in davComponent.Properties)
            {
                foreach (IRawProperty prop in propergencies.Value)
                {
                    var jProperty = this.CreatejProperty(propergencies.Key, prop);

                    componentJArray.Add(jProperty);
                }
            }

            var jSon = JsonConvert.SerializeObject(componentJArray, settings);

            var sw = new StreamWriter(serializationStream);
            sw.Write(jSon);
            sw.Flush();
        }

        private object CreatejProperty(string name, IRawProperty rawProperty)
        {
            var propertyValues = new List<Object>();

            IDictionary<string, Object> propertyParameters = new Dictionary<string, Object>();
            if (rawProperty.Parameters.Count > 0)
            {
                // Names are lower-cased. A parameter with several values keeps them as a list, and
                // one with a single value is written as a scalar, e.g. TYPE=work gives
                // {"type":"work"}. Two names differing only in case would make Add throw.
                foreach (Parameter param in rawProperty.Parameters)
                {
                    if (param.Values.Count() > 1)
                    {
                        propertyParameters.Add(param.Name.ToLower(), param.Values);
                    }
                    else
                    {
                        propertyParameters.Add(param.Name.ToLower(), param.Values.First());
                    }
                }
            }

            // Only ADR and N use the structured value, which GetStructuredValueArray splits into
            // member entries; every other property writes its text value.
            if (name != "ADR" && name != "N")
            {
                propertyValues.Add(rawProperty.TextValue);
            }
            else
            {
                propertyValues.Add(this.GetStructuredValueArray(rawProperty.StructuredValue));
            }

            var typeName = GetTypeNameForValue(name);

            // propertyValues holds exactly one entry here, so CreatejPropertyFromValue uses that
            // entry itself, not a one-item list, as the fourth element.
            return this.CreatejPropertyFromValue(name.ToLower(), propertyParameters, typeName, propertyValues);
        }

        /// <summary>
        /// Converts single C# string to jProperty name or converts single C# parameter
        /// to jParameter for example  "FN", ["TYPE", "work"], would be converted to "fn", {"type":"work"},
        /// </summary>
        /// <remarks> Example on Parameters collection: "value":["text"],"type":"uri", .... </remarks>
        public override string SerializeProperty(string name, IProperty property)
        {
            JsonSerializerSettings jSerializerSettings = new JsonSerializerSettings();
            jSerializerSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            jSerializerSettings.StringEscapeHandling = StringEscapeHandling.Default;

            // Builds the same four-item array that SerializeComponent writes for a property and
            // serializes it on its own.
            var jProperty = this.CreatejProperty(name, property.RawProperty);

            return JsonConvert.SerializeObject(jProperty, jSerializerSettings);
        }

        #endregion Serialize	

        #region Deserialize

        /// <summary>
        /// UTF-8 without a byte order mark, so the encoded bytes start with the string's first JSON
        /// character.
        /// </summary>
        internal static readonly System.Text.Encoding Utf8WithoutBom = new System.Text.UTF8Encoding(false);
        public override IEnumerable<IComponent> Deserialize(string jContent)
        {
            if (jContent == null)
                throw new ArgumentNullException("jContent");

            using (var sm = new MemoryStream(Utf8WithoutBom.GetBytes(jContent)))
            {
                // Both paths of the stream overload return a materialized list, so disposing the
                // stream on return loses nothing.
                return this.Deserialize(sm);
            }
        }

        public override IEnumerable<IComponent> Deserialize(Stream serializationStream)
        {
            if (serializationStream == null)
                throw new ArgumentNullException("serializationStream");

            var type = "VCARD";
            var jVersion = "4.0";

            // A VCARD 4.0 component is resolved first and passed to the second ResolveComponent
            // call, made once the actual type and version are read.
            var parentComponent = componentFactory.ResolveComponent(type, jVersion, new DefaultComponent(type));
            IComponent vCard = new DefaultComponent(String.Empty);
            var jContent = string.Empty;

            using (var resader = new StreamReader(serializationStream))
            {
                jContent = resader.ReadToEnd();
            }

            // The top-level JSON is read as a list; an empty array passes the All check below and
            // yields no components.
            var jComponent = JsonConvert.DeserializeObject<List<object>>(jContent);
            // An array of components, as the list serializer writes, gives each of them in order.
            if (jComponent.All(c => c is JArray))
                return jComponent.SelectMany(c => this.Deserialize(c.ToString())).ToList();
            // Otherwise element 0 is the component type, and element 1 must be the version
            // property, whose value sits at index 3 as in every property array.
            type = jComponent.First().ToString();
            var jParameters = (JArray)jComponent[1];

            if (jParameters.First().ToString() != "version")
            {
                throw new FormatException("Invalid jCard format. 'Version' must be the first property in jCard");
            }

            jVersion = jParameters[3].ToString(); 
            vCard = componentFactory.ResolveComponent(type, jVersion, parentComponent);
            IRawProperty versionProperty = vCard.CreateRawProperty();
            versionProperty.TextValue = jVersion;
            vCard.AddProperty("VERSION", versionProperty);

            // Properties start at index 2, because the version array at index 1 was already
            // consumed and added as VERSION above.
            for (int i = 2; i < jComponent.Count(); i++)
            {
                var rawProperty = vCard.CreateRawProperty();
                ParameterList parameterList = new ParameterList();

                var valuesArray = (JArray)jComponent[i];

                // Names are upper-cased to undo the lower-casing done when writing.
                var jName = valuesArray[0].ToString().ToUpper();

                if (jName == "N" || jName == "ADR")
                {
                    // N and ADR are read member by member, with NameParts or AddressParts giving
                    // the member list; the value at index 3 must be an array with at least that
                    // many elements.
                    var strctParts = new string[] { string.Empty };

                    if (jName == "N")
                        strctParts = NameParts;
                    else if (jName == "ADR")
                        strctParts = AddressParts;
                    
                    var strucrMemberCount = strctParts.Count();
                    var valueList = new string[strucrMemberCount];

                    this.FillStructuredValues(strctParts, valuesArray[3], ref valueList);
                    rawProperty.StructuredValue = valueList;
                }
                else
                {
                    // Any other property takes index 3 as text; a non-string JSON value is stored
                    // in its ToString form.
                    rawProperty.TextValue = valuesArray[3].ToString();
                }

                // Index 1 is the parameter object; an empty object leaves parameterList empty.
                if (valuesArray[1].Count() > 0)
                {
                    this.FillParameters(ref parameterList, valuesArray[1]);
                }

                rawProperty.Parameters = parameterList;

                vCard.AddProperty(jName.ToUpper(), rawProperty);

            }

            return new List<IComponent> { vCard };

        }

        private void FillParameters(ref ParameterList parameters, object jArrayObject)
        {
            string version = "4.0";
            Parameter param = new Parameter();
            // The list is cleared, so only the parameters of this JSON object remain.
            parameters.Clear();
            IList<string> paramValueList = new List<string>();
            var dictParams = JsonConvert.DeserializeObject<IDictionary<string, object>>(jArrayObject.ToString());

            foreach (var parameter in dictParams)
            {
                param = new Parameter();
                param.Name = parameter.Key.ToUpper();

                // Keys are upper-cased. An array value adds one parameter value per element, e.g.
                // {"type":["work","voice"]} gives TYPE with two values, and any other value adds
                // its string form.
                if (parameter.Value is JArray)
                {
                    IList<string> valueList = JsonConvert.DeserializeObject<List<string>>(parameter.Value.ToString());
                    for (int i = 0; i < valueList.Count(); i++)
                    {
                        param.Values.Add(valueList[i].ToString());
                    }
                }
                else 
                {
                    param.Values.Add(parameter.Value.ToString());
                }
                parameters.Add(param);
            }
        }

        private void FillStructuredValues(string[] stctMembers, JToken valueJArrayObject, ref string[] structerdValues)
        {
            for (int i = 0; i < stctMembers.Count(); i++)
            {
                var structMemberValue = valueJArrayObject[i].ToString();

                // A member given as a JSON array has its elements joined with commas, e.g.
                // ["a","b"] gives "a,b".
                if (valueJArrayObject[i].Type == JTokenType.Array)
                {
                    var valueArray = JsonConvert.DeserializeObject<List<string>>(structMemberValue);

                    foreach (var v in valueArray)
                    {
                        // Slots start null, so the first element is stored without a leading comma
                        // and each later one is appended after a comma.
                        structerdValues[i] += !string.IsNullOrEmpty(structerdValues[i]) ? "," + v : v;
                    }
                }
                else
                {
                    structerdValues[i] = structMemberValue.ToString();
                }
            }
        }

        private List<object> GetStructuredValueArray(string[] stct)
        {
            var version = "4.0";

            var propertyValues = new List<Object>();

            for (int i = 0; i < stct.Count(); i++)
            {
                // Reverses the comma joining of FillStructuredValues: "a,b" becomes ["a","b"],
                // while "a" or an empty member stays a plain string.
                var s = stct[i].Split(',');
                if (s.Count() > 1)
                {
                    var strutSubValues = new List<string>();

                    foreach (var sub in s)
                    {
                        strutSubValues.Add(sub);
                    }

                    propertyValues.Add(strutSubValues);
                }
                else
                {
                    propertyValues.Add(stct[i]);
                }
            }

            return propertyValues;
        }

        private IEnumerable<Object> CreatejPropertyFromValue(String name, IDictionary<String, Object> paramDictionary, String typeName, List<Object> valueList)
        {
            // More than one value goes into the fourth position as a list, and a single value goes
            // there on its own.
            if (valueList.Count() > 1)
            {
                return new List<Object> { name, paramDictionary, typeName, valueList };
            }

            return new List<Object> { name, paramDictionary, typeName, valueList.First() };

        }
        #endregion Deserialize
    }
}
