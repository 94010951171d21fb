#!/usr/bin/env bash
# Runs a command against the stand-ins: installs PostgreSQL 15 when absent, starts a server of its
# own on 127.0.0.1 (as the postgres user, since PostgreSQL refuses to run as root), loads
# db/schema.sql, starts the SQL Server and push stand-ins, sets EVENT_DB, EVENT_URL,
# EVENT_PUSH_URL and EVENT_LOG_DIR (and EVENT_PG, EVENT_PUSH_LOG and psql's PG* for the tests
# and the example), runs the command
# and stops everything again.
# Usage: scripts/with-standins.sh <command> [args...]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bin=/usr/lib/postgresql/15/bin
if [ ! -x "$bin/initdb" ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql-15 >/dev/null
fi
pg_port=${EVENT_PG_PORT:-55432}
tds_port=${EVENT_TDS_PORT:-51433}
push_port=${EVENT_PUSH_PORT:-58089}
work=$(mktemp -d /tmp/event-standins.XXXXXX)
chmod 755 "$work"
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
[ "$(id -u)" = 0 ] && install -d -o postgres "$work/pg" || mkdir "$work/pg"
pids=()
cleanup() {
    for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done
    as_pg "$bin/pg_ctl" -D "$work/pg" -m fast stop >/dev/null 2>&1 || true
    rm -rf "$work"
}
trap cleanup EXIT
as_pg "$bin/initdb" -D "$work/pg" -A trust -U postgres >/dev/null
as_pg "$bin/pg_ctl" -D "$work/pg" -w -l "$work/pg/log" \
    -o "-p $pg_port -k $work/pg -c listen_addresses=127.0.0.1" start >/dev/null
psql -q -h 127.0.0.1 -p "$pg_port" -U postgres -c "CREATE DATABASE event" >/dev/null
psql -q -h 127.0.0.1 -p "$pg_port" -U postgres -d event -v ON_ERROR_STOP=1 -f "$root/db/schema.sql" >/dev/null

export EVENT_PG="Host=127.0.0.1;Port=$pg_port;Username=postgres;Database=event"
export PGHOST=127.0.0.1 PGPORT=$pg_port PGUSER=postgres PGDATABASE=event
export EVENT_DB="Data Source=tcp:127.0.0.1,$tds_port;User ID=event;Password=event;Encrypt=false"
export EVENT_URL="http://127.0.0.1/images/"
export EVENT_PUSH_URL="http://127.0.0.1:$push_port/send"
export EVENT_PUSH_LOG="$work/push.log"
export EVENT_LOG_DIR="$work/logs"
mkdir -p "$EVENT_LOG_DIR"
touch "$EVENT_PUSH_LOG"

for stub in SqlServer Push; do
    dotnet build -v q -nologo "$root/stubs/$stub/$stub.csproj" -o "$work/$stub" >/dev/null
done
dotnet "$work/SqlServer/SqlServer.dll" "$tds_port" "$EVENT_PG" > "$work/sqlserver.log" 2>&1 &
pids+=($!)
dotnet "$work/Push/Push.dll" "$push_port" "$EVENT_PUSH_LOG" > "$work/push.out" 2>&1 &
pids+=($!)
for port in "$tds_port" "$push_port"; do
    for _ in $(seq 100); do
        (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
        sleep 0.2
    done
done
"$@"
