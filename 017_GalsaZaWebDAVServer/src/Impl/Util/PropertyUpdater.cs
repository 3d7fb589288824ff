/*
 * Applies a PROPPATCH-style set of property sets and removals to one item. When any DAV:-namespace
 * property in either list is read-only, nothing is changed: CreateFailedResponse throws a
 * MultistatusException marking read-only properties 403 and the rest 424. When none are read-only,
 * set properties go first to the live-property handlers through PropertyManager. Those that were
 * handled are removed from a private copy of the list, and the remainder, together with all
 * removals, are passed to the item's own UpdatePropertiesAsync as dead properties. The
 * updatedProps set collects the names that ended up changed.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    /// <summary>
    /// Updates properties.
    /// </summary>
    internal class PropertyUpdater
    {
        protected const string nsDav = "DAV:";

        public static async Task UpdatePropertiesAsync(IHierarchyItem item,
                                        IList<XmlPropertyValue> setProps,
                                        IList<PropertyName> delProps,
                                        HashSet<PropertyName> updatedProps,
                                        MultistatusException multistatus,
                                        ContextAsync<IHierarchyItem> context)
        {
            // A request that neither sets nor removes anything is rejected with BAD_REQUEST before
            // any other work.
            if (setProps.Count == 0 && delProps.Count == 0)
                throw new DavException("Either set or delete properties shall be specified.", DavStatus.BAD_REQUEST);

            // Check if properties can be set/removed.
            bool[] setro;
            bool[] delro;
            bool setroFound;
            bool delroFound;

            // The arrays returned here run parallel to setProps and delProps. An array is null
            // when its list is empty.
            checkForReadOnlyProps(setProps,
                                  delProps,
                                  out setro,
                                  out delro,
                                  out setroFound,
                                  out delroFound, (context.Engine as DavEngineAsync));

            if (setroFound | delroFound)
            {
                // If there is a read-only property, don't change anything.
                CreateFailedResponse(item, setProps, delProps, setro, delro);
            }
            else if (setProps.Count > 0 || delProps.Count > 0)
            {
                // The copy lets the live step remove handled properties without changing the
                // caller's list.
                var setPropsCopy = new List<XmlPropertyValue>(setProps);

                // Process live Properties
                await updateLivePropertiesAsync(item, setPropsCopy, delProps, context, updatedProps);

                // Process dead Properties
                await updateDeadPropertiesAsync(item, setPropsCopy, delProps, multistatus, updatedProps);
            }
        }

        private static async Task updateDeadPropertiesAsync(IHierarchyItem item,
                                        IList<XmlPropertyValue> setProps,
                                        IList<PropertyName> delProps,
                                        MultistatusException multistatus,
                                        HashSet<PropertyName> updatedProperties)
        {
            try
            {
                // Nothing is sent to the item when every set property was handled as live and
                // there are no removals.
                if (setProps.Count > 0 || delProps.Count > 0)
                {
                    await item.UpdatePropertiesAsync(setProps.Select(p => new PropertyValue(p.QualifiedName, p.Value.Value)).ToList(), delProps, multistatus);
                    // Any response in the shared multistatus counts as a failure, including
                    // responses added before this call. When there are none, every requested name
                    // is recorded as updated.
                    if (multistatus.Response.Responses.Any())
                    {
                        addUpdatedProperties(setProps, delProps, multistatus, updatedProperties);
                    }
                    else
                    {
                        updatedProperties.UnionWith(setProps.Select(p => p.QualifiedName).Union(delProps));
                    }
                }
            }
            catch (MultistatusException mex)
            {
                addUpdatedProperties(setProps, delProps, mex, updatedProperties);
                // The names that succeeded are recorded first, and then the exception propagates
                // to the caller.
                throw;
            }
        }

        private static void addUpdatedProperties(IList<XmlPropertyValue> setProps, IList<PropertyName> delProps, MultistatusException mex, HashSet<PropertyName> updatedProperties)
        {
            // This collects every property name that appears in any PropStatResponse, whatever its
            // status, and treats all of them as failed. For example, with sets A and B, removal C,
            // and a multistatus mentioning B, only A and C are recorded.
            var updatedProps = mex.Response.Responses.Where(r => r is PropStatResponse).Cast<PropStatResponse>().SelectMany(p => p.PropStats).SelectMany(ps => ps.Properties).Select(p => p.QualifiedName);
            var updateFailedProps = new HashSet<PropertyName>(updatedProps);
            var updatePropsWithoutError = setProps.Select(p => p.QualifiedName).Union(delProps).Where(p => !updateFailedProps.Contains(p));
            updatedProperties.UnionWith(updatePropsWithoutError);
        }

        private static async Task updateLivePropertiesAsync(IHierarchyItem item, IList<XmlPropertyValue> props, IList<PropertyName> delProps, ContextAsync<IHierarchyItem> context, HashSet<PropertyName> updatedProperties)
        {
            var propsToDelete = new List<XmlPropertyValue>();
            int i = 0;
            try
            {
                for (; i < props.Count; i++)
                {
                    XmlPropertyValue p = props[i];
                    // When the live handler returns true, the property is marked updated and
                    // queued for removal from the list. Removal happens after the loop so the
                    // indexing stays valid.
                    if (await PropertyManager.UpdatePropertyAsync(p.QualifiedName, item, p.Value, context))
                    {
                        updatedProperties.Add(p.QualifiedName);
                        propsToDelete.Add(p);
                    }
                }
            }
            catch(MultistatusException mex)
            {
                var failedDependencyException = new DavException("The property was not updated because of other errors.", DavStatus.FAILED_DEPENDENCY);
                // The index i still points at the property whose update threw. Only the properties
                // after it, plus every removal, are marked Failed Dependency. For example, with
                // five sets and a failure at index 2, indexes 3 and 4 are added. Properties
                // updated before index 2 stay in updatedProperties.
                for (i = i + 1; i < props.Count; i++)
                {
                    mex.AddInnerException(item.Path, props[i].QualifiedName, failedDependencyException);
                }

                // Removals never reach the live handlers, so on any live failure all of them are
                // reported as not done.
                foreach(var p in delProps)
                {
                    mex.AddInnerException(item.Path, p, failedDependencyException);
                }

                throw;
            }
            
            // This point is reached only when no live update threw.
            foreach (var p in propsToDelete)
            {
                props.Remove(p);
            }
        }

        /// <summary>
        /// Checks input props against read-only.
        /// </summary>
        private static void checkForReadOnlyProps(IList<XmlPropertyValue> setProps,
                                                IList<PropertyName> delProps,
                                                out bool[] setro,
                                                out bool[] delro,
                                                out bool setroFound,
                                                out bool delroFound,
                                                DavEngineAsync engine)
        {
            // Each list is checked only when it is non-empty, which keeps the null arrays
            // consistent with the guarded loops in CreateFailedResponse.
            if (setProps.Count > 0)
            {
                setro = new bool[setProps.Count];
                setroFound = FindReadOnlyProps(setProps.Select(p => p.QualifiedName).ToList(), setro, engine);
            }
            else
            {
                setro = null;
                setroFound = false;
            }

            if (delProps.Count > 0)
            {
                delro = new bool[delProps.Count];
                delroFound = FindReadOnlyProps(delProps, delro, engine);
            }
            else
            {
                delro = null;
                delroFound = false;
            }
        }

        /// <summary>
        /// Creates a multistatus response when the props to update are read-only.
        /// Throws a 'Failed Dependency' exception for all un-modified properties.
        /// </summary>
        protected static void CreateFailedResponse(IHierarchyItem item,
                                            IList<XmlPropertyValue> setProps,
                                            IList<PropertyName> delProps,
                                            bool[] setro,
                                            bool[] delro)
        {
            // Every requested property gets an entry. Read-only ones get 403 with
            // CANNOT_MODIFY_PROTECTED_PROPERTY, and the others get 424. For example, setting a
            // read-only DAV: property together with a custom one yields 403 and 424.
            DavException forbidden = new DavException("The property is readonly",
                DavStatus.FORBIDDEN, ErrorDetails.CANNOT_MODIFY_PROTECTED_PROPERTY);
            DavException failedDep = new DavException("The property was not updated because of other errors.",
                DavStatus.FAILED_DEPENDENCY);
            MultistatusException multistatus = new MultistatusException();

            if (setProps.Count > 0)
            {
                for (int i = 0; i < setProps.Count; i++)
                {
                    if (setro[i])
                    {
                        // Property is read-only.
                        multistatus.AddInnerException(item.Path, setProps[i].QualifiedName, forbidden);
                    }
                    else
                    {
                        // Property is not modified because of other errors.
                        multistatus.AddInnerException(item.Path, setProps[i].QualifiedName, failedDep);
                    }
                }
            }
            if (delProps.Count > 0)
            {
                for (int i = 0; i < delProps.Count; i++)
                {
                    if (delro[i])
                    {
                        multistatus.AddInnerException(item.Path, delProps[i], forbidden);
                    }
                    else
                    {
                        multistatus.AddInnerException(item.Path, delProps[i], failedDep);
                    }
                }
            }

            // A new MultistatusException is always thrown here, separate from the multistatus
            // passed to UpdatePropertiesAsync, so this method never returns normally.
            throw multistatus;
        }

        /// <summary>
        /// Finds read-only props.
        /// </summary>
        protected static bool FindReadOnlyProps(IList<PropertyName> props, bool[] propsro, DavEngineAsync engine)
        {
            bool roFound = false;
            for (int i = 0; i < props.Count; i++)
            {
                // Properties outside the "DAV:" namespace are never checked and keep false in
                // propsro. The return value is true when at least one entry was flagged.
                if (props[i].Namespace == PropertyUpdater.nsDav)
                {
                    // Only properties in "DAV:" namespace can be read-only.
                    if (PropertyManager.IsReadonly(props[i], engine))
                    {
                        propsro[i] = true;
                        roFound = true;
                    }
                }
            }

            return roFound;
        }
    }
}
