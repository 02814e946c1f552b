#!/usr/bin/env bash
# The start command: builds the app, starts the train API replacement (stubs/TrainApi) on
# 127.0.0.1, and runs the app on the phone emulator (stubs/PhoneEmulator) with http_proxy
# pointing the app's train API URLs at it. Type one command a line (tap X, type X text, icon X,
# pick L N, back, screen, quit).
set -e
cd "$(dirname "$0")/.."
log=$(mktemp)
{ dotnet build stubs/PhoneEmulator --nologo -v q && dotnet build stubs/TrainApi --nologo -v q; } > "$log" || { cat "$log"; exit 1; }
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/TrainApi/bin/Debug/net10.0/TrainApi.dll "http://127.0.0.1:$port" > "$log" 2>&1 &
api=$!
trap 'kill $api 2>/dev/null; rm -f "$log"' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet stubs/PhoneEmulator/bin/Debug/net10.0/PhoneEmulator.dll
