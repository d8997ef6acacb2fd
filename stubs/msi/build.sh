#!/usr/bin/env bash
# Builds the Windows Installer (msi.dll) stand-in (libmsi-standin.so) next to this script.
set -euo pipefail
cd "$(dirname "$0")"
cc -shared -fPIC -O2 -Wall -D_GNU_SOURCE -o libmsi-standin.so msi.c
