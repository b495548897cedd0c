#!/usr/bin/env bash
# Installs what the tests need on this machine (Mono and Xvfb, from Debian's packages), builds
# every part in the solution and runs the tests (net48 under Mono, Windows Forms under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends "${need[@]}"
fi
dotnet build KeyboardUtility.slnx
xvfb-run -a env MONO_IOMAP=all dotnet test KeyboardUtility.slnx "$@"
