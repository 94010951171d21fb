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
            string db = Environment.GetEnvironmentVariable("EVENT_DB");
            Environment.SetEnvironmentVariable("EVENT_DB", "Data Source=tcp:127.0.0.1,1;User ID=event;Password=event;Connect Timeout=2");
            try
            {
                EventMgntXMLJson events = new EventMgntXMLJson();
                Assert.Equal("", events.TableTypeJson());
                Assert.True(events.ErrorFlag);
                Assert.StartsWith("TableTypeJson :", events.ErrorLog);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVENT_DB", db);
            }
        }
    }
}
