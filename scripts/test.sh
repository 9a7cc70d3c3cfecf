#!/usr/bin/env bash
# Starts ValvoDex (scripts/start.sh) and runs every test: the data module's against PostgreSQL, the
# site's over HTTP. Exits non-zero when a test fails.
set -uo pipefail
cd "$(dirname "$0")/.."
bash scripts/start.sh || exit 1
status=0 passed=0 failed=0
for project in tests/ValvoDex.Tests tests/ValvoDex.TextParser.Tests; do
  out=$(dotnet test "$project" -nologo 2>&1); rc=$?
  echo "$out" | grep -vE '^\s*at |^\s*$' | tail -n 40
  line=$(echo "$out" | grep -E 'Passed!|Failed!' | tail -n 1)
  passed=$((passed + $(echo "$line" | sed -nE 's/.*Passed: *([0-9]+).*/\1/p' | grep . || echo 0)))
  failed=$((failed + $(echo "$line" | sed -nE 's/.*Failed: *([0-9]+),.*/\1/p' | grep . || echo 0)))
  [ $rc -eq 0 ] || status=1
done
echo "$passed passed, $failed failed"
exit $status
