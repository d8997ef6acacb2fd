#!/usr/bin/env bash
# Stand-in for the product's setup (outside the project): lays out a sample product install that
# the Configurator (049, TCConfig.exe) works on, and registers it in Mono's registry the way setup
# registers it (HKLM\SOFTWARE\Allador Software\TaskCentre: OEMEXEPath, InsDefPath); HKLM is in
# $MONO_REGISTRY_PATH when set, as Mono reads it (start the Configurator with the same), otherwise in
# Mono's one shared folder.
#   usage: stubs/ProductInstall/setup.sh [install folder]   (default: /tmp/tcinstall)
# The folder gets empty program files (client, server, regtool, SMS add-in), the client and
# regtool .exe.config files with an iwntypen binding redirect, a stand-in iwntypen.dll, the
# install-definition (insdef.dat) and OEM data (iwtskcntr.exe.oem) files that the iwinstall
# stand-in reads, and the runtime packages of the MSRS and Crystal tools as Windows Installer
# package stand-ins. No licence key is made: the licence check refuses.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
install="${1:-/tmp/tcinstall}"
mkdir -p "$install"
for f in iwtskcntr.exe regtool.exe iwtsksvr.exe iwsmsap.dll; do : > "$install/$f"; done
shared="$here/../../043_MeltaTorShared/bin/Debug/MeltaTor.Shared.dll"
[ -f "$shared" ] && cp "$shared" "$install/iwntypen.dll"
for exe in iwtskcntr.exe regtool.exe; do
  cat > "$install/$exe.config" <<'XML'
<?xml version="1.0"?>
<configuration>
  <runtime>
    <assemblyBinding xmlns="urn:schemas-microsoft-com:asm.v1">
      <dependentAssembly>
        <assemblyIdentity name="iwntypen" publicKeyToken="null" culture="neutral" />
        <bindingRedirect oldVersion="0.0.0.0-9.9.9.9" newVersion="1.0.0.0" />
      </dependentAssembly>
    </assemblyBinding>
  </runtime>
</configuration>
XML
done
# Windows Installer package stand-ins (stubs/msi) of the runtimes the MSRS and Crystal add-ins install.
mkdir -p "$install/CLRTools/Run Microsoft Reporting Services" "$install/CLRTools/Run Crystal Report"
printf 'ProductCode={RV-2017}\nProductName=Microsoft Report Viewer 2017 Runtime\nProductVersion=15.0.1404.0\n' > "$install/CLRTools/Run Microsoft Reporting Services/ReportViewer.msi"
printf 'ProductCode={CLR-2017}\nProductName=Microsoft System CLR Types for SQL Server 2017\nProductVersion=14.0.1000.169\n' > "$install/CLRTools/Run Microsoft Reporting Services/SQLSysClrTypes.msi"
printf 'ProductCode={CR-26}\nProductName=SAP Crystal Reports runtime engine for .NET Framework (64-bit)\nProductVersion=13.0.26.3434\n' > "$install/CLRTools/Run Crystal Report/CRRuntime.msi"
cat > "$install/insdef.dat" <<'INI'
ProductName=Sample Product
LongProductName=Sample Product for the Configurator
BmpLeft=left.bmp
BmpBanner=banner.bmp
BmpSplash=splash.bmp
OemExe=iwtskcntr.exe
OemResDir=res
InstallDataModeller=0
INI
cat > "$install/iwtskcntr.exe.oem" <<'INI'
[oem]
OEMCode=0
CompanyName=Sample Company
[edition 0]
ClientName=Sample Client
ServerName=Sample Server
SchedulerAgentName=Sample Scheduler
SQLStoreDefaultDatabase=TCStore
MinPasswordLength=8
LicenseFile.ENG=licence.rtf
INI
csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Allador Software\\TaskCentre\", \"OEMEXEPath\", \"$install/iwtskcntr.exe\"); Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Allador Software\\TaskCentre\", \"InsDefPath\", \"$install/insdef.dat\");"
echo "Sample product registered at $install (HKLM: ${MONO_REGISTRY_PATH:-the shared registry folder of Mono})"
