#!/usr/bin/env bash
# The setup that the README's commands share: MariaDB with src/schema.sql and the getEntity stand-in,
# then `./run.sh test` builds and runs the tests, and `./run.sh` starts the service until Enter.
set -e
cd "$(dirname "$0")"
service mariadb start
mariadb < src/schema.sql
python3 stubs/getEntity.py &
trap "kill $!" EXIT
if [ "$1" = test ]
then
    dotnet test tests
else
    dotnet build host
    mono host/bin/Debug/net48/Host.exe
fi
