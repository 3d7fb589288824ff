namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Hosting environment.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// IIS is zero and so is the default; adding members keeps values stable only at the end.
        /// </summary>
        IIS,
        Listener,
        NetCore,
    }
}
