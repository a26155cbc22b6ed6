#!/usr/bin/env bash
# Starts the game-server stand-in on this machine, then the game pointed at it; options go to the game.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Runner.sln -v q -nologo >&2
PORT=${GAME_SERVER_PORT:-8765}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" >&2 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll --server "http://127.0.0.1:$PORT" "$@"
