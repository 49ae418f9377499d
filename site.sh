#!/usr/bin/env bash
# Starts or stops the BeldeRia site: the built site is copied to a run folder and served by Debian's
# fastcgi-mono-server4 behind nginx on 127.0.0.1.
#   ./site.sh start [RUN_DIR]   build, copy BeldeRia.Web to RUN_DIR/site, start, wait until it answers; a site already
#                               there keeps its settings and data, and only its bin is refreshed
#   ./site.sh stop  [RUN_DIR]
set -u
PORT=${BELDERIA_PORT:-8093}          # the site's port; fastcgi listens on PORT+1000
FCGI_PORT=$((PORT + 1000))
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$(mkdir -p "${2:-${BELDERIA_RUN:-/tmp/belderia-run}}" && cd "${2:-${BELDERIA_RUN:-/tmp/belderia-run}}" && pwd)

stop() {
  for f in "$RUN/nginx.pid" "$RUN/fcgi.pid"; do
    [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null
    rm -f "$f"
  done
  sleep 1
}

start() {
  stop
  dotnet build "$ROOT/BeldeRia.Web/BeldeRia.Web.csproj" -nologo -v q >"$RUN/build.log" 2>&1 || { cat "$RUN/build.log"; exit 1; }
  if [ -d "$RUN/site" ]; then
    rm -rf "$RUN/site/bin" && cp -r "$ROOT/BeldeRia.Web/bin" "$RUN/site/bin"
  else
    mkdir -p "$RUN/site"
    (cd "$ROOT/BeldeRia.Web" && tar --exclude=./src --exclude=./obj --exclude='./*.csproj' -cf - .) | (cd "$RUN/site" && tar -xf -)
  fi
  mkdir -p "$RUN/site/App_Data" "$RUN/tmp"
  cat > "$RUN/nginx.conf" <<CONF
worker_processes 1; daemon off; pid $RUN/nginx.pid; error_log $RUN/nginx-error.log warn;
events { worker_connections 256; }
http {
  access_log $RUN/access.log;
  client_max_body_size 20m;
  client_body_temp_path $RUN/tmp/body; fastcgi_temp_path $RUN/tmp/fcgi; proxy_temp_path $RUN/tmp/proxy;
  uwsgi_temp_path $RUN/tmp/uwsgi; scgi_temp_path $RUN/tmp/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $RUN/site;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  MONO_IOMAP=all setsid fastcgi-mono-server4 --applications=/:"$RUN/site" --socket=tcp:127.0.0.1:$FCGI_PORT \
    --loglevels=Standard --logfile="$RUN/fcgi.log" >"$RUN/fcgi.out" 2>&1 &
  echo $! > "$RUN/fcgi.pid"
  setsid nginx -c "$RUN/nginx.conf" >"$RUN/nginx.out" 2>&1 &
  for i in $(seq 1 60); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/default.aspx")
    case "$code" in 000|502|503) sleep 1 ;; *) echo "BeldeRia is at http://127.0.0.1:$PORT/ (run folder $RUN)"; return 0 ;; esac
  done
  echo "the site did not answer; see $RUN/fcgi.log" >&2
  exit 1
}

case "${1:-}" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop [RUN_DIR]" >&2; exit 2 ;;
esac
