/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using Google.Apis.Drive.v3;
using Google.Apis.Util;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;

namespace GSuite.Locking
{
    class Placeholder
    {

        public Placeholder()
        {
        }
    }
}
