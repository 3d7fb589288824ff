namespace GalsaZa.WebDav.Server.SampleGenerator5_1_3321
{
    /// <summary>
    /// Selects where user credentials are checked, either against Windows accounts or a custom user
    /// store.
    /// </summary>
    public enum AuthenticationStorage
    {

        /// <summary>
        /// Authenticate user against Windows Active Directory.
        /// </summary>
        Windows,

        /// <summary>
        /// Authenticate user with custom user store.
        /// </summary>
        Custom
    }
}
