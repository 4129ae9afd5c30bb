#!/usr/bin/env bash
# Starts the Office host stand-in as Excel, PowerPoint or Word under Xvfb, with the add-in loaded.
# Commands typed on standard input drive it; `quit` (or the end of input) closes it.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/OfficeHost/OfficeHost.csproj -nologo -v q -clp:ErrorsOnly >&2
export PATH="$PWD/stubs/bin:$PATH"
exec xvfb-run -a -s "-screen 0 1280x800x24" mono stubs/OfficeHost/bin/Debug/OfficeHost.exe "${1:-Excel}"
