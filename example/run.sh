#!/usr/bin/env bash
# Inserts an event with its host, its type's default image and a table type, then runs the example
# on it. Run it through the stand-ins: scripts/with-standins.sh example/run.sh
set -euo pipefail
folder=$(mktemp -d)
read -r type event host table < <(psql -Atq -F ' ' -v ON_ERROR_STOP=1 <<'SQL'
WITH t AS (INSERT INTO event_type (event_type) VALUES ('Wedding') RETURNING id),
     i AS (INSERT INTO default_image (image_type, type_id, image_name) SELECT 1, id, 'reception.jpg' FROM t),
     e AS (INSERT INTO events (event_name, event_type_id) SELECT 'Anna weds Ben', id FROM t RETURNING id),
     u AS (INSERT INTO users (first_name, last_name) VALUES ('Anna', 'Smith') RETURNING id),
     l AS (INSERT INTO user_event (user_id, event_id, user_type_id) SELECT u.id, e.id, 1 FROM u, e),
     k AS (INSERT INTO table_type_master (table_type) VALUES ('Round') RETURNING id)
SELECT t.id, e.id, u.id, k.id FROM t, e, u, k;
SQL
)
mkdir -p "$folder/defaults/$type/-100"
echo "picture" > "$folder/defaults/$type/-100/reception.jpg"
dotnet run --project "$(dirname "$0")/Example.csproj" -v q -- "$event" "$host" "$table" "$folder"
