#!/usr/bin/env bash
# Stops nginx and fastcgi-mono-server4 started by start-site.sh (PostgreSQL stays up).
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/.run
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
if [ -f "$RUN/fastcgi.pid" ]; then
  pid=$(cat "$RUN/fastcgi.pid")
  kill "$pid" 2>/dev/null
  for i in $(seq 1 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
  kill -9 "$pid" 2>/dev/null
  rm -f "$RUN/fastcgi.pid"
fi
exit 0
