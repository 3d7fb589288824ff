/*
 * DeltaV test items: a versionable file, its history folder placed beside it, and one file per
 * version. The file tracks its own checkout state and copies content to and from history versions.
 * The history names versions by position, and each version finds its neighbours by index among the
 * history's children. PutUnderVersionControlAsync must run first, since History is null until
 * then.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.Tests.EngineExtensions
{
    // A versionable file whose history is a folder next to it ("<name>.history/") holding one file per version.

    internal class VerFile : MemFile, IVersionableItem
    {
        public VerHistory History;
        public AutoVersion Auto = AutoVersion.CheckOutCheckIn;
        public string Comment = "", Creator = "";
        public VerFile(string name, string text) : base(name, text) { }

        public IHistory VersionHistory => History;
        public bool IsCheckedOut { get; private set; }
        public bool IsAutoCheckedOut { get; private set; }

        public Task PutUnderVersionControlAsync(bool enable)
        {
            // The history is a sibling of the file in its parent folder, named after the file, and
            // it starts with the current text as version 1.
            History = new VerHistory(Name + ".history", this);
            Parent.Put(History);
            History.Add(Text);
            return Task.CompletedTask;
        }

        public Task CheckOutAsync(bool isAutoCheckOut)
        {
            IsCheckedOut = true;
            IsAutoCheckedOut = isAutoCheckOut;
            return Task.CompletedTask;
        }

        public Task<string> CheckInAsync()
        {
            IsCheckedOut = false;
            // Appends the current text as the next version and returns that version's path, which
            // the CHECKIN test sees as Location; IsCheckedOut is not checked here.
            return Task.FromResult(History.Add(Text).Path);
        }

        public Task UnCheckOutAsync()
        {
            IsCheckedOut = false;
            // Restores the content of the newest version, discarding writes made since the
            // checkout.
            Data = ((MemFile)History.Children.Last()).Data;
            return Task.CompletedTask;
        }

        public Task UpdateToVersionAsync(IVersion version)
        {
            // The version must be a MemFile, and the history is left unchanged.
            Data = ((MemFile)version).Data;
            return Task.CompletedTask;
        }

        public Task SetAutoVersionAsync(AutoVersion value) { Auto = value; return Task.CompletedTask; }
        public Task<AutoVersion> GetAutoVersionAsync() => Task.FromResult(Auto);
        public Task SetCommentAsync(string comment) { Comment = comment; return Task.CompletedTask; }
        public Task<string> GetCommentAsync() => Task.FromResult(Comment);
        public Task SetCreatorDisplayNameAsync(string name) { Creator = name; return Task.CompletedTask; }
        public Task<string> GetCreatorDisplayNameAsync() => Task.FromResult(Creator);
    }

    internal class VerHistory : MemFolder, IHistory
    {
        public readonly VerFile Item;
        public VerHistory(string name, VerFile item) : base(name) { Item = item; }

        public VerVersion Add(string text)
        {
            // Versions are named by count plus one, so they run 1, 2, 3 and each name matches its
            // position.
            var v = new VerVersion((Children.Count + 1).ToString(), text, this);
            Put(v);
            return v;
        }

        /// <summary>
        /// Current is the last child and root is the first; both need a non-empty history, which
        /// PutUnderVersionControlAsync ensures.
        /// </summary>
        public Task<IVersion> GetCurrentVersionAsync() => Task.FromResult<IVersion>((VerVersion)Children.Last());
        public Task<IVersion> GetRootVersionAsync() => Task.FromResult<IVersion>((VerVersion)Children.First());
        public Task<IEnumerable<IVersion>> GetVersionSetAsync(IList<PropertyName> propNames) => Task.FromResult(Children.Cast<IVersion>());
    }

    internal class VerVersion : MemFile, IVersion
    {
        private readonly VerHistory history;
        public VerVersion(string name, string text, VerHistory history) : base(name, text) { this.history = history; }

        public string VersionName => "V" + Name;
        /// <summary>
        /// ElementAtOrDefault returns null off either end, so the root version has no predecessor
        /// and the newest version has no successor.
        /// </summary>
        private IVersion At(int delta) => history.Children.ElementAtOrDefault(history.Children.IndexOf(this) + delta) as IVersion;
        public Task<IVersion> GetSuccessorAsync() => Task.FromResult(At(1));
        public Task<IVersion> GetPredecessorAsync() => Task.FromResult(At(-1));
        public Task<IVersionableItem> GetVersionableItemAsync() => Task.FromResult<IVersionableItem>(history.Item);
        public Task SetCommentAsync(string comment) => Task.CompletedTask;
        /// <summary>
        /// Comments are derived from the name and setters are ignored, so version 2 always reports
        /// "version 2".
        /// </summary>
        public Task<string> GetCommentAsync() => Task.FromResult("version " + Name);
        public Task SetCreatorDisplayNameAsync(string name) => Task.CompletedTask;
        public Task<string> GetCreatorDisplayNameAsync() => Task.FromResult("tester");
    }
}
