#!/usr/bin/env bash
# Stand-in for the Windows Service Control Manager's tool sc.exe (outside the project: the
# Configurator creates, reconfigures, queries and deletes the product's services with it).
# Each service is one file <state>/services/<name> holding "state|display name|binary path" (the
# state folder is $TC_STANDIN_STATE or ~/.tc-standins); stubs/ServiceProcess starts and stops the
# same services. Understands, with sc's "option= value" pairs:
#   sc create <name> binPath= <command line> [DisplayName= <name>] [start= <type>]
#   sc config <name> [DisplayName= <name>] [binPath= <command line>]
#   sc qc <name>        prints SERVICE_NAME, BINARY_PATH_NAME and DISPLAY_NAME
#   sc delete <name>
# A failure prints sc's FAILED line with the Windows error code (1073 the service exists, 1060 it
# does not, 87 a bad request) and exits non-zero.
folder="${TC_STANDIN_STATE:-$HOME/.tc-standins}/services"
mkdir -p "$folder"
action="${1,,}"; name="$2"; file="$folder/$name"
[ -n "$name" ] || { echo "[SC] $1 FAILED 87:"; exit 87; }
shift 2
binary=""; display=""
while [ $# -gt 0 ]; do
  case "${1,,}" in
    binpath=) binary="$2"; shift 2 ;;
    displayname=) display="$2"; shift 2 ;;
    *=) shift 2 ;;
    *) echo "[SC] $action FAILED 87:"; exit 87 ;;
  esac
done
missing() { echo "[SC] OpenService FAILED 1060:"; echo; echo "The specified service does not exist as an installed service."; exit 1060; }

case "$action" in
  create)
    [ -e "$file" ] && { echo "[SC] CreateService FAILED 1073:"; echo; echo "The specified service already exists."; exit 1073; }
    [ -n "$binary" ] || { echo "[SC] CreateService FAILED 87:"; exit 87; }
    printf '%s|%s|%s' stopped "${display:-$name}" "$binary" > "$file"
    echo "[SC] CreateService SUCCESS" ;;
  config)
    [ -e "$file" ] || missing
    IFS='|' read -r state old_display old_binary < "$file" || true
    printf '%s|%s|%s' "$state" "${display:-$old_display}" "${binary:-$old_binary}" > "$file"
    echo "[SC] ChangeServiceConfig SUCCESS" ;;
  qc)
    [ -e "$file" ] || missing
    IFS='|' read -r state old_display old_binary < "$file" || true
    echo "[SC] QueryServiceConfig SUCCESS"
    echo
    echo "SERVICE_NAME: $name"
    echo "        BINARY_PATH_NAME   : $old_binary"
    echo "        DISPLAY_NAME       : $old_display" ;;
  delete)
    [ -e "$file" ] || missing
    rm -f "$file"
    echo "[SC] DeleteService SUCCESS" ;;
  *)
    echo "[SC] $action FAILED 87:"; exit 87 ;;
esac
exit 0
