#!/usr/bin/env bash
# Starts the program here: the server stand-in on 127.0.0.1 (API over TLS on 443, plain HTTP on HTTP_PORT),
# then host/ doing Unity's part against it, then stops the server.
# Settings (environment): HTTP_PORT (8081), DATA_DIR (app data folder), POSITION ("longitude,latitude" of the
# phone, empty: no GPS fix), RUN_SECONDS (how long the frame loop runs, 10), CITY (the city the phone located,
# handed to the app as the phone's own layer does; empty: none).
set -euo pipefail
cd "$(dirname "$0")"
HTTP_PORT="${HTTP_PORT:-8081}"
dotnet build App.sln -v q -nologo
export SSL_CERT_FILE="$PWD/stubs/Server/cert.pem"
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --https-port 443 --http-port "$HTTP_PORT" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
sleep 2
dotnet host/bin/Debug/net10.0/Host.dll "http://127.0.0.1:$HTTP_PORT/" "${DATA_DIR:-${TMPDIR:-/tmp}/app-data}" "${POSITION:-}" "${RUN_SECONDS:-10}" "${CITY:-}"
