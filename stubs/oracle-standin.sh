#!/usr/bin/env bash
# Stand-in for StageOne's Oracle database, which cannot be had here: a private MariaDB server in
# its Oracle mode (ORACLE,NO_BACKSLASH_ESCAPES, case-insensitive table names) with a to_date
# function, the database and user of src/StageOne/App.config, and src/StageOne/schema.sql.
# Safe to run when the server is already up. STAGEONE_DB_PORT (default 3307) and STAGEONE_DB_DIR
# (default /tmp/stageone-db) change the port and the data folder; the port is also in App.config.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${STAGEONE_DB_PORT:-3307}
data=${STAGEONE_DB_DIR:-/tmp/stageone-db}
sock=$data/mariadbd.sock

up() { mariadb-admin --no-defaults --socket="$sock" -uroot ping >/dev/null 2>&1; }
sql() { mariadb --no-defaults --socket="$sock" -uroot "$@"; }

if ! up; then
  if [ ! -d "$data/mysql" ]; then
    mkdir -p "$data"
    mariadb-install-db --no-defaults --datadir="$data" --user=root --lower-case-table-names=1 \
      --auth-root-authentication-method=socket --skip-test-db >"$data/install.log" 2>&1
  fi
  setsid mariadbd --no-defaults --datadir="$data" --socket="$sock" --pid-file="$data/mariadbd.pid" \
    --port="$port" --bind-address=127.0.0.1 --user=root --log-error="$data/error.log" \
    --sql-mode=ORACLE,NO_BACKSLASH_ESCAPES --lower-case-table-names=1 </dev/null >/dev/null 2>&1 &
  for _ in $(seq 60); do up && break; sleep 0.5; done
  up || { echo "oracle-standin: the server did not start, see $data/error.log" >&2; exit 1; }
fi

sql <<'SQL'
CREATE DATABASE IF NOT EXISTS stageone;
CREATE USER IF NOT EXISTS 'stageone'@'localhost' IDENTIFIED BY 'stageone';
CREATE USER IF NOT EXISTS 'stageone'@'127.0.0.1' IDENTIFIED BY 'stageone';
GRANT ALL ON stageone.* TO 'stageone'@'localhost';
GRANT ALL ON stageone.* TO 'stageone'@'127.0.0.1';
USE stageone;
DELIMITER //
-- Oracle's to_date(text, format) for the masks YYYY, MM, DD, HH24, MI and SS.
CREATE OR REPLACE FUNCTION to_date(txt VARCHAR(100), fmt VARCHAR(100)) RETURN DATE DETERMINISTIC AS
BEGIN
  RETURN STR_TO_DATE(txt, REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(UPPER(fmt),
    'YYYY', '%Y'), 'MM', '%m'), 'DD', '%d'), 'HH24', '%H'), 'MI', '%i'), 'SS', '%s'));
END;
//
DELIMITER ;
SQL

if [ -z "$(sql -N stageone -e "SHOW TABLES LIKE 'object_hdr'")" ]; then
  sql stageone <"$here/../src/StageOne/schema.sql"
fi
echo "oracle-standin: MariaDB (Oracle mode) on 127.0.0.1:$port, database stageone"
