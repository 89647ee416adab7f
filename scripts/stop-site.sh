#!/usr/bin/env bash
# Stops nginx and fastcgi-mono-server4 started by start-site.sh (PostgreSQL stays up).
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/.run
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
[ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
rm -f "$RUN/fastcgi.pid"
exit 0
