/*
 * Authentication schemes as powers of two, so they combine: Basic | Ntlm gives 5.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3024
{
    using System;
    
    [Flags]
    public enum AuthenticationType
    {
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        None = 64,
    }
}
