#!/usr/bin/env bash
# Starts the program (007) on this machine: prepares a throwaway host-program environment from the
# input files in stubs/Environment (or the folder INPUT names) and starts the server stand-ins
# (stubs/Environment/prepare.sh), builds the program and starts it in the stand-in host
# (stubs/Host), which prints the address it serves the app on. PORT picks the port (default 5080);
# other arguments go to the host.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/Host/WebViewHost.csproj -nologo -v:q
. stubs/Environment/prepare.sh "${INPUT:-stubs/Environment}"
trap 'kill $(cat "$PRILATO_ENV/servers.pid") 2>/dev/null' EXIT
dotnet stubs/Host/bin/Debug/net10.0/WebViewHost.dll --urls "http://127.0.0.1:${PORT:-5080}" "$@"
