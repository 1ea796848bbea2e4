#!/usr/bin/env bash
# Starts the program against the server replacement (stubs/Server): builds both, starts the server on a
# free loopback port, runs the Player with http_proxy pointing at it, and stops the server when the
# Player ends. Input lines for the Player are read from standard input. DATA_DIR keeps what the run adds
# (the server's data, and the Player's persistent data in DATA_DIR/persistent).
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/Native/setup.sh
dotnet build stubs/Server/Server.csproj --nologo -v q -o stubs/Server/bin/run >/dev/null
dotnet build Player --nologo -v q >/dev/null
data="${DATA_DIR:-$(mktemp -d -t designhub-data-XXXXXX)}"
mkdir -p "$data"
log="$data/server.log"
dotnet stubs/Server/bin/run/Server.dll --port 0 --data-dir "$data" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; wait $server 2>/dev/null || true' EXIT
for _ in $(seq 100); do
  port=$(grep -o 'listening on 127.0.0.1:[0-9]*' "$log" | grep -o '[0-9]*$' || true)
  [ -n "$port" ] && break
  kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
  sleep 0.2
done
[ -n "$port" ] || { echo "server did not start" >&2; exit 1; }
echo "server on 127.0.0.1:$port, data in $data" >&2
UNITY_PERSISTENT_DATA="$data/persistent" http_proxy="http://127.0.0.1:$port" HTTP_PROXY="http://127.0.0.1:$port" no_proxy= NO_PROXY= dotnet run --project Player --no-build "$@"
