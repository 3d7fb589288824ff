using System;
using System.Windows.Controls;
using System.Diagnostics;
using System.Web;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Interaction logic for TweetControlWpf.xaml
    /// </summary>
    public partial class TweetControlWpf : XstepWpf
    {
        /// <summary>
        /// Default Twitter Tweet.
        /// </summary>
        string TweetText = "Just started creating WebDAV server using Contoso WebDAV Server Engine: http://www.webdav-engine.example/server/";
        /// <summary>
        /// Initializes a new instance of the <see cref="TweetControlWpf" /> class.
        /// </summary>
        /// <param name="helpUrl">URL that will be openend on help link click.</param>
        public TweetControlWpf(Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates tbTweetText.
            tbTweetText.Text = TweetText;
        }

        /// <summary>
        /// Called when the "Tweet" button is pressed.
        /// Opens web browser and posts Tweet.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void btnTweet_Click(object sender, EventArgs e)
        {
            // UrlEncode keeps spaces, '&' and '#' in the edited text from breaking the query
            // string.
            var tweetText = HttpUtility.UrlEncode(tbTweetText.Text);
            // On .NET Framework, Process.Start with a URL opens it in the default browser.
            Process.Start("https://twitter.com/intent/tweet?source=webclient&text=" + tweetText);
        }

        /// <summary>
        /// Performs custom button configuration on the wizard form.
        /// </summary>
        /// <param name="btnBack">"Back" button.</param>
        /// <param name="btnNext">"Next" button.</param>
        /// <param name="btnCancel">"Cancel" / "Close" button.</param>
        public override void SetButtons(Button btnBack, Button btnNext, Button btnCancel)
        {
            btnBack.IsEnabled = btnNext.IsEnabled = false;
            // Hidden, not Collapsed, so the Close button keeps its position.
            btnBack.Visibility = btnNext.Visibility = System.Windows.Visibility.Hidden;
            btnCancel.IsEnabled = true;
            // Close is the only way to leave this final step.
            btnCancel.Content = "Close";
        }

    }
}
