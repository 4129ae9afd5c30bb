#!/usr/bin/env bash
# Builds both parts, the stand-ins and the tests, then runs every test under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/ThumbnailWeb.Tests.csproj -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export PATH="$PWD/stubs/bin:$PATH"
# Mono keeps its registry in files; the tests get one of their own.
export MONO_REGISTRY_PATH="$(mktemp -d)"
set +e
xvfb-run -a -s "-screen 0 1280x800x24" mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	tests/bin/Debug/ThumbnailWeb.Tests.dll -parallel none -noshadow | tee /tmp/thumbnailweb-tests.log
status=${PIPESTATUS[0]}
set -e
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/echo "$((\1 - \2 - \3 - \4)) passed, \3 failed, \4 skipped"/p' /tmp/thumbnailweb-tests.log | sh
exit "$status"
