using Npgsql;

// The tests change EVENT_DB for error paths, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Event.Tests
{
    /// <summary>
    /// Inserts the rows that no public call of the project creates, straight into PostgreSQL
    /// (EVENT_PG), with parameterized SQL.
    /// </summary>
    static class Db
    {
        static readonly NpgsqlDataSource Source = NpgsqlDataSource.Create(Environment.GetEnvironmentVariable("EVENT_PG"));

        /// <summary>Runs the SQL with $1, $2... bound to the values; returns the first value.</summary>
        public static object Scalar(string sql, params object[] values)
        {
            using NpgsqlCommand command = Source.CreateCommand(sql);
            foreach (object value in values)
                command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
            return command.ExecuteScalar();
        }

        public static readonly DateTime June12 = new DateTime(2027, 6, 12);

        /// <summary>The column's values, as text, in row order.</summary>
        public static string[] Column(System.Data.DataTable table, string column)
        {
            return table.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        /// <summary>Inserts one row and returns its id.</summary>
        public static int Id(string sql, params object[] values)
        {
            return Convert.ToInt32(Scalar(sql + " RETURNING id", values));
        }
    }
}

namespace Event.Tests
{
    /// <summary>
    /// A wedding as the tests need it: an event of a new type with two default images on disk, a
    /// host with a companion, a bride and a groom (each with a push token), a table type and one
    /// pending default task due 30 days before the event.
    /// </summary>
    class Wedding
    {
        public int Id, Type, Host, Companion, Bride, Groom, TableType, Task;
        public string Images = Dir("occasions"), Defaults = Dir("defaults"), Key = Path.GetTempFileName();

        public Wedding(string bride = "Anna", string groom = "Ben")
        {
            Type = Db.Id("INSERT INTO event_type (event_type) VALUES ('Wedding')");
            Id = Db.Id("INSERT INTO events (event_name, event_type_id) VALUES ($1, $2)", bride + " weds " + groom, Type);
            Host = Person("Hana", 1, 1);
            Companion = Person("Carl", 2, 2, Host);
            Bride = Person(bride, 3, 1);
            Groom = Person(groom, 4, 1);
            TableType = Db.Id("INSERT INTO table_type_master (table_type) VALUES ('Round')");
            int taskDef = Db.Id("INSERT INTO task_default (task_list, days_before) VALUES ('Book band', 30)");
            Task = Db.Id("INSERT INTO task_mgnt (task_name, task_date, event_id, task_def_id, assign_to_id) VALUES ('Book band', now(), $1, $2, $3)", Id, taskDef, Host);
            Directory.CreateDirectory(Path.Combine(Defaults, Type.ToString(), "-100"));
            foreach (string image in new[] { "a.jpg", "b.jpg" })
            {
                Db.Id("INSERT INTO default_image (image_type, type_id, image_name) VALUES (1, $1, $2)", Type, image);
                File.WriteAllText(Path.Combine(Defaults, Type.ToString(), "-100", image), image);
            }
            File.WriteAllText(Key, "server-key");
        }

        /// <summary>A user of the event with a push token named after them.</summary>
        public int Person(string name, int userType, int role, int parent = 0)
        {
            int user = Db.Id("INSERT INTO users (first_name, last_name) VALUES ($1, 'Smith')", name);
            Db.Id("INSERT INTO user_event (user_id, event_id, user_type_id, role_id, parent_id) VALUES ($1, $2, $3, $4, $5)", user, Id, userType, role, parent);
            Db.Id("INSERT INTO user_token (user_id, user_token) VALUES ($1, $2)", user, "token-" + name);
            return user;
        }

        /// <summary>Stores an occasion through EventMgntXMLJson and returns its id.</summary>
        public int Occasion(string name, DateTime date, int hour = 18, int tables = 2, int chairs = 3, string venue = "Hall")
        {
            string json = new EventMgntXMLJson().StoreEventMaster(0, date, new DateTime(1900, 1, 1, hour, 30, 0), name, "Dinner",
                Host, TableType, tables, chairs, venue, "1 Main St", Id, "", Images, Defaults);
            Xunit.Assert.StartsWith("{\"Success\":\"1\"", json);
            return Convert.ToInt32(Newtonsoft.Json.Linq.JObject.Parse(json)["data"]);
        }

        /// <summary>The messages the push stand-in has taken so far.</summary>
        public static string[] Pushed()
        {
            return File.ReadAllLines(Environment.GetEnvironmentVariable("EVENT_PUSH_LOG"));
        }

        static string Dir(string name)
        {
            return Directory.CreateTempSubdirectory(name).FullName;
        }
    }
}

namespace Event.Tests
{
    static class Procedure
    {
        /// <summary>Runs the action while EVENT_DB points where nothing listens.</summary>
        public static void Unreachable(Action action)
        {
            string db = Environment.GetEnvironmentVariable("EVENT_DB");
            Environment.SetEnvironmentVariable("EVENT_DB", "Data Source=tcp:127.0.0.1,1;User ID=event;Password=event;Connect Timeout=2");
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVENT_DB", db);
            }
        }

        /// <summary>Runs the action while the stored procedure is missing from the database.</summary>
        public static void Missing(string name, Action action)
        {
            Db.Scalar("ALTER FUNCTION \"" + name + "\" RENAME TO missing");
            try
            {
                action();
            }
            finally
            {
                Db.Scalar("ALTER FUNCTION missing RENAME TO \"" + name + "\"");
            }
        }
    }
}
