#!/usr/bin/env bash
# Builds everything, starts the program (start.sh), runs the xunit tests under Mono against it,
# stops it, and prints "N passed, N failed".
set -uo pipefail
root=$(cd "$(dirname "$0")" && pwd)
cd "$root"
dotnet build Britevan.sln -nologo -v q || exit 1
"$root/stop.sh"
"$root/start.sh" || { "$root/stop.sh"; exit 1; }
mkdir -p .run/eventlog
export MONO_EVENTLOG_TYPE=local:$root/.run/eventlog
runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe | tail -1)
mono "$runner" tests/Britevan.Tests/bin/Debug/net48/Britevan.Tests.dll -noshadow -parallel none | tee .run/tests.log
code=${PIPESTATUS[0]}
"$root/stop.sh"
summary=$(grep -E "Total: [0-9]+" .run/tests.log | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed - errors - skipped)) passed, $((failed + errors)) failed"
exit $code
