/*
 * Maps an AnalyzerSettings XML root through XmlSerializer into per-framework lists of Step items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalsaZa.CodeUpdate
{
    [XmlRoot("AnalyzerSettings")]
    public class AnalyzerSettings
    {
        [XmlElement("AnalyzerItems")]
        public List<AnalyzerItemsList> SDKConfig { get; set; }
    }


    public class AnalyzerItemsList
    {
        [XmlAttribute("TargetFramework")]
        public string Framework { get; set; }

        /// <summary>
        /// Repeated AnalyzerItem elements sit directly inside AnalyzerItems, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("AnalyzerItem")]
        public List<Step> Steps { get; set; }
    }
}
