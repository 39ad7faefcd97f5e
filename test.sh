#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono; ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || [ ! -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || ! command -v xvfb-run >/dev/null; then
  apt-get update -qq && apt-get install -y --no-install-recommends mono-devel libmono-sqlite4.0-cil libsqlite3-0 \
    libmono-system-data4.0-cil libmono-system-windows-forms4.0-cil libmono-windowsbase4.0-cil xvfb xauth >/dev/null || exit 1
fi
dotnet build UtilityForms.sln -nologo -v q -clp:ErrorsOnly || exit 1
out=$(mktemp)
# Mono's WinForms (the wait cursor of the databank maintenance) needs an X display: a virtual one.
MONO_IOMAP=all xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/UtilityForms.Tests/bin/Debug/net48/UtilityForms.Tests.dll -noshadow 2>&1 | tee "$out"
code=${PIPESTATUS[0]}
line=$(grep -E 'Total: [0-9]+' "$out" | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$(( ${total:-0} - ${failed:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "$code" -eq 0 ] && [ "${total:-0}" -gt 0 ]
