#!/usr/bin/env bash
# Stops what start.sh started, by the process ids it wrote to .run/.
root=$(cd "$(dirname "$0")" && pwd)
run="$root/.run"
for name in nginx fastcgi googlekeys kurlar efatura smtp sqlserver postgres cups; do
  if [ -f "$run/$name.pid" ]; then
    pid=$(cat "$run/$name.pid")
    kill "$pid" 2>/dev/null || true
    # wait until it is gone, so that a start right after doesn't find it still shutting down
    for i in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
    rm -f "$run/$name.pid"
  fi
done
