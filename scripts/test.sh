#!/usr/bin/env bash
# Builds everything, starts the site on a fresh database (scripts/start-site.sh), runs the tests, stops the site.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RESET_DB=1 "$ROOT/scripts/start-site.sh"
trap '"$ROOT/scripts/stop-site.sh"' EXIT
mkdir -p "$ROOT/.run"
set +e
dotnet test "$ROOT/tests/UI.tsbReports.Tests/UI.tsbReports.Tests.csproj" -nologo | tee "$ROOT/.run/test.log"
rc=${PIPESTATUS[0]}
set -e
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/tests: \2 passed, \1 failed/p' "$ROOT/.run/test.log"
exit $rc
