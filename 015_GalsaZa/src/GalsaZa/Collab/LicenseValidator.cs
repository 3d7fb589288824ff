namespace GalsaZa.Collab
{
    /// <summary>
    /// Licence check run first by every formatter constructor. No licence can be had in this
    /// build, so the check refuses.
    /// </summary>
    internal static class LicenseValidator
    {
        internal static void b()
        {
            throw new System.UnauthorizedAccessException("No valid license found for GalsaZa.Collab (iCalendar/vCard).");
        }
    }
}
