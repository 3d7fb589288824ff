/*
 * Wraps one hierarchy item and exposes it through capability-specific views, each made by an as
 * cast. A view is null when the item does not implement that interface, so callers learn what the
 * item supports by testing for null. One item can implement several interfaces, so more than one
 * view may be non-null at once. Each get casts again and nothing is cached. If the wrapped item is
 * null, every view is null.
 */
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Class2;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl
{
    internal class ItemInfo
    {
        private IHierarchyItem item;

        public ItemInfo(IHierarchyItem item)
        {
            this.item = item;
        }

        public GalsaZa.WebDAV.Server.DeltaV.IVersion AsVersion
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.DeltaV.IVersion;
            }
        }

        public GalsaZa.WebDAV.Server.DeltaV.IHistory AsHistory
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.DeltaV.IHistory;
            }
        }

        public GalsaZa.WebDAV.Server.Class1.IFolder AsFolder
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.Class1.IFolder;
            }
        }

        public GalsaZa.WebDAV.Server.Class1.IFile AsFile
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.Class1.IFile;
            }
        }

        public GalsaZa.WebDAV.Server.ResumableUpload.IResumableUpload AsResumableUpload
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.ResumableUpload.IResumableUpload;
            }
        }

        public GalsaZa.WebDAV.Server.Class2.ILock AsLock
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.Class2.ILock;
            }
        }

        public GalsaZa.WebDAV.Server.Acl.IAclHierarchyItem AsAclHierarchyItem
        {
            get
            {
                return this.item as GalsaZa.WebDAV.Server.Acl.IAclHierarchyItem;
            }
        }        
    }
}
