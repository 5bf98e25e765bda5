#!/usr/bin/env bash
# Prepares a throwaway environment of the host program for one run of the app, from the input files
# in a folder (default: this folder), and starts the server stand-ins. Source it:
#   . stubs/Environment/prepare.sh [input folder]
# Input files: setupconfig.xml, ConnectionSettings.xml and seed.json (the database's rows); a file
# left out is missing in the run. @ENV@ in them becomes the run's folder. EASYJOB_VERSION sets the
# version of the easyjob.exe stand-in (default 6.4.0), WEBAPP_PORT and WEBAPP_PATH the WebApp's port
# (default 5081) and the path it lives under (default none).
# Sets XDG_DATA_HOME (where the app looks for the two XML files), SSL_CERT_FILE (trusts the cloud
# stand-in's certificate), PATH (the explorer.exe stand-in) and PRILATO_ENV (the run's folder).
set -e
STUBS="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
INPUT="$(cd "${1:-$STUBS/Environment}" && pwd)"
export PRILATO_ENV="${PRILATO_ENV:-$(mktemp -d /tmp/prilato-env.XXXXXX)}"
ENV_DIR="$PRILATO_ENV"
mkdir -p "$ENV_DIR/data" "$ENV_DIR/easyjob" "$ENV_DIR/share" "$ENV_DIR/build"

fill() { sed "s|@ENV@|$ENV_DIR|g" "$1" > "$2"; }

# The two XML files, where the app looks for them on Linux: one file name, backslashes and all.
HOST_FOLDER='protonic software\easyjob 6\'
for file in setupconfig.xml ConnectionSettings.xml; do
  [ -f "$INPUT/$file" ] && fill "$INPUT/$file" "$ENV_DIR/data/$HOST_FOLDER$file"
done

# easyjob.exe in the install path: an assembly whose version the system check reads.
dotnet build "$STUBS/easyjob/easyjob.csproj" -nologo -v q -p:Version="${EASYJOB_VERSION:-6.4.0}" -o "$ENV_DIR/build/easyjob" >/dev/null
cp "$ENV_DIR/build/easyjob/easyjob.dll" "$ENV_DIR/easyjob/easyjob.exe"

# The database: a SQLite file named by ConnectionSettings.xml's Database, seeded through EF.
if [ -f "$INPUT/seed.json" ]; then
  fill "$INPUT/seed.json" "$ENV_DIR/build/seed.json"
  dotnet run --project "$STUBS/EasyjobDatabase" -- "$ENV_DIR/build/seed.json" "$ENV_DIR/easyjob6.db"
fi

# The module cloud (https://cloud-api.example on 127.0.0.1, self-signed) and the WebApp.
openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=cloud-api.example \
  -addext subjectAltName=DNS:cloud-api.example \
  -keyout "$ENV_DIR/build/cloud.key" -out "$ENV_DIR/build/cloud.pem" 2>/dev/null
grep -q ' cloud-api.example$' /etc/hosts || echo '127.0.0.1 cloud-api.example' >> /etc/hosts
cat /etc/ssl/certs/ca-certificates.crt "$ENV_DIR/build/cloud.pem" > "$ENV_DIR/build/trust.pem"
export SSL_CERT_FILE="$ENV_DIR/build/trust.pem"
dotnet build "$STUBS/Servers/Servers.csproj" -nologo -v q -o "$ENV_DIR/build/servers" >/dev/null
dotnet "$ENV_DIR/build/servers/Servers.dll" --cloud-port 443 --webapp-port "${WEBAPP_PORT:-5081}" ${WEBAPP_PATH:+--webapp-path "$WEBAPP_PATH"} \
  --cloud-cert "$ENV_DIR/build/cloud.pem" --cloud-key "$ENV_DIR/build/cloud.key" > "$ENV_DIR/servers.log" 2>&1 &
echo $! > "$ENV_DIR/servers.pid"

export XDG_DATA_HOME="$ENV_DIR/data"
export PATH="$STUBS/bin:$PATH"
export EXPLORER_LOG="$ENV_DIR/explorer.log"
echo "host-program environment: $ENV_DIR"
set +e
