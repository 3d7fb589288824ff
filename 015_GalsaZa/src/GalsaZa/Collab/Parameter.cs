using System.Collections.Generic;
using System.Linq;

namespace GalsaZa.Collab
{
    /// <summary>
    /// A property parameter: a name and its values.
    /// </summary>
    public class Parameter
    {
        public Parameter()
        {
            Values = new List<string>();
        }

        public Parameter(string name, params string[] values)
        {
            Name = name;
            Values = new List<string>(values);
        }

        public string Name { get; set; }

        public IList<string> Values { get; set; }

        /// <summary>
        /// The first value, or null.
        /// </summary>
        public string FirstValue
        {
            get { return Values.FirstOrDefault(); }
        }
    }
}
