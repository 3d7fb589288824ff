using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// PROPPATCH method handler. Called when client wants to update resource properties.
    /// </summary>
    [MethodHandler("PROPPATCH")]
    internal class ProppatchDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Handlers applies to all items.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        /// <summary>
        /// Updates file properties
        /// </summary>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // If-headers are evaluated before the existence check, so a failed precondition on a
            // missing item reports 412 rather than a not-found error.
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
                return;

            RequireExists(item);

            XDocument propRequest = await context.Request.GetXmlContentAsync(context.Engine.Logger);
            // Properties are collected from every DAV:set element in document order; within each
            // set only the first DAV:prop child is read, so further prop elements inside the same
            // set are ignored.
            IList<XmlPropertyValue> setProps = this.getSetProps(propRequest);
            IList<PropertyName> delProps = this.getDelProps(propRequest);

            // Keep track of successfully processed properties.
            HashSet<PropertyName> updatedProps = new HashSet<PropertyName>();

            try
            {
                // Items that do not implement IVersionableItem skip all versioning and are updated
                // directly.
                DeltaV.IVersionableItem versionItem = item as DeltaV.IVersionableItem;

                // If auto-checkout is enabled.
                if (versionItem != null && ((DavEngineAsync)context.Engine).AutoPutUnderVersionControl && versionItem.VersionHistory == null)
                {
                    // Try to put item under version control. 
                    // Item will be checked in automatically in the AutoVersionProcessor.ProcessAsync() call below.
                    await versionItem.PutUnderVersionControlAsync(true);
                }

                // Per-property failures are collected here instead of being thrown, so one bad
                // property does not stop the others from being attempted.
                MultistatusException multistatus = new MultistatusException();

                // Check if item is under version control.
                if (versionItem != null && versionItem.VersionHistory != null)
                {
                    // Once the item is under version control, including when it was put there just
                    // above, updates run inside the auto checkout and checkin sequence.
                    await autoVersionLogicAsync(versionItem, setProps, delProps, updatedProps, multistatus, context);
                }
                else
                {
                    // Item is not under version control.
                    // Update properties as-is.
                    await PropertyUpdater.UpdatePropertiesAsync(item, setProps, delProps, updatedProps, multistatus, context);
                }

                // Check if errors occurred while updating properties.
                if (multistatus.Response.Responses.Any())
                {
                    // Add successfully updated properties to the response together with the failed ones.
                    if (updatedProps.Count > 0)
                    {
                        // Successful properties are reported with a null value, so the response
                        // carries only their names alongside the failed entries.
                        PropStat[] propstats =
                        {
                            new PropStat(updatedProps.Select(p => new PropertyValue(p, null)))
                        };

                        ResponseBase response = new PropStatResponse(item.Path, propstats, null);
                        multistatus.Response.AddResponses(response);
                    }

                    MultistatusResponseWriter writer = new MultistatusResponseWriter(context.Engine, context);
                    await writer.StartMultiStatusResponseAsync(false);

                    // Responses are written in the order they were added: failures first, then the
                    // single entry listing the successful properties.
                    foreach (ResponseBase response in multistatus.Response.Responses)
                    {
                        await writer.AddStatusResponseAsync(response);
                    }

                    await writer.EndMultiStatusResponseAsync();
                }
                else
                {
                    // All properties were successfully updated.
                    // Return 200 OK.

                    await this.writeOKForAllPropAsync(item, context, setProps, delProps);
                }
            }
            catch (MultistatusException ex)
            {
                // If an error occurred while updating single property (or versioning) this is most likely exception called
                // during saving changes on the item. All other properties in item property dictionary are pending to save
                // and can not be updated because of existing problems with item. 

                // In this case we need to return 424 Failed Dependency for all propreties that were previously set.

                DavException innerException = new DavException("Failed due to errors in other properties", DavStatus.FAILED_DEPENDENCY);
                // Only properties already recorded as updated are marked 424; the ones that caused
                // the failure are already in the exception.
                foreach (PropertyName updatedProp in updatedProps)
                    ex.AddInnerException(item.Path, updatedProp, innerException);

                // Rethrowing keeps the original stack, and the engine writes the multistatus body
                // from the exception instead of this handler.
                throw;
            }
        }

        #region Helpers

        /// <summary>
        /// Writes response with all set and removed properties reported as successful.
        /// </summary>
        private async Task writeOKForAllPropAsync(IHierarchyItemBase item,
            ContextAsync<IHierarchyItem> context, IList<XmlPropertyValue> setProps, IList<PropertyName> delProps)
        {
            MultistatusResponseWriter writer = new MultistatusResponseWriter(context.Engine, context);
            await writer.StartMultiStatusResponseAsync(false);

            // Union removes duplicates, so a name that is both set and removed in one request is
            // listed once. This assumes PropertyValue equality compares the name.
            IEnumerable<PropertyValue> allProps = setProps.Select(p => new PropertyValue(p.QualifiedName, null)).Union(
                delProps.Select(p => new PropertyValue(p, null)));

            PropStat[] propstats = { new PropStat(allProps) };
            PropStatResponse propStatResponse = new PropStatResponse(item.Path, propstats, null);

            await writer.AddStatusResponseAsync(propStatResponse);
            await writer.EndMultiStatusResponseAsync();
        }

        /// <summary>
        /// Try by all means to update all properies. Check if need to checkout the item and automatically check it in.
        /// </summary>
        private async Task autoVersionLogicAsync(DeltaV.IVersionableItem item,
            IList<XmlPropertyValue> setProps,
            IList<PropertyName> delProps,
            HashSet<PropertyName> updatedProps,
            MultistatusException multistatus,
            ContextAsync<IHierarchyItem> context
        )
        {
            // The final lambda always returns true, so the auto-versioning step is never vetoed by
            // this handler.
            await AutoVersionProcessor.ProcessAsync(item,
                async delegate()
                {
                    await PropertyUpdater.UpdatePropertiesAsync(item, setProps, delProps, updatedProps, multistatus, context);
                },
                () => true);
        }

        /// <summary>
        /// Returns a list of property names and values stored as <see cref='XmlPropertyValue'/>.
        /// </summary>
        private IList<XmlPropertyValue> getSetProps(XDocument propRequest)
        {
            // Get sets
            IEnumerable<XElement> setsRequest = propRequest.Descendants(XName.Get("set", nsDav));
            List<XmlPropertyValue> props = new List<XmlPropertyValue>();
            foreach (XElement setRequest in setsRequest)
            {
                // Get property container
                IEnumerable<XElement> propRequestNodes = setRequest.Descendants(XName.Get("prop", nsDav));
                // An empty set with no prop child adds nothing and is not an error.
                if (propRequestNodes.Count() > 0)
                {
                    // Iterate all properties in the document
                    foreach (XElement propRequestNode in propRequestNodes.First().Elements())
                    {
                        PropertyName name = new PropertyName(propRequestNode.Name.LocalName, propRequestNode.Name.NamespaceName);
                        XmlPropertyValue value = new XmlPropertyValue
                        {
                            QualifiedName = name,
                            Value = propRequestNode
                        };
                        props.Add(value);
                    }
                }
            }

            return props;
        }

        /// <summary>
        /// Returns a list of names of properties to be removed.
        /// </summary>
        private IList<PropertyName> getDelProps(XDocument propRequest)
        {
            // Get removals
            IEnumerable<XElement> remsRequest = propRequest.Descendants(XName.Get("remove", nsDav));
            List<PropertyName> props = new List<PropertyName>();
            foreach (XElement remRequest in remsRequest)
            {
                // Get property container
                IEnumerable<XElement> propRequestNodes = remRequest.Descendants(XName.Get("prop", nsDav));
                // Behaves the same way as the set parser: only the first prop in each remove is
                // read, and an empty remove is skipped.
                if (propRequestNodes.Count() > 0)
                {
                    // Iterate all properties in the document
                    foreach (XElement propRequestNode in propRequestNodes.First().Elements())
                    {
                        PropertyName name = new PropertyName(propRequestNode.Name.LocalName, propRequestNode.Name.NamespaceName);

                        props.Add(name);
                    }
                }
            }

            return props;
        }
        #endregion


    }
}
