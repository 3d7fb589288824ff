/*
 * Reports whether the absolute request path contains "_vti_inf" or "_vti_bin" anywhere. The path
 * is built by combining UrlPrefix with RawUrl.
 */
using GalsaZa.Server;
using System.Linq;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class OfficeUtil
    {
        internal static bool IsOfficeRequest(RequestAsync request)
        {
            var uri = new Url(new System.Uri(new System.Uri(request.UrlPrefix), request.RawUrl).AbsoluteUri);
            string p = uri.AbsolutePath;
            if (p.Contains("_vti_inf") || p.Contains("_vti_bin"))
            {
                return true;
            }            
            else
                return false;
        }
    }    
}
