namespace Attendees {
    using System;

    internal partial class NameProperty {
        /// <summary>
        /// Replaces one of the five N parts, keeping the others.
        /// </summary>
        private void SetComponent(int index, string value) {
            string[] parts = GetRawProperty().StructuredValue;
            if (parts.Length < 5)
                Array.Resize(ref parts, 5);
            parts[index] = value;
            SetComponents(parts);
        }

        /// <summary>
        /// Writes the N parts, escaped, as the structured value.
        /// </summary>
        private void SetComponents(string[] parts) {
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i] ?? string.Empty;
            GetRawProperty().StructuredValue = parts;
        }
    }
}
