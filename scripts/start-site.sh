#!/usr/bin/env bash
# Starts the site on 127.0.0.1: PostgreSQL with the schema, the web application built into its bin/,
# fastcgi-mono-server4 behind nginx. RESET_DB=1 drops and recreates the database first.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
WEB=$ROOT/src/UI.tsbReports.Web
RUN=$ROOT/.run
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
mkdir -p "$RUN"

# PostgreSQL, the role tsb and the database tsbreports with the schema
# a socket lock left by a server that was killed (its PID since taken by another process) stops the start
pg_isready -q || rm -f /var/run/postgresql/.s.PGSQL.5432.lock
pg_ctlcluster 15 main start 2>/dev/null || true
for i in $(seq 1 30); do pg_isready -h 127.0.0.1 -q && break; sleep 1; done
psql_admin() { su postgres -c "psql -qtAX -c \"$1\""; }
[ "$(psql_admin "select 1 from pg_roles where rolname = 'tsb'")" = 1 ] || psql_admin "create role tsb login password 'tsb'"
if [ "${RESET_DB:-0}" = 1 ]; then psql_admin "drop database if exists tsbreports with (force)"; fi
if [ "$(psql_admin "select 1 from pg_database where datname = 'tsbreports'")" != 1 ]; then
  psql_admin "create database tsbreports owner tsb encoding 'UTF8' template template0"
  PGPASSWORD=tsb psql -q -h 127.0.0.1 -U tsb -d tsbreports -v ON_ERROR_STOP=1 -f "$WEB/App_Data/schema.sql"
fi

# the web application
dotnet build "$WEB/UI.tsbReports.Web.csproj" -nologo -v q
"$(dirname "$0")/stop-site.sh" >/dev/null 2>&1 || true
nohup fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:$FCGI_PORT >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
cat >"$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi_temp;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $WEB;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
  curl -s -o /dev/null -f "http://127.0.0.1:$PORT/FrmtsbReport03/Default.aspx" && break
  sleep 1
done
curl -s -o /dev/null -f "http://127.0.0.1:$PORT/FrmtsbReport03/Default.aspx" || { echo "the site did not start: see $RUN/fastcgi.log" >&2; exit 1; }
echo "Site: http://127.0.0.1:$PORT/ (pages: FrmtsbReport01..08/Default.aspx, FrmactReport01/Default.aspx, FrmactReport02/Default.aspx)"
