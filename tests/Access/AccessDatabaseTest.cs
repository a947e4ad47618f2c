/*
 * Runs the site's data access against a new Access database for each test. The constructor has the
 * setup wizard build an .mdb with sample data at a fresh temp path and opens it. Dispose
 * disconnects and deletes the file, so each test starts from the same seeded state. The helpers
 * build conditions wrapped in a one-group ConditionsSet and look up user ids by login. The tests
 * read back seeded reference data, the ids set by inserts, paged and filtered lists, role rights,
 * filters, attachments and name-uniqueness checks.
 */
using System;
using System.IO;
using System.Linq;
using MiveRa;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.UI;
using MiveRa.Utils;
using Xunit;

namespace BugTracker.Tests.Access
{
    /// <summary>
    /// Each test gets a new database built the wizard's way, with the sample data, and reads it
    /// through the data access the site uses.
    /// </summary>
    public class AccessDatabaseTest : IDisposable
    {
        /// <summary>
        /// The path Create returned; Dispose deletes this file, so it must stay that path.
        /// </summary>
        readonly string _path;
        readonly IDataAccess _da;

        public AccessDatabaseTest()
        {
            // NewPath puts a new GUID in the file name, and xUnit constructs the class once per
            // test, so every test gets its own database file.
            _path = AccessDb.Create(AccessDb.NewPath(), "pwd", true);
            _da = AccessDb.Open(_path);
        }

        public void Dispose()
        {
            // The connection is closed first, so the database file is no longer held open when it
            // is deleted.
            _da.Disconnect();
            File.Delete(_path);
        }

        /// <summary>
        /// Projects the names in order, so lists can be compared with expected name arrays.
        /// </summary>
        static string[] Names(System.Collections.Generic.IEnumerable<IDName> ids)
        {
            return ids.Select(i => i.Name).ToArray();
        }

        /// <summary>
        /// Fills only the four condition properties the tests vary; Logic is set on every
        /// condition, including the first.
        /// </summary>
        static Condition Cond(MetaData meta, EnumOperator op, object value, EnumLogicAndOr logic)
        {
            Condition c = new Condition();
            c.ConditionMetaData = meta;
            c.Operator = op;
            c.Value = value;
            c.Logic = logic;
            return c;
        }

        /// <summary>
        /// Puts all given conditions into a single Conditions group inside a new ConditionsSet, the
        /// shape GetBugCount and GetBugList take.
        /// </summary>
        static ConditionsSet Set(params Condition[] conds)
        {
            Conditions c = new Conditions();
            c.AddRange(conds);
            ConditionsSet set = new ConditionsSet();
            set.Add(c);
            return set;
        }

        /// <summary>
        /// LINQ string equality is exact and case-sensitive, and First throws if no user has that
        /// login.
        /// </summary>
        long UserId(string login)
        {
            return _da.GetAllUsers().First(u => u.LoginName == login).ID;
        }

        [Fact]
        public void WizardDatabaseHoldsSystemAndSampleData()
        {
            // The reserved rows are the first of their tables, id 1 on Access.
            Assert.Equal(new long[] { 1, 1, 1, 1 }, new[] { _da.AllProjectId, _da.AllVersionId, _da.UnknownCatId, _da.UnknownUserId });
            Assert.Equal("All", _da.GetProjectInfo(_da.AllProjectId).Name);
            Assert.Equal("All", _da.GetVersionInfo(_da.AllVersionId).Name);
            Assert.Equal("Unknown", _da.GetCategory(_da.UnknownCatId).Name);
            Assert.Equal("Unknown", _da.GetUserInfo(_da.UnknownUserId).LoginName);

            // The placeholder user's page size of 20 matches the page size the list calls below
            // use.
            Assert.Equal(20, _da.GetUserOption(_da.UnknownUserId).RecNumPerPage);

            // Orders are asserted exactly, so these checks depend on the order in which the data
            // access returns rows.
            Projects prjs = _da.GetAllProjets();
            Assert.Equal(new[] { "Project one", "Project Two" }, prjs.Select(p => p.Name));
            foreach (Project p in prjs)
            {
                Assert.Equal(new[] { "1.0", "1.1", "2.0" }, _da.GetProjectVersions(p.ID).Select(v => v.Name));
                Assert.Equal(new[] { "Database", "GUI", "Network" }, _da.GetProjectCategories(p.ID).Select(c => c.Name));
            }
            // prjs[0] is "Project one", per the order asserted just above.
            Assert.Equal("Developer Role", _da.GetUserProjectRole(UserId("Bob"), prjs[0].ID).Name);

            Assert.Equal(new[] { "Unknown", "New", "Open", "Close", "Resolved", "By Design", "Cannot Reproduce",
                "Verified", "Postponed", "Waiting", "Will not fix", "In Progress" }, Names(_da.GetBugStatus()));
            Assert.Equal(10, _da.GetFeatureStatus().Count);
            IDNames taskStatus = _da.GetTaskStatus();
            Assert.Equal(8, taskStatus.Count);
            // With 0 as the current status id, the bug workflow offers only New.
            Assert.Equal(new[] { "New" }, Names(_da.GetWorkflow(EnumListType.Bug, 0)));
            // taskStatus[1] is the second task status in returned order; the workflow from it
            // lists these three statuses.
            Assert.Equal(new[] { "In Progress", "Waiting", "Postponed" }, Names(_da.GetWorkflow(EnumListType.Task, taskStatus[1].ID)));

            // First of the returned pair holds the field definitions and Second the groups; group
            // order is asserted.
            Assert.Equal(new[] { "General", "Report", "Date & Time", "Resolved", "Verification", "More" },
                _da.GetMetaDatasFromDB(EnumListType.Bug).Second.Cast<MetaDataGroup>().Select(g => g.GroupName));
            MetaData severity = _da.GetMetaDatasFromDB(EnumListType.Bug).First.GetByFieldName("SeverityID");
            Assert.Equal(new[] { "Unkown", "Crash", "Critical", "Moderate", "Normal", "Trivial" }, Names(severity.CustomizableListValues));
            Assert.Equal("Normal", severity.DefaultListValue.Name);
            // GetSeverity returns the same names, in the same order, as the severity field's
            // customizable values.
            Assert.Equal(Names(severity.CustomizableListValues), Names(_da.GetSeverity()));
            Assert.Equal(18, _da.GetSystemTaskMetaDatas().Count);

            // A null sort and an empty ConditionsSet on page 1 of size 20 return all five sample
            // bugs in default order.
            BugList bugs = _da.GetBugList(1, 20, null, new ConditionsSet());
            Assert.Equal(new[] { "cannot connect database", "cannot add project", "an exception is thrown when a user modifies login name",
                "user cannot save his own profile.", "there is not data validation check on duration control" },
                bugs.Select(b => b.Value(_da.GetSystemBugMetaDatas().GetByFieldName("Name")).DisplayValue));
            // bugs[0] is "cannot connect database", the first bug in default order.
            Bug bug = _da.GetBugDetail(bugs[0].ID);
            Assert.Equal(new[] { "New", "Project one", "Alice", "Database" },
                new[] { bug.Status.Name, bug.ReportedInPrj.Name, bug.ReportedBy.Name, bug.Category.Name });
            Assert.Equal(2, _da.GetFeatureList(1, 20, null, new ConditionsSet()).Count);
            TaskList tasks = _da.GetTaskList(1, 20, null, new ConditionsSet());
            Assert.Equal(2, tasks.Count);
            Assert.Equal(new[] { "Alice" }, Names(_da.GetTaskAssignedToUsers(tasks[0].ID)));
        }

        [Fact]
        public void InsertsReturnTheirNewIds()
        {
            // Bug 1 serves as a template; after its Name value is replaced, InsertBug writes a new
            // row and sets the new id on the same object, 6 after the five sample bugs.
            Bug bug = _da.GetBugDetail(1);
            MetaData name = _da.GetSystemBugMetaDatas().GetByFieldName("Name");
            bug.Values.AddValue(name, FieldValue.From("a sixth bug"));
            Assert.True(_da.InsertBug(bug));
            Assert.Equal(6, bug.ID);
            Assert.Equal("a sixth bug", _da.GetBugDetail(6).Value(name).DisplayValue);

            // One command inserts all categories; each gets its own id.
            Project prj = new Project();
            prj.Name = "Project Three";
            // InsertProject sets prj.ID, which the categories insert below needs.
            Assert.True(_da.InsertProject(prj));
            Categories cats = new Categories();
            cats.Add(new Category(0, "A"));
            cats.Add(new Category(0, "B"));
            Assert.True(_da.InsertCategories(prj.ID, cats));
            // Both categories get ids written back, and they read back in insert order.
            Assert.Equal(cats.Select(c => c.ID), _da.GetProjectCategories(prj.ID).Select(c => c.ID));
            // The ids are consecutive: A gets n, then B gets n+1.
            Assert.Equal(cats[0].ID + 1, cats[1].ID);
        }

        [Fact]
        public void ListPageFollowsSortAndConditions()
        {
            MetaDatas metas = _da.GetSystemBugMetaDatas();
            SortColumn byName = new SortColumn(metas.GetByFieldName("Name"), true);
            MetaData name = metas.GetByFieldName("Name");

            // Sorted with true, the names run: "an exception…", "cannot add…", "cannot connect…",
            // "there is not…", "user cannot…". Page 2 of size 2 holds items 3 and 4.
            BugList page = _da.GetBugList(2, 2, byName, new ConditionsSet());
            Assert.Equal(new[] { "cannot connect database", "there is not data validation check on duration control" },
                page.Select(b => b.Value(name).DisplayValue));
            // Page 3 of size 2 holds only the fifth bug.
            Assert.Single(_da.GetBugList(3, 2, byName, new ConditionsSet()));

            long bob = UserId("Bob");
            // Index 1 in name order is "cannot add project".
            long cannotAdd = _da.GetBugList(1, 20, byName, new ConditionsSet())[1].ID;
            _da.AssignBugToUser(cannotAdd, new long[] { bob });
            // "cannot" is included in three names; combined by And with assignment to Bob, it
            // matches only the bug just assigned.
            ConditionsSet set = Set(Cond(name, EnumOperator.Include, "cannot", EnumLogicAndOr.And),
                Cond(metas.GetByFieldName("AssignedTo"), EnumOperator.Equal, new IDName(bob, ""), EnumLogicAndOr.And));
            Assert.Equal(1, _da.GetBugCount(set));
            Assert.Equal(new[] { cannotAdd }, _da.GetBugList(1, 20, byName, set).Select(b => b.ID));
            Assert.Equal(3, _da.GetBugCount(Set(Cond(name, EnumOperator.Include, "cannot", EnumLogicAndOr.And))));
        }

        [Fact]
        public void RoleRightsAreReplacedAndReadBack()
        {
            MetaDatas metas = _da.GetSystemBugMetaDatas();
            long nameId = metas.GetByFieldName("Name").ID, statusId = metas.GetByFieldName("StatusID").ID;
            Role role = new Role();
            role.Name = "Tester";
            // InsertRole sets role.ID, which the Right is keyed by.
            Assert.True(_da.InsertRole(role));

            Right right = new Right();
            right.RoleID = role.ID;
            right.BugRead = true;
            // The indexer on the read-back Right returns this flag per field id: false for Name,
            // true for Status.
            right.AddMetaDataRight(nameId, EnumListType.Bug, false);
            right.AddMetaDataRight(statusId, EnumListType.Bug, true);
            Assert.True(_da.UpdateRoleRight(right));
            Right read = _da.GetRoleRight(role.ID);
            Assert.Equal(role.ID, read.RoleID);
            Assert.True(read.BugRead);
            // BugAdd was never set, so it reads back false.
            Assert.False(read.BugAdd);
            Assert.False(read[nameId]);
            Assert.True(read[statusId]);

            // A second update replaces the field rights of the role, and only of this role.
            right = new Right();
            right.RoleID = role.ID;
            right.AddMetaDataRight(nameId, EnumListType.Bug, true);
            // The count for role 1 is taken before the update, to show that other roles' field
            // rights are left as they were.
            int qaRights = _da.GetRoleRight(1).Keys.Count;
            Assert.True(_da.UpdateRoleRight(right));
            read = _da.GetRoleRight(role.ID);
            // Only the Name right remains; the Status right from the first update is gone, and
            // BugRead is false because the new Right leaves it unset.
            Assert.Equal(new[] { nameId }, read.Keys);
            Assert.False(read.BugRead);
            Assert.Equal(qaRights, _da.GetRoleRight(1).Keys.Count);
        }

        [Fact]
        public void FilterKeepsConditionsAndDefault()
        {
            MetaData status = _da.GetSystemBugMetaDatas().GetByFieldName("StatusID");
            long alice = UserId("Alice");
            Filter filter = new Filter();
            filter.Name = "New or Open";
            filter.Default = true;
            filter.Conditions = new Conditions();
            // Two equality conditions on status ids 2 and 3, joined with Or.
            filter.Conditions.Add(Cond(status, EnumOperator.Equal, new IDName(2, ""), EnumLogicAndOr.Or));
            filter.Conditions.Add(Cond(status, EnumOperator.Equal, new IDName(3, ""), EnumLogicAndOr.Or));
            Assert.True(_da.InsertBugFilter(filter, alice));

            // InsertBugFilter sets filter.ID and records the filter as Alice's default.
            Assert.Equal(filter.ID, _da.GetDefaultUserBugFilterID(alice));
            Assert.True(_da.GetUserBugFilters(alice).Single(f => f.ID == filter.ID).Default);
            // The seeded filters Bob sees. Alice's non-public filter is not among them, while the
            // public "Other" added below is.
            string[] seeded = { "Open or New", "Resolved", "Closed" };
            Assert.Equal(seeded, Names(_da.GetUserBugFilters(UserId("Bob"))));
            Conditions conds = _da.GetFilterConditions(filter.ID);
            Assert.Equal(new long[] { 2, 3 }, conds.Select(c => c.PickListValue.ID));
            // The read-back conditions, run as one group, count all five sample bugs.
            Assert.Equal(5, _da.GetBugCount(Set(conds.ToArray())));

            // Another default filter of the same user and list type takes the default over.
            Filter other = new Filter();
            other.Name = "Other";
            other.Public = true;
            other.Default = true;
            other.Conditions = new Conditions();
            Assert.True(_da.InsertBugFilter(other, alice));
            Assert.Equal(other.ID, _da.GetDefaultUserBugFilterID(alice));
            // The first filter lost its default flag when "Other" was inserted as a default.
            Assert.False(_da.GetFilterDetail(filter.ID).Default);
            Assert.Equal(seeded.Concat(new[] { "Other" }), Names(_da.GetUserBugFilters(UserId("Bob"))));

            filter.Conditions.RemoveAt(1);
            filter.Default = false;
            // UpdateFilter replaces the stored conditions, so one condition remains after the
            // second is removed.
            Assert.True(_da.UpdateFilter(filter));
            Assert.Single(_da.GetFilterConditions(filter.ID));
        }

        [Fact]
        public void AttachmentIsStoredReadBackAndDeletedWithItsBug()
        {
            Attachment att = new Attachment();
            att.FileName = "log.txt";
            att.Description = "server log";
            att.Data = new byte[] { 1, 2, 3, 250 };
            // Size is stored as set, apart from Data's length: 10 against 4 bytes.
            att.Size = 10;
            Assert.True(_da.InsertBugAttachment(1, att));

            Attachment read = _da.GetBugAttachments(1).Single();
            Assert.Equal(new object[] { att.ID, "log.txt", "server log", 10 },
                new object[] { read.ID, read.FileName, read.Description, read.Size });
            Assert.Equal(att.Data, _da.GetAttachmentData(att.ID));
            // An attachment stored for bug 1 is not listed for feature 1.
            Assert.Empty(_da.GetFeatureAttachments(1));

            IDNames bugs = new IDNames();
            bugs.Add(new IDName(1, ""));
            Assert.True(_da.DeleteBugs(bugs));
            // Deleting bug 1 also removes its attachment, and GetAttachmentData then returns null
            // for that id.
            Assert.Null(_da.GetAttachmentData(att.ID));
        }

        [Fact]
        public void TakenLoginAndRoleNamesAreRefused()
        {
            // CheckLoginName returns true only when the login is free.
            Assert.False(_da.CheckLoginName("Alice"));
            Assert.True(_da.CheckLoginName("Dave"));

            User user = new User();
            user.LoginName = "Alice";
            user.UserName = "Another Alice";
            // The duplicate insert throws and adds no row; the count stays at the four sample
            // users.
            BLLException e = Assert.Throws<BLLException>(() => _da.InsertUser(user));
            Assert.Equal("Duplicate Login name", e.Message);
            Assert.Equal(4, _da.GetAllUsers().Count);

            user.LoginName = "Dave";
            Assert.True(_da.InsertUser(user));
            Assert.Equal("Another Alice", _da.GetUserInfo(user.ID).UserName);
            // "bob" clashes with "Bob", so the duplicate check ignores case.
            user.LoginName = "bob";
            Assert.Equal("Duplicate Login name", Assert.Throws<BLLException>(() => _da.UpdateUser(user)).Message);
            user.LoginName = "DAVE";
            // Renaming the user to "DAVE" passes, since the only match by login is the user
            // itself.
            Assert.True(_da.UpdateUser(user));

            Role role = new Role();
            role.Name = "developer role";
            // A case-only difference from an existing role name is refused on insert.
            Assert.Throws<BLLException>(() => _da.InsertRole(role));
            role.Name = "Tester";
            Assert.True(_da.InsertRole(role));
            role.Name = "Developer Role";
            // A rename to another role's name throws DALException, not the BLLException thrown on
            // insert.
            Assert.Throws<DALException>(() => _da.UpdateRole(role));
            role.Name = "TESTER";
            // Changing only the case of the role's own name is accepted.
            Assert.True(_da.UpdateRole(role));
        }
    }
}
