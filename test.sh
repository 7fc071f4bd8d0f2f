#!/usr/bin/env bash
# Builds everything and runs the tests. The API stand-in's certificate is trusted through SSL_CERT_FILE,
# set only after the restore so that NuGet keeps the machine's own certificate store.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build App.sln
SSL_CERT_FILE="$PWD/stubs/Server/cert.pem" dotnet test App.sln --no-build
