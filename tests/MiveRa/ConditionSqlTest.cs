/*
 * Checks that a ConditionsSet of two condition groups is written as WHERE text by both the SQL
 * Server builder and the OleDb builder. Cond makes one condition on a Bug field named by its
 * single string. The values show the rules the builders apply: apostrophes are doubled, Include on
 * text becomes like '%…%', Include on a number becomes equality, and booleans and dates are
 * written per builder.
 */
using MiveRa;
using MiveRa.BLL;
using MiveRa.BLL.Query;
using MiveRa.UI;
using Xunit;

namespace BugTracker.Tests.MiveRa
{
    public class ConditionSqlTest
    {
        static Condition Cond(string field, EnumDataType type, EnumOperator op, object value,
            EnumLogicAndOr logic = EnumLogicAndOr.And, EnumBracket bracket = EnumBracket.None)
        {
            Condition c = new Condition();
            // The field string is passed as both names. The output brackets it in lower case, so
            // "Title" becomes b.[title].
            c.ConditionMetaData = new MetaData(1, field, field, type, EnumListType.Bug, false);
            c.Value = value;
            c.Operator = op;
            c.Logic = logic;
            c.Bracket = bracket;
            return c;
        }

        [Theory]
        [InlineData(false, "(b.[title] like '%O''Neil%' or b.[priority] = 3) and b.[ispublic] = 1)"
            + " OR (b.[duedate] <= '2023-07-04' and b.[title] <> 'it''s')")]
        [InlineData(true, "(b.[title] like '%O''Neil%' or b.[priority] = 3) and b.[ispublic] = true)"
            + " OR ([duedate] <=  datevalue('2023-07-04') and b.[title] <> 'it''s')")]
        public void ConditionsSetWritesWhereText(bool oleDb, string expected)
        {
            IQueryBuilder builder = oleDb ? (IQueryBuilder)new OleDbQueryBuilder() : new SqlQueryBuilder();
            Conditions first = new Conditions();
            // A condition's Logic is the word written before it: Or on Priority gives "or", the
            // default And on IsPublic gives "and", and the first condition's And is never written.
            // O'Neil becomes '%O''Neil%'.
            first.Add(Cond("Title", EnumDataType.String, EnumOperator.Include, "O'Neil", EnumLogicAndOr.And, EnumBracket.Open));
            // Include on a number means equality.
            first.Add(Cond("Priority", EnumDataType.Int, EnumOperator.Include, "3", EnumLogicAndOr.Or, EnumBracket.Close));
            first.Add(Cond("IsPublic", EnumDataType.Bool, EnumOperator.Equal, true));
            Conditions second = new Conditions();
            // A group's Logic joins it to the group before it, written in upper case as " OR ".
            second.Logic = EnumLogicAndOr.Or;
            // The date is written as '2023-07-04'. The OleDb builder wraps it in datevalue( ) and
            // drops the b. prefix, as the expected texts show.
            second.Add(Cond("DueDate", EnumDataType.Date, EnumOperator.SmallerEqual, new Date(2023, 7, 4)));
            second.Add(Cond("Title", EnumDataType.String, EnumOperator.NotEqual, "it's"));

            // An empty group (e.g. no readable project) adds nothing, not even a joining word.
            ConditionsSet set = new ConditionsSet { new Conditions(), first, new Conditions(), second };
            // Each group is wrapped in its own parentheses. The leading "(" added here opens the
            // first group, whose Open bracket then adds the inner "(" before title.
            Assert.Equal("(" + expected, set.GetSql(builder));
            // A set holding only an empty group gives an empty string, not "()".
            Assert.Equal("", new ConditionsSet { new Conditions() }.GetSql(builder));
        }
    }
}
