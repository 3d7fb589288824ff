/*
 * Builds the wizard page for adding WebDAV to an ASP.NET project. On load it works out the
 * project's browse URL, either from Properties/launchSettings.json for .NET Core or from the
 * Visual Studio WebApplication.BrowseURL property, then shows it and fills a description template
 * with the server root. Once the window has rendered, a URL that points below the site root
 * triggers a warning. For a development-server project the user is offered a change of the virtual
 * path to "/", after which everything is recomputed. SetSettings validates the typed WebDAV path
 * and stores it in pParams.DavUrlPrefix. The browse URL is cached in _browseUrl; resetting it to
 * null forces a fresh lookup.
 */
using System;
using Window = System.Windows.Window;
using System.Linq;
using System.Windows;
using GalsaZa.WebDav.Server.SampleGenerator;
using EnvDTE;
namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
	/// <summary>
	/// Control wpf control for Step 2 of the Wizard
	/// </summary>
	public partial class StepAspNetControlWpf : XstepWpf
	{
		/// <summary>
		/// Visual Studio project whose properties supply the browse URL for non-Core projects and
		/// hold the development server settings that Form_Shown may change.
		/// </summary>
		private EnvDTE.Project project;

		/// <summary>
		/// Creates instance of this class
		/// </summary>
		/// <param name="processingParams">ProcessingParams object</param>
		/// <param name="project">Visual Studio project</param>
		/// <param name="helpUrl">Help URL</param>
		public StepAspNetControlWpf(ProcessingParams processingParams, EnvDTE.Project project, Uri helpUrl) : base(helpUrl)
		{
			this.project = project;
			this.InitializeComponents();
			pParams = processingParams;
		}

		/// <summary>
		/// Initialize component
		/// </summary>
		protected virtual void InitializeComponents()
		{
			this.InitializeComponent();
		}
		public void StepAspNetControl_Load(object sender, RoutedEventArgs e)
		{
			// Keeps the original description text as a format template before it is first filled,
			// so every later call to FillParamsAndLayoutControls formats the template and not
			// already substituted text.
			descriptionSave = lbDescription.Text;
			FillParamsAndLayoutControls();

			// Hooks ContentRendered so the non-root prompts only appear after the wizard window is
			// visible.
			Window parent = Window.GetWindow(this);
			parent.ContentRendered += new EventHandler(Form_Shown);
		}


		/// <summary>
		/// Fills pParams from controls on this page, updates controls.
		/// </summary>
		private void FillParamsAndLayoutControls()
		{
			pParams.BrowseUrl = GetBrowseUrl();
			lbBrowseUrl.Content = pParams.BrowseUrl?.TrimEnd('/') + "/";

			lbDescription.Text = string.Format(descriptionSave, GetServerRoot(pParams.BrowseUrl));
			// The description is only shown for non-Core projects that already run on the site
			// root.
			lbDescription.Visibility = !pParams.IsNetCore && !IsProjectNonRoot() ? Visibility.Visible : Visibility.Collapsed;
		}

		private void Form_Shown(object sender, EventArgs e)
		{
			// Root projects need no prompt; for non-root WebApplication projects, IIS-hosted ones
			// and those without a development server command line only get a warning, while
			// development-server projects are offered the fix.
			if (!IsProjectNonRoot())
				return;

			if (project.GetProjectTypeGuids().Contains(EnvDTEProjectType.WebApplication))
			{
				if ((bool)project.Properties.Item("WebApplication.UseIIS").Value == true)
				{
					ServerVirtualPathWarning();
				}
				else if (!string.IsNullOrEmpty((string)project.Properties.Item("WebApplication.DevelopmentServerCommandLine").Value))
				{
					if (FixServerVirtualPath() == MessageBoxResult.Yes)
					{
						project.Properties.Item("WebApplication.DevelopmentServerVPath").Value = "/";
						// Clears the cached URL so FillParamsAndLayoutControls reads
						// WebApplication.BrowseURL again after the virtual path change.
						_browseUrl = null;
						FillParamsAndLayoutControls();
					}
				}
				else
				{
					ServerVirtualPathWarning();
				}
			}
		}

		/// <summary>
		/// {0} is the project's browse URL and {1} the server root with one trailing slash.
		/// </summary>
		const string nonRootSiteMessageCanFix = "The Wizard has detected that your web project is non-root:\n\n{0}\n\nMicrosoft Office and other WebDAV clients may not function with non-root WebDAV server. Microsoft Office may open documents as read-only. It submits OPTIONS and PROPFIND requests to site root ({1}) and require the server to respond properly to those requests.\n\nIt is recommended to configure your project to run on site root ({1}) before adding WebDAV support.\n\nSet the Visual Studio Development Sever Virtual Path to '/'?";
		const string nonRootSiteMessageCanNotFix = "The Wizard has detected that your web project is non-root:\n\n{0}\n\nMicrosoft Office and other WebDAV clients may not function with non-root WebDAV server. Microsoft Office may open documents as read-only. It submits OPTIONS and PROPFIND requests to site root ({1}) and require the server to respond properly to those requests.\n\nIt is recommended to configure your project to run on site root ({1}) before adding WebDAV support. Continue this Wizard?";

		/// <summary>
		/// Shown when the path cannot be changed by the wizard; any answer other than Yes closes
		/// the window hosting this page.
		/// </summary>
		private void ServerVirtualPathWarning()
		{
			string err1 = string.Format(nonRootSiteMessageCanNotFix, GetBrowseUrl(), GetServerRoot().TrimEnd('/') + "/");
			var ms1 = MessageBox.Show(err1, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
			if (ms1 != MessageBoxResult.Yes)
				Window.GetWindow(this).Close();
		}

		/// <summary>
		/// Cancel closes the hosting window; Yes or No is returned, and Form_Shown applies the fix
		/// only on Yes, so No continues unchanged.
		/// </summary>
		private MessageBoxResult FixServerVirtualPath()
		{
			string err = string.Format(nonRootSiteMessageCanFix, GetBrowseUrl(), GetServerRoot().TrimEnd('/') + "/");
			var ms = MessageBox.Show(err, string.Empty, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
			if (ms == MessageBoxResult.Cancel)
				Window.GetWindow(this).Close();
			return ms;
		}

		private string GetServerRoot(string browseUrl = null)
		{
			browseUrl = !string.IsNullOrEmpty(browseUrl) ? browseUrl : GetBrowseUrl();
			// find index of third ocurrense of '/'.
			int index = browseUrl?.Length >= 8 ? browseUrl.IndexOf('/', 8) : -1;
			if (index == -1)
				return browseUrl;

			// get leftmost part of the string
			return browseUrl.Substring(0, index + 1);
			}

		/// <summary>
		/// Cached browse URL; null means not yet found, and an empty string means the .NET Core
		/// lookup failed.
		/// </summary>
		private string _browseUrl;
		private string GetBrowseUrl()
		{
			if (_browseUrl != null)
				return _browseUrl;

			if(pParams.IsNetCore)
			{
				try
				{
					// For .NET Core a missing Properties folder, or any exception while reading or
					// navigating the JSON (such as an absent iisSettings section), caches an empty
					// string.
					var dirInfo = new System.IO.DirectoryInfo(System.IO.Path.Combine(pParams.ProjectRootFolder, "Properties"));
					if (!dirInfo.Exists)
					{
						return _browseUrl = string.Empty;
					}
					// The file name is matched case-insensitively.
					var file = dirInfo.EnumerateFiles().FirstOrDefault(fi => fi.Name.ToLowerInvariant() == "launchsettings.json");
					if (file != null)
					{
						dynamic jsonData = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file.FullName));
						return _browseUrl = jsonData.iisSettings.iisExpress.applicationUrl;
					}
				}
				catch (Exception)
				{
					return _browseUrl = string.Empty;
				}
				// Reached only when launchSettings.json is absent; _browseUrl is still null here,
				// so the next call searches again.
				return _browseUrl;
			}

			// Non-Core projects must be WebApplication projects; any other type throws.
			if (project.GetProjectTypeGuids().Contains(EnvDTEProjectType.WebApplication))
				return _browseUrl = (string)project.Properties.Item("WebApplication.BrowseURL").Value;

			throw new ApplicationException("Incorrect project type.");
		}

		private bool IsProjectNonRoot()
		{
			string url = GetBrowseUrl();

			int index = url?.Length >= 8 ? url.IndexOf('/', 8) : -1;
			if (index == -1)
				return false;

			if (index == url.Length - 1)
				return false;
			else
				return true;
		}

		public override bool SetSettings()
		{
			// Spaces and slashes are stripped from both ends, e.g. " /dav/ " becomes "dav".
			string webDavServerHttpPath = tbWebDavServerHttpPath.Text.Trim(' ', '/', '\\');
			// Hides any error left from a previous attempt before validating again.
			lblHttpPathError.Visibility = Visibility.Collapsed;

			if (string.IsNullOrEmpty(webDavServerHttpPath))
			{
				lblHttpPathError.Visibility = Visibility.Visible;
				lblHttpPathError.Text = errorPathEmpty;
				return false;
			}

			// A path with '%' hits this prompt and the next one, so it is stored only if both
			// answers are Yes; a path with only '&' gets the second prompt alone. Both prompts
			// show the untrimmed text box value.
			if (webDavServerHttpPath.Contains("%"))
			{
				var ms = MessageBox.Show(string.Format(warningPercent, tbWebDavServerHttpPath.Text), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
				if (ms == MessageBoxResult.No)
					return false;
			}
			if (webDavServerHttpPath.IndexOfAny(new char[] { '%', '&' }) != -1)
			{
				var ms = MessageBox.Show(string.Format(warningAmp, tbWebDavServerHttpPath.Text), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
				if (ms == MessageBoxResult.No)
					return false;
			}

			// Stores the trimmed path, not the raw text box value.
			pParams.DavUrlPrefix = webDavServerHttpPath;
			return true;
		}


		const string errorPathEmpty = "The WebDAV location path cannot be empty. If you wish to dedicate entire website to WebDAV use the Visual C# -> Web -> “ASP.NET WebDAV Server Application” wizard instead.";
		const string warningPercent = "You should not escape any characters in WebDAV path field. If you wish to specify any special characters you must specify them as is. For example to specify 'My Folder' do not write 'My%20Folder', write 'My Folder' instead.\n\nNote that Microsoft Windows Shell (miniredirector) does not support '%' in WebDAV item names. You cannot name your items as 'Some%Folder'\n\nUse '{0}' as your WebDAV server location?";
		const string warningAmp = "To allow '&' and '%' in ASP.NET 2.0, IIS 7 the 'VerificationCompatibility'= dword:00000001 must be set under the key: HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\ASP.NET\n\nTo allow '&' and '%' in ASP.NET 4.x set the configuration\\system.web\\httpRuntime@requestPathInvalidCharacters = '' in web.config.\n\nUse '{0}' as your WebDAV server location?";

		private string descriptionSave;
	}

}
