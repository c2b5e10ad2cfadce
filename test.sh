#!/bin/bash
# Builds the solution and the pty shim, then runs every test under Xvfb.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/ptymodem/ptymodem.so stubs/ptymodem/ptymodem.c -ldl
dotnet build ezConfigS160.sln
LD_PRELOAD="$PWD/stubs/ptymodem/ptymodem.so" xvfb-run -a dotnet test ezConfigS160.sln --no-build
