#!/usr/bin/env bash
# Builds every project of ObmeVo.sln and runs the tests under a virtual display.
# Installs Mono and Xvfb first when they are missing (Debian, as root).
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth >/dev/null
fi
dotnet build ObmeVo.sln -nologo -v:q
MONO_IOMAP=all xvfb-run -a dotnet test tests/ObmeVo.Tests --no-build -nologo "$@"
