#!/usr/bin/env bash
# Starts the program against the stand-ins, with no code edited: builds, starts the stand-in server
# (sites and album service) on port $PORT (8090), copies the program to a folder of its own whose
# .config points the proxy, the album service and the IDM path at the stand-ins, and starts it with
# http_proxy, PATH (explorer.exe) and the native sound stand-ins set. Saved settings and downloads
# go to $STANDIN_HOME (default /tmp/albumdownloader-standin), not to the user's own.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
port=${PORT:-8090}
home=${STANDIN_HOME:-/tmp/albumdownloader-standin}

dotnet build "$root/AlbumDownloader.sln" >/dev/null
bash "$root/stubs/native/build.sh" >/dev/null
mkdir -p "$home/app"
cp -r "$root/AlbumDownloader/bin/Debug/net48/." "$home/app/"

mono "$root/stubs/StandInServer/bin/Debug/net48/StandInServer.exe" "$port" &
server=$!
trap 'kill $server' EXIT

# Mono's settings provider takes the defaults of user-scoped settings from applicationSettings.
section() {
  echo "      <section name=\"$1\" type=\"System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" requirePermission=\"false\" />"
}
setting() {
  echo "      <setting name=\"$1\" serializeAs=\"String\"><value>$2</value></setting>"
}
cat > "$home/app/AlbumDownloader.exe.config" <<CONFIG
<?xml version="1.0" encoding="utf-8"?>
<configuration>
  <configSections>
    <sectionGroup name="applicationSettings" type="System.Configuration.ApplicationSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089">
$(section AlbumDownloader.Extension.Protocols.Settings)
$(section AlbumDownloader.Extension.Music.Settings)
    </sectionGroup>
  </configSections>
  <appSettings>
    <add key="AlbumServiceHost" value="http://service.example" />
  </appSettings>
  <applicationSettings>
    <AlbumDownloader.Extension.Protocols.Settings>
$(setting UseProxy True)
$(setting ProxyAddress localhost)
$(setting ProxyPort "$port")
    </AlbumDownloader.Extension.Protocols.Settings>
    <AlbumDownloader.Extension.Music.Settings>
$(setting IDMPath "$root/stubs/bin/IDMan.exe")
    </AlbumDownloader.Extension.Music.Settings>
  </applicationSettings>
</configuration>
CONFIG

cd "$home"
HOME="$home" http_proxy="http://localhost:$port" PATH="$root/stubs/bin:$PATH" MONO_IOMAP=all \
  LD_LIBRARY_PATH="$root/stubs/native/lib" mono "$home/app/AlbumDownloader.exe" "$@"
