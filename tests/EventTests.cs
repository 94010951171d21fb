/*
 * Tests EventMgntXMLJson and EventWeb against PostgreSQL data seeded by Wedding and Db. Each test
 * builds a fresh Wedding, calls one method, then checks the JSON text it returns, the rows left in
 * the database, or the lines in the push log. Error-path tests wrap the call in Procedure.Missing
 * or Procedure.Unreachable, which rename a stored function or point EVENT_DB at a dead port and
 * restore it in a finally block. Many JSON results are compared as exact strings, so property
 * order, quoting and spacing all count.
 */
using System.Data;
using Newtonsoft.Json.Linq;
using Xunit;
using static Event.Tests.Db;

namespace Event.Tests
{
    public class EventTests
    {
        [Fact]
        public void DeleteEventRemovesTheEventAndTellsItsGuestsWhoAreUsers()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12);
            int stranger = Db.Id("INSERT INTO users (first_name, guest_type) VALUES ('Nina', 3)");
            Db.Id("INSERT INTO user_event (user_id, event_id) VALUES ($1, $2)", stranger, w.Id);
            Db.Id("INSERT INTO user_token (user_id, user_token) VALUES ($1, 'token-Nina')", stranger);
            // The push log is shared by all tests, so its length is taken first; Skip(pushed) then
            // keeps only the messages this DeleteEvent wrote.
            int pushed = Wedding.Pushed().Length;

            Assert.Equal("{\"Success\":\"1\",\"data\":\"\"}", new EventMgntXMLJson().DeleteEvent(w.Id, w.Key));

            Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM events WHERE id = $1", w.Id));
            Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM occasion WHERE id = $1", occ));
            string[] messages = Wedding.Pushed().Skip(pushed).ToArray();
            // Exactly three messages are expected, in this order. The host and Nina, who has a
            // token but no user type or role in user_event, get none.
            Assert.Equal(new[] { "token-Carl", "token-Anna", "token-Ben" }, messages.Select(m => (string)JObject.Parse(m)["to"]));
            // The details value is JSON text nested inside the message's data, so it is parsed a
            // second time. RoleId 2 is Carl's role, which matches messages[0] going to token-Carl.
            JObject details = JObject.Parse((string)JObject.Parse(messages[0])["data"]["details"]);
            Assert.Equal("{\"EventId\":" + w.Id + ",\"EventName\":\"Anna weds Ben\",\"RoleId\":2,\"Module\":\"Event\"," +
                "\"Message\":\"Anna weds Ben has been removed by the host.\"}", details.ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void DeleteEventReportsTheDatabaseErrorOfAFailingStep()
        {
            Wedding w = new Wedding();
            string json = null;
            // With the function renamed, the lookup step fails. The data string chains the method
            // name, the failing step and the database message, each joined by " :".
            Procedure.Missing("spGetGuestIdAndType", () => json = new EventMgntXMLJson().DeleteEvent(w.Id, w.Key));
            Assert.Equal("{\"Success\":\"0\",\"data\":\"DeleteEvent :DB_GetGuestIdAndType :Could not find stored procedure 'spGetGuestIdAndType'.\"}", json);
        }

        [Fact]
        public void DeleteEventReportsAMessageThePushServiceRefused()
        {
            Wedding w = new Wedding();
            // Emptying the key file makes the push call come back with 401, and DeleteEvent
            // reports that status as its error text.
            File.WriteAllText(w.Key, "");
            Assert.Equal("{\"Success\":\"0\",\"data\":\"DeleteEvent :SendNotification :401 \"}", new EventMgntXMLJson().DeleteEvent(w.Id, w.Key));
        }

        [Fact]
        public void GetDefImgListReportsAnUnreachableDatabaseAndLogsIt()
        {
            string json = null;
            // No events row has id 424242. With the database unreachable, the method returns the
            // bare error text rather than a JSON envelope, so StartsWith checks plain text.
            Procedure.Unreachable(() => json = new EventMgntXMLJson().GetDefImgList(424242));
            Assert.StartsWith("GetDefImgList :DB_GetEventTypeAndSubTypeById :", json);
            // The same text is expected as the last line of Wedding.log in EVENT_LOG_DIR, followed
            // by " EventId :424242".
            string log = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("EVENT_LOG_DIR"), "Wedding.log")).Last();
            Assert.EndsWith(json + " EventId :424242", log);
        }

        [Fact]
        public void GetBrideGroomDataByEventIdGivesTheCouple()
        {
            Wedding w = new Wedding();
            // Only the bride gets a phone and dial code, so the groom's row carries two empty
            // values. That is why "4   1" has three spaces.
            Db.Scalar("UPDATE users SET phone_number = '555 01', dialing_code = '+44' WHERE id = $1", w.Bride);

            JObject json = JObject.Parse(new EventMgntXMLJson().GetBrideGroomDataByEventId(w.Id));

            Assert.Equal("1", (string)json["Success"]);
            // Each person's property values are joined by single spaces, in the order the JSON
            // gives them.
            Assert.Equal(new[] { w.Bride + " Anna Smith 3 555 01 +44 1", w.Groom + " Ben Smith 4   1" },
                json["data"].Select(p => string.Join(" ", ((JObject)p).Properties().Select(v => (string)v.Value))));
        }

        [Fact]
        public void UpdateBrideGroomDataUpdatesEachPersonAndRenamesTheEvent()
        {
            Wedding w = new Wedding();
            Db.Scalar("UPDATE users SET guest_type = 3 WHERE id = $1", w.Groom);
            // The bride's UserEventId is a JSON number and the groom's a quoted string, so both
            // forms go through. The user types are swapped: the bride gets 4 and the groom 3.
            string couple = "[{\"UserEventId\":" + w.Bride + ",\"FirstName\":\"Ava\",\"LastName\":\"Lee\",\"PhoneNo\":\"1\",\"DialCode\":\"+1\",\"UserType\":4}," +
                "{\"UserEventId\":\"" + w.Groom + "\",\"FirstName\":\"Bo\",\"LastName\":\"Ray\",\"PhoneNo\":\"555 02\",\"DialCode\":\"+44\",\"UserType\":3}]";

            Assert.Equal("{\"Success\":\"1\",\"data\":\"\"}", new EventMgntXMLJson().UpdateBrideGroomData(couple, w.Id));

            DataTable people = new EventMgntDBHelper().GetBrideGroomDataByEventId(w.Id);
            // The groom, now user type 3, comes before the bride (type 4), the same type order as
            // in the previous test. A phone and dial code are expected only for the groom, whose
            // guest_type was set to 3.
            Assert.Equal(new[] { w.Groom + " Bo Ray 3 555 02 +44", w.Bride + " Ava Lee 4  " },
                people.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Take(6))));
            // The new name puts the type-3 person's first name first.
            Assert.Equal("Bo weds Ava", new EventMgntDBHelper().GetEventName(w.Id));
        }

        [Fact]
        public void UpdateBrideGroomDataReportsTheDatabaseErrorOfAFailedLookup()
        {
            Wedding w = new Wedding();
            string json = null;
            Procedure.Missing("spGetGuestIdAndType", () => json = new EventMgntXMLJson().UpdateBrideGroomData(
                "[{\"UserEventId\":" + w.Bride + ",\"FirstName\":\"Ava\",\"UserType\":3}]", w.Id));
            Assert.Equal("{\"Success\":\"0\",\"data\":\"UpdateBrideGroomData :DB_GetGuestIdAndType :Could not find stored procedure 'spGetGuestIdAndType'.\"}", json);
            // The failed lookup leaves the event name as it was.
            Assert.Equal("Anna weds Ben", new EventMgntDBHelper().GetEventName(w.Id));
        }

        [Fact]
        public void DefaultImagesAreListedForTheFolderAndForTheEventTypeOrSubType()
        {
            Wedding w = new Wedding();
            string folder = Path.Combine(w.Defaults, w.Type.ToString(), "-100");
            // array_agg is ordered by id, so images[0] is a.jpg and images[1] is b.jpg, matching
            // the order Wedding inserted them.
            int[] images = Db.Scalar("SELECT array_agg(id::int ORDER BY id) FROM default_image WHERE type_id = $1", w.Type) as int[];
            // a.jpg leaves the disk but keeps its default_image row.
            File.Delete(Path.Combine(folder, "a.jpg"));
            EventMgntXMLJson events = new EventMgntXMLJson();

            string all = events.GetAllDefImages(folder);
            Assert.Contains("{\"Id\":\"" + images[1] + "\",\"ImageName\":\"b.jpg\",\"ImageUrl\":\"http://127.0.0.1/images/-100/b.jpg\"}", all);
            // GetAllDefImages works from the files in the folder, so only b.jpg can appear.
            // Distinct makes the check independent of how many entries b.jpg has.
            Assert.Equal(new[] { "b.jpg" }, JArray.Parse(all).Select(i => (string)i["ImageName"]).Distinct());
            // GetDefImgList works from database rows, so a.jpg is still listed under
            // DefaultImage/type/-100.
            Assert.Equal("[{\"Id\":\"" + images[0] + "\",\"ImageUrl\":\"http://127.0.0.1/images/DefaultImage/" + w.Type + "/-100/a.jpg\"}," +
                "{\"Id\":\"" + images[1] + "\",\"ImageUrl\":\"http://127.0.0.1/images/DefaultImage/" + w.Type + "/-100/b.jpg\"}]",
                events.GetDefImgList(w.Id));

            // An id apart from the type's, so that the URL shows which of the two stands where.
            int sub = Db.Id("INSERT INTO event_sub_type (id, event_type_id, event_sub_type) VALUES ($1 + 1000, $1, 'Beach')", w.Type);
            int beach = Db.Id("INSERT INTO default_image (image_type, type_id, image_name) VALUES (2, $1, 'sea.jpg')", sub);
            Db.Scalar("UPDATE events SET event_sub_type_id = $1 WHERE id = $2", sub, w.Id);
            // Once the event has a sub type, only that sub type's image (image_type 2) is listed.
            // Its URL puts the sub type id between the type id and -100.
            Assert.Equal("[{\"Id\":\"" + beach + "\",\"ImageUrl\":\"http://127.0.0.1/images/DefaultImage/" + w.Type + "/" + sub + "/-100/sea.jpg\"}]",
                events.GetDefImgList(w.Id));
        }

        [Fact]
        public void GetEventListForSignUpJsonListsEventsAndRelations()
        {
            Wedding first = new Wedding(), second = new Wedding("Cleo", "Dan");
            int aunt = Db.Id("INSERT INTO relation_master (relation_name) VALUES ('Aunt')");
            int friend = Db.Id("INSERT INTO relation_master (relation_name) VALUES ('Friend')");

            string json = new EventMgntXMLJson().GetEventListForSignUpJson();

            Assert.Contains("{\"EventId\":\"" + first.Id + "\",\"EventName\":\"Anna weds Ben\"}", json);
            Assert.Contains("{\"EventId\":\"" + second.Id + "\",\"EventName\":\"Cleo weds Dan\"}", json);
            // Contains on the joined text requires both relations to be adjacent and in insertion
            // order.
            Assert.Contains("{\"RelationId\":\"" + aunt + "\",\"RelationName\":\"Aunt\"},{\"RelationId\":\"" + friend + "\",\"RelationName\":\"Friend\"}", json);
        }

        [Fact]
        public void EventWebLooksUpTheCoupleTheTypeAndTheCurrentDate()
        {
            Wedding w = new Wedding();
            // Reception is stored first but falls on a later day. The current status should
            // therefore pick the June 12 Ceremony, whose time is 11:30 because Occasion always
            // sets minute 30.
            w.Occasion("Reception", new DateTime(2027, 6, 13), hour: 19);
            w.Occasion("Ceremony", June12, hour: 11);
            EventWeb web = new EventWeb();

            Assert.Equal(new[] { "Anna", "Ben" }, web.GetEventBrideGroom(w.Id).Rows.Cast<DataRow>().Select(r => (string)r["FirstName"]));
            // The type id comes back as text, next to the type name.
            Assert.Equal(new object[] { w.Type.ToString(), "Wedding" }, web.GetEventTypeName(w.Id).Rows[0].ItemArray);
            DataRow current = web.GetEventCurrentStatus(w.Id).Rows[0];
            Assert.Equal(June12, current["EventDate"]);
            Assert.Equal("11:30", ((DateTime)current["EventTime"]).ToString("HH:mm"));
        }
    }
}
