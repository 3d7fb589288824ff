using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaZa.Collab
{
    /// <summary>
    /// The parameters of a raw property, in line order. Indexed by name, it gives all values of
    /// the parameters with that name (names match ignoring case).
    /// </summary>
    public class ParameterList : List<Parameter>
    {
        public ParameterList()
        {
        }

        public ParameterList(IEnumerable<Parameter> parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// Gets the values of all parameters with this name, or replaces them with one parameter.
        /// </summary>
        public IList<string> this[string name]
        {
            get
            {
                return this.Where(p => IsNamed(p, name)).SelectMany(p => p.Values).ToList();
            }
            set
            {
                int index = FindIndex(p => IsNamed(p, name));
                Remove(name);
                if (value == null) return;
                Insert(index < 0 ? Count : index, new Parameter(name, value.ToArray()));
            }
        }

        /// <summary>
        /// Removes every parameter with this name.
        /// </summary>
        public void Remove(string name)
        {
            RemoveAll(p => IsNamed(p, name));
        }

        private static bool IsNamed(Parameter parameter, string name)
        {
            return string.Equals(parameter.Name ?? string.Empty, name ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }
}
