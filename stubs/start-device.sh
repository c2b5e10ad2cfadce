#!/bin/bash
# Starts the device stand-in (stubs/ezDevice) behind a pair of linked pseudo-terminals made by
# socat: the program opens PORT, the device PORT.dev. The device keeps its flash in PORT.flash,
# copied from stubs/ezDevice/flash.txt when missing. Once the device answers, the port is
# announced for the WMI stand-in in the file named by EZ_SERIAL_PORTS, and "ready" is printed.
# Usage: stubs/start-device.sh PORT [--session]; it runs until it gets SIGTERM or SIGINT.
here=$(cd "$(dirname "$0")" && pwd)
port=$1
shift
[ -f "$port.flash" ] || cp "$here/ezDevice/flash.txt" "$port.flash"
trap 'exit' TERM INT
trap 'kill $socat_pid $dev_pid 2>/dev/null' EXIT

socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$port.dev" &
socat_pid=$!
for i in $(seq 50); do [ -e "$port.dev" ] && break; sleep 0.1; done

LD_PRELOAD="$here/ptymodem/ptymodem.so" mono "$here/ezDevice/bin/Debug/net48/ezDevice.exe" "$port.dev" "$port.flash" "$@" > "$port.log" 2>&1 &
dev_pid=$!
for i in $(seq 100); do grep -qs '^ready' "$port.log" && break; sleep 0.1; done

[ -n "$EZ_SERIAL_PORTS" ] && printf '%s\tSTMicroelectronics Virtual COM Port\n' "$port" >> "$EZ_SERIAL_PORTS"
echo ready
wait
