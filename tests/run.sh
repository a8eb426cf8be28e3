#!/usr/bin/env bash
# Builds everything, starts the SQL Server stand-in on two fresh test databases and runs the
# tests against it under Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build SL_GOConnector.slnx
source stubs/SqlServer/start.sh TESTA TESTB
xvfb-run -a dotnet test SL_GOConnector.slnx --no-build
