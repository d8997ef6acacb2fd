#!/usr/bin/env bash
# Starts the installation console (048) on the Burn engine stand-in under Xvfb. State (installed
# products, services, log) goes to $TC_STANDIN_STATE (default ~/.tc-standins); the setup folder and
# install folder are made there, with the Configurator (049) build as the server package's payload.
# Extra arguments go to the console (for example: reset=1). The products' registry keys (HKLM) go to
# Mono's registry: $MONO_REGISTRY_PATH when set (made absolute here, since the script changes folder),
# otherwise Mono's one shared folder.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
export TC_STANDIN_STATE="${TC_STANDIN_STATE:-$HOME/.tc-standins}"
export MONO_IOMAP=all
[ -z "${MONO_REGISTRY_PATH:-}" ] || export MONO_REGISTRY_PATH="$(realpath -m "$MONO_REGISTRY_PATH")"
bin="$here/bin/Debug"
mono "$bin/BurnEngine.exe" --make-setup "$TC_STANDIN_STATE/setup" --install "$TC_STANDIN_STATE/install" \
  --configurator "$here/../../049_MeltaTorHostApp/bin/Debug"
cd "$bin"
# The console runs "net start|stop W3SVC" and, for Help, "iexplore.exe <address>"; the stand-ins next to the host answer.
export PATH="$bin:$PATH"
exec xvfb-run -a -s "-screen 0 1024x768x24" mono BurnEngine.exe --setup "$TC_STANDIN_STATE/setup" -- "$@"
