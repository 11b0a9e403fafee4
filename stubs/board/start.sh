#!/usr/bin/env bash
# Stand-in for the converter board: builds the board program and the preload library when they
# are missing, then starts the board in the background unless it is already running, and waits
# until it is ready. What the board prints goes to $BOARD_LOG (default /tmp/converter-board.log).
# The process that opens the port needs LD_PRELOAD=<this folder>/bin/preload.so.
set -e
here=$(cd "$(dirname "$0")" && pwd)
log=${BOARD_LOG:-/tmp/converter-board.log}
pidfile=/tmp/converter-board.pid

[ -f "$here/bin/preload.so" ] || { mkdir -p "$here/bin"; gcc -shared -fPIC -O2 -o "$here/bin/preload.so" "$here/preload.c" -ldl; }
[ -f "$here/bin/Board.exe" ] || dotnet build "$here/Board.csproj" -v q -nologo > /dev/null

if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2> /dev/null; then
  echo "board stand-in already running (pid $(cat "$pidfile"))"
  exit 0
fi

: > "$log"
setsid mono "$here/bin/Board.exe" "$@" >> "$log" 2>&1 &
echo $! > "$pidfile"
for i in $(seq 1 100); do
  grep -q "board ready" "$log" && { cat "$log"; exit 0; }
  sleep 0.1
done
echo "board stand-in did not start, see $log" >&2
exit 1
