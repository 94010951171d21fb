-- The project's database on PostgreSQL, standing in for SQL Server: its tables and every stored
-- procedure the code calls, each a function named as in the C# with its parameters named as the
-- SqlParameters are. Loading this file again gives a clean database.
DROP SCHEMA IF EXISTS public CASCADE;
CREATE SCHEMA public;

CREATE TABLE table_type_master (
    id bigserial PRIMARY KEY,
    table_type varchar(50) NOT NULL
);

CREATE FUNCTION "spGetTableType"() RETURNS TABLE ("Id" bigint, "Table_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, table_type FROM table_type_master ORDER BY id
$$;
