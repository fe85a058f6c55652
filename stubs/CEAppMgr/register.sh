#!/usr/bin/env bash
# Registers the built CEAppMgr stand-in where CustomInstaller looks for the Application Manager:
# LocalMachine\Software\Microsoft\Windows\CurrentVersion\App Paths\CEAppMgr.exe in Mono's registry.
set -e
exe="$(cd "$(dirname "$0")" && pwd)/bin/Debug/net48/CEAppMgr.exe"
key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/microsoft/windows/currentversion/app paths/ceappmgr.exe"
mkdir -p "$key"
echo "<values><value name=\"\" type=\"string\">$exe</value></values>" > "$key/values.xml"
