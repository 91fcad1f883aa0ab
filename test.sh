#!/bin/sh
# Builds everything and runs all the tests under Mono.
set -e
root=$(cd "$(dirname "$0")" && pwd)
dotnet build "$root/tests/MELVOLIN.Tests.csproj" -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log="$root/tests/bin/result.txt"
status=0
mono "$runner" "$root/tests/bin/MELVOLIN.Tests.app/Contents/MacOS/MELVOLIN.Tests.dll" -parallel none "$@" >"$log" || status=$?
cat "$log"
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -1 |
	awk '{ print $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $status
