#!/usr/bin/env bash
# Builds, assembles the runnable site under build/site, starts the translation platform replacement and the web host
# on 127.0.0.1, prints the site's address and the sign-in users, and stays in the foreground until stopped (Ctrl+C).
set -euo pipefail
SITE_PORT=8090
PLATFORM_PORT=8091
PLATFORM_KEY=FULL-00000000-0000-0000-0000-000000000001
cd "$(dirname "$0")"
for project in 002_AldaLioConnectorsEpiServer/AldaLio.Connectors.EpiServer.csproj stubs/Site/Site.csproj stubs/Host/Host.csproj \
               stubs/TranslationPlatform/TranslationPlatform.csproj; do
  dotnet build "$project" -c Release -nologo -v q
done
# The platform replacement keeps its state in memory only, so the site starts afresh too.
rm -rf build/site/App_Data
bash stubs/Site/assemble.sh build/site "$PLATFORM_PORT" Release

pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
trap 'exit 130' INT TERM
mono stubs/TranslationPlatform/bin/Release/net48/AldaLio.TranslationPlatform.exe --port "$PLATFORM_PORT" --key "$PLATFORM_KEY" &
pids+=($!)
mono build/site/bin/AldaLio.Host.exe --site build/site --port "$SITE_PORT" &
pids+=($!)
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/"$SITE_PORT") 2>/dev/null && break; sleep 0.2; done
# The first request starts the site (the CMS, the add-on's module, the content and the scheduled jobs).
curl -s -o /dev/null "http://127.0.0.1:$SITE_PORT/" || true

cat <<EOT

Site:      http://127.0.0.1:$SITE_PORT/
Users:     editor / editor  (WebEditors)
           admin / admin    (WebAdmins)
Add-on:    http://127.0.0.1:$SITE_PORT/EPiServer/AldaLio.Connector/Pages/Configuration.aspx  (administrators)
           services at http://127.0.0.1:$SITE_PORT/EPiServer/AldaLio.Connector/Services/<Name>.asmx/<Method>
Platform:  translation platform replacement at http://127.0.0.1:$PLATFORM_PORT/, key: $PLATFORM_KEY
           (save it as the connector's key through Settings.asmx/SaveSettings, see the README)
Run a job: http://127.0.0.1:$SITE_PORT/standin/jobs/run?name=<job name>  (administrators)
Stop with Ctrl+C.
EOT
wait
