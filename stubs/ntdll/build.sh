#!/usr/bin/env bash
# Builds the ntdll.dll stand-in (libntdll-standin.so) next to this script.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -O2 -Wall -o libntdll-standin.so ntdll.c
