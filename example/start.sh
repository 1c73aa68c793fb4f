#!/usr/bin/env bash
# The start: builds, runs the stand-in game server on 127.0.0.1 (ports 9933 and 8040; options such as --round 10 are
# passed on to it), then the program, which reads typed commands from stdin.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj -v q -nologo >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 9933 8040 "$@" &
trap 'kill $!' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/8040) 2>/dev/null; do sleep 0.2; done
GAME_SERVER=127.0.0.1:8040:9933 TICKET_PRINTER_DIR="${TICKET_PRINTER_DIR:-$PWD/tickets}" dotnet example/bin/Debug/net10.0/Example.dll
