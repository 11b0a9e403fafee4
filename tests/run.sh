#!/usr/bin/env bash
# Builds everything, starts the board stand-in and runs the tests under Xvfb with the stand-in's
# preload library, from 002_FS65002/bin where the program finds its configuration. Prints
# "N passed, N failed" alone on a line and fails on any failed test.
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
cd "$top" || exit 1
dotnet build tests/Tests.csproj -nologo -v q || exit 1
dotnet build stubs/board/Board.csproj -nologo -v q || exit 1
export BOARD_LOG=/tmp/converter-board.log
bash stubs/board/start.sh > /dev/null || exit 1

runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
out=$(mktemp)
cd 002_FS65002/bin || exit 1
xvfb-run -a -s "-screen 0 1400x900x24" env LD_PRELOAD="$top/stubs/board/bin/preload.so" \
  mono "$runner" "$top/tests/bin/Tests.dll" -noappdomain -noshadow -parallel none "$@" | tee "$out"
status=${PIPESTATUS[0]}

summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$out" | tail -n 1)
total=$(echo "$summary" | sed -E 's/Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
rm -f "$out"
[ -n "$summary" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
