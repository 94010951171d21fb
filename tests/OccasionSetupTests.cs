/*
 * Drives the per-occasion setup calls of EventMgntDBHelper against a live database: menus, drinks,
 * menu and drink status flags, dress codes, and tables with their chairs and seated guests. Each
 * test builds a fresh Wedding and its occasions, adds any master rows it needs with Db.Id, then
 * calls the helper and reads the results back as DataTables. Column turns those tables into arrays
 * for comparison. Most assertions compare whole ordered arrays, so they depend on the row order
 * each helper query returns.
 */
using System.Data;
using Xunit;
using static Event.Tests.Db;

namespace Event.Tests
{
    public class OccasionSetupTests
    {
        [Fact]
        public void MenusAreAddedRenamedAcrossTheEventDeletedAndListed()
        {
            Wedding w = new Wedding();
            int ceremony = w.Occasion("Ceremony", June12), reception = w.Occasion("Reception", June12);
            // Suffixing the wedding id makes the master menu name unique per wedding, so Contains
            // on the shared master list finds this row.
            string veg = "Veg" + w.Id;
            Db.Id("INSERT INTO menu_master (menu_type) VALUES ($1)", veg);
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.True(db.StoreOccMenuNew(ceremony, veg, w.Host));
            db.StoreOccMenuNew(ceremony, "Fish", w.Host);
            db.StoreOccMenuNew(reception, "Fish", w.Host);
            // The name just put into menu_master comes back with IsDefault 1, and Fish comes back
            // with 0. The ceremony's rows are listed in insertion order.
            Assert.Equal(new[] { "1", "0" }, Column(db.GetOccMenu(ceremony), "IsDefault"));
            Assert.Contains(veg, Column(db.GetMenuMaster(), "MenuType"));

            // This renames Fish to Salmon on every occasion of the event. GetOccMenuNew gives one
            // entry per name, so the ceremony's and the reception's Salmon rows appear once.
            db.UpdateOccasionMenuAll(w.Id, "Salmon", w.Host, "Fish");
            Assert.Equal(new[] { "Salmon", veg }, Column(db.GetOccMenuNew(w.Id), "ManuName"));
            // Rows[1] is the renamed Fish row, because the ceremony's menus come back as the veg
            // name and then Fish.
            int salmon = Convert.ToInt32(db.GetOccMenu(ceremony).Rows[1]["OccMenuId"]);
            // Renaming by row id changes only the ceremony, so the reception keeps Salmon.
            db.UpdateOccMenuNew(salmon, ceremony, "Trout", w.Host);
            Assert.Equal(new[] { veg, "Trout" }, Column(db.GetOccMenu(ceremony), "MenuType"));
            // The row deleted here is the ceremony's Trout. The reception's Salmon survives until
            // DeleteOccMenuAll removes that name from every occasion, which leaves only the veg
            // name.
            db.DeleteOccMenuNew(salmon, ceremony, w.Host);
            db.DeleteOccMenuAll(w.Id, "Salmon", w.Host);
            Assert.Equal(new[] { veg }, Column(db.GetOccMenuNew(w.Id), "ManuName"));
        }

        [Fact]
        public void DrinksAreAddedRenamedAcrossTheEventDeletedAndListed()
        {
            Wedding w = new Wedding();
            int ceremony = w.Occasion("Ceremony", June12), reception = w.Occasion("Reception", June12);
            // The wedding id suffix keeps this drink name unique in the shared drink_master table.
            string tea = "Tea" + w.Id;
            int teaId = Db.Id("INSERT INTO drink_master (drink_type) VALUES ($1)", tea);
            EventMgntDBHelper db = new EventMgntDBHelper();

            db.StoreOccDrinkNew(ceremony, tea, w.Host);
            db.StoreOccDrinkNew(ceremony, "Punch", w.Host);
            db.StoreOccDrinkNew(reception, "Punch", w.Host);
            // DrinkId holds the master id for a drink whose name is in drink_master, and 0 for
            // Punch.
            Assert.Equal(new[] { teaId.ToString(), "0" }, Column(db.GetOccDrink(ceremony), "DrinkId"));
            Assert.Contains(tea, Column(db.GetDrinkMaster(), "DrinkType"));
            Assert.Contains(tea, Column(db.GetDrinkTypeJson(), "DrinkType"));

            // This renames Punch to Lemonade on both occasions.
            db.UpdateOccasionDrinkAll(w.Id, "Lemonade", w.Host, "Punch");
            // The reception has only one drink, so Rows[0] is its Lemonade.
            int lemonade = Convert.ToInt32(db.GetOccDrink(reception).Rows[0]["OccDrinkId"]);
            db.UpdateOccDrinkNew(lemonade, reception, "Cola", w.Host);
            // Unlike the menu listing, the event's drink listing keeps the ceremony's Lemonade
            // next to the reception's Cola, one row per occasion drink.
            Assert.Equal(new[] { "Cola", "Lemonade", tea }, Column(db.GetOccDrinkNew(w.Id), "DrinkName"));
            db.DeleteOccDrinkNew(lemonade, reception, w.Host);
            // Deleting the reception row leaves the ceremony's Lemonade and the tea.
            Assert.Equal(new[] { "Lemonade", tea }, Column(db.GetOccDrinkNew(w.Id), "DrinkName"));
        }

        [Fact]
        public void MenuAndDrinkStatusesChange()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12);
            EventMgntDBHelper db = new EventMgntDBHelper();

            // ChangeOccMenuStatus reports success as true.
            Assert.True(db.ChangeOccMenuStatus(occ, 1));
            db.ChangeOccDrinkStatus(occ, 1);
            // The later call overwrites the earlier one, so drink_status ends at 0 while
            // menu_status stays 1.
            db.ChangeOccDrinkStatus(occ, 0);

            Assert.Equal(new[] { 1, 0 }, Db.Scalar("SELECT ARRAY[menu_status, drink_status] FROM occasion WHERE id = $1", occ));
            // With a status of 300 the method returns false and logs to ErrorLog with its own tag
            // instead of throwing.
            Assert.False(db.ChangeOccMenuStatus(occ, 300));
            Assert.StartsWith("DB_ChangeOccMenuStatus :", db.ErrorLog);
        }

        [Fact]
        public void DressCodesAreStoredReplacedListedAndInvalidated()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12);
            int suit = Db.Id("INSERT INTO dress_master (dress_code, dress_type) VALUES ('Suit', 'Man')");
            int tux = Db.Id("INSERT INTO dress_master (dress_code, dress_type) VALUES ('Tuxedo', 'Man')");
            int gown = Db.Id("INSERT INTO dress_master (dress_code, dress_type) VALUES ('Gown', 'Woman')");
            EventMgntDBHelper db = new EventMgntDBHelper();

            Assert.Contains("Woman", Column(db.GetDressMaster(), "DresType"));
            // GetDressCodeType filters on dress_type, so the Man list holds Tuxedo but not Gown.
            Assert.Contains(tux.ToString(), Column(db.GetDressCodeType("Man"), "DressCodeId"));
            Assert.DoesNotContain(gown.ToString(), Column(db.GetDressCodeType("Man"), "DressCodeId"));
            db.StoreOccDress(occ, suit, gown);
            // The second store replaces the first, leaving a single dress row for the occasion
            // with Tuxedo for men.
            db.StoreOccDress(occ, tux, gown);

            Assert.Equal(new[] { tux.ToString() }, Column(db.GetOccDressCode(occ), "ManDressCodeId"));
            Assert.Equal(new[] { "Tuxedo" }, Column(db.GetOccDressCodeMan(occ), "DressCode"));
            Assert.Equal(new[] { "Gown" }, Column(db.GetOccDressCodeWoman(occ), "DressCode"));
            // Once invalidated, the occasion's dress row no longer appears in GetOccDressCode.
            Assert.True(db.OccDressCodeInValid(occ));
            Assert.Empty(db.GetOccDressCode(occ).Rows);
        }

        [Fact]
        public void TablesAreDetailedUpdatedAndSeatGuestsOnTheirChairs()
        {
            Wedding w = new Wedding();
            int occ = w.Occasion("Reception", June12, tables: 2, chairs: 3);
            // This gives the host two companions, which counts toward OccUserCount.
            Db.Scalar("UPDATE occ_guest SET comp_count = 2 WHERE occ_id = $1 AND user_id = $2", occ, w.Host);
            EventMgntDBHelper db = new EventMgntDBHelper();
            // The table ids are read in id order, so tables[0] and tables[1] are this occasion's
            // first and second tables.
            int[] tables = Db.Scalar("SELECT array_agg(id::int ORDER BY id) FROM table_master WHERE event_id = $1", w.Id) as int[];

            Assert.Equal(new[] { "2" }, Column(db.CheckEventTable(occ, w.Id), "NoOfTable"));
            // Six is the four guests a Wedding occasion lists (see OccasionTests) plus the host's
            // comp_count of 2.
            Assert.Equal(6, db.OccUserCount(occ, w.Id));
            Assert.True(db.UpdateTable(tables[0], w.TableType, 4, w.Host));
            // UpdateTableNew also sets a name, so the second table becomes the occasion's last
            // table name.
            db.UpdateTableNew(tables[1], w.TableType, 5, w.Host, "Top table");
            Assert.Equal(new[] { "4", "5" }, tables.Select(t => Column(db.GetTableDetails(t), "NoOfChair")[0]));
            Assert.Equal("Top table", db.GetLastTableNameByOccId(occ, w.Id));
            // After this call the first table lists exactly four chairs, matching its new
            // NoOfChair.
            db.StoreTableChairs(tables[0], 0, 4);
            Assert.Equal(4, db.GetChairList(tables[0]).Rows.Count);

            // Each guest takes a chair on the table, in call order.
            db.StoreGuestEventAtten(w.Id, w.Bride, tables[0]);
            db.StoreGuestEventAtten(w.Id, w.Groom, tables[0]);

            Assert.Equal(new[] { w.Bride.ToString(), w.Groom.ToString() }, Column(db.CheckTableChairAssign(tables[0]), "UserId"));
            string[] chairs = Column(db.GetChairList(tables[0]), "ChairId");
            // The first two chairs are taken, so only the rest are empty.
            Assert.Equal(chairs.Skip(2), Column(db.GetEmptyChairByTableId(tables[0]), "ChairId"));
            // Invalidating the fourth chair drops it from both the chair list and the empty-chair
            // list. Only the third chair is left free.
            Assert.True(db.UpdateChairInvalid(Convert.ToInt32(chairs[3])));
            Assert.Equal(chairs.Take(3), Column(db.GetChairList(tables[0]), "ChairId"));
            Assert.Equal(new[] { chairs[2] }, Column(db.GetEmptyChairByTableId(tables[0]), "ChairId"));
        }
    }
}
