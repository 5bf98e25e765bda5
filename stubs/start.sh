#!/usr/bin/env bash
# Builds the program (007) and starts it in the stand-in host (stubs/Host), which prints the
# address it serves the app on. PORT picks the port (default 5080); other arguments go to the host.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/Host/WebViewHost.csproj -nologo -v:q
exec dotnet stubs/Host/bin/Debug/net10.0/WebViewHost.dll --urls "http://127.0.0.1:${PORT:-5080}" "$@"
