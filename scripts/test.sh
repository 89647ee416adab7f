#!/usr/bin/env bash
# Builds everything, starts the site on a fresh database (scripts/start-site.sh), runs the tests, stops the site.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RESET_DB=1 "$ROOT/scripts/start-site.sh"
trap '"$ROOT/scripts/stop-site.sh"' EXIT
dotnet test "$ROOT/tests/UI.tsbReports.Tests/UI.tsbReports.Tests.csproj" -nologo
