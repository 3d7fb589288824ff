using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using GalsaZa.WebDAV.Server.Impl.OptionsHandlers;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.License;
using GalsaZa.WebDAV.Server.Logger;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Represents the core component that processes WebDAV, CalDAV and CardDAV requests and responses.
    /// </summary>
    public class DavEngineAsync : EngineAsync<IHierarchyItem>
    {
        /// <summary>
        /// Method handlers by upper-cased HTTP method.
        /// </summary>
        private readonly Dictionary<string, IMethodHandler<IHierarchyItem>> methodHandlers;

        /// <summary>
        /// Live property handlers by property name.
        /// </summary>
        internal readonly Dictionary<PropertyName, IPropertyHandler> propertyHandlers;

        /// <summary>
        /// Report handlers by report element name.
        /// </summary>
        private readonly Dictionary<PropertyName, IReportHandler> reportHandlers;

        /// <summary>
        /// Handlers of the DAV header features by feature token.
        /// </summary>
        private readonly Dictionary<string, IOptionsHandler> optionsHandlers;

        /// <summary>
        /// Creates the engine with all built-in method, property, report and options handlers registered.
        /// </summary>
        public DavEngineAsync()
        {
            methodHandlers = HandlerDiscoverer.Discover<IMethodHandler<IHierarchyItem>, MethodHandlerAttribute, string>(a => a.Name);
            propertyHandlers = HandlerDiscoverer.Discover<IPropertyHandler, PropertyHandlerAttribute, PropertyName>(a => a.Name);
            reportHandlers = HandlerDiscoverer.Discover<IReportHandler, ReportHandlerAttribute, PropertyName>(a => a.Name);
            optionsHandlers = HandlerDiscoverer.Discover<IOptionsHandler, OptionsHandlerAttribute, string>(a => a.Name);

            //Use UTF-8 for encoding strings as binary data
            ContentEncoding = new UTF8Encoding();
            Logger = new DefaultLoggerImpl();
        }

        /// <summary>
        /// Put new files under version control on upload (items implementing <see cref="DeltaV.IVersionableItem"/>).
        /// </summary>
        public bool AutoPutUnderVersionControl { get; set; }

        /// <summary>
        /// Registers method handler.
        /// </summary>
        /// <param name="method">HTTP method name.</param>
        /// <param name="handler">Method handler.</param>
        /// <returns>Previous method handler.</returns>
        public override IMethodHandler<IHierarchyItem> RegisterMethodHandler(string method, IMethodHandler<IHierarchyItem> handler)
        {
            if (method == null) throw new ArgumentNullException("method");
            if (handler == null) throw new ArgumentNullException("handler");
            if (method.Length == 0) throw new ArgumentException("Method name is empty.", "method");

            method = method.ToUpper();
            IMethodHandler<IHierarchyItem> previousMethodHandler;

            methodHandlers.TryGetValue(method, out previousMethodHandler);
            methodHandlers[method] = handler;

            return previousMethodHandler;
        }

        /// <summary>
        /// Properties returned for allprop.
        /// </summary>
        internal IEnumerable<PropertyName> GetAllProp()
        {
            return propertyHandlers.Where(h => h.Value.IncludeInAllProp).Select(h => h.Key);
        }

        /// <summary>
        /// Live properties the item supports.
        /// </summary>
        internal IEnumerable<PropertyName> GetPropertiesForItem(IHierarchyItem item)
        {
            return propertyHandlers.Where(h => h.Value.AppliesTo(item)).Select(h => h.Key);
        }

        /// <summary>
        /// Features (DAV header tokens) the item supports.
        /// </summary>
        internal IEnumerable<string> GetOptionsForItem(IHierarchyItem item)
        {
            return optionsHandlers.Where(h => h.Value.AppliesTo(item)).Select(h => h.Key);
        }

        /// <summary>
        /// Methods that apply to the item.
        /// </summary>
        internal IEnumerable<string> GetMethodsThatApplyTo(IHierarchyItem item)
        {
            return methodHandlers.Where(h => h.Value.AppliesTo(item)).Select(h => h.Key);
        }

        /// <summary>
        /// Reports that apply to the item.
        /// </summary>
        internal IEnumerable<PropertyName> GetReportsForItem(IHierarchyItem item)
        {
            return reportHandlers.Where(h => h.Value.AppliesTo(item)).Select(h => h.Key);
        }

        /// <summary>
        /// Report handler for the report element, or null.
        /// </summary>
        internal IReportHandler GetReportHandler(string ns, string name)
        {
            IReportHandler handler;
            reportHandlers.TryGetValue(new PropertyName(name, ns), out handler);
            return handler;
        }

        /// <summary>
        /// Handles the specified request.
        /// </summary>
        /// <param name="context">Context to process.</param>
        public override async Task RunAsync(ContextAsync<IHierarchyItem> context)
        {
            IHierarchyItem hierarchyItem = null;

            if (context == null) throw new ArgumentNullException("context");

            //set engine parameter
            context.Engine = this;

            int tick = Environment.TickCount;

            Logger.LogDebug(string.Format("----------------- Started: {0} -----------------", DateTime.Now));
            FilterResponse responseLog = null;
            FilterRequest requestLog = null;
            string currentMethodName = context.Request.HttpMethod.ToUpper();

            try
            {
                IMethodHandler<IHierarchyItem> methodHandler;

                if (!this.methodHandlers.TryGetValue(currentMethodName, out methodHandler))
                {
                    throw new DavException("The method is not implemented.", DavStatus.NOT_IMPLEMENTED);
                }

                // Creating logging request and response decorators
                requestLog = new FilterRequest(context.Request, GetIsDebugEnabled(currentMethodName, "PUT", LogFlagsEnum.LogPutRequestBody, methodHandler.EnableInputDebugLogging));
                responseLog = new FilterResponse(
                    requestLog,
                    context.Response,
                    this.CalculateContentLength && methodHandler.EnableOutputBuffering,
                    GetIsDebugEnabled(currentMethodName, "GET", LogFlagsEnum.LogGetResponseBody, methodHandler.EnableOutputDebugLogging),
                    this.Logger);

                context.Response = responseLog;
                context.Request = requestLog;

                this.InjectResponseHeaders(responseLog);

                requestLog.LogHeaders(this.Logger);

                // Adding headers for CORS 
                this.AddCorsHeaders(context);

                // Checking license and adding engine header
                await this.CheckLicenseAsync(responseLog);

                try
                {
                    hierarchyItem = await UrlUtil.GetItemByUrlAsync(context, context.Request.GetRequestPath());

                    if (!methodHandler.AppliesTo(hierarchyItem))
                    {
                        throw new DavException("The method is not allowed for the item.", DavStatus.NOT_ALLOWED);
                    }

                    await methodHandler.ProcessRequestAsync(context, hierarchyItem);
                }
                finally
                {
                    DisposeSafe(hierarchyItem);
                }
            }
            catch (DavException davEx)
            {
                context.Exception = davEx;
                await davEx.RenderAsync(context, hierarchyItem, currentMethodName != "HEAD" && currentMethodName != "OPTIONS");

                await this.FlushRequestAndResponseLogs(responseLog, tick);
                return;
            }
            catch (Exception ex)
            {
                Logger.LogError("Execute failed.", ex);
                try
                {
                    context.Exception = ex;
                    await context.SetStatusAsync(DavStatus.INTERNAL_ERROR);
                    byte[] buffer = ContentEncoding.GetBytes(ex.ToString());
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length);
                }
                catch (Exception finishingResponseException)
                {
                    Logger.LogError("Exception during response finishing", finishingResponseException);
                }

                await this.FlushRequestAndResponseLogs(responseLog, tick);

                ExceptionDispatchInfo.Capture(ex).Throw();
            }

            await FlushRequestAndResponseLogs(responseLog, tick);
        }

        /// <summary>
        /// Disposes the item if it is disposable.
        /// </summary>
        /// <param name="item">Hierarchy item.</param>
        internal static void DisposeSafe(IHierarchyItemBase item)
        {
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
                try
                {
                    disposable.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adds headers for cross-origin requests.
        /// </summary>
        /// <param name="context">Context of the request.</param>
        private void AddCorsHeaders(ContextAsync<IHierarchyItem> context)
        {
            string requestOrigin;
            context.Request.Headers.TryGetValue("Origin", out requestOrigin);
            requestOrigin = string.IsNullOrEmpty(requestOrigin) ? null : requestOrigin.TrimEnd('/');

            string origin;
            if ("*".Equals(CorsAllowedFor))
            {
                origin = requestOrigin ?? "*";
            }
            else if (!string.IsNullOrEmpty(CorsAllowedFor))
            {
                origin = CorsAllowedFor;
            }
            else if (requestOrigin != null && CorsAllowedForList != null && CorsAllowedForList.Contains(requestOrigin))
            {
                origin = requestOrigin;
            }
            else
            {
                return;
            }

            context.Response.AddHeader("Access-Control-Allow-Origin", origin);
            context.Response.AddHeader("Access-Control-Allow-Methods", string.Join(", ", methodHandlers.Select(methodHandler => methodHandler.Key).ToArray()));
            context.Response.AddHeader("Access-Control-Allow-Credentials", "true");
        }

        /// <summary>
        /// Logs the response and finishes writing it, then logs the request duration.
        /// </summary>
        /// <param name="response">Logging response.</param>
        /// <param name="startTicks">Tick count at the start of the request.</param>
        private async Task FlushRequestAndResponseLogs(FilterResponse response, int startTicks)
        {
            if (response != null)
            {
                try
                {
                    response.LogBody();
                    await response.FinishWriting(response);
                }
                catch (Exception ex)
                {
                    Logger.LogError("Finishing response failed.", ex);
                }
            }

            Logger.LogDebug(string.Format("----------------- Finished: {0} Took {1}ms --------{2}", DateTime.Now, Environment.TickCount - startTicks, Environment.NewLine));
        }

        /// <summary>
        /// Adds environment headers to the response log when debug logging is enabled.
        /// </summary>
        /// <param name="response">Logging response.</param>
        private void InjectResponseHeaders(FilterResponse response)
        {
            if (Logger.IsDebugEnabled)
            {
                response.AddDebugHeader("X-Env-Version", Environment.Version?.ToString() + " " + (IntPtr.Size * 8).ToString() + "bit");
                response.AddDebugHeader("X-OS-Version", Environment.OSVersion.VersionString);
            }
        }

        /// <summary>
        /// Whether a body is logged: GET response and PUT request bodies follow the logger's flags, others the handler's setting.
        /// </summary>
        private bool GetIsDebugEnabled(string method, string flaggedMethod, LogFlagsEnum flag, bool enabledForHandler)
        {
            if (!Logger.IsDebugEnabled)
            {
                return false;
            }

            if (method == flaggedMethod)
            {
                return (Logger.LogFlags & flag) != 0;
            }

            return enabledForHandler;
        }

        /// <summary>
        /// Validates the license and adds the engine header to the response.
        /// </summary>
        /// <param name="response">Logging response.</param>
        private async Task CheckLicenseAsync(FilterResponse response)
        {
            await LicenseValidator.CheckLicenseIsValidAsync(License);

            string version = typeof(DavEngineAsync).GetTypeInfo().Assembly.GetName().Version.ToString();
            string engineHeader = "GalsaZa WebDAV Server .Net v" + version;

            if (string.IsNullOrEmpty(License) || License.IndexOf("Evaluation") != -1)
            {
                engineHeader += " (Evaluation License)";
                response.AddHeader("X-Engine", engineHeader);
            }
            else if (Logger.IsDebugEnabled)
            {
                response.AddDebugHeader("X-Engine", engineHeader);
            }
        }
    }
}
