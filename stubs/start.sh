#!/usr/bin/env bash
# The start command: builds the app, then runs it on the phone emulator (stand-in for the phone).
# Type one command a line (tap X, type X text, icon X, pick L N, back, screen, quit).
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/PhoneEmulator --nologo -v q > /tmp/trainselectapp-build.log || { cat /tmp/trainselectapp-build.log; exit 1; }
dotnet stubs/PhoneEmulator/bin/Debug/net10.0/PhoneEmulator.dll
