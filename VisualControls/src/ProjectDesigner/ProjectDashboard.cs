using System;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.ProjectDesigner
{
    using Project = IXRARIX.Project.Project;

    /// <summary>
    /// The backstage Project page: the open project's title, number, customer, address and
    /// summary, editable in place, and the signed-in user with a button to sign in again.
    /// Edits are written to the project when the backstage closes or the project is saved.
    /// </summary>
    public class ProjectDashboard : UserControl
    {
        private readonly TableLayoutPanel table = new TableLayoutPanel();
        private readonly TextBox txtTitle = new TextBox();
        private readonly TextBox txtNumber = new TextBox();
        private readonly TextBox txtPreparedFor = new TextBox();
        private readonly TextBox txtStreet = new TextBox();
        private readonly TextBox txtCity = new TextBox();
        private readonly TextBox txtState = new TextBox();
        private readonly TextBox txtSummary = new TextBox();
        private readonly Label lblUser = new Label();
        private readonly Button btnUserLogin = new Button();
        private bool isDirty;

        /// <summary>Raised when the user asks to sign in.</summary>
        public event EventHandler UserLoginClcked;

        /// <summary>While false, changes to the fields are not taken as edits.</summary>
        public bool EnableEvents { get; set; } = true;

        public ProjectDashboard()
        {
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow("Title", txtTitle);
            AddRow("Project number", txtNumber);
            AddRow("Prepared for", txtPreparedFor);
            AddRow("Street", txtStreet);
            AddRow("City", txtCity);
            AddRow("State", txtState);
            txtSummary.Multiline = true;
            txtSummary.Height = 80;
            AddRow("Summary", txtSummary);
            lblUser.AutoSize = true;
            AddRow("User", lblUser);
            btnUserLogin.Text = "User login";
            btnUserLogin.AutoSize = true;
            btnUserLogin.Click += (s, e) => UserLoginClcked?.Invoke(this, e);
            AddRow("", btnUserLogin);
            Controls.Add(table);
        }

        private void AddRow(string caption, Control field)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, table.RowCount);
            if (field is TextBox box)
            {
                box.Width = 420;
                box.TextChanged += (s, e) => { if (EnableEvents) isDirty = true; };
            }
            table.Controls.Add(field, 1, table.RowCount);
            table.RowCount++;
        }

        /// <summary>Shows the signed-in user.</summary>
        public void InitProjectDashBoard()
        {
            var user = Project.Instance?.settings?.User;
            lblUser.Text = user == null || string.IsNullOrEmpty(user.UserName)
                ? "Not signed in"
                : user.UserName + (string.IsNullOrEmpty(user.AgencyName) ? "" : " (" + user.AgencyName + ")");
        }

        /// <summary>Fills the fields from the open project, dropping unsaved edits.</summary>
        public void UpdateDashboard()
        {
            var props = Project.Instance?.Properties;
            bool events = EnableEvents;
            EnableEvents = false;
            txtTitle.Text = props?.Title ?? "";
            txtNumber.Text = props?.ProjectNumber ?? "";
            txtPreparedFor.Text = props?.PreparedFor ?? "";
            txtStreet.Text = props?.Street ?? "";
            txtCity.Text = props?.City ?? "";
            txtState.Text = props?.State ?? "";
            txtSummary.Text = props?.Summary ?? "";
            EnableEvents = events;
            isDirty = false;
            InitProjectDashBoard();
        }

        /// <summary>Writes the edited fields to the open project.</summary>
        public void UpdateProjectIfDirty()
        {
            var props = Project.Instance?.Properties;
            if (!isDirty || props == null)
            {
                return;
            }
            props.Title = txtTitle.Text;
            props.ProjectNumber = txtNumber.Text;
            props.PreparedFor = txtPreparedFor.Text;
            props.Street = txtStreet.Text;
            props.City = txtCity.Text;
            props.State = txtState.Text;
            props.Summary = txtSummary.Text;
            isDirty = false;
            Project.Instance.IsDirty = true;
        }

        /// <summary>Commits the edits before the project in the scratch folder is saved.</summary>
        public void SaveDashBoard(string scratchDirectory)
        {
            UpdateProjectIfDirty();
        }

        public void ApplyUserSettings(ApplicationSettings settings)
        {
            settings?.ThemeAllControls(this);
        }
    }
}
