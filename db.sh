#!/usr/bin/env bash
# Starts a throwaway PostgreSQL server on 127.0.0.1 (or reuses the one it started before), with the
# schema loaded, sets GX_CONNECTION_DEFAULT and runs the given command: ./db.sh dotnet test tests
# "./db.sh stop" stops the server. PostgreSQL is installed first where it is missing.
set -euo pipefail
cd "$(dirname "$0")"
PGDATA=${TMPDIR:-/tmp}/pract_resp_faltantes_pg
PORT=54329
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
ls /usr/lib/postgresql/*/bin/pg_ctl >/dev/null 2>&1 || { apt-get update -qq && apt-get install -y -qq postgresql >/dev/null; }
BIN=$(ls -d /usr/lib/postgresql/*/bin | tail -n 1)
if [ "${1:-}" = stop ]; then as_postgres "$BIN/pg_ctl" -D "$PGDATA" -m fast stop; exit; fi
if [ ! -s "$PGDATA/PG_VERSION" ]; then
   mkdir -p "$PGDATA"
   [ "$(id -u)" != 0 ] || chown postgres "$PGDATA"
   as_postgres "$BIN/initdb" -D "$PGDATA" -U postgres -A trust >/dev/null
   NEW=1
fi
as_postgres "$BIN/pg_ctl" -D "$PGDATA" status >/dev/null ||
   as_postgres "$BIN/pg_ctl" -D "$PGDATA" -w -l "$PGDATA/server.log" -o "-p $PORT -k $PGDATA -c listen_addresses=127.0.0.1" start >/dev/null
[ -z "${NEW:-}" ] || "$BIN/psql" -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p $PORT -U postgres -f src/schema.sql
export GX_CONNECTION_DEFAULT="Host=127.0.0.1;Port=$PORT;Username=postgres"
exec "$@"
