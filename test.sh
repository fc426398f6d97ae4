#!/usr/bin/env bash
# Builds everything, installs and starts what the tests need (MariaDB, the data service and the
# SQL Server stand-ins from stubs/), runs the tests, then stops the stand-ins.
set -eu
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
service mariadb start >/dev/null
mariadb -e "CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend'; GRANT ALL PRIVILEGES ON *.* TO 'backend'@'localhost';"

dotnet build
mkdir -p .run
rm -f .run/sqlserver.log
dotnet stubs/DataService/bin/Debug/net10.0/DataService.dll http://127.0.0.1:5080/ > .run/dataservice.out 2>&1 &
pids=$!
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$PWD/.run/sqlserver.log" > .run/sqlserver.out 2>&1 &
pids="$pids $!"
trap 'kill $pids' EXIT
for port in 5080 1433; do
  for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done

export DATA_SERVICE_URL=http://127.0.0.1:5080/ SQLSERVER_LOG=$PWD/.run/sqlserver.log
dotnet test --no-build
