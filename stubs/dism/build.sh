#!/usr/bin/env bash
# Places the DISM stand-in where the SMS add-in looks for it: %windir%\sysnative\dism.exe (64-bit
# systems) and dism.exe on the PATH. Run the Configurator with windir=<this folder>/windir and
# PATH=<this folder>/windir/system32:$PATH.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p windir/sysnative windir/system32
install -m 755 dism.sh windir/sysnative/dism.exe
install -m 755 dism.sh windir/system32/dism.exe
