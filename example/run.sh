#!/usr/bin/env bash
# Builds, seeds a fresh data folder with the demo data, starts the SQL Server stand-in and opens
# the example on both demo companies; the stand-in stops when the window closes.
set -euo pipefail
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a "$0" "$@"
fi
cd "$(dirname "$0")/.."
dotnet build SL_GOConnector.slnx
source stubs/SqlServer/start.sh DEMO10 DEMO20 example/demo.sql
mono example/bin/Debug/net48/SettingsExample.exe "$SQLSERVER_ADDRESS" "$SQLSERVER_USER" "$SQLSERVER_PASSWORD" \
    1001 CO10 DEMO10 1002 CO20 DEMO20
