/*
 * Checks how EventMgntXMLJson and EventMgntDBHelper create, list, detail and update occasions, and
 * how venues are exported. Occasions are created through Wedding.Occasion. The StoreEventMaster
 * tests check what follows from that call: a venue shared across the event, tables numbered on
 * across occasions with their chairs, the guest list, a copied image, the event date and a task
 * date. Results are read as parsed JSON or XML, so these expectations fix field names, date and
 * time formats and row order. The update tests read Wedding.Pushed before and after a call, so
 * they count only the notifications that call sent.
 */
using System.Xml;
using Newtonsoft.Json.Linq;
using Xunit;
using static Event.Tests.Db;

namespace Event.Tests
{
    public class OccasionTests
    {
        [Fact]
        public void StoreEventMasterStoresVenueImageTablesGuestsEventDateAndTasks()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12);

            EventMgntDBHelper db = new EventMgntDBHelper();
            // EventMasterJson returns an object with an Events array, and this occasion is its
            // only entry.
            JObject row = (JObject)JObject.Parse(new EventMgntXMLJson().EventMasterJson(w.Id))["Events"][0];
            Assert.Equal(occ.ToString(), (string)row["EventId"]);
            Assert.Equal("Hall", (string)row["VenueName"]);
            // ImageURL joins the image base, the occasion id and the file name, each with a double
            // slash between.
            Assert.Equal("http://127.0.0.1/images/Eventimage//" + occ + "//a.jpg", (string)row["ImageURL"]);
            // The image is copied into a folder named after the occasion id under w.Images. Its
            // content is its own file name.
            Assert.Equal("a.jpg", File.ReadAllText(Path.Combine(w.Images, occ.ToString(), "a.jpg")));
            // Two tables are numbered 1 and 2, so the last one is Table 2.
            Assert.Equal("Table 2", db.GetLastTableNameByOccId(occ, w.Id));
            Assert.Equal(new[] { w.Host, w.Companion, w.Bride, w.Groom },
                db.OccassionwiseUser(occ, w.Id).Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["UserId"])));
            // The event takes the occasion's date, and its task falls due 30 days earlier.
            Assert.Equal(June12, Db.Scalar("SELECT event_date FROM events WHERE id = $1", w.Id));
            Assert.Equal(June12.AddDays(-30), Db.Scalar("SELECT task_date FROM task_mgnt WHERE event_id = $1", w.Id));
        }

        [Fact]
        public void StoreEventMasterReusesTheVenueAndNumbersTablesAndChairsOnAcrossTheEvent()
        {
            Wedding w = new Wedding();
            w.Occasion("Ceremony", June12, tables: 2, chairs: 3);
            int second = w.Occasion("Reception", June12, tables: 3, chairs: 4);

            // Numbering continues across the event: the first occasion's two tables plus three
            // more make the last one Table 5.
            Assert.Equal("Table 5", new EventMgntDBHelper().GetLastTableNameByOccId(second, w.Id));
            // Chair counts per table in id order: 3 each for the first occasion's tables, then 4
            // each for the second's.
            Assert.Equal(new long[] { 3, 3, 4, 4, 4 }, Db.Scalar(
                "SELECT array_agg((SELECT count(*) FROM table_chair c WHERE c.table_id = t.id) ORDER BY t.id) FROM table_master t WHERE event_id = $1", w.Id));
            // Both occasions point at the same venue row.
            Assert.Equal(1L, Db.Scalar("SELECT count(DISTINCT venue_id) FROM occasion WHERE event_id = $1", w.Id));
            Assert.Equal("b.jpg", Db.Scalar("SELECT event_image FROM occasion WHERE id = $1", second));
        }

        [Fact]
        public void StoreEventMasterPlacesUndatedOccasionsLastAndCapsTaskRemindersAtToday()
        {
            Wedding w = new Wedding();
            // A date in the year 1900 stands for an occasion with no date.
            DateTime undated = new DateTime(1900, 1, 1);
            int first = w.Occasion("Mehndi", undated);
            int second = w.Occasion("Sangeet", undated);
            // Undated occasions get priorities 1 and 2 in the order they were created.
            Assert.Equal(new[] { 1, 2 }, Db.Scalar("SELECT array_agg(priority ORDER BY id) FROM occasion WHERE id IN ($1, $2)", first, second));
            // The event still has a single task row, the one Wedding already holds.
            Assert.Equal(w.Task, Db.Scalar("SELECT id::int FROM task_mgnt WHERE event_id = $1", w.Id));

            w.Occasion("Reception", DateTime.Today.AddDays(5));
            // Thirty days before an occasion five days away would be in the past, so the task date
            // is held at today.
            Assert.Equal(DateTime.Today, Db.Scalar("SELECT task_date FROM task_mgnt WHERE event_id = $1", w.Id));
            // The event date follows the dated occasion, not the undated ones.
            Assert.Equal(DateTime.Today.AddDays(5), Db.Scalar("SELECT event_date FROM events WHERE id = $1", w.Id));
        }

        [Fact]
        public void StoreEventMasterStoresAnOccasionWhoseTypeHasNoDefaultImage()
        {
            Wedding w = new Wedding();
            // With no default image for the type, the occasion is still stored with its tables.
            Db.Scalar("DELETE FROM default_image WHERE type_id = $1", w.Type);

            int occ = w.Occasion("Reception", June12);

            Assert.Equal("Table 2", new EventMgntDBHelper().GetLastTableNameByOccId(occ, w.Id));
            // The image name is stored as an empty string, not null.
            Assert.Equal("", Db.Scalar("SELECT event_image FROM occasion WHERE id = $1", occ));
        }

        [Fact]
        public void EventMasterJsonListsTheOccasionsWithDatesTimesAndTableStatus()
        {
            Wedding w = new Wedding();
            int reception = w.Occasion("Reception", June12.AddDays(1), hour: 19);
            // This occasion is inserted directly, so it has no tables. Its date is a day earlier
            // than the reception's.
            int ceremony = Db.Id("INSERT INTO occasion (event_id, occ_name, occ_date, occ_time) VALUES ($1, 'Ceremony', $2, $3)",
                w.Id, June12, new DateTime(1900, 1, 1, 11, 0, 0));

            JArray events = (JArray)JObject.Parse(new EventMgntXMLJson().EventMasterJson(w.Id))["Events"];

            // Occasions are listed by date, so the ceremony comes first even though it has the
            // higher id.
            Assert.Equal(new[] { ceremony.ToString(), reception.ToString() }, events.Select(e => (string)e["EventId"]));
            // EventDate is day, month and four-digit year joined by dashes.
            Assert.Equal(new[] { "12-06-2027", "13-06-2027" }, events.Select(e => (string)e["EventDate"]));
            Assert.Equal(new[] { "11:00", "19:30" }, events.Select(e => (string)e["EventTime"]));
            // TableStatus is 1 only for the occasion that has tables.
            Assert.Equal(new[] { "0", "1" }, events.Select(e => (string)e["TableStatus"]));
            // The directly inserted occasion has no image, so its ImageURL is empty.
            Assert.Equal("", (string)events[0]["ImageURL"]);
        }

        [Fact]
        public void EventDetailsByIdJsonGivesTheOccasionGuestCountsVenuesAndTableTypes()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12, tables: 2, chairs: 3);
            Db.Scalar("UPDATE occ_guest SET guest_status = 2 WHERE occ_id = $1 AND user_id = $2", occ, w.Companion);
            // After these two status changes the four guests split into two attending, one not
            // attending and one waiting.
            Db.Scalar("UPDATE occ_guest SET guest_status = 0 WHERE occ_id = $1 AND user_id = $2", occ, w.Host);

            JObject json = JObject.Parse(new EventMgntXMLJson().EventDetailsByIdJson(occ, w.Id));

            JToken details = json["EventDetails"][0];
            Assert.Equal(new[] { "Reception", "12-06-2027", "18:30", "Round", "2", "3", "2", "1", "1", "1 Main St" },
                new[] { "EventName", "EventDate", "EventTime", "TableType", "NoOfTable", "ChairTable", "AttendCount",
                    "NotAttendCount", "WaitingCount", "VenueAddress" }.Select(k => (string)details[k]));
            // The Venue and TableType lists in the same answer contain the occasion's venue and
            // the wedding's table type.
            Assert.Contains(json["Venue"], v => (string)v["VenueId"] == (string)details["VenueId"]);
            Assert.Contains(json["TableType"], t => (string)t["TableTypeId"] == w.TableType.ToString());
        }

        [Fact]
        public void UpdateEventMasterWritesChangesLogsThemMovesTasksAndNotifiesAttendingGuests()
        {
            Wedding w = new Wedding();
            w.Occasion("Ceremony", June12.AddDays(5));
            int occ = w.Occasion("Reception", June12);
            int pushed = Wedding.Pushed().Length;
            DateTime july1 = new DateTime(2027, 7, 1);

            // A venue id of 0 with a new name moves the occasion to a venue called Garden.
            string json = new EventMgntXMLJson().UpdateEventMaster(occ, 0, july1, new DateTime(1900, 1, 1, 20, 0, 0), "Reception",
                "Dinner", w.Host, w.TableType, 4, 6, w.Id, "Garden", "2 Park Rd", w.Key);

            // On success the method answers Success "1" with empty data.
            Assert.Equal("{\"Success\":\"1\",\"data\":\"\"}", json);
            JToken details = JObject.Parse(new EventMgntXMLJson().EventDetailsByIdJson(occ, w.Id))["EventDetails"][0];
            Assert.Equal(new[] { "Garden", "01-07-2027", "20:00", "4", "6" },
                new[] { "VenueName", "EventDate", "EventTime", "NoOfTable", "ChairTable" }.Select(k => (string)details[k]));
            // The log tables keep the values from before the update: the old date and two tables.
            Assert.Equal(June12, Db.Scalar("SELECT occ_date FROM occasion_log WHERE occ_id = $1", occ));
            Assert.Equal(2, Db.Scalar("SELECT no_of_tables FROM occ_table_log WHERE occ_id = $1", occ));
            // The event keeps the date of its earliest occasion, and its tasks are due from that.
            Assert.Equal(June12.AddDays(5), Db.Scalar("SELECT event_date FROM events WHERE id = $1", w.Id));
            // The earliest occasion is five days after the original date, so the task falls 30
            // days before it, 25 days before the original date.
            Assert.Equal(June12.AddDays(-25), Db.Scalar("SELECT task_date FROM task_mgnt WHERE event_id = $1", w.Id));
            // Skipping the earlier count keeps only the pushes this update sent.
            string[] messages = Wedding.Pushed().Skip(pushed).ToArray();
            // All three guests other than the host, who made the change, are notified in this
            // order.
            Assert.Equal(new[] { "token-Carl", "token-Anna", "token-Ben" }, messages.Select(m => (string)JObject.Parse(m)["to"]));
            // The notification payload is a JSON string nested under data.details, so it is parsed
            // a second time.
            JObject data = JObject.Parse((string)JObject.Parse(messages[1])["data"]["details"]);
            Assert.Equal("Anna and Ben have made changes to their Reception…come and have a peep!", (string)data["Message"]);
            Assert.Equal(new[] { w.Id.ToString(), "Anna weds Ben", "1", "UpdateOccasion", occ.ToString() },
                new[] { "EventId", "EventName", "RoleId", "Module", "OccId" }.Select(k => (string)data[k]));
        }

        [Fact]
        public void UpdateEventMasterSavesAVenueAddressAloneAndNotifiesNobodyForItADescriptionOrAGuestWhoOptedOut()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12);
            int venue = Convert.ToInt32(Db.Scalar("SELECT venue_id FROM occasion WHERE id = $1", occ));
            int pushed = Wedding.Pushed().Length;
            EventMgntXMLJson events = new EventMgntXMLJson();

            // Passing the occasion's own venue id with a new address rewrites that venue's address
            // in place.
            events.UpdateEventMaster(occ, venue, June12, new DateTime(1900, 1, 1, 18, 30, 0), "Reception", "Dinner",
                w.Host, w.TableType, 2, 3, w.Id, "Hall", "3 High St", w.Key);
            Assert.Equal("3 High St", Db.Scalar("SELECT venue_address FROM venue WHERE id = $1", venue));
            events.UpdateEventMaster(occ, venue, June12, new DateTime(1900, 1, 1, 18, 30, 0), "Reception", "Lunch",
                w.Host, w.TableType, 2, 3, w.Id, "Hall", "3 High St", w.Key);
            Assert.Equal("Lunch", Db.Scalar("SELECT discription FROM occasion WHERE id = $1", occ));
            // Neither the address change nor the description change sent any notification.
            Assert.Equal(pushed, Wedding.Pushed().Length);

            // These two guests opt out of notifications.
            Db.Scalar("UPDATE users SET att_not_att_noti = 0 WHERE id IN ($1, $2)", w.Companion, w.Bride);
            // A time change made by the groom notifies only the guest who is neither the groom nor
            // opted out.
            events.UpdateEventMaster(occ, venue, June12, new DateTime(1900, 1, 1, 21, 0, 0), "Reception", "Lunch",
                w.Groom, w.TableType, 2, 3, w.Id, "Hall", "3 High St", w.Key);
            Assert.Equal(new[] { "token-Hana" }, Wedding.Pushed().Skip(pushed).Select(m => (string)JObject.Parse(m)["to"]));
        }

        [Fact]
        public void VenuesComeAsXmlFilesAndJson()
        {
            int hall = Db.Id("INSERT INTO venue (venue_name, venue_photo) VALUES ('Hall', 'hall.jpg')");
            int garden = Db.Id("INSERT INTO venue (venue_name, venue_photo) VALUES ('Garden', 'garden.jpg')");
            EventMgntXMLJson events = new EventMgntXMLJson();
            string all = Path.GetTempFileName(), one = Path.GetTempFileName();

            // Each generator writes XML to the given path and returns true.
            Assert.True(events.GenrateVenueMasterXML(all));
            Assert.True(events.GenrateVenueDetailsByIdXML(one, garden));

            XmlDocument xml = new XmlDocument();
            xml.Load(all);
            Assert.Equal("hall.jpg", xml.SelectSingleNode("/Venues/Venue[VenueId='" + hall + "']/VenuePhoto").InnerText);
            Assert.Equal("Garden", xml.SelectSingleNode("/Venues/Venue[VenueId='" + garden + "']/VenueName").InnerText);
            xml.Load(one);
            // The by-id file holds only the requested venue.
            Assert.Equal(new[] { "Garden" }, xml.SelectNodes("/Venues/Venue/VenueName").Cast<XmlNode>().Select(n => n.InnerText));
            string json = events.VenueMasterJson();
            // VenueMasterJson gives each venue as an id and name pair of strings.
            Assert.Contains("{\"VenueId\":\"" + hall + "\",\"VenueName\":\"Hall\"}", json);
            Assert.Contains("{\"VenueId\":\"" + garden + "\",\"VenueName\":\"Garden\"}", json);
        }
    }
}
