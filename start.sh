#!/usr/bin/env bash
# The start command: sets this machine up and runs sNeoi2016.exe against the stand-in of the
# MIS site and the stats address (stubs/mis). Run as root: bash start.sh [sample.xml]
# It installs what is missing, builds both into out/, makes the stand-in's certificate and
# trusts it for the run user, maps www.ependyseis.gr and stats.example to 127.0.0.1, starts the
# stand-in (its state in out/state.json) and Xvfb where there is no DISPLAY, and runs the program
# as the ordinary user sneoi from ~sneoi/sneoi2016, with sample.xml beside it.
# Sourced (as tests/run.sh does), it sets up and starts the stand-in, and runs nothing more.
set -e
root=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
out=$root/out
runas=sneoi
sample=$(realpath "${1:-$root/src/lanriDex/src/sNeoi2016/sample.xml}")

missing=$(for p in mono-complete chromium chromium-driver xvfb xdotool libnss3-tools openssl jq; do
  dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
dotnet build "$root/src/lanriDex/src/sNeoi2016" -c Release -o "$out/app" -v q -nologo
dotnet build "$root/stubs/mis" -c Release -o "$out/mis" -v q -nologo

[ -f "$out/mis.pem" ] || openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj /CN=www.ependyseis.gr \
  -addext subjectAltName=DNS:www.ependyseis.gr -keyout "$out/mis.key" -out "$out/mis.pem" 2>/dev/null
id $runas >/dev/null 2>&1 || useradd -m $runas
home=$(getent passwd $runas | cut -d: -f6)
nss=sql:$home/.pki/nssdb
runuser -u $runas -- mkdir -p "$home/.pki/nssdb"
runuser -u $runas -- certutil -d $nss -L >/dev/null 2>&1 || runuser -u $runas -- certutil -d $nss -N --empty-password
runuser -u $runas -- certutil -d $nss -D -n mis-stand-in >/dev/null 2>&1 || true
runuser -u $runas -- certutil -d $nss -A -t "CT,," -n mis-stand-in -a < "$out/mis.pem"
grep -q ' www.ependyseis.gr' /etc/hosts || echo '127.0.0.1 www.ependyseis.gr stats.example' >> /etc/hosts

# the value of the one-line element $1 in the XML file $2
xml_value() { sed -n "s:.*<$1>\(.*\)</$1>.*:\1:p" "$2"; }
# (re)starts the stand-in with an empty state and the account of sample.xml
start_mis() {
  pkill -f "$out/mis/mis.dll" && sleep 1 || true
  rm -f "$out/state.json"
  dotnet "$out/mis/mis.dll" "$(xml_value mUsername "$sample")" "$(xml_value mPassword "$sample")" \
    "$out/state.json" "$out/mis.pem" "$out/mis.key" > "$out/mis.log" 2>&1 &
  for i in $(seq 60); do (echo > /dev/tcp/127.0.0.1/443) 2>/dev/null && return 0; sleep 0.5; done
  echo "the stand-in did not start: $out/mis.log" >&2; return 1
}
start_mis

if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:99
  pgrep -f "Xvfb :99" >/dev/null || { Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 & sleep 2; }
fi

# a fresh run folder with the program and $1 as its sample.xml (none where $1 is empty)
run=$home/sneoi2016
prepare_run() {
  rm -rf "$run" && mkdir -p "$run" && cp -r "$out/app/." "$run/" && rm -f "$run/sample.xml"
  [ -z "$1" ] || cp "$1" "$run/sample.xml"
  chown -R $runas "$run"
}

[ "${BASH_SOURCE[0]}" = "$0" ] || return 0
prepare_run "$sample"
cd "$run" && runuser -u $runas -- env DISPLAY="$DISPLAY" mono sNeoi2016.exe
