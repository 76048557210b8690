#!/usr/bin/env bash
# Builds the blog, serves a copy of Web/ with empty data on its own ports (PORT 8081, FASTCGI_PORT
# 9001, BACKUP_PORT 8091), runs the tests against it (SITE_URL) and stops it.
set -eu
cd "$(dirname "$0")"
export PORT=${TEST_PORT:-8081} FASTCGI_PORT=${TEST_FASTCGI_PORT:-9001} BACKUP_PORT=${TEST_BACKUP_PORT:-8091}
dotnet build Web/Web.csproj -nologo -v q
dotnet build tests/Tests.csproj -nologo -v q
dotnet build stubs/BackupServer/BackupServer.csproj -nologo -v q
WEB=.run/test-web
rm -rf "$WEB" && mkdir -p "$WEB/App_Data"
cp -r Web/bin Web/Views Web/Global.asax Web/Web.config "$WEB"/
for extra in Content Scripts App_Browsers App_Data/wurfl.xml; do [ ! -e "Web/$extra" ] || cp -r "Web/$extra" "$WEB/$extra"; done
sed -i "s|127.0.0.1:8090|127.0.0.1:$BACKUP_PORT|" "$WEB/Web.config"
NO_BUILD=1 ./site.sh "$WEB" > .run/test-site.log 2>&1 &
site=$!
trap 'kill $site 2>/dev/null; wait $site 2>/dev/null' EXIT
export SITE_URL=http://127.0.0.1:$PORT/
for i in $(seq 60); do curl -s -o /dev/null "$SITE_URL/Home/NoSuchAction" && break; sleep 1; done
dotnet test tests/Tests.csproj --no-build -nologo
