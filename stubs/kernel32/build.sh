#!/usr/bin/env bash
# Builds the kernel32.dll stand-in (libkernel32-standin.so) next to this script.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -O2 -Wall -o libkernel32-standin.so kernel32.c -ldl
