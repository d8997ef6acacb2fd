#!/usr/bin/env bash
# Restores and builds the solution and the native stand-ins under stubs/, then runs every
# test assembly under Mono inside xvfb-run. Exits non-zero on any failure.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
for s in stubs/*/build.sh; do
  if [ -f "$s" ]; then bash "$s"; fi
done
dotnet build TaskCentre.sln -nologo -v q -clp:ErrorsOnly
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mapfile -t tests < <(ls tests/*/bin/Debug/*.Tests.dll)
log=$(mktemp)
set +e
xvfb-run -a mono "$runner" "${tests[@]}" -noshadow -parallel none 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
set -e
total=$(grep -oP '  Total: \K\d+' "$log" | awk '{s+=$1} END {print s+0}')
failed=$(grep -oP '(Errors|Failed): \K\d+' "$log" | awk '{s+=$1} END {print s+0}')
echo "tests: $((total - failed)) passed, $failed failed"
exit $rc
