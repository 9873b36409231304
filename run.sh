#!/bin/bash
# ./run.sh test: builds and runs the tests against a fresh database.
# ./run.sh start: builds and serves the program at http://127.0.0.1:8080/
set -e
cd "$(dirname "$0")"
[ -x /usr/bin/mono ] && [ -x /usr/bin/fastcgi-mono-server4 ] && [ -x /usr/sbin/nginx ] && [ -x /usr/sbin/mariadbd ] ||
  { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx mariadb-server; }
mysqladmin ping >/dev/null 2>&1 || service mariadb start
if [ "$1" = test ]; then
  mysql < Database/QUARARO.sql
  dotnet test tests
else
  mysql -e 'USE QUARARO' 2>/dev/null || mysql < Database/QUARARO.sql
  dotnet build
  pkill -f fastcgi-mono-server4 && sleep 3 || true
  nohup fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 > /tmp/shoptimetracking.log 2>&1 &
  nginx -c "$PWD/nginx.conf" -s reload 2>/dev/null || nginx -c "$PWD/nginx.conf"
  echo "ShopTimeTracking: http://127.0.0.1:8080/"
fi
