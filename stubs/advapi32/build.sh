#!/usr/bin/env bash
# Builds the logon API stand-in (libadvapi32-standin.so) next to this script.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -O2 -Wall -o libadvapi32-standin.so advapi32.c
