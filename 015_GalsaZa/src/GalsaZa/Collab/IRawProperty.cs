using System.ComponentModel;

namespace GalsaZa.Collab
{
    public interface IRawProperty
    {
        /// <summary>
        /// Hidden from completion. Compound components are addressed by index, and each holds
        /// several values.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetCompoundValueComponent(int componentIndex, string[] component);

        [EditorBrowsable(EditorBrowsableState.Never)]
        string[] GetCompoundValueComponent(int componentIndex);

        /// <summary>
        /// The value as written in the file, escaped.
        /// </summary>
        string RawValue { get; set; }

        /// <summary>
        /// The value as text, unescaped.
        /// </summary>
        string TextValue { get; set; }

        ParameterList Parameters { get; set; }

        /// <summary>
        /// The ';'-separated parts of the value.
        /// </summary>
        string[] StructuredValue { get; set; }

        /// <summary>
        /// The ','-separated items of the value.
        /// </summary>
        string[] ListValue { get; set; }

        /// <summary>
        /// The ';'-separated parts, each split on ','.
        /// </summary>
        string[][] CompoundValue { get; set; }

        /// <summary>
        /// Position of the property's line in the file it was read from; properties are written in
        /// this order.
        /// </summary>
        int SortIndex { get; set; }
    }
}
