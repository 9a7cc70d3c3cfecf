#!/usr/bin/env bash
# Starts ValvoDex at http://127.0.0.1:8080/ : PostgreSQL (with the database and schema), an SMTP
# sink on 127.0.0.1:25 that prints every mail to run/smtp.log, fastcgi-mono-server4 and nginx.
# Logs, the nginx config and its temp folders live in run/. Running it again restarts the site.
set -euo pipefail
cd "$(dirname "$0")/.."
root=$(pwd)
site=$root/ValvoDex.UI.Feature/src
run=$root/run
mkdir -p "$run/tmp"
bash scripts/db.sh
dotnet build ValvoDex.UI.Feature -nologo -v q

pkill -f "nginx -c .*/run/nginx.conf" >/dev/null 2>&1 || true
pkill -f fastcgi-mono-server4 >/dev/null 2>&1 || true
pkill -f "smtpd -n -c DebuggingServer" >/dev/null 2>&1 || true
sleep 1

nohup python3 -u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:25 >"$run/smtp.log" 2>&1 &
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 >"$run/mono.log" 2>&1 &
cat >"$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
  access_log off;
  client_body_temp_path $run/tmp/body;
  fastcgi_temp_path $run/tmp/fastcgi;
  proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi;
  scgi_temp_path $run/tmp/scgi;
  include /etc/nginx/mime.types;
  server {
    listen 127.0.0.1:8080;
    root $site;
    location = / { return 302 /Default.aspx; }
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
nginx -c "$run/nginx.conf"
# Mono compiles the pages on the first request.
for i in $(seq 180); do
  curl -sf -o /dev/null http://127.0.0.1:8080/Default.aspx && { echo "ValvoDex is up at http://127.0.0.1:8080/"; exit 0; }
  sleep 1
done
echo "ValvoDex did not start; see $run/mono.log" >&2
exit 1
