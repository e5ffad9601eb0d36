#!/usr/bin/env bash
# Builds (if needed) and starts the program; under Xvfb when there is no display.
set -eu
cd "$(dirname "$0")"
out=src/BRITEVEX/bin/Debug/net48
[ -f "$out/BRITEVEX.exe" ] || dotnet build src/BRITEVEX/BRITEVEX.csproj -nologo -v q
export MONO_IOMAP=all
mkdir -p "$HOME/Desktop"    # Mono's file dialogs (照片、会员导入) open there
cd "$out"
if [ -n "${DISPLAY:-}" ]; then exec mono BRITEVEX.exe; else exec xvfb-run -a mono BRITEVEX.exe; fi
