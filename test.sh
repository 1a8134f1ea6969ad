#!/usr/bin/env bash
# Builds everything, starts the program (start.sh), runs the xunit tests under Mono against it,
# stops it, and prints "N passed, N failed".
set -uo pipefail
root=$(cd "$(dirname "$0")" && pwd)
cd "$root"
dotnet build Britevan.sln -nologo -v q || exit 1
"$root/stop.sh"
rm -f .run/sqlserver.log
FRESH_DB=true "$root/start.sh" || { "$root/stop.sh"; exit 1; }
mkdir -p .run/eventlog
export MONO_EVENTLOG_TYPE=local:$root/.run/eventlog
export BRITEVAN_MAIL=$root/.run/mail
export BRITEVAN_EFATURA=$root/.run/efatura
export BRITEVAN_SPOOL=$root/.run/spool
runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe | tail -1)
mono "$runner" tests/Britevan.Tests/bin/Debug/net48/Britevan.Tests.dll -noshadow -parallel none | tee .run/tests.log
code=${PIPESTATUS[0]}
"$root/stop.sh"
# A statement the stand-in could not run also fails the run, whether or not the code passed its error on.
sqlerrors=$(grep -c " ERROR db=" .run/sqlserver.log)
[ "$sqlerrors" -gt 0 ] && { grep -A6 " ERROR db=" .run/sqlserver.log; echo "stand-in log: $sqlerrors failed statements"; code=1; }
summary=$(grep -E "Total: [0-9]+" .run/tests.log | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed - errors - skipped)) passed, $((failed + errors + (sqlerrors > 0))) failed"
exit $code
