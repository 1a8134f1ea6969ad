#!/usr/bin/env bash
# Starts the Web API (002): fastcgi-mono-server4 serving 002_BritevanCenterRestApi/src, behind
# nginx on 127.0.0.1:$PORT (default 8080). Process ids and logs go to .run/; stop.sh stops them.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run="$root/.run"
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}
mkdir -p "$run"
app="$root/002_BritevanCenterRestApi/src"
[ -f "$app/bin/Britevan.Center.RestApi.dll" ] || dotnet build "$root/Britevan.sln" -nologo -v q

export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$app/" /socket=tcp:127.0.0.1:$fcgi_port \
  /logfile="$run/fastcgi.log" /loglevels=Standard >"$run/fastcgi.out" 2>&1 &
echo $! >"$run/fastcgi.pid"

cat >"$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/nginx-body;
  fastcgi_temp_path $run/nginx-fastcgi;
  proxy_temp_path $run/nginx-proxy;
  uwsgi_temp_path $run/nginx-uwsgi;
  scgi_temp_path $run/nginx-scgi;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$port;
    root $app;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi_port;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_read_timeout 300;
    }
  }
}
CONF
nginx -c "$run/nginx.conf"

for i in $(seq 1 120); do
  [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/")" = 200 ] && break
  sleep 1
done
echo "Britevan Center Web API: http://127.0.0.1:$port/"
