/*
 * Lists three hosting choices numbered 0 to 2, with IIS as the zero and default value.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	public enum HostingEnvironment{
		IIS, Listener, NetCore
	}
}
