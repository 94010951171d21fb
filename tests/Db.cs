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

        /// <summary>Inserts one row and returns its id.</summary>
        public static int Id(string sql, params object[] values)
        {
            return Convert.ToInt32(Scalar(sql + " RETURNING id", values));
        }
    }
}
