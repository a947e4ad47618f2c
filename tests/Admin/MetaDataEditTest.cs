/*
 * Drives the Admin tool's custom field editor for bugs on a new Access database that the wizard
 * creates without sample data, in a temp folder for each test. The constructor hosts the editor in
 * a shown form on the UI thread. Each test runs inside Ui.Run and clicks buttons through helpers
 * that answer the modal dialogs those buttons open, then checks the result by reading metadata
 * back from the database rather than from the control. Dispose closes the form, disconnects and
 * removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Admin;
using MiveRa;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.UI;
using Xunit;

namespace BugTracker.Tests.Admin
{
    /// <summary>
    /// The custom field editor for bugs on a database made by the wizard, through its buttons and
    /// the dialogs they open; the database is read back for the result.
    /// </summary>
    public class MetaDataEditTest : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "admin-" + Guid.NewGuid().ToString("N"));
        readonly IDataAccess _da;
        Form _host;
        MetaDataEditControl _editor;

        public MetaDataEditTest()
        {
            Directory.CreateDirectory(_dir);
            DBParam param = new DBParam();
            // This wizard overload returns the connection string used for the data access.
            param.ConnectionString = Ui.Run(() => WizardUser.CreateAccessDatabase(Path.Combine(_dir, "bugs.mdb"), false));
            param.DatabaseType = DatabaseType.MSACCESS;
            _da = DataAccessFactory.CreateDataAccess(param);
            // The form and editor are created on the UI thread; DoEvents lets the shown form
            // handle its pending messages before a test starts.
            Ui.Run(() =>
            {
                _host = new Form();
                _editor = new MetaDataEditControl();
                _editor.DataAccess = _da;
                _editor.ListType = EnumListType.Bug;
                _editor.Dock = DockStyle.Fill;
                _host.Controls.Add(_editor);
                _host.Show();
                Application.DoEvents();
            });
        }

        public void Dispose()
        {
            // The form is disposed on the UI thread, and Settle runs the pending messages before
            // the connection is closed and the folder removed.
            Ui.Run(() => { _host.Dispose(); Ui.Settle(); });
            _da.Disconnect();
            Directory.Delete(_dir, true);
        }

        MetaDataGroups Groups
        {
            // Each read queries the database, so it reflects the editor's latest writes, not the
            // control's state.
            get { return _da.GetMetaDatasFromDB(EnumListType.Bug).Second; }
        }

        MetaData Field(string fieldName)
        {
            // Returns null when no field has that name. The match is exact, and tests find
            // "colour" after entering "Colour", so field names come back lower-cased.
            return _da.GetMetaDatasFromDB(EnumListType.Bug).First.FirstOrDefault(m => m.FieldName == fieldName);
        }

        ListBox List(string name)
        {
            return Ui.Find<ListBox>(_editor, name);
        }

        List<string> Click(string button, Action<Form> fill)
        {
            // Dialogs titled Error, Warn or Confirm are answered Yes; any other dialog is handed
            // to fill. The returned list holds the titles of the dialogs shown, in order.
            return Ui.Answering(d => { if (d.Text == "Error" || d.Text == "Warn" || d.Text == "Confirm") Ui.Yes(d); else fill(d); },
                Ui.Find<Button>(_editor, button).PerformClick);
        }

        List<string> EditGroup(string button, string name)
        {
            // Sets the group name and closes the dialog with OK through its DialogResult.
            return Click(button, d => { ((GroupEditForm)d).GroupName = name; d.DialogResult = DialogResult.OK; });
        }

        /// <summary>Opens the field form with the button, lets fill set its fields, presses OK (from the
        /// message loop, so that a message box it shows is answered too).</summary>
        List<string> EditField(string button, Action<Form> fill)
        {
            // The OK click is queued with BeginInvoke, so it runs after fill returns, from the
            // dialog's own message loop.
            return Click(button, d => { fill(d); d.BeginInvoke((Action)Ui.Find<Button>(d, "_btnOK").PerformClick); });
        }

        static void AddValue(Form d, string value, bool isDefault)
        {
            Ui.Find<TextBox>(d, "_txtValue").Text = value;
            Ui.Find<CheckBox>(d, "_chkDefault").Checked = isDefault;
            Ui.Find<Button>(d, "_btnAddValue").PerformClick();
        }

        /// <summary>Adds the pick list field "colour" (Red as default, Green) to the selected group.</summary>
        void AddColour()
        {
            EditField("_btnAddMetaData", d =>
            {
                Ui.Find<TextBox>(d, "_txtDisplayName").Text = "Colour";
                Ui.Find<TextBox>(d, "_txtFieldName").Text = "Colour";
                Ui.Find<ComboBox>(d, "_comboDataType").SelectedItem = EnumDataType.PickList;
                AddValue(d, "Red", true);
                AddValue(d, "Green", false);
            });
        }

        int Position(string fieldName)
        {
            // The field's index within its group, as stored in the database.
            return Field(fieldName).Group.FindIndex(m => m.FieldName == fieldName);
        }

        [Fact]
        public void AddAndRenameGroup()
        {
            Ui.Run(() =>
            {
                EditGroup("_btnNewGroup", "Extra");
                // Selecting the group makes it the one the next edit button acts on.
                List("_listGroup").SelectedIndex = Groups.FindIndex(g => g.GroupName == "Extra");
                EditGroup("_btnEditGroup", "Customer");

                Assert.True(Groups.IsNameExist("Customer"));
                Assert.False(Groups.IsNameExist("Extra"));
            });
        }

        [Fact]
        public void DuplicateGroupNameIsRefused()
        {
            Ui.Run(() =>
            {
                int count = Groups.Count;

                // A duplicate name shows the group dialog, then an Error box, and adds no group.
                Assert.Equal(new[] { "Meta Data Group", "Error" }, EditGroup("_btnNewGroup", Groups[0].GroupName));
                Assert.Equal(count, Groups.Count);
            });
        }

        [Fact]
        public void AddedPickListFieldIsAFieldOfBugsWithItsValues()
        {
            Ui.Run(() =>
            {
                AddColour();

                MetaData colour = Field("colour");
                Assert.Equal(EnumDataType.PickList, colour.DataType);
                Assert.True(colour.Customizable);
                Assert.Equal(new[] { "Red", "Green" }, colour.CustomizableListValues.Select(v => v.Name));
                Assert.Equal("Red", colour.DefaultListValue.Name);
                // The field also adds a Colour column to the Bug table; the column name is
                // compared ignoring case.
                using (var reader = _da.Database.CreateTxtCommand("select Colour from Bug").ExecuteReader())
                    Assert.Equal("Colour", reader.GetName(0), true);
            });
        }

        [Fact]
        public void EditFieldNameSizeAndValues()
        {
            Ui.Run(() =>
            {
                AddColour();
                List("_listMeta").SelectedIndex = Position("colour");
                EditField("_btnEditMetaData", d =>
                {
                    Ui.Find<TextBox>(d, "_txtDisplayName").Text = "Shade";
                    Ui.Find<NumericUpDown>(d, "_numWidth").Value = 150;
                    // Index 1 is Green; it is changed to Blue and made the default, so Red loses
                    // the default.
                    Ui.Find<ListBox>(d, "_listValues").SelectedIndex = 1;
                    Ui.Find<TextBox>(d, "_txtValue").Text = "Blue";
                    Ui.Find<CheckBox>(d, "_chkDefault").Checked = true;
                    Ui.Find<Button>(d, "_btnChangeValue").PerformClick();
                });

                MetaData colour = Field("colour");
                Assert.Equal("Shade", colour.DisplayName);
                Assert.Equal(150, colour.Width);
                Assert.Equal(new[] { "Red", "Blue" }, colour.CustomizableListValues.Select(v => v.Name));
                Assert.Equal("Blue", colour.DefaultListValue.Name);
            });
        }

        [Fact]
        public void MoveTheOnlyFieldOfAGroupToAnotherGroup()
        {
            Ui.Run(() =>
            {
                EditGroup("_btnNewGroup", "Extra");
                List("_listGroup").SelectedIndex = Groups.FindIndex(g => g.GroupName == "Extra");
                AddColour();
                List("_listMeta").SelectedIndex = 0;
                // Index 0 moves the field into the first group, which leaves Extra with no fields
                // and clears the selection in the field list.
                EditField("_btnEditMetaData", d => Ui.Find<ComboBox>(d, "_comboGroup").SelectedIndex = 0);

                Assert.Equal(Groups[0].GroupId, Field("colour").Group.GroupId);
                Assert.Equal(-1, List("_listMeta").SelectedIndex);
            });
        }

        /// <summary>OK with a field name the bug table already has, then OK with a new one.</summary>
        [Fact]
        public void NewFieldIsAddedOnRetryAfterAFailedInsert()
        {
            Ui.Run(() =>
            {
                Click("_btnAddMetaData", d =>
                {
                    Ui.Find<TextBox>(d, "_txtDisplayName").Text = "Colour";
                    Ui.Find<TextBox>(d, "_txtFieldName").Text = "id";
                    // OK with "id" fails because the Bug table already has that column; the Error
                    // box is answered and the dialog stays open for the retry.
                    Ui.Click(d, "_btnOK");
                    Ui.Find<TextBox>(d, "_txtFieldName").Text = "Colour";
                    Ui.Find<Button>(d, "_btnOK").PerformClick();
                });

                Assert.NotNull(Field("colour"));
            });
        }

        [Fact]
        public void MoveFieldUpAndDown()
        {
            Ui.Run(() =>
            {
                AddColour();
                int last = Position("colour");
                List("_listMeta").SelectedIndex = last;

                // Up moves the field one place in stored order, and the selection follows it.
                Ui.Click(_editor, "_btnUp");
                Assert.Equal(last - 1, Position("colour"));
                Assert.Equal(last - 1, List("_listMeta").SelectedIndex);

                Ui.Click(_editor, "_btnDown");
                Assert.Equal(last, Position("colour"));
            });
        }

        [Fact]
        public void DeleteCustomFieldAndAddItAgainButNotASystemField()
        {
            Ui.Run(() =>
            {
                AddColour();
                List("_listMeta").SelectedIndex = Position("colour");
                // After Confirm, the custom field is deleted, and the same name can then be added
                // again.
                Assert.Equal(new[] { "Confirm" }, Ui.Click(_editor, "_btnDelMetaData"));
                Assert.Null(Field("colour"));
                AddColour();
                Assert.NotNull(Field("colour"));

                List("_listMeta").SelectedIndex = Position("id");
                // A system field such as id draws a Warn box and is kept.
                Assert.Equal(new[] { "Warn" }, Ui.Click(_editor, "_btnDelMetaData"));
                Assert.NotNull(Field("id"));
            });
        }
    }
}
