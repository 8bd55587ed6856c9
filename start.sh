#!/usr/bin/env bash
# Starts the tray program (002) under Mono with what it talks to here: moto (S3 and STS), the stand-ins of
# stubs/Servers and an SMTP server, all on 127.0.0.1, as 002's App.config names them. Arguments go to the
# program (e.g. noopenfile). Sign-in users: STANDIN_SignInUsers (email|password|cnpj|company|state|downloadCenter).
set -euo pipefail
cd "$(dirname "$0")"
root="$PWD"

dotnet build Cofre.sln
SUDO=""; [ "$(id -u)" != "0" ] && SUDO="sudo"
# The program runs in its users' culture, pt-BR (README); the locale is made when the machine lacks it.
if ! locale -a | grep -qx pt_BR.utf8; then
  dpkg -s locales >/dev/null 2>&1 || $SUDO apt-get install -y --no-install-recommends locales
  $SUDO localedef -i pt_BR -f UTF-8 pt_BR.UTF-8
fi
# Mono's registry lacks the Run key that the program's auto-start setting writes to.
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run

# A print queue for the download centre's printing (CUPS, printing to /dev/null), so its print dialog lists one.
if [ -z "$(lpstat -p 2>/dev/null)" ]; then
  lpstat -r 2>/dev/null | grep -q "is running" || $SUDO cupsd
  until lpstat -r 2>/dev/null | grep -q "is running"; do sleep 1; done
  $SUDO lpadmin -p Cofre -E -v file:/dev/null
fi

# moto holds S3 in memory: each start begins with an empty bucket, and so with an empty MongoDB index
# (the replacement's folder, MongoDataFolder, is made for this start and removed at its end).
export MongoDataFolder="$(mktemp -d)"
trap 'kill $(jobs -p) 2>/dev/null || true; rm -rf "$MongoDataFolder"' EXIT
python3 -m moto.server -H 127.0.0.1 -p 5000 >/dev/null 2>&1 &
until curl -sf -X PUT http://127.0.0.1:5000/CofreIXVETEC >/dev/null; do sleep 1; done
python3 -m smtpd -n -c DebuggingServer 127.0.0.1:2525 &

export AWS_ENDPOINT_URL_S3=http://127.0.0.1:5000 AWS_ENDPOINT_URL_STS=http://127.0.0.1:5000
export STANDIN_SignInUsers="${STANDIN_SignInUsers:-user@mail.example|password|12345678000195|Company|active|true}"
export STANDIN_StsUrl=http://127.0.0.1:5000 STANDIN_SmtpHost=127.0.0.1 STANDIN_SmtpPort=2525
(cd stubs/Servers/bin/Debug && exec mono Servers.exe http://127.0.0.1:8089/) &
until curl -s -o /dev/null http://127.0.0.1:8089/; do sleep 1; done

# Without a display (a server, CI) the program gets a virtual one.
run=(xvfb-run -a); [ -n "${DISPLAY:-}" ] && run=()
cd "$root/002_CofreWinForm/bin/Debug"
LANG=pt_BR.UTF-8 MONO_IOMAP=all "${run[@]}" mono CofreWinForm.exe "$@"
