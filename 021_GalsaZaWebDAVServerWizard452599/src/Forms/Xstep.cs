using System;
using System.Linq;
using GalsaZa.WebDav.Server.SampleGenerator4_5_2599;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard4_5_2599.Forms
{
    /// <summary>
    /// Base class for steps.
    /// </summary>
    public class Xstep : UserControl
    {
        /// <summary>
        /// Global params.
        /// </summary>
        protected ProcessingParams pParams;

        /// <summary>
        /// Gets Uri of the help page to be displayed when user clicks Help button.
        /// </summary>
        public Uri HelpUri { get; private set; }

        /// <summary>
        /// The parameterless constructor is private, so derived steps must call the Uri constructor
        /// and every step gets a help page. Windows Forms designers need a parameterless
        /// constructor, so a designable subclass would have to supply its own.
        /// </summary>
        private Xstep() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Xstep"/> class. 
        /// </summary>
        /// <param name="helpUrl">Uri of the help page.</param>
        public Xstep(Uri helpUrl)
        {
            // Stored as given; the setter is private, so the help page cannot change after
            // construction. Null is not rejected here.
            HelpUri = helpUrl;
        }

        /// <summary>
        /// Extracts the necessary information from the fields on the form.
        /// </summary>
        public virtual bool SetSettings() { return true; }

        /// <summary>
        /// This method will be called each time an Xstep is displayed.
        /// </summary>
        public virtual void Entering() { }

        /// <summary>
        /// Sets custom Next and Back buttons captions if required.
        /// </summary>
        /// <param name="btnBack">Back button.</param>
        /// <param name="btnNext">Next button.</param>
        /// <param name="btnCancel">Cancel button.</param>
        public virtual void SetButtons(Button btnBack, Button btnNext, Button btnCancel) { }
    }
}
