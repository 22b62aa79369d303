#!/usr/bin/env bash
# Serves the site: fastcgi-mono-server4 on 127.0.0.1:$FASTCGI_PORT behind nginx on
# 127.0.0.1:$PORT, with $WEBROOT (default src/) as the web root. Ctrl-C stops both.
set -e
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
WEBROOT=$(cd "${WEBROOT:-$here/src}" && pwd)
prefix=$(mktemp -d)
chmod 755 "$prefix" && mkdir -p "$prefix/logs"
sed -e "s|@PORT@|$PORT|; s|@FASTCGI_PORT@|$FASTCGI_PORT|; s|@WEBROOT@|$WEBROOT|" "$here/nginx.conf" > "$prefix/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$prefix"' EXIT
fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" &
nginx -c "$prefix/nginx.conf" -p "$prefix" &
wait -n
