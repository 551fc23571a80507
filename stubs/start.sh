#!/usr/bin/env bash
# Runs DockingE2 here with the stand-ins of stubs/ (see README.md):
#   stubs/start.sh            builds and starts the program
#   stubs/start.sh plug ARGS  plugs a simulated cradle (CradleSim.exe's arguments)
#   stubs/start.sh test       builds and runs the tests
# The program and the simulated cradles share the registry and the USB device list in
# DOCKING_STATE (default /tmp/dockinge2); LD_PRELOAD lets Mono open a pseudo-terminal as a serial port.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
state=${DOCKING_STATE:-/tmp/dockinge2}
export MONO_REGISTRY_PATH="$state/registry" WMI_USB_DEVICES="$state/usb"
mkdir -p "$MONO_REGISTRY_PATH" "$WMI_USB_DEVICES"
[ -f "$root/stubs/ptyshim.so" ] || gcc -shared -fPIC -o "$root/stubs/ptyshim.so" "$root/stubs/ptyshim.c" -ldl
export LD_PRELOAD="$root/stubs/ptyshim.so"
sim="$root/stubs/CradleSim/bin/Debug/net48/CradleSim.exe"
case "${1:-}" in
  test)
    exec dotnet test "$root/tests" ;;
  plug)
    shift
    [ -f "$sim" ] || dotnet build -nologo -v q "$root/stubs/CradleSim" >&2
    exec mono "$sim" "$@" ;;
  *)
    dotnet build -nologo -v q "$root/src" >&2
    exec mono "$root/src/bin/Debug/net48/DockingE2.exe" ;;
esac
