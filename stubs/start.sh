#!/usr/bin/env bash
# The start: builds, starts the server stand-in (stubs/HoldemServer; its options may be given
# here), then the program through the host (stubs/Host). Without a display it runs under Xvfb on
# DISPLAY=:1 (1280x720) with a window manager that gives the game the whole screen, as Android
# does. Dialogs and text input ask on this terminal.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/HoldemServer -nologo -v q -clp:NoSummary
dotnet build stubs/Host -nologo -v q -clp:NoSummary
dotnet stubs/HoldemServer/bin/Debug/net10.0/HoldemServer.dll "$@" &
pids=$!
trap 'kill $pids 2>/dev/null' EXIT
if [ -z "$DISPLAY" ]; then
  export DISPLAY=:1
  Xvfb $DISPLAY -screen 0 1280x720x24 -nolisten tcp & pids="$pids $!"
  sleep 1
  matchbox-window-manager -use_titlebar no & pids="$pids $!"
fi
ALSOFT_DRIVERS=null dotnet stubs/Host/bin/Debug/net10.0/Host.dll
