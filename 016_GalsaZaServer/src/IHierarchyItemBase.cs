using System;


namespace GalsaZa.Server
{
    /// <summary>
    /// Base class for all hierarchy items, which server engine supports.
    /// </summary>
    public interface IHierarchyItemBase
    {        
        /// <summary>
        /// Gets name of item without path, case sensitive.  
        /// </summary>
        String Name
        {
            get;
        }
        
        /// <summary>
        /// Gets relative or full path of this item, case sensitive. 
        /// If UseFullUris is set to true this path is full, otherwise relative
        /// </summary>
        string Path
        {
            // Comparisons are case sensitive, so "/A" and "/a" are different items.
            get;
        }        
        
        /// <summary>
        /// Gets UTC time of item modification. Can be provided by inherited ASync methods.
        /// </summary>
        System.DateTime Modified
        {
            // Always UTC; convert before comparing with local times.
            get;
        }

        /// <summary>
        /// Gets UTC time of item creation. Can be provided by inherited ASync methods.
        /// </summary>
        System.DateTime Created
        {
            get;
        }
    }
}
