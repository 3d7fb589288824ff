/*
 * Holds one shared instance that caches a domain list, a local group list and a local user list.
 * Each list stays null until a caller assigns it, and the matching Formed property reports whether
 * that has happened, so callers can check before building a list. Getters return the stored list
 * itself, so any change made through one caller is seen by all.
 */
using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Wizard
{
    sealed class DataSingleton
    {
        /// <summary>
        /// Created during type initialization; the empty static constructor below keeps this from
        /// running before the first access to a static member.
        /// </summary>
        private static readonly DataSingleton instance = new DataSingleton();
        // List of domains in which local machine is registered.
        private List<string> domainList;

        /// <summary>
        /// Null means not yet formed; assigning an empty list still makes GroupListFormed and
        /// UserListFormed true.
        /// </summary>
        private List<string> localGroups = null;
        private List<string> localUsers = null;

        static DataSingleton()
        {
        }

        private DataSingleton()
        {
        }

        public static DataSingleton Instance
        {
            get
            {
                return instance;
            }
        }

        public bool DomainListFormed
        {
            get
            {
                return domainList != null;
            }
        }

        public List<string> DomainList
        {
            get
            {
                return domainList;
            }
            set
            {
                domainList = value;
            }
        }

        public List<string> LocalGroups
        {
            get
            {
                return localGroups;
            }
            set
            {
                localGroups = value;
            }
        }

        public List<string> LocalUsers
        {
            get
            {
                return localUsers;
            }
            set
            {
                localUsers = value;
            }
        }

        public bool GroupListFormed
        {
            get { return localGroups != null; }
        }

        public bool UserListFormed
        {
            get { return localUsers != null; }
        }
    }
}
