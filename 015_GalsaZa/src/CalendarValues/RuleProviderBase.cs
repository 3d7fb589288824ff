namespace CalendarValues
{
    /// <summary>
    /// Base of the providers that pick validation rules for a component and version.
    /// </summary>
    internal abstract class RuleProviderBase
    {
    }
}
