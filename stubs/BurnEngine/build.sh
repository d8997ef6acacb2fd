#!/usr/bin/env bash
# Builds the native Windows-API stand-ins the console reaches under Mono (msi, kernel32, shell32,
# shlwapi) into native/bin, one library per DLL name so Mono's probing finds each.
set -euo pipefail
cd "$(dirname "$0")/native"
mkdir -p bin
gcc -shared -fPIC -O2 -o bin/libwinapi_standin.so winapi_standin.c
for name in msi kernel32 shell32 shlwapi; do
  cp bin/libwinapi_standin.so "bin/lib$name.so"
done
rm bin/libwinapi_standin.so
