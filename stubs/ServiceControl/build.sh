#!/usr/bin/env bash
# Places the sc.exe stand-in where Windows keeps it, system32 (on the PATH): here
# stubs/ServiceControl/system32/sc.exe. Run the Configurator with
# PATH=<this folder>/system32:$PATH.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p system32
install -m 755 sc.sh system32/sc.exe
