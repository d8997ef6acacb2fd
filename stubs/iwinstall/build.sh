#!/usr/bin/env bash
# Builds the iwinstall.dll stand-in (libiwinstall.so) next to this script.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -O2 -Wall -Wno-stringop-truncation -o libiwinstall.so iwinstall.c
