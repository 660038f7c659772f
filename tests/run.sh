#!/usr/bin/env bash
# Installs what is missing (Debian's mono-devel, xvfb, libgdiplus), builds the program and its tests,
# and runs the tests under Mono on a virtual X display.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null \
    || ! dpkg -s libgdiplus >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel xvfb xauth libgdiplus >/dev/null
fi
dotnet build tests/DORVERIO.Tests.csproj -c Release -nologo -v q
out=tests/bin/Release/net48
# The runner runs beside the tests in their own process, with the program's settings as its
# configuration: Mono's finalizers of undisposed tool strip hosts fail when an app domain unloads.
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/{xunit.console.exe,*.dll} "$out"/
cp "$out"/DORVERIO.Tests.dll.config "$out"/xunit.console.exe.config
# Windows Forms under Mono wants one UI thread, so the tests run one after another.
export MONO_IOMAP=all
set +e
xvfb-run -a mono "$out"/xunit.console.exe "$out"/DORVERIO.Tests.dll -parallel none -noshadow -noappdomain | tee /tmp/dorverio-tests.log
status=${PIPESTATUS[0]}
set -e
# xunit's summary line as the plain "N passed, N failed" line.
awk -F'[ ,:]+' '/Total: [0-9]+, Errors/ {for (i = 1; i < NF; i++) {if ($i == "Total") t = $(i + 1); if ($i == "Failed") f = $(i + 1); if ($i == "Errors") e = $(i + 1)}}
    END {if (t != "") print t - f - e " passed, " f + e " failed"}' /tmp/dorverio-tests.log
exit "$status"
