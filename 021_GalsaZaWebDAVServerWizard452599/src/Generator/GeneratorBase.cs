using GalsaZa.WebDav.Server.SampleGenerator4_5_2599;

namespace GalsaZa.WebDAV.Server.Wizard4_5_2599.Generator
{
    /// <summary>
    /// The base implementation of the project generator.
    /// </summary>
    public abstract class GeneratorBase
    {
        /// <summary>
        /// Created once per generator and never replaced, since the field is readonly, so callers
        /// configure this same instance through Params before calling Generate.
        /// </summary>
        private readonly ProcessingParams prms = new ProcessingParams();

        /// <summary>
        /// Gets the generator parameters.
        /// </summary>
        /// <value>
        /// The generator parameters.
        /// </value>
        /// <remarks>
        /// Use this property to get a reference to the generator parameters and 
        /// to configure the generator with the parameters it will be using.
        /// </remarks>
        public ProcessingParams Params
        {
            // Returns the live instance rather than a copy, so settings assigned through it reach
            // the generator.
            get { return prms; }
        }

        /// <summary>
        /// This method will generate the project.
        /// </summary>
        /// <param name="view">A reference to the generator progress view.</param>
        /// <returns>Returns <code>true</code> if no error occurred.</returns>
        public abstract bool Generate(object view);
    }
}
