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
# The test assemblies of the test projects that the solution lists.
mapfile -t tests < <(grep -oP '"tests[\\/]\K[^"\\/]+(?=[\\/][^"]+\.csproj")' TaskCentre.sln | sort -u | sed 's#.*#tests/&/bin/Debug/&.dll#')
log=$(mktemp)
rc=0
# Each test assembly runs in its own Mono process, so one assembly's registry or window state
# cannot leak into the next.
for t in "${tests[@]}"; do
  set +e
  # MONO_PATH: the assembly's folder plays the program folder for the AppDomains the code
  # creates (Mono gives a new domain the default domain's base, here the runner's folder).
  MONO_PATH="$(dirname "$t")" timeout 900 xvfb-run -a mono "$runner" "$t" -noshadow -parallel none 2>&1 | tee -a "$log"
  r=${PIPESTATUS[0]}
  set -e
  if [ "$r" -ne 0 ]; then echo "FAILED: $t (exit $r)"; rc=1; fi
done
total=$(grep -oP '  Total: \K\d+' "$log" | awk '{s+=$1} END {print s+0}')
failed=$(grep -oP '(Errors|Failed): \K\d+' "$log" | awk '{s+=$1} END {print s+0}')
skipped=$(grep -oP 'Skipped: \K\d+' "$log" | awk '{s+=$1} END {print s+0}')
echo "tests: $((total - failed - skipped)) passed, $failed failed, $skipped skipped"
exit $rc
