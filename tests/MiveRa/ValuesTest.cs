/*
 * Checks how the value types compare and look up: FieldValues keeps one value per field id, with
 * the last one added winning. Equal IDName and FieldValue objects hash alike. Version equality
 * looks only at the ID and holds only between Versions. Right.SetAll(false) also clears the edit
 * flags and the rights set per metadata.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;
using Xunit;
using Version = MiveRa.BLL.Version;

namespace BugTracker.Tests.MiveRa
{
    /// <summary>The record values, IDs and rights that the pages compare, look up and list.</summary>
    public class ValuesTest
    {
        [Fact]
        public void FieldValuesAreFoundByEitherIdAndListedAsValues()
        {
            FieldValues values = new FieldValues();
            values.AddValue(7, FieldValue.From("old"));
            // A second value for id 7 replaces the first, so enumeration yields only "new".
            values.AddValue(7, FieldValue.From("new"));
            Assert.Equal("new", values[7L].DisplayValue);
            Assert.Equal(new[] { "new" }, ((IEnumerable)values).Cast<FieldValue>().Select(v => v.DisplayValue));
        }

        [Fact]
        public void EqualIdsAndValuesHashAlikeAndVersionsCompareOnlyToVersions()
        {
            // IDName equality goes by ID alone: the names differ, yet the set keeps one entry.
            Assert.Single(new HashSet<IDName> { new IDName(3, "a"), new IDName(3, "b") });
            Assert.Single(new HashSet<FieldValue> { FieldValue.From("x"), FieldValue.From("x") });
            Version v = new Version(3, "1.0");
            // The two versions share ID 3 but have different names, and they are equal.
            Assert.True(v.Equals(new Version(3, "2.0")));
            Assert.False(v.Equals(null));
            // An IDName with the same ID and name is not equal to a Version.
            Assert.False(v.Equals(new IDName(3, "1.0")));
        }

        [Fact]
        public void RevokingAllRightsRevokesEditing()
        {
            Right right = new Right();
            right.AddMetaDataRight(1, EnumListType.Bug, true);
            right.AddMetaDataRight(2, EnumListType.Feature, true);
            right.AddMetaDataRight(3, EnumListType.Task, true);
            right.SetAll(false);
            // right[1] reads the right added for metadata 1, which SetAll also cleared.
            Assert.False(right.BugEdit || right.FeatureEdit || right.TaskEdit || right[1]);
        }
    }
}
