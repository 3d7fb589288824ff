// Stand-in for CubicOrange's DirectoryObjectPickerDialog (Windows' object picker), which no
// package serves. A small WinForms dialog where the account name is typed; only the members the
// ACL steps call.
using System;
using System.Windows.Forms;

namespace CubicOrange.Windows.Forms.ActiveDirectory
{
    [Flags]
    public enum ObjectTypes
    {
        None = 0,
        Users = 1,
        Groups = 2,
        Computers = 4,
        All = Users | Groups | Computers,
    }

    [Flags]
    public enum Locations
    {
        None = 0,
        LocalComputer = 1,
        JoinedDomain = 2,
        All = LocalComputer | JoinedDomain,
    }

    /// <summary>The account chosen in the dialog.</summary>
    public class DirectoryObject
    {
        public DirectoryObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Asks for one account name; SelectedObject holds it after OK.</summary>
    public class DirectoryObjectPickerDialog
    {
        public ObjectTypes AllowedObjectTypes { get; set; }
        public ObjectTypes DefaultObjectTypes { get; set; }
        public Locations AllowedLocations { get; set; }
        public Locations DefaultLocations { get; set; }
        public bool MultiSelect { get; set; }
        public string TargetComputer { get; set; }
        public DirectoryObject SelectedObject { get; private set; }

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// Only DefaultObjectTypes is read, and only for the title. MultiSelect and the other
        /// settings are ignored, and the typed text is not looked up. Windows' object picker, by
        /// contrast, filters by those settings and returns accounts it has resolved.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (Form form = new Form())
            {
                TextBox tbName = new TextBox { Left = 10, Top = 30, Width = 260 };
                Button btnOk = new Button { Text = "OK", Left = 110, Top = 60, DialogResult = DialogResult.OK };
                Button btnCancel = new Button { Text = "Cancel", Left = 195, Top = 60, DialogResult = DialogResult.Cancel };
                form.Text = "Select " + DefaultObjectTypes;
                form.ClientSize = new System.Drawing.Size(280, 95);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.Controls.Add(new Label { Text = "Enter the object name:", Left = 10, Top = 8, Width = 260 });
                form.Controls.AddRange(new Control[] { tbName, btnOk, btnCancel });
                form.AcceptButton = btnOk;
                form.CancelButton = btnCancel;

                DialogResult result = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                SelectedObject = result == DialogResult.OK && tbName.Text.Trim().Length > 0 ? new DirectoryObject(tbName.Text.Trim()) : null;
                return result;
            }
        }
    }
}
