#!/usr/bin/env bash
# Stops the nginx and fastcgi-mono-server4 that start.sh started on PORT (default 8080).
here=$(cd "$(dirname "$0")" && pwd)
run=$here/run/${PORT:-8080}
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null
[ -f "$run/fastcgi.pid" ] && kill -- -"$(cat "$run/fastcgi.pid")" 2>/dev/null
rm -f "$run/nginx.pid" "$run/fastcgi.pid"
exit 0
