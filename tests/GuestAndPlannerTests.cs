/*
 * Tests EventMgntDBHelper's stores and queries directly, each on a fresh Wedding. Results are
 * checked column by column through Db.Column, which turns every value into text, so ids are
 * compared as strings. Occasions are stored through Wedding.Occasion, and several tests then
 * update occ_guest rows for the wedding's four people; they therefore rely on each stored occasion
 * already having a guest row for every event user. Many assertions fix row order, so a change in a
 * query's ORDER BY shows up as a failure here.
 */
using System.Data;
using Xunit;
using static Event.Tests.Db;

namespace Event.Tests
{
    public class GuestAndPlannerTests
    {
        [Fact]
        public void GuestsAreStoredListedAndGivenTheirImages()
        {
            Wedding w = new Wedding();
            int ceremony = w.Occasion("Ceremony", June12), reception = w.Occasion("Reception", June12);
            // Gina is added after both occasions exist, so neither occasion has a guest row for
            // her until StoreOccGuestMaster gives her one for the reception.
            int guest = w.Person("Gina", 2, 2);
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.True(db.StoreOccGuestMaster(reception, guest, 0, 1, 0, w.Host, DateTime.Now));
            Assert.True(db.StoreGuestImg(guest, "gina.png"));
            // Schedule 7 links the reception first. The expected order Reception, Ceremony follows
            // these inserted rows, not the occasion ids, since ceremony has the lower id.
            Db.Id("INSERT INTO rsvp_schedule_occ (rsvp_sch_id, occ_id) VALUES (7, $1), (7, $2)", reception, ceremony);

            // Rows[4] is the fifth row, which follows the four Wedding people. Gina's row holds
            // the occasion id, user id, names, the image stored just before, and two values of 1.
            DataRow row = db.OccassionwiseUser(reception, w.Id).Rows[4];
            Assert.Equal(new object[] { reception.ToString(), guest.ToString(), "Gina", "Smith", "1", "gina.png", "1" }, row.ItemArray);
            Assert.DoesNotContain(guest.ToString(), Column(db.GetEventAllAttendGuest(reception, w.Id), "UserId"));
            Assert.Equal(new[] { "Reception", "Ceremony" }, Column(db.GetRSVPScheduleOcc(7, w.Id), "OccName"));
            // Type 1 lists only the reception for Gina, because she has no guest row for the
            // ceremony.
            Assert.Equal(new[] { "Reception" }, Column(db.GetUserAllOneOccByType(guest, w.Id, "", 1), "OccName"));
        }

        [Fact]
        public void GetFilterGuestFiltersByStatusMenuAndDrink()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12);
            Db.Scalar("UPDATE occ_guest SET menu_id = 5, drink_id = 8 WHERE occ_id = $1 AND user_id IN ($2, $3)", occ, w.Bride, w.Groom);
            Db.Scalar("UPDATE occ_guest SET drink_id = 9 WHERE occ_id = $1 AND user_id = $2", occ, w.Groom);
            // After these updates the bride has menu 5 and drink 8, the groom menu 5 and drink 9,
            // and the host has status 2 while everyone else keeps status 1.
            Db.Scalar("UPDATE occ_guest SET guest_status = 2 WHERE occ_id = $1 AND user_id = $2", occ, w.Host);
            EventMgntDBHelper db = new EventMgntDBHelper();

            // A menu or drink of 0 applies no filter. Status 1 leaves out the host.
            Assert.Equal(new[] { w.Companion, w.Bride, w.Groom }.Select(i => i.ToString()), Column(db.GetFilterGuest(1, 0, 0, occ, w.Id), "UserId"));
            Assert.Equal(new[] { w.Host.ToString() }, Column(db.GetFilterGuest(2, 0, 0, occ, w.Id), "UserId"));
            Assert.Equal(new[] { w.Bride, w.Groom }.Select(i => i.ToString()), Column(db.GetFilterGuest(1, 5, 0, occ, w.Id), "UserId"));
            // Menu 5 together with drink 8 leaves only the bride.
            Assert.Equal(new[] { w.Bride.ToString() }, Column(db.GetFilterGuest(1, 5, 8, occ, w.Id), "UserId"));
        }

        [Fact]
        public void GetEventUserOrderBySortsAndSearches()
        {
            Wedding w = new Wedding("Zoe", "Adam");
            // Last names become Hanason, Carlson, Zoeson and Adamson, so each one differs from the
            // others.
            Db.Scalar("UPDATE users SET last_name = first_name || 'son' WHERE id IN ($1, $2, $3, $4)", w.Host, w.Companion, w.Bride, w.Groom);
            EventMgntDBHelper db = new EventMgntDBHelper();

            // Sort 1 orders by first name.
            Assert.Equal(new[] { "Adam", "Carl", "Hana", "Zoe" }, Column(db.GetEventUserOrderBy(w.Id, 1, ""), "FirstName"));
            // Sort 0 keeps the order the people joined the event: host, companion, bride, groom.
            Assert.Equal(new[] { "Hana", "Carl", "Zoe", "Adam" }, Column(db.GetEventUserOrderBy(w.Id, 0, ""), "FirstName"));
            // Sort 2 searches. "A" matches every name containing an a in either case, so
            // Zoe/Zoeson drops out, and the matches come back alphabetically.
            Assert.Equal(new[] { "Adam", "Carl", "Hana" }, Column(db.GetEventUserOrderBy(w.Id, 2, "A"), "FirstName"));
            // The lower-case search still finds Carlson, so the search also covers last names and
            // ignores case.
            Assert.Equal(new[] { "Carlson" }, Column(db.GetEventUserOrderBy(w.Id, 2, "carlson"), "LastName"));
        }

        [Fact]
        public void GetUserAllOneOccByTypeGivesAllListedOrAttendedOccasions()
        {
            Wedding w = new Wedding();
            int ceremony = w.Occasion("Ceremony", June12), reception = w.Occasion("Reception", June12), dinner = w.Occasion("Dinner", June12);
            // The bride's reception row moves to status 2, while her ceremony and dinner rows stay
            // at 1.
            Db.Scalar("UPDATE occ_guest SET guest_status = 2 WHERE occ_id = $1 AND user_id = $2", reception, w.Bride);
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.Equal(new[] { "Ceremony", "Reception", "Dinner" }, Column(db.GetUserAllOneOccByType(w.Bride, w.Id, "", 1), "OccName"));
            // Type 2 restricts the list to the comma-separated occasion ids it is given.
            Assert.Equal(new[] { "Ceremony", "Dinner" }, Column(db.GetUserAllOneOccByType(w.Bride, w.Id, ceremony + "," + dinner, 2), "OccName"));
            // Type 3 keeps only the occasions whose guest status is 1, so the reception drops out.
            Assert.Equal(new[] { "1", "1" }, Column(db.GetUserAllOneOccByType(w.Bride, w.Id, "", 3), "GuestStatus"));
            Assert.Equal(new[] { "Ceremony", "Dinner" }, Column(db.GetUserAllOneOccByType(w.Bride, w.Id, "", 3), "OccName"));
        }

        [Fact]
        public void AUsersEventsWeddingImageAndTokensAreFound()
        {
            Wedding first = new Wedding(), second = new Wedding("Cleo", "Dan");
            // Adding the event id makes the phone unique among the rows earlier runs left behind.
            string phone = "555 " + first.Id;
            Db.Scalar("UPDATE users SET phone_number = $1 WHERE id = $2", phone, first.Host);
            // The host also joins the second event, so one phone number finds two events.
            Db.Id("INSERT INTO user_event (user_id, event_id) VALUES ($1, $2)", first.Host, second.Id);
            Db.Scalar("UPDATE events SET event_date = '2027-06-12 10:00' WHERE id = $1", second.Id);
            Db.Id("INSERT INTO user_token (user_id, user_token) VALUES ($1, 'token-Hana-2')", first.Host);
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.True(db.StoreWeddingImg(second.Id, "cleo.png"));

            DataTable events = db.GetUserEventList(phone);
            Assert.Equal(new[] { "Anna weds Ben", "Cleo weds Dan" }, Column(events, "EventName"));
            // The first event has no date and shows as 1900-01-01. Dates are expected as
            // yyyy-MM-dd text without a time.
            Assert.Equal(new[] { "1900-01-01", "2027-06-12" }, Column(events, "EventDate"));
            Assert.Equal(new[] { "", "cleo.png" }, Column(events, "WeddingImage"));
            // The user list is a comma-separated string. Both of the host's tokens are returned,
            // in the order shown here rather than grouped by user.
            Assert.Equal(new[] { "token-Hana", "token-Carl", "token-Hana-2" },
                Column(db.GetUserToken(first.Host + "," + first.Companion), "UserToken"));
        }

        [Fact]
        public void EventTypesSubTypesAndTheirOccasionsAreListed()
        {
            Wedding w = new Wedding();
            int beach = Db.Id("INSERT INTO event_sub_type (event_type_id, event_sub_type) VALUES ($1, 'Beach')", w.Type);
            int church = Db.Id("INSERT INTO event_sub_type (event_type_id, event_sub_type) VALUES ($1, 'Church')", w.Type);
            // Two occasion types have entity_type 1 and one has entity_type 2, so the entity type
            // filter in GetEventSubTypeOcc is visible.
            Db.Id("INSERT INTO occ_type_master (event_sub_type_id, entity_type, occ_type) VALUES ($1, 1, 'Sunset'), ($1, 1, 'Party'), ($1, 2, 'Brunch')", beach);
            Db.Scalar("UPDATE events SET event_sub_type_id = $1 WHERE id = $2", church, w.Id);
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.Contains(w.Type.ToString(), Column(db.GetEventTypeMaster(), "EventTypeId"));
            Assert.Equal(new[] { "Beach", "Church" }, Column(db.GetEventSubTypeMaster(w.Type), "EventSubTypeName"));
            Assert.Equal(new[] { "Sunset", "Party" }, Column(db.GetEventSubTypeOcc(beach, 1), "OccName"));
            // The event row yields its type id and the sub type it was given, both as text.
            Assert.Equal(new object[] { w.Type.ToString(), church.ToString() }, db.GetEventTypeAndSubTypeById(w.Id).Rows[0].ItemArray);
            Assert.Contains(w.Id.ToString(), Column(db.GetAllEvents(), "EventId"));
        }

        [Fact]
        public void PlannerTasksAreStoredListedAndDeleted()
        {
            Wedding w = new Wedding();
            // A second default task is added beside Wedding's "Book band" (30 days), with 14 days
            // and category 3.
            int cake = Db.Id("INSERT INTO task_default (task_list, days_before, category_id) VALUES ('Order cake', 14, 3)");
            EventMgntDBHelper db = new EventMgntDBHelper();
            DateTime none = new DateTime(1900, 1, 1);

            Assert.Contains("Order cake|14|3", db.GetTaskListDefault().Rows.Cast<DataRow>().Select(r => r["TaskName"] + "|" + r["TaskDays"] + "|" + r["CategoryId"]));
            Assert.True(db.StoreTaskMgnt("Order cake", 0, June12, 3, "", w.Host, 0, w.Host, DateTime.Now, w.Id, none, cake, none, none));
            // This task has default id 0, so it should never appear among the pending default
            // tasks.
            Assert.True(db.StoreTaskMgnt("Call mum", 0, June12, 0, "", w.Host, 0, w.Host, DateTime.Now, w.Id, none, 0, none, none));

            DataTable pending = db.GetPenddingDefaultTask(w.Id);
            // Pending default tasks keep their default's days before the event, listed Book band
            // then Order cake.
            Assert.Equal(new[] { "Book band", "Order cake" }, Column(pending, "TaskName"));
            Assert.Equal(new[] { "30", "14" }, Column(pending, "TaskDays"));
            // Deleting Wedding's own task removes Book band from the pending list.
            db.DeleteTaskMgnt(w.Task, w.Id);
            Assert.Equal(new[] { "Order cake" }, Column(db.GetPenddingDefaultTask(w.Id), "TaskName"));
        }

        [Fact]
        public void OccasionsAreOrderedDetailedDatedAndDeleted()
        {
            Wedding w = new Wedding();
            // 1900-01-01 marks an occasion without a date, as it does for events elsewhere.
            DateTime undated = new DateTime(1900, 1, 1);
            int mehndi = w.Occasion("Mehndi", undated, hour: 9), sangeet = w.Occasion("Sangeet", undated);
            int reception = w.Occasion("Reception", June12, venue: "Garden");
            Db.Scalar("UPDATE events SET current_status = 'Planning' WHERE id = $1", w.Id);
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.Equal(new[] { "Mehndi", "Sangeet" }, Column(db.GetWODateOccList(w.Id), "OccName"));
            // Two undated occasions leave 2 as the last priority.
            Assert.Equal(2, db.GetWOOccLastPriority(w.Id));
            // Giving Mehndi priority 3 moves it behind Sangeet.
            db.UpdateOccPriority(w.Id, mehndi, 3);
            Assert.Equal(new[] { "Sangeet", "Mehndi" }, Column(db.GetWODateOccList(w.Id), "OccName"));
            // The reorder list puts the dated occasion first, then the undated ones by priority.
            Assert.Equal(new[] { "Reception", "Sangeet", "Mehndi" }, Column(db.GetOccReorderList(w.Id), "OccName"));
            DataRow details = db.GetOccDetByOccId(reception).Rows[0];
            Assert.Equal(new object[] { "Garden", "1 Main St", "Reception", June12 }, new[] { "VenueName", "VenueAddr", "OccName", "OccDate" }.Select(c => details[c]));
            // The event date reads June 12 even though only the reception was given that date.
            Assert.Equal(June12, db.GetEventDate(w.Id).Rows[0]["EventDate"]);
            // Mehndi and Sangeet share the Hall venue, which is listed once.
            Assert.Equal(new[] { "Hall", "Garden" }, Column(db.GetEventVanue(w.Id), "VenueName"));
            Assert.Equal("Planning", db.GetEventCurrentStatus(w.Id));
            Assert.True(db.UpdateEventDate(w.Id, June12.AddDays(1)));
            Assert.Equal(June12.AddDays(1), Db.Scalar("SELECT event_date FROM events WHERE id = $1", w.Id));

            Assert.True(db.DeleteOccassion(sangeet, w.Id, w.Host));
            Assert.Equal(new[] { "Reception", "Mehndi" }, Column(db.GetOccReorderList(w.Id), "OccName"));
            // The deleted occasion's tables, created when Occasion stored it, are removed too.
            Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM table_master t JOIN occ_table o ON o.id = t.occ_table_id WHERE o.occ_id = $1", sangeet));
        }

        [Fact]
        public void GetShowTimeModulesGivesARolesModules()
        {
            int guestbook = Db.Id("INSERT INTO module_master (name) VALUES ('Guestbook')");
            int photos = Db.Id("INSERT INTO module_master (name) VALUES ('Photos')");
            int budget = Db.Id("INSERT INTO module_master (name) VALUES ('Budget')");
            // Roles 900 and 901 keep this test's links apart from any others. Only role 900's two
            // modules should come back, in insertion order.
            Db.Id("INSERT INTO role_module (role_id, module_id) VALUES (900, $1), (900, $2), (901, $3)", guestbook, photos, budget);

            DataTable modules = new EventMgntDBHelper().GetShowTimeModules(900);

            Assert.Equal(new[] { "Guestbook", "Photos" }, Column(modules, "ModuleName"));
            Assert.Equal(new[] { guestbook.ToString(), photos.ToString() }, Column(modules, "ModuleId"));
        }
    }
}
