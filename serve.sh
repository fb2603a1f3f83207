#!/usr/bin/env bash
# Builds the site and serves src/Web through fastcgi-mono-server4 behind nginx on 127.0.0.1.
# Usage: ./serve.sh [port]   (default 8080). Ctrl-C stops both servers.
# HIS_DB names the hospital database file (default src/Web/App_Data/his.db).
set -euo pipefail

ROOT="$(cd "$(dirname "$0")" && pwd)"
WEB="$ROOT/src/Web"
PORT="${1:-8080}"
export HIS_DB="${HIS_DB:-$WEB/App_Data/his.db}"
# The audience pages' database files (Web.config: AudienceDB, OnlinestatisticDB), beside HIS_DB by default.
export AUDIENCE_DB="${AUDIENCE_DB:-$(dirname "$HIS_DB")/audience.db}"
export ONLINE_DB="${ONLINE_DB:-$(dirname "$HIS_DB")/onlinestatistic.db}"
export MONO_IOMAP=all

dotnet build "$WEB/Web.csproj" -nologo -v q

RUN="$(mktemp -d)"
chmod 755 "$RUN"
SOCK="$RUN/fastcgi.sock"

cat > "$RUN/nginx.conf" <<EOF
worker_processes 1;
daemon off;
user $(id -un) $(id -gn);
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { worker_connections 256; }
http {
    access_log off;
    client_body_temp_path $RUN/body;
    proxy_temp_path $RUN/proxy;
    fastcgi_temp_path $RUN/fastcgi;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$PORT;
        location = / { return 302 /Stat/index.aspx; }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_read_timeout 600s;
            fastcgi_pass unix:$SOCK;
        }
        root $WEB;
    }
}
EOF

cleanup() {
    trap - INT TERM EXIT
    [ -n "${NGINX_PID:-}" ] && kill "$NGINX_PID" 2>/dev/null || true
    [ -n "${MONO_PID:-}" ] && kill "$MONO_PID" 2>/dev/null || true
    wait 2>/dev/null || true
    rm -rf "$RUN"
}
trap cleanup INT TERM EXIT

fastcgi-mono-server4 --applications=/:"$WEB" --socket=unix --filename="$SOCK" &
MONO_PID=$!
for _ in $(seq 100); do [ -S "$SOCK" ] && break; sleep 0.1; done
chmod 666 "$SOCK" 2>/dev/null || true

nginx -c "$RUN/nginx.conf" &
NGINX_PID=$!

echo "Serving http://127.0.0.1:$PORT/ (Ctrl-C stops)"
wait -n "$MONO_PID" "$NGINX_PID"
