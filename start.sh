#!/bin/bash
# Builds everything, starts the server stand-in, and plays the game from commands read on standard input.
set -e
cd "$(dirname "$0")"
dotnet build Game.slnx -v q --nologo > /dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll > "${TMPDIR:-/tmp}/game-server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll
