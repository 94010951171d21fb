-- The project's database on PostgreSQL, standing in for SQL Server: its tables and every stored
-- procedure the code calls, each a function named as in the C# with its parameters named as the
-- SqlParameters are. A lookup that may find nothing returns a set, so that, as on SQL Server, no
-- match gives no row. Loading this file again gives a clean database.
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

-- Users, events and a user's link to an event --------------------------------------------------

-- A person: a user of the app (guest type 1 or 2) or a guest who is not one (guest type 3).
CREATE TABLE users (
    id bigserial PRIMARY KEY,
    first_name varchar(100) NOT NULL DEFAULT '',
    last_name varchar(100) NOT NULL DEFAULT '',
    phone_number varchar(50) NOT NULL DEFAULT '',
    dialing_code varchar(10) NOT NULL DEFAULT '',
    guest_type integer NOT NULL DEFAULT 1,
    user_status integer NOT NULL DEFAULT 1,
    gender_id integer NOT NULL DEFAULT 0,
    adult_status integer NOT NULL DEFAULT 1,
    user_image varchar(100) NOT NULL DEFAULT '',
    -- 1 when the user is told of changes to the occasions they attend
    att_not_att_noti integer NOT NULL DEFAULT 1
);

CREATE TABLE user_token (
    id bigserial PRIMARY KEY,
    user_id bigint NOT NULL,
    user_token text NOT NULL
);

CREATE TABLE event_type (
    id bigserial PRIMARY KEY,
    event_type varchar(100) NOT NULL
);

CREATE TABLE event_sub_type (
    id bigserial PRIMARY KEY,
    event_type_id bigint NOT NULL,
    event_sub_type varchar(100) NOT NULL
);

CREATE TABLE events (
    id bigserial PRIMARY KEY,
    event_name varchar(200) NOT NULL DEFAULT '',
    event_type_id bigint NOT NULL DEFAULT 0,
    event_sub_type_id bigint NOT NULL DEFAULT 0,
    event_date timestamp NOT NULL DEFAULT '1900-01-01',
    account_id bigint NOT NULL DEFAULT 0,
    wedding_image varchar(100) NOT NULL DEFAULT '',
    current_status varchar(50) NOT NULL DEFAULT ''
);

-- user_type_id: 1 host, 2 guest, 3 bride, 4 groom. parent_id: the user this one comes with as a
-- companion.
CREATE TABLE user_event (
    id bigserial PRIMARY KEY,
    user_id bigint NOT NULL,
    event_id bigint NOT NULL,
    user_type_id integer NOT NULL DEFAULT 2,
    role_id integer NOT NULL DEFAULT 0,
    parent_id bigint NOT NULL DEFAULT 0
);

CREATE FUNCTION "spGetEventHosts"("@EventId" bigint) RETURNS TABLE ("User_Id" bigint)
LANGUAGE sql AS $$
    SELECT user_id FROM user_event WHERE event_id = "@EventId" AND user_type_id = 1 ORDER BY id
$$;

CREATE FUNCTION "spGetUserCompanionList"("@UserId" bigint, "@EventId" bigint) RETURNS TABLE ("User_Id" bigint)
LANGUAGE sql AS $$
    SELECT user_id FROM user_event WHERE event_id = "@EventId" AND parent_id = "@UserId" ORDER BY id
$$;

CREATE FUNCTION "spGetBrideGroomDataByEventId"("@EventId" bigint)
RETURNS TABLE ("User_Id" bigint, "FirstName" varchar, "LastName" varchar, "UserType_Id" integer,
               "PhoneNumber" varchar, "Dialing_Code" varchar, "UserStatus" integer)
LANGUAGE sql AS $$
    SELECT u.id, u.first_name, u.last_name, ue.user_type_id, u.phone_number, u.dialing_code, u.user_status
    FROM user_event ue JOIN users u ON u.id = ue.user_id
    WHERE ue.event_id = "@EventId" AND ue.user_type_id IN (3, 4) ORDER BY ue.user_type_id, ue.id
$$;

CREATE FUNCTION "spGetEventTypeAndSubTypeById"("@EventId" bigint)
RETURNS TABLE ("EventType_Id" bigint, "EventSubTypeId" bigint)
LANGUAGE sql AS $$
    SELECT event_type_id, event_sub_type_id FROM events WHERE id = "@EventId"
$$;

CREATE FUNCTION "spGetEventName"("@EventId" bigint) RETURNS SETOF varchar
LANGUAGE sql AS $$
    SELECT event_name FROM events WHERE id = "@EventId"
$$;

CREATE FUNCTION "spUpdateEventDate"("@EventId" bigint, "@EventDate" timestamp) RETURNS void
LANGUAGE sql AS $$
    UPDATE events SET event_date = "@EventDate" WHERE id = "@EventId"
$$;

CREATE FUNCTION "spGetUserEventRole"("@UserId" bigint, "@EventId" bigint) RETURNS SETOF integer
LANGUAGE sql AS $$
    SELECT role_id FROM user_event WHERE user_id = "@UserId" AND event_id = "@EventId" ORDER BY id LIMIT 1
$$;

-- @UserIds: one user id, or several separated by commas.
CREATE FUNCTION "spGetUserToken"("@UserIds" text) RETURNS TABLE ("User_Id" bigint, "User_Token" text)
LANGUAGE sql AS $$
    SELECT user_id, user_token FROM user_token
    WHERE user_id = ANY (string_to_array("@UserIds", ',')::bigint[]) ORDER BY id
$$;

CREATE FUNCTION "spCheckUserAttNotAttNoti"("@UserId" bigint) RETURNS SETOF integer
LANGUAGE sql AS $$
    SELECT att_not_att_noti FROM users WHERE id = "@UserId"
$$;

-- Venues ----------------------------------------------------------------------------------------

CREATE TABLE venue (
    id bigserial PRIMARY KEY,
    venue_name varchar(200) NOT NULL,
    venue_address varchar(500) NOT NULL DEFAULT '',
    venue_photo varchar(100) NOT NULL DEFAULT '',
    latitude varchar(50) NOT NULL DEFAULT '',
    longitude varchar(50) NOT NULL DEFAULT '',
    created_by bigint NOT NULL DEFAULT 0
);

CREATE FUNCTION "spGetVenueMaster"() RETURNS TABLE ("Id" bigint, "Venue_Name" varchar, "Venue_Photo" varchar)
LANGUAGE sql AS $$
    SELECT id, venue_name, venue_photo FROM venue ORDER BY id
$$;

CREATE FUNCTION "spGetVenueDetailsById"("@VenueId" bigint)
RETURNS TABLE ("Id" bigint, "Venue_Name" varchar, "Venue_Address" varchar, "Venue_Photo" varchar)
LANGUAGE sql AS $$
    SELECT id, venue_name, venue_address, venue_photo FROM venue WHERE id = "@VenueId"
$$;

CREATE FUNCTION "spCheckVenueNameAdd"("@VenueName" text, "@VenueAddress" text) RETURNS TABLE ("Id" bigint)
LANGUAGE sql AS $$
    SELECT id FROM venue WHERE venue_name = "@VenueName" AND venue_address = "@VenueAddress" ORDER BY id
$$;

CREATE FUNCTION "spStoreVenueMaster"("@VenueName" text, "@VenueAddress" text, "@VenuePhoto" text,
    "@Latitude" text, "@Longitude" text, "@CreatedBy" bigint) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO venue (venue_name, venue_address, venue_photo, latitude, longitude, created_by)
    VALUES ("@VenueName", "@VenueAddress", "@VenuePhoto", "@Latitude", "@Longitude", "@CreatedBy")
$$;

CREATE FUNCTION "spGetVenueId"("@VenueName" text, "@VenueAddress" text, "@VenuePhoto" text,
    "@Latitude" text, "@Longitude" text, "@CreatedBy" bigint) RETURNS SETOF bigint
LANGUAGE sql AS $$
    SELECT id FROM venue WHERE venue_name = "@VenueName" AND venue_address = "@VenueAddress"
        AND venue_photo = "@VenuePhoto" AND latitude = "@Latitude" AND longitude = "@Longitude"
        AND created_by = "@CreatedBy"
    ORDER BY id DESC LIMIT 1
$$;

CREATE FUNCTION "spUpdateVanueMaster"("@VenueId" bigint, "@VenueName" text, "@VenueAddress" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE venue SET venue_name = "@VenueName", venue_address = "@VenueAddress" WHERE id = "@VenueId"
$$;

-- Occasions -------------------------------------------------------------------------------------

-- An occasion of an event. 1900-01-01 as occ_date marks one with no date yet; occ_time holds the
-- time on 1900-01-01. priority orders the undated occasions (0 for a dated one).
CREATE TABLE occasion (
    id bigserial PRIMARY KEY,
    event_id bigint NOT NULL,
    venue_id bigint NOT NULL DEFAULT 0,
    occ_name varchar(50) NOT NULL,
    occ_date timestamp NOT NULL,
    occ_time timestamp NOT NULL,
    discription text,
    created_by bigint NOT NULL DEFAULT 0,
    created_on timestamp,
    is_main integer NOT NULL DEFAULT 0,
    priority integer NOT NULL DEFAULT 0,
    event_image varchar(100) NOT NULL DEFAULT '',
    image_id bigint NOT NULL DEFAULT 0,
    -- whether the occasion's menus and drinks are open to the guests' choice (1) or not (0)
    menu_status integer NOT NULL DEFAULT 0,
    drink_status integer NOT NULL DEFAULT 0,
    updated_by bigint,
    updated_on timestamp
);

-- The values an occasion had before each edit.
CREATE TABLE occasion_log (
    id bigserial PRIMARY KEY,
    occ_id bigint NOT NULL,
    venue_id bigint NOT NULL,
    occ_name varchar(50) NOT NULL,
    occ_date timestamp NOT NULL,
    occ_time timestamp NOT NULL,
    discription text,
    created_by bigint NOT NULL,
    created_on timestamp NOT NULL,
    event_id bigint NOT NULL
);

CREATE FUNCTION "spStoreEvent"("@VenueId" bigint, "@EventDate" timestamp, "@EventTime" timestamp,
    "@EventName" text, "@Discription" text, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint,
    "@IsMain" integer, "@Reorder" integer) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occasion (event_id, venue_id, occ_name, occ_date, occ_time, discription, created_by, created_on,
        is_main, priority)
    VALUES ("@EventId", "@VenueId", "@EventName", "@EventDate", "@EventTime", "@Discription", "@CreatedBy",
        "@CreatedOn", "@IsMain", "@Reorder")
$$;

CREATE FUNCTION "spGetEventIdByData"("@VenueId" bigint, "@EventDate" timestamp, "@EventTime" timestamp,
    "@EventName" text, "@Discription" text, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint)
RETURNS SETOF bigint
LANGUAGE sql AS $$
    SELECT id FROM occasion WHERE event_id = "@EventId" AND venue_id = "@VenueId"
        AND occ_date = "@EventDate" AND occ_time = "@EventTime" AND occ_name = "@EventName"
        AND discription IS NOT DISTINCT FROM "@Discription" AND created_by = "@CreatedBy"
        AND created_on = "@CreatedOn"
    ORDER BY id DESC LIMIT 1
$$;

CREATE FUNCTION "spUpdateEvent"("@OccId" bigint, "@VenueId" bigint, "@EventDate" timestamp, "@EventTime" timestamp,
    "@EventName" text, "@Discription" text, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint)
RETURNS void
LANGUAGE sql AS $$
    UPDATE occasion SET venue_id = "@VenueId", occ_date = "@EventDate", occ_time = "@EventTime",
        occ_name = "@EventName", discription = "@Discription", updated_by = "@CreatedBy", updated_on = "@CreatedOn"
    WHERE id = "@OccId" AND event_id = "@EventId"
$$;

CREATE FUNCTION "spStoreEventLog"("@OccId" bigint, "@VenueId" bigint, "@EventDate" timestamp, "@EventTime" timestamp,
    "@EventName" text, "@Discription" text, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occasion_log (occ_id, venue_id, occ_name, occ_date, occ_time, discription, created_by, created_on,
        event_id)
    VALUES ("@OccId", "@VenueId", "@EventName", "@EventDate", "@EventTime", "@Discription", "@CreatedBy",
        "@CreatedOn", "@EventId")
$$;

-- The event's occasions: the dated ones by date and time, then the undated ones by priority.
CREATE FUNCTION "spGetOccReorderList"("@EventId" bigint)
RETURNS TABLE ("Id" bigint, "Venue_Id" bigint, "Venue_Name" varchar, "Occ_Name" varchar, "Occ_Date" timestamp,
               "Occ_Time" timestamp, "Discription" text, "Event_Image" varchar)
LANGUAGE sql AS $$
    SELECT o.id, o.venue_id, coalesce(v.venue_name, ''), o.occ_name, o.occ_date, o.occ_time, o.discription,
        o.event_image
    FROM occasion o LEFT JOIN venue v ON v.id = o.venue_id
    WHERE o.event_id = "@EventId"
    ORDER BY o.occ_date = '1900-01-01', o.occ_date, o.priority, o.occ_time, o.id
$$;

-- The highest priority among the event's undated occasions; 0 when it has none.
CREATE FUNCTION "spGetWOOccLastPriority"("@EventId" bigint) RETURNS integer
LANGUAGE sql AS $$
    SELECT coalesce(max(priority), 0) FROM occasion WHERE event_id = "@EventId" AND occ_date = '1900-01-01'
$$;

CREATE FUNCTION "spUpdateOccPriority"("@EventId" bigint, "@OccId" bigint, "@PriorityFlag" integer) RETURNS void
LANGUAGE sql AS $$
    UPDATE occasion SET priority = "@PriorityFlag" WHERE id = "@OccId" AND event_id = "@EventId"
$$;

-- Default occasion images of an event type (image_type 1) or sub-type (image_type 2).
CREATE TABLE default_image (
    id bigserial PRIMARY KEY,
    image_type integer NOT NULL,
    type_id bigint NOT NULL,
    image_name varchar(100) NOT NULL
);

-- The default image id of the event's latest occasion that has one; 0 when none has.
CREATE FUNCTION "spGetOccImageTop1Entry"("@EventId" bigint) RETURNS bigint
LANGUAGE sql AS $$
    SELECT coalesce((SELECT image_id FROM occasion WHERE event_id = "@EventId" AND image_id <> 0
                     ORDER BY id DESC LIMIT 1), 0)
$$;

-- The default image with id @Id of the type or sub-type; with @Id 0, the first one.
CREATE FUNCTION "spGetDefaultOccImageDetails"("@Id" bigint, "@EventSubEventType" integer, "@Type" integer)
RETURNS TABLE ("Id" bigint, "Image_Name" varchar)
LANGUAGE sql AS $$
    SELECT id, image_name FROM default_image
    WHERE image_type = "@Type" AND type_id = "@EventSubEventType" AND ("@Id" = 0 OR id = "@Id")
    ORDER BY id LIMIT 1
$$;

CREATE FUNCTION "spStoreEventImage"("@OccId" bigint, "@ImageName" text, "@ImageId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE occasion SET event_image = "@ImageName", image_id = "@ImageId" WHERE id = "@OccId"
$$;

-- Tables and chairs -----------------------------------------------------------------------------

-- The table set-up of an occasion: its table type, how many tables and chairs per table.
CREATE TABLE occ_table (
    id bigserial PRIMARY KEY,
    occ_id bigint NOT NULL,
    event_id bigint NOT NULL,
    table_type_id integer NOT NULL,
    no_of_tables integer NOT NULL,
    chairs_per_table integer NOT NULL,
    created_by bigint NOT NULL,
    created_on timestamp NOT NULL,
    updated_by bigint,
    updated_on timestamp
);

CREATE TABLE occ_table_log (
    id bigserial PRIMARY KEY,
    occ_id bigint NOT NULL,
    event_id bigint NOT NULL,
    table_type_id integer NOT NULL,
    no_of_tables integer NOT NULL,
    chairs_per_table integer NOT NULL,
    created_by bigint NOT NULL,
    created_on timestamp NOT NULL
);

-- One table of an occasion's set-up; its name runs on across the event ("Table 1", "Table 2"...).
CREATE TABLE table_master (
    id bigserial PRIMARY KEY,
    occ_table_id bigint NOT NULL,
    table_name varchar(50) NOT NULL,
    event_id bigint NOT NULL,
    chairs_per_table integer NOT NULL,
    table_type_id integer NOT NULL,
    created_by bigint NOT NULL,
    created_on timestamp NOT NULL,
    updated_by bigint,
    updated_on timestamp,
    is_valid integer NOT NULL DEFAULT 1
);

-- A chair of a table, numbered from 1; guest_id 0 while it is empty.
CREATE TABLE table_chair (
    id bigserial PRIMARY KEY,
    table_id bigint NOT NULL,
    guest_id bigint NOT NULL DEFAULT 0,
    chair_no integer NOT NULL,
    is_valid integer NOT NULL DEFAULT 1
);

CREATE FUNCTION "spStoreOccTable"("@OccId" bigint, "@TableType" integer, "@NoOfTable" integer,
    "@chairTable" integer, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occ_table (occ_id, event_id, table_type_id, no_of_tables, chairs_per_table, created_by, created_on)
    VALUES ("@OccId", "@EventId", "@TableType", "@NoOfTable", "@chairTable", "@CreatedBy", "@CreatedOn")
$$;

CREATE FUNCTION "spGetEventTableId"("@OccId" bigint, "@TableType" integer, "@NoOfTable" integer,
    "@chairTable" integer, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint) RETURNS SETOF bigint
LANGUAGE sql AS $$
    SELECT id FROM occ_table WHERE occ_id = "@OccId" AND event_id = "@EventId" AND table_type_id = "@TableType"
        AND no_of_tables = "@NoOfTable" AND chairs_per_table = "@chairTable" AND created_by = "@CreatedBy"
        AND created_on = "@CreatedOn"
    ORDER BY id DESC LIMIT 1
$$;

CREATE FUNCTION "spUpdateEventTable"("@OccId" bigint, "@TableType" integer, "@NoOfTable" integer,
    "@chairTable" integer, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_table SET table_type_id = "@TableType", no_of_tables = "@NoOfTable", chairs_per_table = "@chairTable",
        updated_by = "@CreatedBy", updated_on = "@CreatedOn"
    WHERE occ_id = "@OccId" AND event_id = "@EventId"
$$;

CREATE FUNCTION "spStoreEventTableLog"("@OccId" bigint, "@TableType" integer, "@NoOfTable" integer,
    "@chairTable" integer, "@CreatedBy" bigint, "@CreatedOn" timestamp, "@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occ_table_log (occ_id, event_id, table_type_id, no_of_tables, chairs_per_table, created_by, created_on)
    VALUES ("@OccId", "@EventId", "@TableType", "@NoOfTable", "@chairTable", "@CreatedBy", "@CreatedOn")
$$;

CREATE FUNCTION "spCheckEventTable"("@OccId" bigint, "@EventId" bigint)
RETURNS TABLE ("Id" bigint, "Table_Type_Id" integer, "NoOfTables" integer, "Chairs_per_Table" integer)
LANGUAGE sql AS $$
    SELECT id, table_type_id, no_of_tables, chairs_per_table FROM occ_table
    WHERE occ_id = "@OccId" AND event_id = "@EventId" ORDER BY id
$$;

CREATE FUNCTION "spStoreTableMaster"("@TableId" bigint, "@TableName" text, "@EventId" bigint, "@NoOfChair" integer,
    "@CreatedBy" bigint, "@CreatedOn" timestamp, "@TableTypeId" integer) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO table_master (occ_table_id, table_name, event_id, chairs_per_table, table_type_id, created_by, created_on)
    VALUES ("@TableId", "@TableName", "@EventId", "@NoOfChair", "@TableTypeId", "@CreatedBy", "@CreatedOn")
$$;

CREATE FUNCTION "spGetTableMasterId"("@TableId" bigint, "@TableName" text, "@EventId" bigint, "@NoOfChair" integer,
    "@CreatedBy" bigint, "@CreatedOn" timestamp, "@TableTypeId" integer) RETURNS SETOF bigint
LANGUAGE sql AS $$
    SELECT id FROM table_master WHERE occ_table_id = "@TableId" AND table_name = "@TableName"
        AND event_id = "@EventId" AND chairs_per_table = "@NoOfChair" AND table_type_id = "@TableTypeId"
        AND created_by = "@CreatedBy" AND created_on = "@CreatedOn"
    ORDER BY id DESC LIMIT 1
$$;

-- The name of the event's latest table, which the next table's number follows; no row when the
-- event has none yet.
CREATE FUNCTION "spGetLastTableNameByOccId"("@OccId" bigint, "@EventId" bigint) RETURNS SETOF varchar
LANGUAGE sql AS $$
    SELECT table_name FROM table_master WHERE event_id = "@EventId" AND is_valid = 1 ORDER BY id DESC LIMIT 1
$$;

CREATE FUNCTION "spStoreTableChairs"("@TableId" bigint, "@GuestId" bigint, "@ChairNo" integer) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO table_chair (table_id, guest_id, chair_no) VALUES ("@TableId", "@GuestId", "@ChairNo")
$$;

CREATE FUNCTION "spGetChairList"("@TableId" bigint) RETURNS TABLE ("Id" bigint)
LANGUAGE sql AS $$
    SELECT id FROM table_chair WHERE table_id = "@TableId" AND is_valid = 1 ORDER BY chair_no, id
$$;

-- Guests of an occasion -------------------------------------------------------------------------

-- guest_status: 1 attends, 2 does not attend, 0 has not answered yet.
CREATE TABLE occ_guest (
    id bigserial PRIMARY KEY,
    occ_id bigint NOT NULL,
    user_id bigint NOT NULL,
    guest_status integer NOT NULL DEFAULT 0,
    comp_count integer NOT NULL DEFAULT 0,
    parent_id bigint NOT NULL DEFAULT 0,
    menu_id integer NOT NULL DEFAULT 0,
    drink_id integer NOT NULL DEFAULT 0,
    created_by bigint NOT NULL DEFAULT 0,
    created_on timestamp
);

-- A user already among the occasion's guests is left as they are.
CREATE FUNCTION "spStoreOccGuestMaster"("@OccId" bigint, "@UserId" bigint, "@GuestStatus" integer,
    "@CompCount" integer, "@ParentId" bigint, "@CreatedBy" bigint, "@CreatedOn" timestamp) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occ_guest (occ_id, user_id, guest_status, comp_count, parent_id, created_by, created_on)
    SELECT "@OccId", "@UserId", "@GuestStatus", "@CompCount", "@ParentId", "@CreatedBy", "@CreatedOn"
    WHERE NOT EXISTS (SELECT 1 FROM occ_guest WHERE occ_id = "@OccId" AND user_id = "@UserId")
$$;

CREATE FUNCTION "spOccassionwiseUser"("@OccId" bigint, "@EventId" bigint)
RETURNS TABLE ("Occ_Id" bigint, "User_Id" bigint, "FirstName" varchar, "LastName" varchar, "CompCount" integer,
               "UserImage" varchar, "Guest_Type" integer)
LANGUAGE sql AS $$
    SELECT g.occ_id, g.user_id, u.first_name, u.last_name, g.comp_count, u.user_image, u.guest_type
    FROM occ_guest g JOIN users u ON u.id = g.user_id JOIN occasion o ON o.id = g.occ_id
    WHERE g.occ_id = "@OccId" AND o.event_id = "@EventId" ORDER BY g.id
$$;

CREATE FUNCTION "spGetEventAllAttendGuest"("@OccId" bigint, "@EventId" bigint)
RETURNS TABLE ("User_Id" bigint, "FirstName" varchar, "LastName" varchar, "Adult_Status" integer)
LANGUAGE sql AS $$
    SELECT g.user_id, u.first_name, u.last_name, u.adult_status
    FROM occ_guest g JOIN users u ON u.id = g.user_id JOIN occasion o ON o.id = g.occ_id
    WHERE g.occ_id = "@OccId" AND o.event_id = "@EventId" AND g.guest_status = 1 ORDER BY g.id
$$;

-- One occasion with its venue, its table set-up and how many guests attend, do not attend or have
-- not answered.
CREATE FUNCTION "spGetEventDetailsById"("@OccId" bigint, "@EventId" bigint)
RETURNS TABLE ("Id" bigint, "Venue_Id" bigint, "Venue_Name" varchar, "Occ_Name" varchar, "Occ_Date" timestamp,
               "Occ_Time" timestamp, "Discription" text, "TableType_Id" integer, "Table_Type" varchar,
               "No_Of_Table" integer, "Chair_Table" integer, "Attend_Count" bigint, "NotAttend_Count" bigint,
               "Waiting_Count" bigint, "Event_Image" varchar, "Venue_Address" varchar)
LANGUAGE sql AS $$
    SELECT o.id, o.venue_id, coalesce(v.venue_name, ''), o.occ_name, o.occ_date, o.occ_time, o.discription,
        coalesce(t.table_type_id, 0), coalesce(tt.table_type, ''), coalesce(t.no_of_tables, 0),
        coalesce(t.chairs_per_table, 0),
        (SELECT count(*) FROM occ_guest g WHERE g.occ_id = o.id AND g.guest_status = 1),
        (SELECT count(*) FROM occ_guest g WHERE g.occ_id = o.id AND g.guest_status = 2),
        (SELECT count(*) FROM occ_guest g WHERE g.occ_id = o.id AND g.guest_status = 0),
        o.event_image, coalesce(v.venue_address, '')
    FROM occasion o
    LEFT JOIN venue v ON v.id = o.venue_id
    LEFT JOIN LATERAL (SELECT * FROM occ_table WHERE occ_id = o.id ORDER BY id DESC LIMIT 1) t ON true
    LEFT JOIN table_type_master tt ON tt.id = t.table_type_id
    WHERE o.id = "@OccId" AND o.event_id = "@EventId"
$$;

-- Planner tasks ---------------------------------------------------------------------------------

-- The default tasks a planner starts with, each due days_before the event.
CREATE TABLE task_default (
    id bigserial PRIMARY KEY,
    task_list varchar(200) NOT NULL,
    days_before integer NOT NULL,
    category_id integer NOT NULL DEFAULT 0
);

-- An event's task; task_def_id names the default task it stands for (0 for one of the user's own).
CREATE TABLE task_mgnt (
    id bigserial PRIMARY KEY,
    task_name varchar(200) NOT NULL,
    task_priority integer NOT NULL DEFAULT 0,
    task_date timestamp NOT NULL,
    task_cat_id integer NOT NULL DEFAULT 0,
    note varchar(100) NOT NULL DEFAULT '',
    assign_to_id integer NOT NULL DEFAULT 0,
    is_done integer NOT NULL DEFAULT 0,
    user_id bigint NOT NULL DEFAULT 0,
    created_on timestamp,
    event_id bigint NOT NULL,
    remind_me timestamp,
    default_entry integer NOT NULL DEFAULT 0,
    task_def_id integer NOT NULL DEFAULT 0,
    task_time timestamp,
    remind_date timestamp
);

CREATE FUNCTION "spStoreTaskMgnt"("@TaskName" text, "@TaskPriority" integer, "@TaskDate" timestamp,
    "@TaskCatId" integer, "@Note" text, "@AssignToId" integer, "@IsDone" integer, "@UserId" bigint,
    "@CreatedOn" timestamp, "@EventId" bigint, "@RemindMe" timestamp, "@DefaultEntry" integer,
    "@TaskDefId" integer, "@TaskTime" timestamp, "@RemindDate" timestamp) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO task_mgnt (task_name, task_priority, task_date, task_cat_id, note, assign_to_id, is_done, user_id,
        created_on, event_id, remind_me, default_entry, task_def_id, task_time, remind_date)
    VALUES ("@TaskName", "@TaskPriority", "@TaskDate", "@TaskCatId", "@Note", "@AssignToId", "@IsDone", "@UserId",
        "@CreatedOn", "@EventId", "@RemindMe", "@DefaultEntry", "@TaskDefId", "@TaskTime", "@RemindDate")
$$;

-- The event's default tasks not done yet.
CREATE FUNCTION "spGetPenddingDefaultTask"("@EventId" bigint)
RETURNS TABLE ("Id" bigint, "Assign_To_Id" integer, "TaskDefId" integer, "TaskList" varchar, "DaysBefore" integer,
               "Category_Id" integer)
LANGUAGE sql AS $$
    SELECT t.id, t.assign_to_id, t.task_def_id, t.task_name, d.days_before, t.task_cat_id
    FROM task_mgnt t JOIN task_default d ON d.id = t.task_def_id
    WHERE t.event_id = "@EventId" AND t.is_done = 0 ORDER BY t.id
$$;

CREATE FUNCTION "spDeleteTaskMgnt"("@TaskId" bigint, "@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM task_mgnt WHERE id = "@TaskId" AND event_id = "@EventId"
$$;

-- Deleting an event, the couple, default images, sign-up lists, web lookups ---------------------

-- Removes the event with its occasions, their guests, tables and chairs, and its tasks. The
-- users' links to it stay, so that its guests can still be told.
CREATE FUNCTION "sp_DeleteEvent"("@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM table_chair WHERE table_id IN (SELECT id FROM table_master WHERE event_id = "@EventId");
    DELETE FROM table_master WHERE event_id = "@EventId";
    DELETE FROM occ_table WHERE event_id = "@EventId";
    DELETE FROM occ_guest WHERE occ_id IN (SELECT id FROM occasion WHERE event_id = "@EventId");
    DELETE FROM occasion WHERE event_id = "@EventId";
    DELETE FROM task_mgnt WHERE event_id = "@EventId";
    DELETE FROM events WHERE id = "@EventId";
$$;

CREATE FUNCTION "spGetGstListByEventId"("@EventId" bigint) RETURNS TABLE ("Guest_Id" bigint)
LANGUAGE sql AS $$
    SELECT user_id FROM user_event WHERE event_id = "@EventId" ORDER BY id
$$;

CREATE FUNCTION "spGetGuestIdAndType"("@UserId" bigint) RETURNS TABLE ("Guest_Id" bigint, "Guest_Type" integer)
LANGUAGE sql AS $$
    SELECT id, guest_type FROM users WHERE id = "@UserId"
$$;

CREATE FUNCTION "sp_UpdateFirstNameUserDetails"("@UserId" bigint, "@FirstName" text, "@LastName" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE users SET first_name = "@FirstName", last_name = "@LastName" WHERE id = "@UserId"
$$;

CREATE FUNCTION "sp_UpdateFPDInOccGuestNonUser"("@UserId" bigint, "@FirstName" text, "@PhoneNo" text,
    "@DialCode" text, "@LastName" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE users SET first_name = "@FirstName", phone_number = "@PhoneNo", dialing_code = "@DialCode",
        last_name = "@LastName"
    WHERE id = "@UserId" AND guest_type NOT IN (1, 2)
$$;

-- @UserEventId: the bride's or groom's id as spGetBrideGroomDataByEventId gives it.
CREATE FUNCTION "sp_UpdateUserType"("@UserEventId" bigint, "@UserType" integer) RETURNS void
LANGUAGE sql AS $$
    UPDATE user_event SET user_type_id = "@UserType" WHERE user_id = "@UserEventId" AND user_type_id IN (3, 4)
$$;

CREATE FUNCTION "sp_UpdateEventName"("@EventId" bigint, "@EventName" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE events SET event_name = "@EventName" WHERE id = "@EventId"
$$;

CREATE FUNCTION "spGetAllDefImages"() RETURNS TABLE ("Id" bigint, "Image_Name" varchar)
LANGUAGE sql AS $$
    SELECT id, image_name FROM default_image ORDER BY id
$$;

-- The default images of an event type (@Type 1) or sub-type (@Type 2).
CREATE FUNCTION "spGetDefImage"("@EventSubEventType" integer, "@Type" integer)
RETURNS TABLE ("Id" bigint, "Image_Name" varchar)
LANGUAGE sql AS $$
    SELECT id, image_name FROM default_image WHERE image_type = "@Type" AND type_id = "@EventSubEventType" ORDER BY id
$$;

CREATE FUNCTION "spGetAllEvents"() RETURNS TABLE ("Id" bigint, "Event_Name" varchar)
LANGUAGE sql AS $$
    SELECT id, event_name FROM events ORDER BY id
$$;

CREATE TABLE relation_master (
    id bigserial PRIMARY KEY,
    relation_name varchar(100) NOT NULL
);

CREATE FUNCTION "spGetRelationMaster"() RETURNS TABLE ("Id" bigint, "Relation_Name" varchar)
LANGUAGE sql AS $$
    SELECT id, relation_name FROM relation_master ORDER BY id
$$;

CREATE FUNCTION "spGetEventTypename"("@EventId" bigint) RETURNS TABLE ("Id" bigint, "Event_Type" varchar)
LANGUAGE sql AS $$
    SELECT t.id, t.event_type FROM events e JOIN event_type t ON t.id = e.event_type_id WHERE e.id = "@EventId"
$$;

-- The date and time of the event's first dated occasion.
CREATE FUNCTION "spGetEventDate"("@EventId" bigint) RETURNS TABLE ("Occ_Date" timestamp, "Occ_Time" timestamp)
LANGUAGE sql AS $$
    SELECT occ_date, occ_time FROM occasion WHERE event_id = "@EventId" AND occ_date <> '1900-01-01'
    ORDER BY occ_date, occ_time, id LIMIT 1
$$;

-- Save-the-date designs -------------------------------------------------------------------------

-- A master template: its picture and background.
CREATE TABLE std_master (
    id bigserial PRIMARY KEY,
    image_name varchar(100) NOT NULL DEFAULT '',
    background_image varchar(100) NOT NULL DEFAULT ''
);

-- A text layer of a master template. image_flag says what it shows: 2 the bride's first name, 4
-- the groom's, 3 data_text, 1 and 5 to 7 sample values.
CREATE TABLE std_master_detail (
    id bigserial PRIMARY KEY,
    std_master_id bigint NOT NULL,
    data_text varchar(50) NOT NULL DEFAULT '',
    image_size varchar(50) NOT NULL DEFAULT '',
    image_font varchar(50) NOT NULL DEFAULT '',
    image_color varchar(50) NOT NULL DEFAULT '',
    image_horizon_x varchar(50) NOT NULL DEFAULT '',
    image_vertical_y varchar(50) NOT NULL DEFAULT '',
    image_flag integer NOT NULL DEFAULT 3
);

-- An image-fill frame of a master template, and the attributes of its shape.
CREATE TABLE std_img_fill (
    id bigserial PRIMARY KEY,
    std_id bigint NOT NULL,
    shape_id integer NOT NULL,
    x_coords varchar(50) NOT NULL DEFAULT '',
    y_coords varchar(50) NOT NULL DEFAULT '',
    image_frame varchar(100) NOT NULL DEFAULT ''
);

CREATE TABLE std_img_fill_shape (
    id bigserial PRIMARY KEY,
    std_img_fill_id bigint NOT NULL,
    attribute_id integer NOT NULL,
    attribute_value varchar(100) NOT NULL DEFAULT ''
);

-- An event's saved design, based on the master template b_std_id.
CREATE TABLE save_the_date (
    id bigserial PRIMARY KEY,
    event_id bigint NOT NULL,
    image_name varchar(50) NOT NULL DEFAULT '',
    b_std_id integer NOT NULL DEFAULT 0,
    created_by bigint NOT NULL DEFAULT 0,
    created_on timestamp,
    favorite_flag integer NOT NULL DEFAULT 0,
    selected_flag integer NOT NULL DEFAULT 0,
    is_valid integer NOT NULL DEFAULT 1,
    updated_by bigint,
    updated_on timestamp
);

CREATE TABLE save_the_date_detail (
    id bigserial PRIMARY KEY,
    std_id bigint NOT NULL,
    data_text varchar(50) NOT NULL DEFAULT '',
    image_size varchar(50) NOT NULL DEFAULT '',
    image_font varchar(50) NOT NULL DEFAULT '',
    image_color varchar(50) NOT NULL DEFAULT '',
    image_horizon_x varchar(50) NOT NULL DEFAULT '',
    image_vertical_y varchar(50) NOT NULL DEFAULT '',
    image_flag integer NOT NULL DEFAULT 3,
    is_valid integer NOT NULL DEFAULT 1
);

-- The image filter of a saved design.
CREATE TABLE std_img_fill_master (
    id bigserial PRIMARY KEY,
    std_id bigint NOT NULL,
    image_name varchar(100) NOT NULL DEFAULT '',
    filter_id integer NOT NULL DEFAULT 0,
    zoom_count varchar(50) NOT NULL DEFAULT '',
    row0 text NOT NULL DEFAULT '',
    row1 text NOT NULL DEFAULT '',
    row2 text NOT NULL DEFAULT '',
    row3 text NOT NULL DEFAULT '',
    created_by bigint NOT NULL DEFAULT 0,
    created_on timestamp
);

CREATE FUNCTION "spGetSaveTheDateMaster"() RETURNS TABLE ("Id" bigint, "Image_Name" varchar)
LANGUAGE sql AS $$
    SELECT id, image_name FROM std_master ORDER BY id
$$;

CREATE FUNCTION "spGetSaveTheDateDateils"("@STDId" bigint)
RETURNS TABLE ("Data_Text" varchar, "ImageSize" varchar, "ImageFont" varchar, "ImageColor" varchar,
               "ImagehorizonX" varchar, "ImageverticalY" varchar, "ImageFlag" integer, "BackGround_Image" varchar)
LANGUAGE sql AS $$
    SELECT d.data_text, d.image_size, d.image_font, d.image_color, d.image_horizon_x, d.image_vertical_y,
        d.image_flag, m.background_image
    FROM std_master_detail d JOIN std_master m ON m.id = d.std_master_id
    WHERE d.std_master_id = "@STDId" ORDER BY d.id
$$;

CREATE FUNCTION "sp_GetSTDImgFillDetBySTDId"("@STDId" bigint)
RETURNS TABLE ("Id" bigint, "Shape_Id" integer, "X_Coords" varchar, "Y_Coords" varchar, "ImageFrame" varchar)
LANGUAGE sql AS $$
    SELECT id, shape_id, x_coords, y_coords, image_frame FROM std_img_fill WHERE std_id = "@STDId" ORDER BY id
$$;

CREATE FUNCTION "sp_GetSTDImgFillShape"("@STDIFDId" bigint)
RETURNS TABLE ("Id" bigint, "Attribute_Id" integer, "Attribute_Value" varchar)
LANGUAGE sql AS $$
    SELECT id, attribute_id, attribute_value FROM std_img_fill_shape WHERE std_img_fill_id = "@STDIFDId" ORDER BY id
$$;

-- Stores a new design when @STDId is 0, else renames the design @STDId; returns its id.
CREATE FUNCTION "spStoreSaveTheDate"("@ImageName" text, "@Eventd" bigint, "@CreatedBy" bigint,
    "@CreatedOn" timestamp, "@BSTDId" integer, "@STDId" bigint) RETURNS bigint
LANGUAGE plpgsql AS $$
BEGIN
    IF "@STDId" <> 0 THEN
        UPDATE save_the_date SET image_name = "@ImageName", updated_by = "@CreatedBy", updated_on = "@CreatedOn"
        WHERE id = "@STDId" AND event_id = "@Eventd";
        RETURN "@STDId";
    END IF;
    INSERT INTO save_the_date (event_id, image_name, b_std_id, created_by, created_on)
    VALUES ("@Eventd", "@ImageName", "@BSTDId", "@CreatedBy", "@CreatedOn") RETURNING id INTO "@STDId";
    RETURN "@STDId";
END
$$;

CREATE FUNCTION "spGetSaveTheDateId"("@ImageName" text, "@Eventd" bigint, "@CreatedBy" bigint, "@BSTDId" integer)
RETURNS TABLE ("Id" bigint, "ImageName" varchar, "Favorite_Flag" integer, "Selected_Flag" integer)
LANGUAGE sql AS $$
    SELECT id, image_name, favorite_flag, selected_flag FROM save_the_date
    WHERE image_name = "@ImageName" AND event_id = "@Eventd" AND created_by = "@CreatedBy" AND b_std_id = "@BSTDId"
        AND is_valid = 1
    ORDER BY id
$$;

CREATE FUNCTION "spStoreSaveTheDateDetails"("@STDId" bigint, "@SSData" text, "@ImageSize" text, "@ImageFont" text,
    "@ImageColor" text, "@ImagehorizonX" text, "@ImageverticalY" text, "@ImageFlag" text) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO save_the_date_detail (std_id, data_text, image_size, image_font, image_color, image_horizon_x,
        image_vertical_y, image_flag)
    VALUES ("@STDId", "@SSData", "@ImageSize", "@ImageFont", "@ImageColor", "@ImagehorizonX", "@ImageverticalY",
        "@ImageFlag"::integer)
$$;

-- Stores a new filter when @STDIFM_Id is 0, else rewrites that one; returns its id.
CREATE FUNCTION "sp_AddSTDImgFillMast"("@STDIFM_Id" bigint, "@STD_Id" bigint, "@Image_Name" text, "@Filter_Id" integer,
    "@Zoom_Count" text, "@Row0" text, "@Row1" text, "@Row2" text, "@Row3" text, "@UserId" bigint,
    "@CurrDate" timestamp) RETURNS bigint
LANGUAGE plpgsql AS $$
BEGIN
    IF "@STDIFM_Id" <> 0 THEN
        UPDATE std_img_fill_master SET std_id = "@STD_Id", image_name = "@Image_Name", filter_id = "@Filter_Id",
            zoom_count = "@Zoom_Count", row0 = "@Row0", row1 = "@Row1", row2 = "@Row2", row3 = "@Row3"
        WHERE id = "@STDIFM_Id";
        RETURN "@STDIFM_Id";
    END IF;
    INSERT INTO std_img_fill_master (std_id, image_name, filter_id, zoom_count, row0, row1, row2, row3,
        created_by, created_on)
    VALUES ("@STD_Id", "@Image_Name", "@Filter_Id", "@Zoom_Count", "@Row0", "@Row1", "@Row2", "@Row3",
        "@UserId", "@CurrDate") RETURNING id INTO "@STDIFM_Id";
    RETURN "@STDIFM_Id";
END
$$;

CREATE FUNCTION "sp_GetSTDImgFilMaster"("@STDId" bigint)
RETURNS TABLE ("Id" bigint, "Image_Name" varchar, "Filter_id" integer, "Zoom_count" varchar, "Row0" text,
               "Row1" text, "Row2" text, "Row3" text)
LANGUAGE sql AS $$
    SELECT id, image_name, filter_id, zoom_count, row0, row1, row2, row3 FROM std_img_fill_master
    WHERE std_id = "@STDId" ORDER BY id
$$;

CREATE FUNCTION "sp_UpdateSaveTheDateImgName"("@STDId" bigint, "@ImageName" text, "@EventId" bigint, "@UseId" bigint,
    "@CurrDate" timestamp) RETURNS void
LANGUAGE sql AS $$
    UPDATE save_the_date SET image_name = "@ImageName", updated_by = "@UseId", updated_on = "@CurrDate"
    WHERE id = "@STDId" AND event_id = "@EventId"
$$;

CREATE FUNCTION "spGetSaveTheDate"("@EventId" bigint)
RETURNS TABLE ("Id" bigint, "ImageName" varchar, "Favorite_Flag" integer, "Selected_Flag" integer)
LANGUAGE sql AS $$
    SELECT id, image_name, favorite_flag, selected_flag FROM save_the_date
    WHERE event_id = "@EventId" AND is_valid = 1 ORDER BY id
$$;

CREATE FUNCTION "spGetSTDBackgroundImage"("@STDId" bigint, "@EventId" bigint)
RETURNS TABLE ("BSTDId" integer, "BackGround_Image" varchar)
LANGUAGE sql AS $$
    SELECT s.b_std_id, coalesce(m.background_image, '')
    FROM save_the_date s LEFT JOIN std_master m ON m.id = s.b_std_id
    WHERE s.id = "@STDId" AND s.event_id = "@EventId"
$$;

CREATE FUNCTION "spGetEventSTDDetails"("@STDId" bigint)
RETURNS TABLE ("Id" bigint, "Data_Text" varchar, "ImageSize" varchar, "ImageFont" varchar, "ImageColor" varchar,
               "ImagehorizonX" varchar, "ImageverticalY" varchar, "ImageFlag" integer)
LANGUAGE sql AS $$
    SELECT id, data_text, image_size, image_font, image_color, image_horizon_x, image_vertical_y, image_flag
    FROM save_the_date_detail WHERE std_id = "@STDId" AND is_valid = 1 ORDER BY id
$$;

CREATE FUNCTION "spStoreSTDFavorite"("@STDId" bigint, "@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE save_the_date SET favorite_flag = 1 WHERE id = "@STDId" AND event_id = "@EventId"
$$;

-- The event's selected design is the one given; the others are no longer selected.
CREATE FUNCTION "spStoreSTDSelect"("@STDId" bigint, "@EventId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE save_the_date SET selected_flag = CASE WHEN id = "@STDId" THEN 1 ELSE 0 END WHERE event_id = "@EventId"
$$;

CREATE FUNCTION "spInvalidSaveThedateDetails"("@STDId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE save_the_date_detail SET is_valid = 0 WHERE std_id = "@STDId"
$$;

-- Marks the design invalid, so that it is no longer listed.
CREATE FUNCTION "spDeteleSaveTheDateTemplate"("@STDId" bigint, "@Eventd" bigint, "@UpdatedBy" bigint,
    "@UpdatedOn" timestamp) RETURNS void
LANGUAGE sql AS $$
    UPDATE save_the_date SET is_valid = 0, updated_by = "@UpdatedBy", updated_on = "@UpdatedOn"
    WHERE id = "@STDId" AND event_id = "@Eventd"
$$;

-- Menus and drinks ------------------------------------------------------------------------------

CREATE TABLE menu_master (
    id bigserial PRIMARY KEY,
    menu_type varchar(100) NOT NULL
);

CREATE TABLE drink_master (
    id bigserial PRIMARY KEY,
    drink_type varchar(100) NOT NULL
);

-- A menu or drink an occasion offers, by name. One whose name is in the master list is a default
-- one.
CREATE TABLE occ_menu (
    id bigserial PRIMARY KEY,
    occ_id bigint NOT NULL,
    menu_name varchar(100) NOT NULL,
    created_by bigint NOT NULL DEFAULT 0,
    updated_by bigint
);

CREATE TABLE occ_drink (
    id bigserial PRIMARY KEY,
    occ_id bigint NOT NULL,
    drink_name varchar(100) NOT NULL,
    created_by bigint NOT NULL DEFAULT 0,
    updated_by bigint
);

CREATE FUNCTION "spGetMenuMaster"() RETURNS TABLE ("Id" bigint, "Menu_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, menu_type FROM menu_master ORDER BY id
$$;

CREATE FUNCTION "spGetDrinkMaster"() RETURNS TABLE ("Id" bigint, "Drink_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, drink_type FROM drink_master ORDER BY id
$$;

CREATE FUNCTION "spGetDrinkTypeJson"() RETURNS TABLE ("Id" bigint, "Drink_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, drink_type FROM drink_master ORDER BY id
$$;

-- The occasion's menus; MenuId is the master menu of the same name (0 for none).
CREATE FUNCTION "spGetOccMenu"("@OccId" bigint)
RETURNS TABLE ("Id" bigint, "Occasion_Id" bigint, "MenuId" bigint, "Menu_Type" varchar, "IsDefault" integer)
LANGUAGE sql AS $$
    SELECT o.id, o.occ_id, coalesce(m.id, 0), o.menu_name, (m.id IS NOT NULL)::integer
    FROM occ_menu o LEFT JOIN LATERAL (SELECT id FROM menu_master WHERE menu_type = o.menu_name ORDER BY id LIMIT 1) m ON true
    WHERE o.occ_id = "@OccId" ORDER BY o.id
$$;

CREATE FUNCTION "spGetOccDrink"("@OccId" bigint)
RETURNS TABLE ("Id" bigint, "Occasion_Id" bigint, "DrinkId" bigint, "Drink_Type" varchar, "IsDefault" integer)
LANGUAGE sql AS $$
    SELECT o.id, o.occ_id, coalesce(m.id, 0), o.drink_name, (m.id IS NOT NULL)::integer
    FROM occ_drink o LEFT JOIN LATERAL (SELECT id FROM drink_master WHERE drink_type = o.drink_name ORDER BY id LIMIT 1) m ON true
    WHERE o.occ_id = "@OccId" ORDER BY o.id
$$;

CREATE FUNCTION "spChangeOccMenuStatus"("@OccId" bigint, "@vStatus" integer) RETURNS void
LANGUAGE sql AS $$
    UPDATE occasion SET menu_status = "@vStatus" WHERE id = "@OccId"
$$;

CREATE FUNCTION "spChangeOccDrinkStatus"("@OccId" bigint, "@vStatus" integer) RETURNS void
LANGUAGE sql AS $$
    UPDATE occasion SET drink_status = "@vStatus" WHERE id = "@OccId"
$$;

CREATE FUNCTION "spStoreOccMenu_New"("@OccId" integer, "@MenuName" text, "@CreatedBy" bigint) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occ_menu (occ_id, menu_name, created_by) VALUES ("@OccId", "@MenuName", "@CreatedBy")
$$;

CREATE FUNCTION "spStoreOccDrink_New"("@OccId" integer, "@DrinkName" text, "@CreatedBy" bigint) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO occ_drink (occ_id, drink_name, created_by) VALUES ("@OccId", "@DrinkName", "@CreatedBy")
$$;

CREATE FUNCTION "spUpdateOccMenu_New"("@OccMenuId" integer, "@OccId" integer, "@MenuName" text, "@UpdatedBy" bigint)
RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_menu SET menu_name = "@MenuName", updated_by = "@UpdatedBy" WHERE id = "@OccMenuId" AND occ_id = "@OccId"
$$;

CREATE FUNCTION "spUpdateOccDrink_New"("@OccDrinkId" integer, "@OccId" integer, "@DrinkName" text, "@UpdatedBy" bigint)
RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_drink SET drink_name = "@DrinkName", updated_by = "@UpdatedBy" WHERE id = "@OccDrinkId" AND occ_id = "@OccId"
$$;

CREATE FUNCTION "spDeleteOccMenu_New"("@OccMenuId" integer, "@OccId" integer, "@UserId" bigint) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM occ_menu WHERE id = "@OccMenuId" AND occ_id = "@OccId"
$$;

CREATE FUNCTION "spDeleteOccDrink_New"("@OccDrinkId" integer, "@OccId" integer, "@UserId" bigint) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM occ_drink WHERE id = "@OccDrinkId" AND occ_id = "@OccId"
$$;

-- Renames the menu in every occasion of the event.
CREATE FUNCTION "spUpdateOccasionMenuAll"("@EventId" integer, "@MenuName" text, "@UpdatedBy" bigint, "@OldMenuName" text)
RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_menu SET menu_name = "@MenuName", updated_by = "@UpdatedBy"
    WHERE menu_name = "@OldMenuName" AND occ_id IN (SELECT id FROM occasion WHERE event_id = "@EventId")
$$;

CREATE FUNCTION "spUpdateOccDrinkAll"("@EventId" integer, "@DrinkName" text, "@UpdatedBy" bigint, "@OldDrinkName" text)
RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_drink SET drink_name = "@DrinkName", updated_by = "@UpdatedBy"
    WHERE drink_name = "@OldDrinkName" AND occ_id IN (SELECT id FROM occasion WHERE event_id = "@EventId")
$$;

-- Removes the menu from every occasion of the event.
CREATE FUNCTION "spDeleteOccMenuAll"("@EventId" integer, "@MenuName" text, "@UpdatedBy" bigint) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM occ_menu WHERE menu_name = "@MenuName" AND occ_id IN (SELECT id FROM occasion WHERE event_id = "@EventId")
$$;

-- The names of the menus the event's occasions offer, each once.
CREATE FUNCTION "spGetOccMenu_New"("@EventId" bigint) RETURNS TABLE ("Menu_Name" varchar)
LANGUAGE sql AS $$
    SELECT DISTINCT menu_name FROM occ_menu WHERE occ_id IN (SELECT id FROM occasion WHERE event_id = "@EventId")
    ORDER BY menu_name
$$;

CREATE FUNCTION "spGetOccDrink_New"("@EventId" bigint) RETURNS TABLE ("DrinkName" varchar)
LANGUAGE sql AS $$
    SELECT DISTINCT drink_name FROM occ_drink WHERE occ_id IN (SELECT id FROM occasion WHERE event_id = "@EventId")
    ORDER BY drink_name
$$;

-- Dress codes -----------------------------------------------------------------------------------

-- dress_type: 'Man' or 'Woman'.
CREATE TABLE dress_master (
    id bigserial PRIMARY KEY,
    dress_code varchar(100) NOT NULL,
    dress_type varchar(50) NOT NULL
);

CREATE TABLE occ_dress (
    id bigserial PRIMARY KEY,
    occasion_id bigint NOT NULL,
    man_dress_code_id bigint NOT NULL,
    woman_dress_code_id bigint NOT NULL,
    is_valid integer NOT NULL DEFAULT 1
);

CREATE FUNCTION "spGetDressMaster"() RETURNS TABLE ("Id" bigint, "Dress_Code" varchar, "Dress_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, dress_code, dress_type FROM dress_master ORDER BY id
$$;

CREATE FUNCTION "spGetDressCodeType"("@DressType" text) RETURNS TABLE ("Id" bigint, "Dress_Code" varchar)
LANGUAGE sql AS $$
    SELECT id, dress_code FROM dress_master WHERE dress_type = "@DressType" ORDER BY id
$$;

-- The occasion's dress code replaces the one it had.
CREATE FUNCTION "spStoreOccDress"("@OccId" bigint, "@ManDressId" bigint, "@WomanDressId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_dress SET is_valid = 0 WHERE occasion_id = "@OccId";
    INSERT INTO occ_dress (occasion_id, man_dress_code_id, woman_dress_code_id)
    VALUES ("@OccId", "@ManDressId", "@WomanDressId");
$$;

CREATE FUNCTION "spGetOccDressCode"("@OccId" bigint)
RETURNS TABLE ("Id" bigint, "Occasion_Id" bigint, "ManDressCode_Id" bigint, "WomanDressCode_Id" bigint)
LANGUAGE sql AS $$
    SELECT id, occasion_id, man_dress_code_id, woman_dress_code_id FROM occ_dress
    WHERE occasion_id = "@OccId" AND is_valid = 1 ORDER BY id
$$;

CREATE FUNCTION "spOccDressCodeInValid"("@OccId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE occ_dress SET is_valid = 0 WHERE occasion_id = "@OccId"
$$;

CREATE FUNCTION "spGetOccDressCodeMan"("@OccId" bigint)
RETURNS TABLE ("Id" bigint, "Occasion_Id" bigint, "ManDressCode_Id" bigint, "Dress_Code" varchar)
LANGUAGE sql AS $$
    SELECT o.id, o.occasion_id, o.man_dress_code_id, d.dress_code
    FROM occ_dress o JOIN dress_master d ON d.id = o.man_dress_code_id
    WHERE o.occasion_id = "@OccId" AND o.is_valid = 1 ORDER BY o.id
$$;

CREATE FUNCTION "spGetOccDressCodeWoman"("@OccId" bigint)
RETURNS TABLE ("Id" bigint, "Occasion_Id" bigint, "WomanDressCode_Id" bigint, "Dress_Code" varchar)
LANGUAGE sql AS $$
    SELECT o.id, o.occasion_id, o.woman_dress_code_id, d.dress_code
    FROM occ_dress o JOIN dress_master d ON d.id = o.woman_dress_code_id
    WHERE o.occasion_id = "@OccId" AND o.is_valid = 1 ORDER BY o.id
$$;

-- Tables and chairs, continued ------------------------------------------------------------------

-- How many people attend the occasion: its attending guests and their companions.
CREATE FUNCTION "spOccUserCount"("@OccId" bigint, "@EventId" bigint) RETURNS bigint
LANGUAGE sql AS $$
    SELECT coalesce(sum(1 + g.comp_count), 0) FROM occ_guest g JOIN occasion o ON o.id = g.occ_id
    WHERE g.occ_id = "@OccId" AND o.event_id = "@EventId" AND g.guest_status = 1
$$;

CREATE FUNCTION "spGetTableDetails"("@TableId" bigint)
RETURNS TABLE ("Id" bigint, "Table_Type_Id" integer, "Chairs_per_Table" integer)
LANGUAGE sql AS $$
    SELECT id, table_type_id, chairs_per_table FROM table_master WHERE id = "@TableId"
$$;

CREATE FUNCTION "spUpdateTable"("@TableId" bigint, "@TableTypeId" integer, "@NoOfChair" integer, "@UpdatedBy" bigint,
    "@UpdatedOn" timestamp) RETURNS void
LANGUAGE sql AS $$
    UPDATE table_master SET table_type_id = "@TableTypeId", chairs_per_table = "@NoOfChair", updated_by = "@UpdatedBy",
        updated_on = "@UpdatedOn"
    WHERE id = "@TableId"
$$;

CREATE FUNCTION "spUpdateTableNew"("@TableId" bigint, "@TableTypeId" integer, "@NoOfChair" integer, "@UpdatedBy" bigint,
    "@UpdatedOn" timestamp, "@TableName" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE table_master SET table_type_id = "@TableTypeId", chairs_per_table = "@NoOfChair", updated_by = "@UpdatedBy",
        updated_on = "@UpdatedOn", table_name = "@TableName"
    WHERE id = "@TableId"
$$;

-- The guests seated at the table.
CREATE FUNCTION "spCheckTableChairAssign"("@TableId" bigint) RETURNS TABLE ("Guest_Id" bigint)
LANGUAGE sql AS $$
    SELECT guest_id FROM table_chair WHERE table_id = "@TableId" AND is_valid = 1 AND guest_id <> 0 ORDER BY chair_no, id
$$;

CREATE FUNCTION "spUpdateChairInvalid"("@ChairId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE table_chair SET is_valid = 0 WHERE id = "@ChairId"
$$;

CREATE FUNCTION "spGetEmptyChairByTableId"("@TableId" bigint) RETURNS TABLE ("Id" bigint)
LANGUAGE sql AS $$
    SELECT id FROM table_chair WHERE table_id = "@TableId" AND is_valid = 1 AND guest_id = 0 ORDER BY chair_no, id
$$;

-- Seats the guest on the table's first empty chair.
CREATE FUNCTION "spStoreGuestEventAtten"("@EventId" bigint, "@GuestId" bigint, "@TableId" bigint) RETURNS void
LANGUAGE sql AS $$
    UPDATE table_chair SET guest_id = "@GuestId"
    WHERE id = (SELECT c.id FROM table_chair c JOIN table_master t ON t.id = c.table_id
                WHERE c.table_id = "@TableId" AND t.event_id = "@EventId" AND c.is_valid = 1 AND c.guest_id = 0
                ORDER BY c.chair_no, c.id LIMIT 1)
$$;

-- Guests, a user's events, event types, tasks, occasion order, role modules ---------------------

-- The occasion's guests of the status (0 waiting, 1 attending, 2 not attending) who chose the menu
-- and the drink; a menu or drink of 0 takes any.
CREATE FUNCTION "spGetFilterGuest"("@GuestStatus" integer, "@MenuId" integer, "@DrinkId" integer, "@OccId" bigint,
    "@EventId" bigint)
RETURNS TABLE ("Occ_Id" bigint, "User_Id" bigint, "FirstName" varchar, "LastName" varchar, "CompCount" integer,
               "UserImage" varchar)
LANGUAGE sql AS $$
    SELECT g.occ_id, g.user_id, u.first_name, u.last_name, g.comp_count, u.user_image
    FROM occ_guest g JOIN users u ON u.id = g.user_id JOIN occasion o ON o.id = g.occ_id
    WHERE g.occ_id = "@OccId" AND o.event_id = "@EventId" AND g.guest_status = "@GuestStatus"
        AND ("@MenuId" = 0 OR g.menu_id = "@MenuId") AND ("@DrinkId" = 0 OR g.drink_id = "@DrinkId")
    ORDER BY g.id
$$;

-- The event's people whose first or last name holds @SerchStr, by first name (@Orderby 1), last
-- name (2) or as they were added (any other).
CREATE FUNCTION "spGetEventUserOrderBy"("@EventId" bigint, "@Orderby" integer, "@SerchStr" text)
RETURNS TABLE ("User_Id" bigint, "FirstName" varchar, "LastName" varchar, "Adult_Status" integer, "GenderId" integer)
LANGUAGE sql AS $$
    SELECT u.id, u.first_name, u.last_name, u.adult_status, u.gender_id
    FROM user_event ue JOIN users u ON u.id = ue.user_id
    WHERE ue.event_id = "@EventId"
        AND (u.first_name ILIKE '%' || "@SerchStr" || '%' OR u.last_name ILIKE '%' || "@SerchStr" || '%')
    ORDER BY CASE "@Orderby" WHEN 1 THEN u.first_name WHEN 2 THEN u.last_name END, ue.id
$$;

-- The user's occasions of the event: all (@Type 1), those listed in @OccId by comma (2) or those
-- the user attends (3).
CREATE FUNCTION "spGetUserAllOneOccByType"("@UserId" bigint, "@EventId" bigint, "@OccId" text, "@Type" integer)
RETURNS TABLE ("Id" bigint, "Occ_Id" bigint, "Occ_Name" varchar, "Guest_Status" integer)
LANGUAGE sql AS $$
    SELECT g.id, g.occ_id, o.occ_name, g.guest_status
    FROM occ_guest g JOIN occasion o ON o.id = g.occ_id
    WHERE g.user_id = "@UserId" AND o.event_id = "@EventId"
        AND ("@Type" = 1 OR ("@Type" = 2 AND o.id = ANY (string_to_array("@OccId", ',')::bigint[]))
             OR ("@Type" = 3 AND g.guest_status = 1))
    ORDER BY g.id
$$;

-- The occasions an RSVP schedule asks about.
CREATE TABLE rsvp_schedule_occ (
    id bigserial PRIMARY KEY,
    rsvp_sch_id bigint NOT NULL,
    occ_id bigint NOT NULL
);

CREATE FUNCTION "spGetRSVPScheduleOcc"("@RSVPSchId" bigint, "@EventId" bigint)
RETURNS TABLE ("Occ_Id" bigint, "Occ_Name" varchar)
LANGUAGE sql AS $$
    SELECT o.id, o.occ_name FROM rsvp_schedule_occ r JOIN occasion o ON o.id = r.occ_id
    WHERE r.rsvp_sch_id = "@RSVPSchId" AND o.event_id = "@EventId" ORDER BY r.id
$$;

CREATE FUNCTION "spStoreGuestImg"("@GuestId" bigint, "@GuestImg" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE users SET user_image = "@GuestImg" WHERE id = "@GuestId"
$$;

-- The events of the user with this phone number.
CREATE FUNCTION "spGetUserEventList"("@PhoneNumber" text)
RETURNS TABLE ("Id" bigint, "AccountId" bigint, "Wedding_Name" varchar, "Wedding_Date" timestamp,
               "WeddingImage" varchar)
LANGUAGE sql AS $$
    SELECT e.id, e.account_id, e.event_name, e.event_date, e.wedding_image
    FROM users u JOIN user_event ue ON ue.user_id = u.id JOIN events e ON e.id = ue.event_id
    WHERE u.phone_number = "@PhoneNumber" ORDER BY e.id
$$;

CREATE FUNCTION "spStoreWeddingImg"("@WeddingId" bigint, "@WeddingImg" text) RETURNS void
LANGUAGE sql AS $$
    UPDATE events SET wedding_image = "@WeddingImg" WHERE id = "@WeddingId"
$$;

CREATE FUNCTION "spGetEventTypeMaster"() RETURNS TABLE ("Id" bigint, "Event_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, event_type FROM event_type ORDER BY id
$$;

CREATE FUNCTION "spGetEventSubTypeMaster"("@EventTypeId" bigint) RETURNS TABLE ("Id" bigint, "EventSub_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, event_sub_type FROM event_sub_type WHERE event_type_id = "@EventTypeId" ORDER BY id
$$;

-- The occasions an event of a sub-type usually has, for an entity type.
CREATE TABLE occ_type_master (
    id bigserial PRIMARY KEY,
    event_sub_type_id bigint NOT NULL,
    entity_type integer NOT NULL,
    occ_type varchar(100) NOT NULL
);

CREATE FUNCTION "spGetEventSubTypeOccByEntity"("@EventSubTypeId" bigint, "@EntityType" integer)
RETURNS TABLE ("Id" bigint, "Occ_Type" varchar)
LANGUAGE sql AS $$
    SELECT id, occ_type FROM occ_type_master
    WHERE event_sub_type_id = "@EventSubTypeId" AND entity_type = "@EntityType" ORDER BY id
$$;

CREATE FUNCTION "spGetTaskListDefault"()
RETURNS TABLE ("Id" bigint, "DaysBefore" integer, "TaskList" varchar, "Category_Id" integer)
LANGUAGE sql AS $$
    SELECT id, days_before, task_list, category_id FROM task_default ORDER BY id
$$;

-- The event's undated occasions in their order.
CREATE FUNCTION "spGetWODateOccList"("@EventId" bigint) RETURNS TABLE ("Id" bigint, "Occ_Name" varchar, "Event_Image" varchar)
LANGUAGE sql AS $$
    SELECT id, occ_name, event_image FROM occasion WHERE event_id = "@EventId" AND occ_date = '1900-01-01'
    ORDER BY priority, id
$$;

-- Removes the occasion with its guests, its table set-up, tables and chairs.
CREATE FUNCTION "spDeleteOccassion"("@OccId" bigint, "@EventId" bigint, "@UserId" bigint) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM table_chair WHERE table_id IN (SELECT t.id FROM table_master t JOIN occ_table o ON o.id = t.occ_table_id
                                               WHERE o.occ_id = "@OccId" AND o.event_id = "@EventId");
    DELETE FROM table_master WHERE occ_table_id IN (SELECT id FROM occ_table WHERE occ_id = "@OccId" AND event_id = "@EventId");
    DELETE FROM occ_table WHERE occ_id = "@OccId" AND event_id = "@EventId";
    DELETE FROM occ_guest WHERE occ_id IN (SELECT id FROM occasion WHERE id = "@OccId" AND event_id = "@EventId");
    DELETE FROM occasion WHERE id = "@OccId" AND event_id = "@EventId";
$$;

CREATE FUNCTION "spGetOccDetByOccId"("@OccId" bigint)
RETURNS TABLE ("Id" bigint, "Venue_Id" bigint, "Venue_Name" varchar, "Venue_Addr" varchar, "Occ_Name" varchar,
               "Occ_Date" timestamp, "Occ_Time" timestamp, "Discription" text, "Event_Image" varchar)
LANGUAGE sql AS $$
    SELECT o.id, o.venue_id, coalesce(v.venue_name, ''), coalesce(v.venue_address, ''), o.occ_name, o.occ_date,
        o.occ_time, o.discription, o.event_image
    FROM occasion o LEFT JOIN venue v ON v.id = o.venue_id WHERE o.id = "@OccId"
$$;

-- The venues of the event's occasions, each once.
CREATE FUNCTION "spGetEventVanue"("@EventId" bigint)
RETURNS TABLE ("Venue_Id" bigint, "Venue_Name" varchar, "Venue_Address" varchar)
LANGUAGE sql AS $$
    SELECT v.id, v.venue_name, v.venue_address FROM venue v
    WHERE v.id IN (SELECT venue_id FROM occasion WHERE event_id = "@EventId") ORDER BY v.id
$$;

CREATE FUNCTION "spGetEventCurrentStatus"("@eventid" bigint) RETURNS SETOF varchar
LANGUAGE sql AS $$
    SELECT current_status FROM events WHERE id = "@eventid"
$$;

-- The modules a role is shown.
CREATE TABLE module_master (
    id bigserial PRIMARY KEY,
    name varchar(100) NOT NULL
);

CREATE TABLE role_module (
    id bigserial PRIMARY KEY,
    role_id bigint NOT NULL,
    module_id bigint NOT NULL
);

CREATE FUNCTION "spGetShowRoleModules"("@vRoleId" bigint) RETURNS TABLE ("ModuleId" bigint, "Name" varchar)
LANGUAGE sql AS $$
    SELECT m.id, m.name FROM role_module r JOIN module_master m ON m.id = r.module_id
    WHERE r.role_id = "@vRoleId" ORDER BY m.id
$$;
