#!/bin/bash
# ./run.sh start: PostgreSQL and the site on http://127.0.0.1:8079 until Ctrl-C
# ./run.sh test:  the same with the seed data loaded anew, then the tests
set -e
cd "$(dirname "$0")"
WEB=$PWD/src/UI.PlanApproval.Web DATA=$PWD/.data PG=/usr/lib/postgresql/15/bin
export PGOPTIONS='-c client_min_messages=warning'
PSQL="psql -q -v VERBOSITY=terse -h 127.0.0.1 -p 54329 -U postgres -v ON_ERROR_STOP=1"
dotnet build src/UI.PlanApproval.Web -v q -nologo
mkdir -p $DATA/nginx && chmod 755 $DATA
PGDATA=$DATA/pg
runuser -u postgres -- test -x $DATA || PGDATA=/var/lib/postgresql/planapproval-$(pwd | md5sum | cut -c1-8)
if [ ! -d $PGDATA ]; then
    install -d -o postgres -m 700 $PGDATA
    runuser -u postgres -- $PG/initdb -A trust -U postgres -E UTF8 --locale=C.UTF-8 -D $PGDATA >/dev/null
fi
runuser -u postgres -- $PG/pg_ctl -D $PGDATA -l $PGDATA/log -o "-p 54329 -k /tmp -c listen_addresses=127.0.0.1" -w start >/dev/null
stop() {
    kill $FCGI $(cat $DATA/nginx/pid 2>/dev/null) 2>/dev/null || true
    runuser -u postgres -- $PG/pg_ctl -D $PGDATA -w stop >/dev/null
}
trap stop EXIT
if [ "$1" = test ] || ! $PSQL -d planapproval -c '' 2>/dev/null; then
    $PSQL -d postgres -c 'drop database if exists planapproval' -c 'create database planapproval'
    $PSQL -d planapproval -f $WEB/App_Data/schema.sql
fi
fastcgi-mono-server4 /applications=/:$WEB /socket=tcp:127.0.0.1:9079 >$DATA/fastcgi.log 2>&1 &
FCGI=$!
cat >$DATA/nginx/nginx.conf <<CONF
user root;
pid $DATA/nginx/pid;
error_log $DATA/nginx/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $DATA/nginx/body;
    fastcgi_temp_path $DATA/nginx/fastcgi;
    server {
        listen 127.0.0.1:8079;
        charset utf-8;
        root $WEB;
        location / {
            fastcgi_pass 127.0.0.1:9079;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -p $DATA/nginx -c $DATA/nginx/nginx.conf
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8079/stubs/Login.aspx && break; sleep 1; done
if [ "$1" = test ]; then
    dotnet test tests/UI.PlanApproval.Tests -nologo
else
    echo "sign-in (stand-in): http://127.0.0.1:8079/stubs/Login.aspx?usrSysNo=1"
    echo "list: http://127.0.0.1:8079/FrmPlanApproval/Default.aspx?MenuID=PLN01"
    wait $FCGI
fi
