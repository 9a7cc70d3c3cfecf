#!/usr/bin/env bash
# Starts PostgreSQL and creates the valvodex role, database and schema when they are missing.
set -euo pipefail
here=$(cd "$(dirname "$0")/.." && pwd)
pg_ctlcluster 15 main start >/dev/null 2>&1 || pg_ctlcluster 15 main status >/dev/null
for i in $(seq 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='valvodex'\"" | grep -q 1 \
  || su postgres -c "psql -c \"CREATE ROLE valvodex LOGIN PASSWORD 'valvodex'\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='valvodex'\"" | grep -q 1 \
  || su postgres -c "psql -c 'CREATE DATABASE valvodex OWNER valvodex'"
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=valvodex psql -q -h 127.0.0.1 -U valvodex -d valvodex -v ON_ERROR_STOP=1 -f "$here/ValvoDex/schema.sql" >/dev/null
