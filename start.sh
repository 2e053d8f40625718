#!/usr/bin/env bash
# The start: builds, starts the server stand-in (log in server.log) and the app (player/) with
# HTTP_PROXY pointing at the stand-in, so the code's host names stay as written. The app's
# console reads commands from standard input; the server stops when the app ends.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-9005}
UDP_PORT=${UDP_PORT:-9000}
dotnet build Games.sln -nologo -v q > /dev/null
dotnet stubs/AsgServer/bin/Debug/net10.0/AsgServer.dll --port "$PORT" --udp-port "$UDP_PORT" > server.log 2>&1 &
server=$!
trap 'kill $server 2> /dev/null' EXIT
sleep 1
HTTP_PROXY=http://127.0.0.1:$PORT dotnet player/bin/Debug/net10.0/Player.dll
