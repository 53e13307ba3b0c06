#!/usr/bin/env bash
# Starts the stand-in of the game's servers on free loopback ports, then the game (host) pointed at it through
# http_proxy; the server stops when the game ends. Usage: ./run.sh [replies file]  (default: stubs/GameServer/replies.json)
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
REPLIES="$(realpath "${1:-$ROOT/stubs/GameServer/replies.json}")"
cd "$ROOT"

dotnet build "$ROOT/host/Host.csproj" -c Release -v q -nologo -clp:ErrorsOnly
dotnet build "$ROOT/stubs/GameServer/GameServer.csproj" -c Release -v q -nologo -clp:ErrorsOnly

LOG="$(mktemp -t gameserver.XXXXXX.log)"
dotnet "$ROOT/stubs/GameServer/bin/Release/net10.0/GameServer.dll" 0 0 "$REPLIES" "$ROOT/src/Data" > "$LOG" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
until [ -s "$LOG" ]; do
	kill -0 $SERVER || exit 1
	sleep 0.1
done
read -r SOCKET_PORT HTTP_PORT < "$LOG"
echo "server stand-in: socket $SOCKET_PORT, http $HTTP_PORT, requests logged to $LOG" >&2

http_proxy="http://127.0.0.1:$HTTP_PORT" HTTP_PROXY= no_proxy= NO_PROXY= \
	dotnet "$ROOT/host/bin/Release/net10.0/Host.dll"
