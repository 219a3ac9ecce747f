#!/bin/bash
# ./run.sh install | start | test
set -e
cd "$(dirname "$0")"
pg_start() { pg_ctlcluster 15 main start 2>/dev/null || true; }
psql_do() { su postgres -c "psql -tAc \"$1\""; }
case "$1" in
install)
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel mono-fastcgi-server4 nginx-light libmono-microsoft-web-infrastructure1.0-cil postgresql
  pg_start
  psql_do "select 1 from pg_roles where rolname='prov2'" | grep -q 1 || psql_do "create role prov2 login password 'prov2'"
  psql_do "select 1 from pg_database where datname='prov2'" | grep -q 1 || psql_do "create database prov2 owner prov2"
  ;;
start|test)
  pg_start
  dotnet build src/ProV2.csproj
  pkill -f fastcgi-mono-server4 || true
  [ -f /tmp/prov2-nginx.pid ] && nginx -c /tmp/prov2-nginx.conf -s stop && sleep 1 || true
  cat > /tmp/prov2-nginx.conf <<CONF
user www-data;
pid /tmp/prov2-nginx.pid;
error_log /tmp/prov2-nginx.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:8080;
    root $PWD/src;
    client_max_body_size 50m;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  setsid nohup fastcgi-mono-server4 /applications=/:$PWD/src/ /socket=tcp:127.0.0.1:9000 > /tmp/prov2-mono.log 2>&1 &
  nginx -c /tmp/prov2-nginx.conf
  for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/ && break; sleep 2; done
  echo "site at http://127.0.0.1:8080/"
  [ "$1" = start ] && exit
  # the tests log in as the admin "tests", with a new password on each run
  export PROV2_ADMIN_PASSWORD=$(cat /proc/sys/kernel/random/uuid)
  su postgres -c "psql -q -d prov2 -v pw=$PROV2_ADMIN_PASSWORD" <<'SQL'
delete from "Users" where "Name" = 'tests';
insert into "Users" ("Name", "Password") values ('tests', :'pw');
SQL
  dotnet test tests
  ;;
esac
