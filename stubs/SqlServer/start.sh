# Starts the SQL Server stand-in for the script that sources this file:
#   source stubs/SqlServer/start.sh DATABASE... [SEED.sql...]
# Makes a fresh data folder holding sql/schema.sql as DATABASE.db for each name, runs each
# SEED.sql inside that folder, starts the stand-in on a free loopback port, exports
# SQLSERVER_ADDRESS, SQLSERVER_USER and SQLSERVER_PASSWORD, and stops it when the script exits.
standin_root=$(cd "$(dirname "${BASH_SOURCE[0]}")/../.." && pwd)
standin_data=$(mktemp -d)
for arg in "$@"; do
    case "$arg" in
        *.sql) (cd "$standin_data" && sqlite3) < "$arg" ;;
        *) sqlite3 "$standin_data/$arg.db" < "$standin_root/sql/schema.sql" ;;
    esac
done
export SQLSERVER_USER=sa SQLSERVER_PASSWORD="StandIn-$RANDOM$RANDOM"
dotnet "$standin_root/stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll" 0 \
    "$SQLSERVER_USER" "$SQLSERVER_PASSWORD" "$standin_data" > "$standin_data/standin.out" 2>&1 &
standin_pid=$!
trap 'kill $standin_pid 2>/dev/null; rm -rf "$standin_data"' EXIT
for _ in $(seq 100); do
    standin_port=$(sed -n 's/^listening on 127.0.0.1://p' "$standin_data/standin.out")
    [ -n "$standin_port" ] && break
    sleep 0.1
done
[ -n "$standin_port" ] || { cat "$standin_data/standin.out"; exit 1; }
export SQLSERVER_ADDRESS="127.0.0.1,$standin_port"
