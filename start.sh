#!/bin/bash
# Starts the device stand-in on a pseudo-terminal, then the program under Mono against it.
set -e
cd "$(dirname "$0")"
[ -f stubs/ptymodem/ptymodem.so ] || gcc -shared -fPIC -o stubs/ptymodem/ptymodem.so stubs/ptymodem/ptymodem.c -ldl
dotnet build ezConfigS160.sln -v q -nologo > /dev/null
dir=$(mktemp -d)
export EZ_SERIAL_PORTS=$dir/ports
stubs/start-device.sh "$dir/ttyEZ0" > "$dir/device.out" &
device=$!
trap 'kill $device; wait; rm -rf "$dir"' EXIT
for i in $(seq 100); do grep -qs ready "$dir/device.out" && break; sleep 0.2; done
LD_PRELOAD="$PWD/stubs/ptymodem/ptymodem.so" MONO_IOMAP=all mono src/App_ezConfigS160/bin/Debug/net48/App_ezConfigS160.exe
