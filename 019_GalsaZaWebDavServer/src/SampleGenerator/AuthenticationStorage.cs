namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Where to store login/password and groups.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Windows authentication, current impersonated user name and groups.
        /// </summary>
        Windows,

        /// <summary>
        /// User name, password and groups are stored by the sample.
        /// </summary>
        Custom,
    }
}
