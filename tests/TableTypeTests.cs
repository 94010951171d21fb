/*
 * Checks TableTypeJson. On success it lists every table_type_master row as a TableType array of id
 * and name strings. When the database cannot be reached it returns an empty string and sets
 * ErrorFlag and ErrorLog instead of throwing.
 */
using Xunit;

namespace Event.Tests
{
    public class TableTypeTests
    {
        [Fact]
        public void TableTypeJsonListsEveryTableType()
        {
            int round = Db.Id("INSERT INTO table_type_master (table_type) VALUES ($1)", "Round");
            int square = Db.Id("INSERT INTO table_type_master (table_type) VALUES ($1)", "Square");

            string json = new EventMgntXMLJson().TableTypeJson();

            Assert.Contains("{\"TableTypeId\":\"" + round + "\",\"TableTypeName\":\"Round\"}", json);
            Assert.Contains("{\"TableTypeId\":\"" + square + "\",\"TableTypeName\":\"Square\"}", json);
            Assert.StartsWith("{\"TableType\":[", json);
        }

        [Fact]
        public void TableTypeJsonReportsAnUnreachableDatabase()
        {
            EventMgntXMLJson events = new EventMgntXMLJson();
            string json = null;
            Procedure.Unreachable(() => json = events.TableTypeJson());
            Assert.Equal("", json);
            Assert.True(events.ErrorFlag);
            Assert.StartsWith("TableTypeJson :", events.ErrorLog);
        }
    }
}
