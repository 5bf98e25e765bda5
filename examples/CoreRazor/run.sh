#!/usr/bin/env bash
# Starts the PrilaTo API stand-in (stubs/PrilaToApi) and the library's example against it.
#   API_URL      address of the API stand-in      (default http://127.0.0.1:5180)
#   EXAMPLE_URL  address of the example           (default http://127.0.0.1:5190)
#   PRILATO_API_DATA, PRILATO_API_TOKEN_SECONDS   seed file and token lifetime of the stand-in
set -euo pipefail
cd "$(dirname "$0")/../.."
API_URL=${API_URL:-http://127.0.0.1:5180}
EXAMPLE_URL=${EXAMPLE_URL:-http://127.0.0.1:5190}

dotnet build stubs/PrilaToApi/PrilaToApi.csproj -v q -nologo
dotnet build examples/CoreRazor/CoreRazor.csproj -v q -nologo
dotnet run --no-build --project stubs/PrilaToApi -- --urls "$API_URL" &
api=$!
trap 'kill $api 2>/dev/null' EXIT
echo "PrilaTo API stand-in: $API_URL"
echo "Example: $EXAMPLE_URL"
dotnet run --no-build --project examples/CoreRazor -- --urls "$EXAMPLE_URL" --PrilaToApi "$API_URL/"
