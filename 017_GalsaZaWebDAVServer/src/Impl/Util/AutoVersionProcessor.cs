using System;
using System.Linq;
using GalsaZa.WebDAV.Server.DeltaV;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Class2;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    /// <summary>
    /// Implements support for AutoVersion. http://tools.ietf.org/html/rfc3253.html#section-3.6.
    /// </summary>
    class AutoVersionProcessor
    {
        /// <summary>
        /// Processes the action depending on <see cref="IVersionableItem.GetAutoVersionAsync"></see> value.
        /// </summary>
        /// <param name="verItem">Versionable item.</param>
        /// <param name="doTaskAsync">Task to execute.</param>
        /// <param name="canCheckin">Can the item be checked in.</param>
        public async static Task ProcessAsync(IVersionableItem verItem, Func<Task> doTaskAsync, Func<bool> canCheckin)
        {
            // Read once before any checkout, so the check-in decisions below refer to the state on
            // entry. An item that was already checked out is never checked in here.
            bool checkedOut = verItem.IsCheckedOut;

            // Null when the item does not implement ILock. Then CheckOutUnlockedCheckIn treats it
            // as unlocked, and LockedCheckOut throws unless the item is already checked out.
            ILock itemLock = verItem as ILock;

            AutoVersion autoVersionMode = await verItem.GetAutoVersionAsync();

            switch (autoVersionMode)
            {
                case AutoVersion.CheckOutCheckIn:
                    if (!checkedOut)
                    {
                        await verItem.CheckOutAsync(true);
                    }
                    // If doTaskAsync throws, an item checked out just above stays checked out.
                    await doTaskAsync();
                    // canCheckin is called only after the task has completed, and only when this
                    // call did the checkout.
                    if (!checkedOut && canCheckin())
                    { 
                        string location = await verItem.CheckInAsync();
                    }
                    break;
                case AutoVersion.CheckOutUnlockedCheckIn:
                    if (!checkedOut)
                    {
                        await verItem.CheckOutAsync(true);
                    }
                    await doTaskAsync();
                    // Checked in only if the item is not locked.
                    if (!checkedOut && (itemLock == null || !(await itemLock.GetActiveLocksAsync()).Any()) && canCheckin())
                    {
                        string location = await verItem.CheckInAsync();
                    }
                    break;
                case AutoVersion.CheckOut:
                    if (!checkedOut)
                    {
                        await verItem.CheckOutAsync(true);
                    }
                    await doTaskAsync();

                    break;
                case AutoVersion.LockedCheckOut:
                    if (!checkedOut)
                    {
                        if (itemLock != null && (await itemLock.GetActiveLocksAsync()).Any())
                        {
                            await verItem.CheckOutAsync(true);
                        }
                        else
                        {
                            throw new DavException("The item must be locked before it can be automatically checked out.", DavStatus.CONFLICT, ErrorDetails.MUST_BE_CHECKED_OUT);//This status must be returned if above conditions are not met.
                        }
                    }
                    await doTaskAsync();
                    break;

                case AutoVersion.NoAutoVersioning:
                // Any mode not listed above is handled like NoAutoVersioning.
                default:
                    // The item must be checked out.
                    if (!checkedOut) throw new DavException("Must be checked out", DavStatus.CONFLICT, ErrorDetails.MUST_BE_CHECKED_OUT);
                    await doTaskAsync();
                    break;
            }
        }
    }
}
