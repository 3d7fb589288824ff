/*
 * Routes HTTP requests for a G Suite editing server to per-method handlers, kept in a sorted
 * dictionary keyed by upper-case method name. The constructor fills that dictionary and sets
 * engine options, and RegisterMethodHandler can later replace or add entries. For each request,
 * RunAsync wraps the request and response in logging decorators and adds diagnostic, CORS and
 * license headers. It then resolves the hierarchy item for the request path and, when the dispatch
 * rule allows, lets the handler process it, then disposes the item and finishes the response. A
 * WebDAV exception is rendered as its own response; any other exception becomes a 500 response
 * carrying the exception text and is rethrown to the caller.
 */
using GSuite.Locking;
using DriveWebDav;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.License;

namespace GalsaZa.GSuite.Server
{
    /// <summary>
    /// Represents the core component that processes G Suite editing requests and responses.
    /// </summary>
    public class GSuiteEngineAsync : EngineAsync<IHierarchyItemBase>
    {

        /// <summary>
        /// Create GSuiteEngine
        /// </summary>
        public GSuiteEngineAsync(string googleServiceAccountID, string googleServicePrivateKey)
            : this(googleServiceAccountID, googleServicePrivateKey, null)
        {
        }

        /// <summary>
        /// The default value of GoogleNotificationsRelativeUrl property.
        /// </summary>
        private readonly string googleNotificationsRelativeUrl = "/GNotifications";

        /// <summary>
        /// Stores default method handlers.
        /// </summary>
        private readonly IDictionary<string, IMethodHandler<IHierarchyItemBase>> methodHandlers = new SortedDictionary<string, IMethodHandler<IHierarchyItemBase>>();




        /// <summary>
        /// Create GSuiteEngine
        /// </summary>
        public GSuiteEngineAsync(string googleServiceAccountID, string googleServicePrivateKey, string googleNotificationsRelativeUrl)
        {
            // The field keeps its "/GNotifications" default for a null or empty argument, which is
            // what the two-argument constructor passes. This must run before the handlers are
            // created, because each handler receives the resolved URL.
            if (!String.IsNullOrEmpty(googleNotificationsRelativeUrl)) 
            { 
                this.googleNotificationsRelativeUrl = googleNotificationsRelativeUrl; 
            }

            //Register G Suite extended methods.
            methodHandlers.Add("GEDIT", new LockRequestHandler(googleServiceAccountID, googleServicePrivateKey, this.googleNotificationsRelativeUrl));
            methodHandlers.Add("GUNLOCK", new DriveLockHandler(googleServiceAccountID, googleServicePrivateKey, this.googleNotificationsRelativeUrl));
            methodHandlers.Add("GPREVIEW", new LockRemovalHandler(googleServiceAccountID, googleServicePrivateKey, this.googleNotificationsRelativeUrl));
            methodHandlers.Add("GREMOVEPREVIEW", new FileDeleteHandler(googleServiceAccountID, googleServicePrivateKey, this.googleNotificationsRelativeUrl));
            methodHandlers.Add("POST", new PostMethodHandler(googleServiceAccountID, googleServicePrivateKey, this.googleNotificationsRelativeUrl));
            // OPTIONS is registered so that preflight requests find a handler; without an entry,
            // RunAsync returns before any CORS headers are added.
            methodHandlers.Add("OPTIONS", new GSuiteHeaderHandler());

            // Output buffering in RunAsync needs both this flag and the handler's
            // EnableOutputBuffering.
            CalculateContentLength = true;
            //Use UTF-8 for encoding strings as binary data
            ContentEncoding = new UTF8Encoding();
            //Disable Microsoft Office 2003+ versioning to save storage costs. 
            //If you want Microsoft Word versioning available, set this to true.
            AllowOffice12Versioning = false;
            //If true, the DAV response xml will be formatted.
            //Set this to false to reduce network traffic. Set to true for debugging.
            OutputXmlFormatting = false;
            //Allows cross-origin requests
            CorsAllowedFor = "*";
            //Disabling full URIs(including scheme and host) can affect client side 
            //dynamic content loading, such as CSS images in Internet Explorer. 
            UseFullUris = true;
            // RunAsync, the header helpers and the log flushing all use this logger.
            Logger = new DefaultLoggerImpl();
        }

        /// <summary>
        /// Registers method handler.
        /// </summary>
        /// <param name="method">HTTP method name.</param>
        /// <param name="handler">Method handler.</param>
        /// <returns>Previous method handler.</returns>
        public override IMethodHandler<IHierarchyItemBase> RegisterMethodHandler(string method, IMethodHandler<IHierarchyItemBase> handler)
        {
            Guard.ThrowIfNull(method, "method");
            Guard.ThrowIfNull(handler, "handler");

            // The key is upper-cased with the same ToUpper call that RunAsync applies to the
            // incoming method, so registering "gedit" matches a "GEDIT" request.
            method = method.ToUpper();
            IMethodHandler<IHierarchyItemBase> previousMethodHandler;

            // If the method had no handler, TryGetValue leaves the variable null, so null is
            // returned. Unlike the constructor's Add, the indexer below overwrites an existing key
            // instead of throwing.
            methodHandlers.TryGetValue(method, out previousMethodHandler);
            methodHandlers[method] = handler;

            return previousMethodHandler;
        }

        /// <summary>
        /// Handles the specified request.
        /// </summary>
        /// <param name="context">Context to process.</param>
        public override async Task RunAsync(ContextAsync<IHierarchyItemBase> context)
        {
            IHierarchyItemBase hierarchyItem = null;

            Guard.ThrowIfNull(context, "context");
            Guard.ThrowIfNull(context.Request, "context.Request");
            Guard.ThrowIfNull(context.Response, "context.Response");

            //set engine parameter
            context.Engine = this;

            // This start tick is used only for the duration reported when the logs are flushed.
            int tick = Environment.TickCount;

            Logger.LogDebug(string.Format("----------------- GSuite Started: {0} -----------------", DateTime.Now));
            FilterResponse responseLog = null;
            FilterRequest requestLog = null;

            try
            {
                try
                {
                    string currentMethodName = context.Request.HttpMethod.ToUpper();
                    IMethodHandler<IHierarchyItemBase> methodHandler;

                    if (!this.methodHandlers.TryGetValue(currentMethodName, out methodHandler))
                    {
                        // Methods without a handler get no decorators, headers or log flush. The
                        // outer finally still runs, but the item is still null at this point.
                        return;
                    }

                    // Creating logging request and response decorators
                    requestLog = new FilterRequest(context.Request, false);
                    // The decorators replace the context's request and response below, so the
                    // handler and every later step write through them, and their content can be
                    // logged at the end.
                    responseLog = new FilterResponse(
                        requestLog,
                        context.Response, 
                        this.CalculateContentLength && methodHandler.EnableOutputBuffering, 
                        this.GetIsDebugEnabled(context, methodHandler.EnableOutputDebugLogging),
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
                        // The request URL is converted to a server path before the item is looked
                        // up; the result may be null, and ReleaseItem accepts that.
                        hierarchyItem = await context.GetHierarchyItemAsync(
                            UrlUtil.GetPathByUrl(ContextConverter.ConvertToDavContext(context), context.Request.GetRequestPath()));

                        // Because && binds tighter than ||, this reads as (AppliesTo and not POST)
                        // or (POST to the notifications URL). POST ignores AppliesTo, and only a
                        // raw URL ending in the notifications path is processed; for example,
                        // "/x/GNotifications/" matches once its trailing slash is trimmed. A
                        // request that fails both tests still gets its headers and a flushed
                        // response.
                        if (methodHandler.AppliesTo(hierarchyItem) && !currentMethodName.Equals("POST", StringComparison.InvariantCultureIgnoreCase) || 
                            currentMethodName.Equals("POST", StringComparison.InvariantCultureIgnoreCase) &&
                            context.Request.RawUrl.TrimEnd('/').EndsWith(googleNotificationsRelativeUrl, StringComparison.InvariantCultureIgnoreCase))
                        {
                            await methodHandler.ProcessRequestAsync(context, hierarchyItem);
                        }
                    }
                    finally
                    {
                        // Disposal happens here, before any catch block runs. The exception
                        // renderer and the outer finally therefore see an item that may already be
                        // disposed.
                        ReleaseItem(hierarchyItem);
                    }
                }
                catch (GalsaZa.WebDAV.Server.DavException davEx)
                {
                    context.Exception = davEx;
                    // After rendering, this path flushes the logs itself and returns, so the final
                    // flush at the end of the method is skipped.
                    await davEx.RenderAsync(ContextConverter.ConvertToDavContext(context), hierarchyItem, true);

                    if (responseLog != null && requestLog != null)
                    {
                        await this.FlushRequestAndResponseLogs(responseLog, requestLog, tick);
                    }

                    return;
                }
                catch (Exception ex)
                {
                    Logger.LogError("Execute failed.", ex);
                    try
                    {
                        context.Exception = ex;
                        // Setting the status and writing the body are wrapped in their own try, so
                        // a failure while finishing is only logged and cannot replace the original
                        // exception.
                        await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.INTERNAL_ERROR);
                        if (responseLog != null)
                        {
                            // The exception text is encoded with the engine's ContentEncoding,
                            // which the constructor sets to UTF-8, and written into the response
                            // body.
                            byte[] buffer = ContentEncoding.GetBytes(ex.ToString());
                            await responseLog.OutputStream.WriteAsync(buffer, 0, buffer.Length);                                
                        }
                    }
                    catch (Exception finishingResponseException)
                    {
                        Logger.LogError("Exception during response finishing", finishingResponseException);
                    }

                    // Both logs are null when the exception came before the decorators were built,
                    // for example from the guards or the handler lookup. In that case nothing is
                    // flushed.
                    if (responseLog != null && requestLog != null)
                    {
                        await this.FlushRequestAndResponseLogs(responseLog, requestLog, tick);                            
                    }

                    // Rethrowing through ExceptionDispatchInfo keeps the original stack trace for
                    // the caller.
                    ExceptionDispatchInfo.Capture(ex).Throw();
                }
            }
            finally
            {
                // This check runs on every exit path, including error paths, but only when the
                // resolved item implements ILock.
                if (hierarchyItem is ILock)
                    LicenseValidator.CheckLicenseModule(LicenseModule.Class2);
            }

            // This line is reached only after normal processing, so both decorators exist here.
            await FlushRequestAndResponseLogs(responseLog, requestLog, tick);
        }

        /// <summary>
        /// Adds headers for cross-origin requests.
        /// </summary>
        /// <param name="context">Context of the request.</param>
        private void AddCorsHeaders(ContextAsync<IHierarchyItemBase> context)
        {
            // An empty CorsAllowedFor turns CORS headers off entirely.
            if (string.IsNullOrEmpty(CorsAllowedFor))
            {
                return;
            }

            string origin;
            if (CorsAllowedFor.Equals("*"))
            {
                context.Request.Headers.TryGetValue("Origin", out origin);
                origin = string.IsNullOrEmpty(origin) ? "*" : origin.TrimEnd('/');
            }
            else
            {
                origin = CorsAllowedFor;
            }

            context.Response.AddHeader("Access-Control-Allow-Origin", origin);
            // The allowed methods are the dictionary keys in sorted order, including any added
            // through RegisterMethodHandler; with the defaults this is "GEDIT, GPREVIEW,
            // GREMOVEPREVIEW, GUNLOCK, OPTIONS, POST".
            context.Response.AddHeader("Access-Control-Allow-Methods", string.Join(", ", methodHandlers.Select(methodHandler => methodHandler.Key).ToArray()));
            context.Response.AddHeader("Access-Control-Allow-Credentials", "true");
        }

        /// <summary>
        /// Finishes the response and logs the request duration.
        /// </summary>
        /// <param name="response">Logging response.</param>
        /// <param name="request">Logging request.</param>
        /// <param name="startTicks">Tick count at the start of the request.</param>
        private async Task FlushRequestAndResponseLogs(FilterResponse response, FilterRequest request, int startTicks)
        {
            // Errors while finishing the response are logged and swallowed, so this method never
            // throws from the error paths in RunAsync.
            try
            {
                response.LogBody();
                await response.FinishWriting(response);
            }
            catch (Exception ex)
            {
                Logger.LogError("Finishing response failed.", ex);
            }

            // The duration is a difference of two TickCount values; start 1000 and now 1250 gives
            // 250ms. Unchecked int subtraction keeps the result correct even when the counter
            // wraps during the request.
            Logger.LogDebug(string.Format("----------------- GSuite Finished: {0} Took {1}ms --------{2}", DateTime.Now, Environment.TickCount - startTicks, Environment.NewLine));
        }

        /// <summary>
        /// Adds environment headers to the response when debug logging is enabled.
        /// </summary>
        /// <param name="response">Logging response.</param>
        private void InjectResponseHeaders(FilterResponse response)
        {
            // The version headers are sent only when debug logging is on.
            if (Logger.IsDebugEnabled)
            {
                // IntPtr.Size times 8 gives the process bitness, for example 8 bytes becomes
                // "64bit".
                response.AddResponseHeader("X-Env-Version", Environment.Version?.ToString() + " " + (IntPtr.Size * 8).ToString() + "bit");
                response.AddResponseHeader("X-OS-Version", Environment.OSVersion.VersionString);
            }
        }

        /// <summary>
        /// Disposes the item if it is disposable.
        /// </summary>
        /// <param name="item">Hierarchy item.</param>
        internal static void ReleaseItem(IHierarchyItemBase item)
        {
            // A null item, or one that does not implement IDisposable, is left alone.
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
                // Exceptions from Dispose are swallowed, so cleanup in RunAsync's finally cannot
                // hide the exception being handled.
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
        /// Decides whether response bodies are logged. GET uses the logger's LogGetResponseBody
        /// flag, and every other method uses the handler's own setting.
        /// </summary>
        private bool GetIsDebugEnabled(ContextAsync<IHierarchyItemBase> context, bool enableOutputDebugLoggingForMethod)
        {
            if (context.Request.HttpMethod.Equals("GET", StringComparison.OrdinalIgnoreCase))
            {
                return (Logger.LogFlags & LogFlagsEnum.LogGetResponseBody) != 0;
            }

            return enableOutputDebugLoggingForMethod;
        }

        /// <summary>
        /// Validates the license and adds the engine header to the response.
        /// </summary>
        /// <param name="response">Logging response.</param>
        private async Task CheckLicenseAsync(FilterResponse response)
        {
            // Any exception from license validation propagates into RunAsync's generic catch,
            // which produces a 500 response.
            await LicenseValidator.CheckLicenseIsValidAsync(License, new string[] { "GalsaZa GSuite Server .Net", "GalsaZa WebDAV Server .Net" });
            LicenseValidator.CheckLicenseModule(LicenseModule.GSuite);

            string version = typeof(GSuiteEngineAsync).GetTypeInfo().Assembly.GetName().Version.ToString();
            string engineHeader = "GalsaZa Server for GSuite .Net v" + version;

            // An empty license, or one containing "Evaluation", always gets the X-Engine header
            // with an evaluation suffix. Any other license gets the header only when debug logging
            // is on.
            if (string.IsNullOrEmpty(License) || License.IndexOf("Evaluation") != -1)
            {
                engineHeader += " (Evaluation License)";
                response.AddHeader("X-Engine", engineHeader);
            }
            else if (Logger.IsDebugEnabled)
            {
                response.AddResponseHeader("X-Engine", engineHeader);
            }
        }
    }

}
