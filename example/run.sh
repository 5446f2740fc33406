#!/usr/bin/env bash
# Starts the tracking server replacement on 127.0.0.1 and plays the example game against it.
# Usage: example/run.sh [--android]   (PORT and SERVER_DATA may be set; data kept in ./server-data)
set -euo pipefail
cd "$(dirname "$0")/.."
url="http://127.0.0.1:${PORT:-8123}"
dotnet build -v q -nologo example/Example.csproj
dotnet build -v q -nologo stubs/TrackingServer/TrackingServer.csproj
dotnet stubs/TrackingServer/bin/Debug/net10.0/TrackingServer.dll "$url" "${SERVER_DATA:-server-data}" &
server=$!
trap 'kill $server' EXIT
until curl -s -o /dev/null "$url"; do sleep 0.2; done
dotnet example/bin/Debug/net10.0/Example.dll "$url" "$@"
