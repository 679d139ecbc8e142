#!/usr/bin/env bash
# Starts the game: the web-service stand-in on a free local port, then the host program
# reading commands from standard input. Extra arguments go to the host (e.g. --demo).
set -u
cd "$(dirname "$0")"
dotnet build host/Host.csproj -v q -nologo >/dev/null || exit 1
dotnet build stubs/Servers/Servers.csproj -v q -nologo >/dev/null || exit 1
export POTTERY_DATA="${POTTERY_DATA:-$PWD/data}"
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])')
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll "${POTTERY_SERVER_DATA:-$PWD/server-data}" "$port" > "${POTTERY_SERVER_LOG:-server.log}" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
HTTP_PROXY="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/Host.dll "$@"
