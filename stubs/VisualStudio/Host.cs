// Part of the Visual Studio stand-in (Visual Studio can't be had here): the host itself. Its DTE
// (EnvDTE.DTE, EnvDTE80.DTE2 and the OLE service provider) gives the version, the open solution,
// the selected projects, the named commands, the menus and Solution Explorer; the service
// provider answers the shell services the callers ask for (IVsSolution, the component model with
// the NuGet installer, the activity log, the shell's registry root). Add-ins and packages are
// loaded and their commands run as Visual Studio does it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell.Interop;
using NuGet.VisualStudio;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IOleCommandTarget = Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget;

namespace VisualStudio.StandIn
{
    public class VisualStudioHost
    {
        /// <summary>The automation object handed to add-ins, wizards and packages.</summary>
        public readonly DTE Dte;
        public readonly SolutionModel Solution;
        /// <summary>NuGet's installer service: records the packages asked for.</summary>
        public readonly VsPackageInstaller Installer = new VsPackageInstaller();
        /// <summary>Entries written to the activity log.</summary>
        public readonly List<string> ActivityLog = new List<string>();

        readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();
        readonly Dictionary<string, CommandBarModel> bars = new Dictionary<string, CommandBarModel>();
        readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
        readonly Dictionary<string, IDTCommandTarget> commandTargets = new Dictionary<string, IDTCommandTarget>();
        object[] selected = new object[0];
        readonly SolutionExplorerModel explorer;

        public VisualStudioHost(string version)
        {
            Version = version;
            Dte = Proxy.Of<DTE>(this, typeof(DTE2), typeof(IOleServiceProvider));
            Solution = new SolutionModel(this);
            explorer = new SolutionExplorerModel(this);
            foreach (string bar in new[] { "Project", "Web Project Folder" })
                bars.Add(bar, new CommandBarModel(bar));
            services[typeof(SDTE).GUID] = Dte;
            services[typeof(SVsSolution).GUID] = Proxy.Of<IVsSolution>(Solution);
            services[typeof(SComponentModel).GUID] = Proxy.Of<IComponentModel>(this);
            services[typeof(SVsActivityLog).GUID] = Proxy.Of<IVsActivityLog>(this);
            services[typeof(SLocalRegistry).GUID] = Proxy.Of<ILocalRegistry2>(this);
            // the shell reads its UI thread from the WPF application (see stubs/VisualStudio/PresentationFramework)
            new System.Windows.Application();
            // each stand-in runs on the thread that starts it: the shell reads the UI thread anew
            typeof(Microsoft.VisualStudio.Shell.ThreadHelper).GetField("uiThreadDispatcher", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // the shell's global service provider (Package.GetGlobalService) is process-wide: it
            // reaches the Visual Studio started last
            bool first = Current == null;
            Current = this;
            if (first)
                Microsoft.VisualStudio.Shell.ServiceProvider.CreateFromSetSite(Proxy.Of<IOleServiceProvider>(new CurrentServices()));
        }

        /// <summary>The Visual Studio started last.</summary>
        public static VisualStudioHost Current { get; private set; }

        class CurrentServices
        {
            public int QueryService(ref Guid service, ref Guid iid, out IntPtr result)
            {
                return Current.QueryService(ref service, ref iid, out result);
            }
        }

        // ---- DTE / DTE2 ----
        public string Version { get; private set; }
        public DTE DTE { get { return Dte; } }
        public EnvDTE.Solution get_Solution() { return Solution.Proxy; }
        public object ActiveSolutionProjects { get { return selected; } }
        public Commands Commands { get { return Proxy.Of<Commands>(this, typeof(Commands2)); } }
        public EnvDTE.Windows Windows { get { return Proxy.Of<EnvDTE.Windows>(explorer); } }
        public bool SuppressUI { get; set; }
        public object CommandBars { get { return Proxy.Of<CommandBars>(this); } }

        /// <summary>Selects projects in Solution Explorer.</summary>
        public void Select(params Project[] projects)
        {
            selected = projects;
        }

        // ---- OLE service provider ----
        public int QueryService(ref Guid service, ref Guid iid, out IntPtr result)
        {
            object found;
            result = services.TryGetValue(service, out found) ? Marshal.GetIUnknownForObject(found) : IntPtr.Zero;
            return found == null ? unchecked((int)0x80004002) : 0; // E_NOINTERFACE
        }

        // ---- component model (MEF) ----
        public T GetService<T>() where T : class
        {
            if (Installer is T)
                return Installer as T;
            throw new NotSupportedException(typeof(T).Name + " is not exported by the Visual Studio stand-in.");
        }

        // ---- activity log ----
        public int LogEntry(uint type, string source, string description)
        {
            ActivityLog.Add(source + ": " + description);
            return 0;
        }

        // ---- local registry: the registry root of this Visual Studio version ----
        public int GetLocalRegistryRoot(out string root)
        {
            root = @"Software\Microsoft\VisualStudio\" + Version + "_Config";
            return 0;
        }

        // ---- add-ins, packages and their commands ----

        /// <summary>Creates the add-in class registered under its ProgID and connects it, as on start-up.</summary>
        public object LoadAddIn(Type connectType)
        {
            object addIn = Activator.CreateInstance(connectType);
            string progId = ((ProgIdAttribute)connectType.GetCustomAttributes(typeof(ProgIdAttribute), false).Single()).Value;
            Array custom = new object[0];
            ((IDTExtensibility2)addIn).OnConnection(Dte, ext_ConnectMode.ext_cm_Startup, Proxy.Of<AddIn>(new AddInModel(progId, addIn)), ref custom);
            return addIn;
        }

        /// <summary>Sites a package; the shell then runs its Initialize.</summary>
        public void LoadPackage(IVsPackage package)
        {
            package.SetSite(Proxy.Of<IOleServiceProvider>(this));
        }

        /// <summary>Runs a package's menu command, as a click on its menu item does.</summary>
        public void ExecPackageCommand(object package, Guid group, uint id)
        {
            int hr = ((IOleCommandTarget)package).Exec(ref group, id, 0, IntPtr.Zero, IntPtr.Zero);
            Marshal.ThrowExceptionForHR(hr);
        }

        /// <summary>Asks the command's add-in for its state, as Visual Studio does before showing a menu.</summary>
        public vsCommandStatus QueryStatus(string name)
        {
            vsCommandStatus status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
            object text = null;
            commandTargets[name].QueryStatus(name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            return status;
        }

        // Commands / Commands2
        public Command Item(object index, int id)
        {
            Command command;
            if (!commands.TryGetValue(index as string ?? "", out command))
                throw new ArgumentException("Command \"" + index + "\" is not available.");
            return command;
        }

        public Command AddNamedCommand2(AddIn addIn, string name, string buttonText, string tooltip, bool msoButton, object bitmap, ref object[] contextGuids, int status, int style, vsCommandControlType type)
        {
            CommandModel model = new CommandModel(this, addIn.ProgID + "." + name, buttonText, commands.Count + 1);
            commands.Add(model.Name, Proxy.Of<Command>(model));
            commandTargets[model.Name] = (IDTCommandTarget)addIn.Object;
            return commands[model.Name];
        }

        public void CommandInfo(object control, out string guid, out int id)
        {
            CommandModel command = ((CommandBarControlModel)Proxy.Target(control)).Command;
            guid = CommandModel.AddInCommandSet.ToString("B");
            id = command.ID;
        }

        // CommandBars
        public CommandBar get_Item(object name)
        {
            CommandBarModel bar;
            if (!bars.TryGetValue(name as string ?? "", out bar))
                throw new ArgumentException("Command bar \"" + name + "\" does not exist.");
            return bar.Proxy;
        }

        internal void Delete(CommandModel command)
        {
            commands.Remove(command.Name);
            commandTargets.Remove(command.Name);
            foreach (CommandBarModel bar in bars.Values)
                bar.Controls.RemoveAll(c => c.Command == command);
        }
    }

    public class AddInModel
    {
        public AddInModel(string progId, object addIn)
        {
            ProgID = progId;
            Object = addIn;
        }

        public string ProgID { get; private set; }
        public object Object { get; set; }
    }

    public class CommandModel
    {
        /// <summary>Command set of the commands add-ins name.</summary>
        public static readonly Guid AddInCommandSet = new Guid("{1E58696E-C90F-11D2-AAB2-00C04F688DDE}");
        readonly VisualStudioHost host;

        public CommandModel(VisualStudioHost host, string name, string buttonText, int id)
        {
            this.host = host;
            Name = name;
            ButtonText = buttonText;
            ID = id;
        }

        public string Name { get; private set; }
        public string ButtonText { get; private set; }
        public int ID { get; private set; }

        public object AddControl(object owner, int position)
        {
            CommandBarModel bar = (CommandBarModel)Proxy.Target(owner);
            CommandBarControlModel control = new CommandBarControlModel(bar, this);
            bar.Controls.Insert(Math.Min(Math.Max(position, 1), bar.Controls.Count + 1) - 1, control);
            return control.Proxy;
        }

        public void Delete()
        {
            host.Delete(this);
        }
    }

    public class CommandBarModel
    {
        public readonly List<CommandBarControlModel> Controls = new List<CommandBarControlModel>();
        public readonly CommandBar Proxy;

        public CommandBarModel(string name)
        {
            Name = name;
            Proxy = StandIn.Proxy.Of<CommandBar>(this);
        }

        public string Name { get; private set; }

        public CommandBarControls get_Controls()
        {
            return StandIn.Proxy.Of<CommandBarControls>(this);
        }

        // CommandBarControls
        public int Count { get { return Controls.Count; } }

        public CommandBarControl get_Item(object index)
        {
            return Controls[Convert.ToInt32(index) - 1].Proxy;
        }

        public IEnumerator GetEnumerator()
        {
            return Controls.Select(c => c.Proxy).ToList().GetEnumerator();
        }
    }

    public class CommandBarControlModel
    {
        public readonly CommandBarModel Bar;
        public readonly CommandModel Command;
        public readonly CommandBarControl Proxy;

        public CommandBarControlModel(CommandBarModel bar, CommandModel command)
        {
            Bar = bar;
            Command = command;
            Caption = command.ButtonText;
            Proxy = StandIn.Proxy.Of<CommandBarControl>(this);
        }

        public string Caption { get; set; }
        public bool BeginGroup { get; set; }
        public int Index { get { return Bar.Controls.IndexOf(this) + 1; } }
    }
}
