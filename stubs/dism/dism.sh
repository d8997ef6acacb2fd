#!/usr/bin/env bash
# Stand-in for the Windows DISM tool (outside the project: the SMS add-in queries and switches
# Windows features with it). It keeps the enabled features, one a line, in
# <state>/dism/features.txt ($TC_STANDIN_STATE or ~/.tc-standins) and understands:
#   /Online /get-featureinfo /FeatureName:<f>            prints "State : Enabled" or "State : Disabled"
#   /Online ... /Enable-Feature [/All] /FeatureName:<f>...   enables every named feature
#   /Online ... /Disable-Feature /FeatureName:<f>... [/Remove] disables every named feature
# Feature names compare case-insensitively, as DISM does. An unknown request exits with 87.
# Like the real feature, an enabled MSMQ server registers HKLM\SOFTWARE\Microsoft\MSMQ\Parameters
# (CurrentBuild) in Mono's registry folder ($MONO_REGISTRY_PATH when set, as Mono reads it), and
# disabling it removes that key.
state_root="${TC_STANDIN_STATE:-$HOME/.tc-standins}"
mkdir -p "$state_root/dism"
features="$state_root/dism/features.txt"
touch "$features"

action=""
names=()
for arg in "$@"; do
  lower="${arg,,}"
  case "$lower" in
    /get-featureinfo) action=info ;;
    /enable-feature) action=enable ;;
    /disable-feature) action=disable ;;
    /featurename:*) names+=("${arg#*:}") ;;
  esac
done

is_enabled() { grep -qixF -- "$1" "$features"; }

registry_root="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine"
[ -n "$MONO_REGISTRY_PATH" ] || { [ -d "$registry_root" ] && [ -w "$registry_root" ]; } || registry_root="$HOME/.mono/registry/LocalMachine"
msmq_key="$registry_root/software/microsoft/msmq/parameters"
sync_msmq_registry() {
  if is_enabled MSMQ-Server; then
    mkdir -p "$msmq_key"
    printf '<values>\n<value name="CurrentBuild"\ntype="string">6.3.17763</value>\n</values>\n' > "$msmq_key/values.xml"
  else
    rm -rf "$msmq_key"
  fi
}

case "$action" in
  info)
    [ ${#names[@]} -eq 1 ] || { echo "Error: 87"; exit 87; }
    echo "Deployment Image Servicing and Management tool (stand-in)"
    echo
    echo "Feature Information:"
    echo
    echo "Feature Name : ${names[0]}"
    if is_enabled "${names[0]}"; then echo "State : Enabled"; else echo "State : Disabled"; fi
    ;;
  enable)
    [ ${#names[@]} -gt 0 ] || { echo "Error: 87"; exit 87; }
    for n in "${names[@]}"; do is_enabled "$n" || echo "$n" >> "$features"; done
    sync_msmq_registry
    echo "The operation completed successfully."
    ;;
  disable)
    [ ${#names[@]} -gt 0 ] || { echo "Error: 87"; exit 87; }
    for n in "${names[@]}"; do
      grep -vixF -- "$n" "$features" > "$features.tmp"; mv "$features.tmp" "$features"
    done
    sync_msmq_registry
    echo "The operation completed successfully."
    ;;
  *)
    echo "Error: 87"; exit 87 ;;
esac
exit 0
