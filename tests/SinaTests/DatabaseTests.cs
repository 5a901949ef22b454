/*
 * Checks Tool's database helpers: textSearch runs any statement and names its result table after
 * the queried table, insertUser's first, second and fourth arguments land in name, nick and
 * location in insertion order, and a failing query yields a DataSet without tables.
 */
using System.Data;
using System.Linq;
using SinaWb.Toool;
using Xunit;

public class DatabaseTests
{
    [Fact]
    public void UsersAreInsertedAndSearched()
    {
        Tool tool = new Tool();
        tool.textSearch("delete from [user]");
        tool.insertUser("name1", "昵称", "标签", "北京");
        tool.insertUser("name2", "nick", "tag", "Shanghai");

        DataTable table = tool.textSearch("select * from [user]").Tables["user"];
        Assert.Equal(new[] { "name1", "name2" }, table.Rows.Cast<DataRow>().Select(r => (string)r["name"]));
        Assert.Equal("昵称", table.Rows[0]["nick"]);
        Assert.Equal("北京", table.Rows[0]["location"]);

        DataTable searched = tool.searchData("select * from [user]").Tables[0];
        Assert.Equal("Shanghai", searched.Rows[1]["location"]);

        Assert.Empty(tool.textSearch("select * from no_such_table").Tables);
    }
}
