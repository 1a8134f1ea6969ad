#!/usr/bin/env bash
# Stops what start.sh started, by the process ids it wrote to .run/.
root=$(cd "$(dirname "$0")" && pwd)
run="$root/.run"
for name in nginx fastcgi googlekeys kurlar efatura smtp sqlserver postgres cups; do
  if [ -f "$run/$name.pid" ]; then
    kill "$(cat "$run/$name.pid")" 2>/dev/null || true
    rm -f "$run/$name.pid"
  fi
done
