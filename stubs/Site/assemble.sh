#!/usr/bin/env bash
# The host's part of the site (not the add-on): lays out the runnable site from the built projects, as a CMS site
# holds an add-on: the site's Web.config (its platform address set to the given port) and Global.asax, the add-on's
# module folder at EPiServer/AldaLio.Connector, and bin/ with the add-on's, the CMS stand-in's, the site's and the
# web host's assemblies. The site's App_Data (the data file) is left as it is.
# usage: bash stubs/Site/assemble.sh <site folder> <platform port> [Release|Debug]
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
site="$1"; port="$2"; config="${3:-Release}"
mkdir -p "$site/bin" "$site/EPiServer"
cp "$root/stubs/Site/Global.asax" "$site/"
sed "s#http://127.0.0.1:8091/#http://127.0.0.1:$port/#" "$root/stubs/Site/Web.config" > "$site/Web.config"
rm -rf "$site/EPiServer/AldaLio.Connector"
cp -r "$root/002_AldaLioConnectorsEpiServer/module/AldaLio.Connector" "$site/EPiServer/"
cp "$root"/002_AldaLioConnectorsEpiServer/bin/"$config"/net48/*.dll "$root/stubs/Site/bin/$config/net48/AldaLio.Site.dll" \
   "$root/stubs/Host/bin/$config/net48/AldaLio.Host.exe" "$site/bin/"
