/*
 * Exercises saving, listing, reading, updating and deleting saved statistic presets through
 * Stat_OBill, using hashtables shaped like those the query pages build. A preset is found by
 * subsystem, statistic, item and hospital. The test expects a duplicate insert to return false,
 * and it expects the update to take ready-made SQL condition strings. Queries for another hospital
 * must not see these rows.
 */
using System.Collections;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>Saved statistics (G_S_Stat_User) through the BLL, with the hashtables and conditions the query pages build.</summary>
    public class PresetTests
    {
        /// <summary>
        /// Only hospital, item id and where condition vary; the title is built from the item, so
        /// item "甲" gets the title "标题甲".
        /// </summary>
        private static Hashtable Preset(string hospital, string item, string where)
        {
            var ht = new Hashtable();
            ht.Add("subSysId", "DRUG");
            ht.Add("sStatID", "药品库存");
            ht.Add("sItemID", item);
            ht.Add("sTitle", "标题" + item);
            ht.Add("sSelect", " count(*) |结账次数|");
            ht.Add("sFrom", "oDoct_Consultation");
            ht.Add("swhere", where);
            ht.Add("sGroup", "STOREHOUSE");
            ht.Add("SOrder", "DRUGCLASS");
            ht.Add("hospitalID", hospital);
            return ht;
        }

        [Fact]
        public void SaveListReadUpdateAndDelete()
        {
            string h = "P1";
            Assert.True(Stat_OBill.Insert_G_S_Stat_User(Preset(h, "乙's", " and a.x='1'")));
            Assert.True(Stat_OBill.Insert_G_S_Stat_User(Preset(h, "甲", "")));
            // Inserting the same subsystem, statistic, item and hospital a second time must fail
            // rather than add a row.
            Assert.False(Stat_OBill.Insert_G_S_Stat_User(Preset(h, "甲", "")));

            var list = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("DRUG", "药品库存", h);
            // Two rows, because the duplicate insert added nothing.
            Assert.Equal(2, list.Rows.Count);
            Assert.Empty(Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("DRUG", "药品库存", "P2").Rows);

            // The item id holds an apostrophe, so this checks that a read by item copes with a
            // quote in the value.
            var row = Stat_OBill.Get_G_S_Stat_User(h, "DRUG", "药品库存", "乙's").Rows[0];
            Assert.Equal(" and a.x='1'", row["sWhere"]);
            Assert.Equal("STOREHOUSE", row["sGroup"]);
            Assert.Equal("DRUGCLASS", row["SOrder"]);

            // Key casing ("sgroup", "Sorder") differs from the insert's, yet the reads below
            // expect those columns to change.
            var set = new Hashtable { { "sTitle", "新" }, { "sSelect", "" }, { "sWhere", " and b.y='2'" }, { "sgroup", "no" }, { "Sorder", "DRUGNAME" } };
            // The conditions are raw SQL fragments, so the apostrophe in the item id is doubled
            // here by hand.
            Assert.True(Stat_OBill.Update_G_S_Stat_User(set, new[] { "subSysId='DRUG'", "sStatID='药品库存'", "sItemID='乙''s'", "hospitalID='P1'" }));
            row = Stat_OBill.Get_G_S_Stat_User(h, "DRUG", "药品库存", "乙's").Rows[0];
            Assert.Equal(" and b.y='2'", row["sWhere"]);
            Assert.Equal("no", row["sGroup"]);
            // The other preset keeps its original title, so the update touched only the row
            // matched by the conditions.
            Assert.Equal("标题甲", Stat_OBill.Get_G_S_Stat_User(h, "DRUG", "药品库存", "甲").Rows[0]["sTitle"]);

            Assert.True(Stat_OBill.Delete_G_S_Stat_User("DRUG", "药品库存", "乙's", h));
            Assert.Empty(Stat_OBill.Get_G_S_Stat_User(h, "DRUG", "药品库存", "乙's").Rows);
            // After the delete, only the "甲" preset is left for this hospital.
            Assert.Single(Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("DRUG", "药品库存", h).Rows);
        }
    }
}
