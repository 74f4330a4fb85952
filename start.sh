#!/bin/bash
# Builds the installer and starts it in its output folder, with the stand-ins of stubs/: the
# download center served on 127.0.0.1, and msiexec and wusa.exe on PATH (see README).
set -euo pipefail
cd "$(dirname "$0")"
port=${DOWNLOAD_CENTER_PORT:-8000}

dotnet build src
# Windows always has the Uninstall key, which the installer reads; Mono's registry starts without it.
mkdir -p /etc/mono/registry/LocalMachine/software/microsoft/windows/currentversion/uninstall

python3 -m http.server "$port" --bind 127.0.0.1 --directory stubs/download-center >/dev/null 2>&1 &
trap 'kill $!' EXIT
echo "Download Center: http://127.0.0.1:$port/FlashPackages/lastrev.html"

export PATH="$PWD/stubs:$PATH" MONO_IOMAP=all
cd src/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then mono FlashInstaller.exe; else xvfb-run -a mono FlashInstaller.exe; fi
