/*
 * Checks the save-the-date card flow: master templates with text layers and image-fill frames, a
 * couple's stored designs with their layers and an optional photo filter, and the favourite,
 * selected and delete flags on designs. Template writes a master template straight into the std_*
 * tables. Design stores a design from that template through StoreSaveTheDateJson and returns the
 * new id from the JSON data field. The answers carry Success "1" or "0". Image URLs are built from
 * a fixed base and a folder name and, for a couple's designs, the event and design ids.
 */
using System.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Event.Tests
{
    public class SaveTheDateTests
    {
        const string Url = "http://127.0.0.1/images/";
        /// <summary>
        /// Two layers: the first sets every field, and the second gives only text and a numeric
        /// flag 3.
        /// </summary>
        const string Layers = "[{\"Data\":\"Anna\",\"ImageSize\":\"20\",\"ImageFont\":\"Serif\",\"ImageColor\":\"red\",\"ImagehorizonX\":\"1\",\"ImageverticalY\":\"2\",\"ImageFlag\":\"2\"}," +
            "{\"Data\":\"Join us\",\"ImageFlag\":3}]";
        /// <summary>
        /// A photo filter with an image, a filter id, a zoom and four row strings.
        /// </summary>
        const string Filter = "{\"image_name\":\"photo.png\",\"filter_id\":4,\"zoom_count\":\"1.5\",\"row0\":\"a\",\"row1\":\"b\",\"row2\":\"c\",\"row3\":\"d\"}";

        /// <summary>A master template with a text layer per flag and one image-fill frame of two shape attributes.</summary>
        static int Template(params int[] flags)
        {
            int std = Db.Id("INSERT INTO std_master (image_name, background_image) VALUES ('m.png', 'bg.png')");
            foreach (int flag in flags)
                Db.Id("INSERT INTO std_master_detail (std_master_id, data_text, image_size, image_flag) VALUES ($1, 'Our day', '12', $2)", std, flag);
            int frame = Db.Id("INSERT INTO std_img_fill (std_id, shape_id, x_coords, y_coords, image_frame) VALUES ($1, 2, '10', '20', 'frame.png')", std);
            // Attribute 1 is circle and attribute 2 is 50. The tests read them back as ShapeData
            // in that order.
            Db.Id("INSERT INTO std_img_fill_shape (std_img_fill_id, attribute_id, attribute_value) VALUES ($1, 1, 'circle'), ($1, 2, '50')", frame);
            return std;
        }

        static int Design(Wedding w, int template, string filter = Filter)
        {
            JObject json = JObject.Parse(new SaveTheDate().StoreSaveTheDateJson(w.Id, Layers, filter, w.Host, template));
            // Design fails the test at once if the store does not answer Success "1".
            Assert.Equal("1", (string)json["Success"]);
            return (int)json["data"];
        }

        [Fact]
        public void TemplatesAreListedAndFilledWithTheCouplesNames()
        {
            Wedding w = new Wedding();
            int first = Template(2, 4), second = Template(3);
            SaveTheDate std = new SaveTheDate();

            JToken[] master = JObject.Parse(std.GetSaveTheDateMaster())["STDMaster"].ToArray();
            // A master template's ImageURL points at the SaveTheDateMaster folder with its image
            // name.
            Assert.Contains(master, t => (string)t["STDId"] == first.ToString() && (string)t["ImageURL"] == Url + "SaveTheDateMaster//m.png");
            Assert.Contains(master, t => (string)t["STDId"] == second.ToString());

            JObject details = JObject.Parse(std.GetSaveTheDateDateils(first, w.Id));
            // Layer flags 2 and 4 become the couple's two names.
            Assert.Equal(new[] { "Anna", "Ben" }, details["STDDetails"].Select(l => (string)l["Data"]));
            // The background image URL is carried on the layer rows.
            Assert.Equal(Url + "SaveTheDateBackGround//bg.png", (string)details["STDDetails"][0]["ImageURL"]);
            JToken frame = details["STDFillDetails"][0];
            Assert.Equal(new[] { "2", "10", "20", Url + "SaveTheDateBackGround//frame.png" },
                new[] { "ShapeId", "XCoords", "YCoords", "ImageURL" }.Select(k => (string)frame[k]));
            Assert.Equal(new[] { "circle", "50" }, frame["ShapeData"].Select(s => (string)s["AttributeValue"]));
        }

        [Fact]
        public void EachImageFlagGivesItsText()
        {
            Wedding w = new Wedding();
            int template = Template(1, 2, 3, 4, 5, 6, 7, 8);

            JToken[] layers = JObject.Parse(new SaveTheDate().GetSaveTheDateDateils(template, w.Id))["STDDetails"].ToArray();

            // Each flag from 1 to 8 fills its layer from the event, except flag 3, which keeps the
            // stored text, and flag 8, which gives null.
            Assert.Equal(new[] { "7 Example Road", "Anna", "Our day", "Ben", " 29th May 2026", "10:00 A.M.", "Exampleton, EX1 2PL", null },
                layers.Select(l => (string)l["Data"]));
        }

        [Fact]
        public void StoreSaveTheDateAndStoreSaveTheDateJsonStoreADesignWithLayersAndFilter()
        {
            Wedding w = new Wedding();
            int template = Template(2);
            JObject stored = JObject.Parse(new SaveTheDate().StoreSaveTheDate("card.png", w.Id, w.Host, template, 0));
            int card = (int)stored["data"];
            // StoreSaveTheDate returns the new design id in data, and that id is the only design
            // listed for the event.
            Assert.Equal(new[] { card.ToString() }, JObject.Parse(new SaveTheDate().GetSaveTheDate(w.Id))["STDs"].Select(d => (string)d["STDId"]));

            int design = Design(w, template);

            DataTable layers = new EventMgntDBHelper().GetEventSTDDetails(design);
            // After the id column a layer row holds text, size, font, colour, x, y and flag.
            // Fields the layer omits come back empty.
            Assert.Equal(new[] { "Anna|20|Serif|red|1|2|2", "Join us||||||3" },
                layers.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Skip(1))));
            // The filter row keeps every value as a string, including the filter id and the zoom.
            Assert.Equal(new object[] { "photo.png", "4", "1.5", "a", "b", "c", "d" },
                new EventMgntDBHelper().GetSTDImgFilMaster(design).Rows[0].ItemArray.Skip(1));
        }

        [Fact]
        public void AnEmptyFilterIsNotStored()
        {
            Wedding w = new Wedding();
            int design = Design(w, Template(2), "");
            // An empty filter string stores no filter row, but both layers are still stored.
            Assert.Equal(0, new EventMgntDBHelper().GetSTDImgFilMaster(design).Rows.Count);
            Assert.Equal(2, new EventMgntDBHelper().GetEventSTDDetails(design).Rows.Count);
        }

        [Fact]
        public void SavedDesignsAreListedAndOpenedWithTheirTemplate()
        {
            Wedding w = new Wedding();
            int template = Template(2);
            int first = Design(w, template), second = Design(w, template);
            // Only the second design gets a card image, so the first lists an empty ImageURL.
            new EventMgntDBHelper().UpdateSaveTheDateImgName(second, "card.png", w.Id, w.Host);
            SaveTheDate std = new SaveTheDate();

            JToken[] designs = JObject.Parse(std.GetSaveTheDate(w.Id))["STDs"].ToArray();
            Assert.Equal(new[] { first.ToString(), second.ToString() }, designs.Select(d => (string)d["STDId"]));
            Assert.Equal(new[] { "", Url + "SaveTheDate//" + w.Id + "//" + second + "//card.png" }, designs.Select(d => (string)d["ImageURL"]));

            JObject details = JObject.Parse(std.GetEventSTDDetails(second, w.Id));
            // Opening a design reports the id of the template it came from.
            Assert.Equal(template.ToString(), (string)details["STDId"]);
            Assert.Equal(new[] { "Anna", "Join us" }, details["STDDetails"].Select(l => (string)l["Data"]));
            Assert.Equal(Url + "SaveTheDateBackGround//bg.png", (string)details["STDDetails"][1]["ImageURL"]);
            Assert.Equal(4, (int)details["ImageFilter"][0]["FilterId"]);
            // The filter photo URL sits under the design's own folder, named by the event id and
            // the design id.
            Assert.Equal(Url + "SaveTheDate//" + w.Id + "//" + second + "//photo.png", (string)details["ImageFilter"][0]["ImageURL"]);
            Assert.Equal(new[] { "circle", "50" }, details["STDFillDetails"][0]["ShapeData"].Select(s => (string)s["AttributeValue"]));
        }

        [Fact]
        public void FavouriteAndSelectedDesignsAreFlagged()
        {
            Wedding w = new Wedding();
            int template = Template(2);
            int first = Design(w, template), second = Design(w, template);
            SaveTheDate std = new SaveTheDate();

            Assert.Equal("{\"Success\":\"1\",\"data\":\"\"}", std.StoreSTDFavorite(second, w.Id));
            std.StoreSTDSelect(first, w.Id);
            // Selecting the second design clears the first, so only one design stays selected.
            std.StoreSTDSelect(second, w.Id);

            JToken[] designs = JObject.Parse(std.GetSaveTheDate(w.Id))["STDs"].ToArray();
            // Only the design marked as favourite has FavoriteFlag 1.
            Assert.Equal(new[] { "0", "1" }, designs.Select(d => (string)d["FavoriteFlag"]));
            Assert.Equal(new[] { "0", "1" }, designs.Select(d => (string)d["SelectedFlag"]));
        }

        [Fact]
        public void DeleteSTDTemplateRemovesTheDesignFromTheList()
        {
            Wedding w = new Wedding();
            int template = Template(2);
            int first = Design(w, template), second = Design(w, template);

            Assert.Equal("{\"Success\":\"1\",\"data\":\"\"}", new SaveTheDate().DeleteSTDTemplate(first, w.Id, w.Host, 1));

            Assert.Equal(new[] { second.ToString() }, JObject.Parse(new SaveTheDate().GetSaveTheDate(w.Id))["STDs"].Select(d => (string)d["STDId"]));
            // The deleted design's layers are gone too.
            Assert.Equal(0, new EventMgntDBHelper().GetEventSTDDetails(first).Rows.Count);
            // The save_the_date row still exists, with updated_on set to today.
            Assert.Equal(DateTime.Today, Db.Scalar("SELECT date_trunc('day', updated_on) FROM save_the_date WHERE id = $1", first));
        }

        [Fact]
        public void DeleteSTDTemplateAnswersSuccess0WhenTheDatabaseIsUnreachable()
        {
            JObject json = null;
            // When the database cannot be reached the answer is Success "0", and data carries both
            // method tags and the error text.
            Procedure.Unreachable(() => json = JObject.Parse(new SaveTheDate().DeleteSTDTemplate(1, 1, 1, 1)));
            Assert.Equal("0", (string)json["Success"]);
            Assert.StartsWith("DeleteSTDTemplate :DB_InvalidSaveThedateDetails: ", (string)json["data"]);
        }

        [Fact]
        public void ImageFillMastersAreAddedRewrittenAndReadWithTheTemplatesFrames()
        {
            Wedding w = new Wedding();
            int template = Template(2);
            int design = Design(w, template, "");
            EventMgntDBHelper db = new EventMgntDBHelper();

            // An id of 0 adds a new filter row and returns its id.
            int filter = db.AddSTDImgFillMaster(0, design, "one.png", 1, "1", "r0", "r1", "r2", "r3", w.Host);
            int other = db.AddSTDImgFillMaster(0, design, "two.png", 2, "2", "", "", "", "", w.Host);
            // A nonzero id rewrites that row and returns the same id.
            Assert.Equal(filter, db.AddSTDImgFillMaster(filter, design, "three.png", 3, "3", "x", "", "", "", w.Host));

            Assert.Equal(new[] { filter + " three.png 3", other + " two.png 2" },
                db.GetSTDImgFilMaster(design).Rows.Cast<DataRow>().Select(r => r["Id"] + " " + r["ImageName"] + " " + r["FilterId"]));
            DataTable frames = db.GetSTDImgFillDetBySTDId(template);
            // The frames are the template's own, read by template id, with the values as stored
            // strings.
            Assert.Equal(new object[] { "2", "10", "20", "frame.png" }, frames.Rows[0].ItemArray.Skip(1));
            Assert.Equal(new[] { "1 circle", "2 50" },
                db.GetSTDImgFillShape(Convert.ToInt32(frames.Rows[0]["Id"])).Rows.Cast<DataRow>().Select(r => r["AttributeId"] + " " + r["AttributeValue"]));
        }
    }
}
