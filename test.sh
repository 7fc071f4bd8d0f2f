#!/usr/bin/env bash
# Builds everything and runs the tests. The API stand-in's certificate is trusted through SSL_CERT_FILE,
# set only after the restore so that NuGet keeps the machine's own certificate store.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build App.sln
log="$(mktemp)"
SSL_CERT_FILE="$PWD/stubs/Server/cert.pem" dotnet test App.sln --no-build | tee "$log"
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/tests: \2 passed, \1 failed/p' "$log" | tail -n 1
