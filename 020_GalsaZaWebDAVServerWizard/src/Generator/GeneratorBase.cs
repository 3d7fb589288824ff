using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Generator
{
    /// <summary>
    /// Base class for project generators
    /// </summary>
    public abstract class GeneratorBase
    {
        /// <summary>
        /// Created once per generator and never replaced; subclasses fill it in their constructors
        /// before Generate runs.
        /// </summary>
        private readonly ProcessingParams prms = new ProcessingParams();
        public ProcessingParams Params
        {
            get { return prms; }
        }
        /// <summary>
        /// Set by Generate when the npm step exits with a nonzero code; a failed fetch does not
        /// make Generate fail.
        /// </summary>
        public bool NpmCommandFailed { get; set; }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected GeneratorBase()
        {
        }
        #endregion

        /// <summary>
        /// Generate output
        /// </summary>
        /// <returns>Generation status</returns>
        public abstract bool Generate(object view);
    }
}
