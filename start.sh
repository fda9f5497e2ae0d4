#!/usr/bin/env bash
# Starts the game: the stand-in rank/time server on a free loopback port, then the console start with
# http_proxy pointing the game's web requests at that server. Arguments go to the game (e.g. --seed 1).
set -euo pipefail
cd "$(dirname "$0")"
[ -f host/bin/Debug/net48/Game.exe ] || dotnet build Game.slnx -v q -nologo >&2
coproc SERVER { exec mono stubs/Server/bin/Debug/net48/RankServer.exe --port 0; }
trap 'kill $SERVER_PID 2>/dev/null || true' EXIT
read -r line <&"${SERVER[0]}"
export http_proxy="http://127.0.0.1:${line##* }"
mono host/bin/Debug/net48/Game.exe "$@"
