/*
 * Base for generators: holds one ProcessingParams instance that subclasses fill in before Generate
 * uses it.
 */
using GalsaZa.WebDav.Server.SampleGenerator5_6_3502;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12.Generator
{
	public abstract class GeneratorBase
	{
		private readonly ProcessingParams prms = new ProcessingParams();

		protected GeneratorBase()
		{
		}

		public ProcessingParams Params
		{
			get { return prms; }
		}

		public abstract bool Generate(object view);
	}
}
