#!/usr/bin/env bash
# Starts the program, in order: PostgreSQL, the SQL Server stand-in (stubs/SqlServer, on
# 127.0.0.1:1433; it creates the database from 002's App_Data on first start), CUPS with a PDF
# printer, the SMTP stand-in (stubs/Smtp, 127.0.0.1:2525, mail stored in .run/mail), the
# exchange-rate stand-in (stubs/Kurlar, 127.0.0.1:8890), the e-invoice integrator stand-in
# (stubs/EFaturaEntegrator, 127.0.0.1:8891), the Google
# sign-in stand-in (stubs/GoogleKeys, 127.0.0.1:8888), then the Web API
# (002): fastcgi-mono-server4 serving 002_BritevanCenterRestApi/src, behind nginx on
# 127.0.0.1:$PORT (default 8080). Process ids and logs go to .run/; stop.sh stops them.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run="$root/.run"
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}
mkdir -p "$run"
app="$root/002_BritevanCenterRestApi/src"
[ -f "$app/bin/Britevan.Center.RestApi.dll" ] || dotnet build "$root/Britevan.sln" -nologo -v q

if ! pg_isready -h 127.0.0.1 -q; then
  read -r ver cluster datadir < <(pg_lsclusters -h | awk 'NR==1 {print $1, $2, $6}')
  pg_ctlcluster "$ver" "$cluster" start
  head -1 "$datadir/postmaster.pid" >"$run/postgres.pid"
fi
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'britevan'\"" | grep -q 1 ||
  su postgres -c "psql -qc \"CREATE ROLE britevan SUPERUSER LOGIN PASSWORD 'britevan'\""
[ -f "$root/stubs/SqlServer/bin/SqlServer.dll" ] || dotnet build "$root/stubs/SqlServer" -nologo -v q
nohup dotnet "$root/stubs/SqlServer/bin/SqlServer.dll" --port 1433 --log "$run/sqlserver.log" \
  --schema "$app/App_Data" --fresh "${FRESH_DB:-false}" >"$run/sqlserver.out" 2>&1 &
echo $! >"$run/sqlserver.pid"
for i in $(seq 1 60); do
  (echo >/dev/tcp/127.0.0.1/1433) 2>/dev/null && break
  sleep 0.5
done

# Printers: CUPS with a PDF queue (Debian's cups-pdf) stands in for the office's printers.
if ! pgrep -x cupsd >/dev/null; then
  cupsd
  sleep 0.5
  pgrep -xo cupsd >"$run/cups.pid"
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null

[ -f "$root/stubs/Smtp/bin/Smtp.dll" ] || dotnet build "$root/stubs/Smtp" -nologo -v q
nohup dotnet "$root/stubs/Smtp/bin/Smtp.dll" --port 2525 --dir "$run/mail" >"$run/smtp.out" 2>&1 &
echo $! >"$run/smtp.pid"

# The exchange-rate sources (Web.config TcmbKurAdresi, HaremAltinKurAdresi): stubs/Kurlar.
[ -f "$root/stubs/Kurlar/bin/Kurlar.dll" ] || dotnet build "$root/stubs/Kurlar" -nologo -v q
nohup dotnet "$root/stubs/Kurlar/bin/Kurlar.dll" --port 8890 --data "$root/stubs/Kurlar/kurlar.csv" >"$run/kurlar.out" 2>&1 &
echo $! >"$run/kurlar.pid"

# The e-invoice integrators (Web.config ELogoAdresi, HizliBilisimAdresi, EFaturaAdresi): stubs/EFaturaEntegrator,
# whose user is entegrator / entegrator.
[ -f "$root/stubs/EFaturaEntegrator/bin/EFaturaEntegrator.dll" ] || dotnet build "$root/stubs/EFaturaEntegrator" -nologo -v q
nohup dotnet "$root/stubs/EFaturaEntegrator/bin/EFaturaEntegrator.dll" --port 8891 --dir "$run/efatura" \
  --user entegrator --password entegrator >"$run/efatura.out" 2>&1 &
echo $! >"$run/efatura.pid"

# Google's sign-in keys: the program's outside HTTPS goes through the sign-in stand-in
# (stubs/GoogleKeys), whose own CA Mono is told to trust.
[ -f "$root/stubs/GoogleKeys/bin/GoogleKeys.dll" ] || dotnet build "$root/stubs/GoogleKeys" -nologo -v q
# The CA is kept per user, so the trust store gets one.
keys="${XDG_DATA_HOME:-$HOME/.local/share}/britevan/googlekeys"
nohup dotnet "$root/stubs/GoogleKeys/bin/GoogleKeys.dll" --port 8888 --dir "$keys" >"$run/googlekeys.out" 2>&1 &
echo $! >"$run/googlekeys.pid"
for i in $(seq 1 60); do [ -f "$keys/ca.pem" ] && break; sleep 0.5; done
cert-sync --quiet --user "$keys/ca.pem"
export https_proxy=http://127.0.0.1:8888 http_proxy=http://127.0.0.1:8888 no_proxy=127.0.0.1,localhost

export MONO_IOMAP=all
# Report prints (the XtraReport stand-in) to a printer CUPS doesn't have land in $BRITEVAN_SPOOL/<printer>/.
export BRITEVAN_SPOOL=${BRITEVAN_SPOOL:-$run/spool}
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
