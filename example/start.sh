#!/usr/bin/env bash
# Builds the example site, then starts fastcgi-mono-server4 and nginx on 127.0.0.1 in the background
# and waits until the site answers. PORT (default 8080) and FASTCGI_PORT (default 9000) are settable;
# stop.sh stops both.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
run=$here/run/$PORT
site=$here/site

dotnet build "$here/Example.Host/Example.Host.csproj" -nologo -v q
bash "$here/stop.sh" >/dev/null 2>&1 || true
mkdir -p "$run"
sed -e "s#@RUN@#$run#g" -e "s#@SITE@#$site#g" -e "s#@PORT@#$PORT#g" -e "s#@FASTCGI_PORT@#$FASTCGI_PORT#g" \
    "$here/nginx.conf" > "$run/nginx.conf"

setsid fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" \
    > "$run/fastcgi.log" 2>&1 < /dev/null &
echo $! > "$run/fastcgi.pid"
setsid nginx -c "$run/nginx.conf" > "$run/nginx.log" 2>&1 < /dev/null &

# The first request starts the application and compiles its views with mcs: it takes a while.
for _ in $(seq 1 90); do
    code=$(curl -s -o /dev/null -m 120 -w '%{http_code}' "http://127.0.0.1:$PORT/" || true)
    if [ "$code" != "000" ] && [ "$code" != "502" ] && [ "$code" != "504" ]; then
        echo "Example site: http://127.0.0.1:$PORT/"
        exit 0
    fi
    sleep 2
done
echo "The example site did not answer; see $run/fastcgi.log" >&2
exit 1
