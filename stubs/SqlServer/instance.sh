#!/usr/bin/env bash
# Stand-in for installed SQL Server instances (outside the project: the SQL Server Trigger add-in
# finds and checks them). An instance is registered where SQL Server registers it, in Mono's
# registry (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL and
# ...\<instance id>\MSSQLServer\CurrentVersion), and its Windows service is a state file of the
# Service Control Manager stand-in (stubs/ServiceControl, under $TC_STANDIN_STATE or ~/.tc-standins).
#   usage: stubs/SqlServer/instance.sh add <name> <version> [running|stopped]
#          stubs/SqlServer/instance.sh remove <name>
# <name> MSSQLSERVER is the default instance (service MSSQLSERVER); others run as MSSQL$<name>.
set -euo pipefail
action="$1"; name="$2"
major=""
service="MSSQL\$$name"; [ "${name^^}" = "MSSQLSERVER" ] && service="MSSQLSERVER"
state_root="${TC_STANDIN_STATE:-$HOME/.tc-standins}"
mkdir -p "$state_root/services"
case "$action" in
  add)
    version="$3"; state="${4:-running}"; major="${version%%.*}"
    id="MSSQL$major.$name"
    csharp -e "
      Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Microsoft SQL Server\\Instance Names\\SQL\", \"$name\", \"$id\");
      Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Microsoft SQL Server\\$id\\MSSQLServer\\CurrentVersion\", \"CurrentVersion\", \"$version\");"
    printf '%s|%s|%s' "$state" "SQL Server ($name)" "sqlservr.exe -s$name" > "$state_root/services/$service"
    ;;
  remove)
    csharp -e "
      var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@\"SOFTWARE\\Microsoft\\Microsoft SQL Server\\Instance Names\\SQL\", true);
      if (key != null) key.DeleteValue(\"$name\", false);"
    rm -f "$state_root/services/$service"
    ;;
  *) echo "usage: $0 add <name> <version> [running|stopped] | remove <name>" >&2; exit 2 ;;
esac
