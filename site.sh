#!/usr/bin/env bash
# Builds the blog and serves it: fastcgi-mono-server4 behind nginx on http://127.0.0.1:$PORT/ (8080),
# with the backup service stand-in on $BACKUP_PORT (8090). Ctrl-C, or a TERM signal, stops them all.
# Usage: ./site.sh [web folder, default Web] ; PORT, FASTCGI_PORT (9000) and BACKUP_PORT may be set.
# Every temporary file is kept under .run/.
set -eu
cd "$(dirname "$0")"
WEB=$(cd "${1:-Web}" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
BACKUP_PORT=${BACKUP_PORT:-8090}
RUN=$(pwd)/.run/$PORT
[ -n "${NO_BUILD:-}" ] || { dotnet build Web/Web.csproj -nologo -v q && dotnet build stubs/BackupServer/BackupServer.csproj -nologo -v q; }
mkdir -p "$RUN/tmp" "$WEB/App_Data"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/tmp/body;
  fastcgi_temp_path $RUN/tmp/fastcgi;
  proxy_temp_path $RUN/tmp/proxy;
  uwsgi_temp_path $RUN/tmp/uwsgi;
  scgi_temp_path $RUN/tmp/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $WEB;
    location / {
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
pids=()
stop() { kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null; }
trap stop EXIT
trap 'exit 0' INT TERM
export TMPDIR=$RUN/tmp MONO_SHARED_DIR=$RUN/tmp
fastcgi-mono-server4 /applications=/:"$WEB"/ /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$RUN/mono.log" 2>&1 &
pids+=($!)
nginx -c "$RUN/nginx.conf" -p "$RUN" &
pids+=($!)
mono stubs/BackupServer/bin/Debug/net48/BackupServer.exe "$BACKUP_PORT" "$RUN/backups" > "$RUN/backup.log" 2>&1 &
pids+=($!)
echo "Blog on http://127.0.0.1:$PORT/ (logs in $RUN); Ctrl-C stops it."
wait -n
