#!/usr/bin/env bash
# Builds everything, starts the SQL Server replacement (stubs/SqlServerReplacement), runs the
# tests under Xvfb, and stops the replacement again.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build ShopFloor.sln
dotnet stubs/SqlServerReplacement/bin/Debug/net10.0/SqlServerReplacement.dll > sqlserver.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for i in $(seq 100); do grep -q "TCP port" sqlserver.log && break; sleep 0.2; done
kill -0 $server || { cat sqlserver.log; exit 1; }
cat sqlserver.log
MONO_IOMAP=all xvfb-run -a dotnet test tests/Tests.csproj --no-build
