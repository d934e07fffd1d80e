#!/usr/bin/env bash
# Builds DRAMEVAN, starts the stand-ins that it needs from stubs/ (the backend and the weighing
# scale) and then the program, in the folder run/, where it keeps its database, settings and log.
#   ./run.sh [big|small]     the scale's format (big is the program's default setting)
# PUBLISH_VERSION=9.0.0.0 ./run.sh  makes the backend publish a newer version (update download).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${DRAMEVAN_BACKEND_PORT:-5080}
mkdir -p "$here/run"
dotnet build "$here/DRAMEVAN.csproj" -v q -nologo

trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 "$here/stubs/backend/backend.py" --port "$port" ${PUBLISH_VERSION:+--publish-version "$PUBLISH_VERSION"} \
  > "$here/run/backend.log" 2>&1 &
"$here/stubs/scale/scale.sh" "${1:-big}" > "$here/run/scale.log" 2>&1 &
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :99 -screen 0 1600x1000x24 > /dev/null 2>&1 &
  export DISPLAY=:99
fi
for _ in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done

export DRAMEVAN_API_URL="http://127.0.0.1:$port/"
export DRAMEVAN_AUTH_URL="http://127.0.0.1:$port/misarex/rest/auth/user/"
export DRAMEVAN_UPDATE_URL="http://127.0.0.1:$port/update/"
cd "$here/run"
mono "$here/bin/Debug/net48/DRAMEVAN.exe"
